/*
 * Tests puzzle and scene-logic components by building each one in code. A root is kept inactive
 * while fields are set by name through Set and Parts, then activated so the components start with
 * their wiring in place. Time is driven with Frame and Run from EngineHost, and results are read
 * from ValueContainer values, object activity, transforms and colours. Tests that share setup keep
 * it in fields filled by BuildTbt22, BuildHtf03 and BuildC7, which each test calls first. Map
 * builds a TransitionManager and locations for the tests that move between them.
 */
using Abandoned;
using Abandoned.Cola;
using Abandoned.Cola.Components;
using Abandoned.Controllers;
using Abandoned.Items;
using Abandoned.Puzzles;
using Abandoned.Puzzles.Messages;
using Abandoned.Puzzles.TA1000;
using Abandoned.Puzzles.TA1000.Tbt12;
using Abandoned.Puzzles.Ta3;
using Abandoned.Ta3;
using Abandoned.Ta3.Puzzles;
using DG.Tweening;
using FenleZo;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.Puzzles;
using FenleZo.Abandoned.Tutorial;
using FenleZo.Cola;
using Spine.Unity;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = Abandoned.Cola.Button;
using Zenject;
using static UnityEngine.EngineHost;

namespace Tests
{
    public class PuzzleTests : EngineTest
    {
        static GameObject Root()
        {
            var root = new GameObject("puzzle");
            root.SetActive(false);
            return root;
        }

        // New children of parent holding T, set into owner's fields of those names.
        static T[] Parts<T>(object owner, GameObject parent, params string[] fields) where T : Component =>
            fields.Select(f => { var c = Make<T>(f, parent); Set(owner, f, c); return c; }).ToArray();

        /// <summary>
        /// n inactive children, all named light, used as indicator arrays.
        /// </summary>
        static GameObject[] Lights(int n, GameObject parent) => Enumerable.Range(0, n).Select(i => Child(parent, "light", false)).ToArray();

        /// <summary>
        /// Both ends have slope 1, from (0,0) to (1,1), so eased progress equals the elapsed
        /// fraction and mid-tween positions can be predicted.
        /// </summary>
        static AnimationCurve Linear() => new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

        [Fact]
        public void DigitDisplay()
        {
            var root = Root();
            var image = root.AddComponent<Image>();
            var display = root.AddComponent<DigitDisplay>();
            var settings = ScriptableObject.CreateInstance<DigitSettings>();
            settings.Numbers = Enumerable.Range(0, 10).Select(i => new Sprite()).ToArray();
            Set(display, "_settings", settings);
            // Alpha is 0 on activation. Set(12) shows the sprite for 2, the last digit, and fades
            // it in: past 0.1 at 0.1 s and full by 0.3 s.
            root.SetActive(true);
            Assert.Equal(0f, image.color.a);
            display.Set(12);
            Assert.Same(settings.Numbers[2], image.sprite);
            Run(0.1f);
            Assert.InRange(image.color.a, 0.1f, 0.9f);
            Run(0.2f);
            Assert.Equal(1f, image.color.a, 3);
            // Wrong blinks the digit: it is nearly gone at 0.2 s, back at 0.4 s, then faded out by
            // 1.4 s.
            display.Wrong(DOTween.Sequence());
            Run(0.2f);
            Assert.True(image.color.a < 0.05f);
            Run(0.2f);
            Assert.True(image.color.a > 0.95f);
            Run(1f);
            Assert.Equal(0f, image.color.a, 3);
            display.Set(1);
            Run(0.3f);
            // Plain Clear still leaves more than half alpha a frame later, while Clear(true) drops
            // it to 0 at once.
            display.Clear();
            Frame();
            Assert.True(image.color.a > 0.5f);
            display.Clear(true);
            Assert.Equal(0f, image.color.a);
        }

        [Fact]
        public void MessagesUi()
        {
            var root = Root();
            var ui = root.AddComponent<MessagesUi>();
            var overlay = Parts<SpriteRenderer>(ui, root, "_overlay")[0];
            var text = Parts<TextMeshPro>(ui, root, "_message")[0];
            var b = Parts<Button>(ui, root, "_next", "_previous", "_close");
            Parts<AudioSource>(ui, root, "_soundClose", "soundClick");
            var calls = "";
            // Each callback appends one letter, so calls records which buttons fired and in what
            // order; the close callback also closes the UI.
            ui.Listen(() => calls += "n", () => calls += "p", () => { calls += "c"; ui.Close(); });
            ui.Open();
            ui.Set("hello");
            // A next click does nothing in its own frame. Within 0.5 s it has fired, the overlay
            // has reached alpha 0.4 and the button's Value is back to 0.
            b[0].Interact();
            Frame();
            Assert.Equal("", calls);
            Run(0.5f);
            Assert.Equal(0.4f, overlay.color.a, 3);
            Assert.Equal("n", calls);
            Assert.Equal(0, b[0].Value);
            b[1].Interact();
            Frame();
            // SetNext(false) hides the next button.
            ui.SetNext(false);
            Assert.False(b[0].gameObject.activeSelf);
            b[2].Interact();
            Frame();
            Assert.Equal("npc", calls);
            // 0.3 s after the close click the root is inactive, and the message text is left as it
            // was set.
            Run(0.3f);
            Assert.False(root.activeSelf);
            Assert.Equal("hello", text.text);
        }

        [Fact]
        public void PuzzleTbt12()
        {
            var root = Root();
            var p = root.AddComponent<PuzzleTbt12>();
            // Each spring gear uses its own transform as the spring and a new child as the gear.
            var springs = Parts<GearWithSpring>(p, root, "_gearLeft", "_gearRight", "_gearTop", "_gearBottom");
            foreach (var g in springs)
            {
                Set(g, "_spring", g.transform);
                Set(g, "_gear", Child(g.gameObject, "gear").transform);
            }
            // Only the horizontal tumbler is checked; its _on angle of 90 scales its rotation.
            var tumbler = Parts<Tumbler>(p, root, "_tumblerHorizontal", "_tubmlerVertical")[0];
            Set(tumbler, "_on", 90f);
            var sticks = Parts<Stick>(p, root, "_stickLeft", "_stickRight", "_stickTop", "_stickBottom");
            // The left and right sticks both move toward x = 1.
            Set(sticks[0], "_maximal", new Vector3(1, 0, 0));
            Set(sticks[1], "_maximal", new Vector3(1, 0, 0));
            var gears = Parts<Gear>(p, root, "_gearLarge", "_gearMiddle", "_gearLittleTop", "_gearLittleBottom", "_gearHandleTop", "_gearHandleBottom");
            root.SetActive(true);
            Run(0.5f);
            // Every asserted pose follows from one phase v at 0.5 s: sin(1.25) ≈ 0.949, so v ≈
            // 0.974. That puts the left stick at x ≈ 0.974, the right at ≈ 0.026, the tumbler at ≈
            // 87.7°, the left spring's scale at ≈ 0.894, and the little top gear at 360 − 65.8 ≈
            // 294.2°. The 360 − form is how localEulerAngles reports a negative angle.
            var v = (1 + Mathf.Sin(1.25f)) / 2;
            Assert.Equal(v, sticks[0].transform.localPosition.x, 3);
            Assert.Equal(1 - v, sticks[1].transform.localPosition.x, 3);
            Assert.Equal(90 * v, tumbler.transform.localEulerAngles.z, 2);
            Assert.Equal(0.65f + 0.25f * v, springs[0].transform.localScale.y, 3);
            Assert.Equal(360 - 67.5f * v, gears[2].transform.localEulerAngles.z, 2);
            Run(1f);
            // One second later the left stick has swung back below v − 0.5 ≈ 0.47.
            Assert.True(sticks[0].transform.localPosition.x < v - 0.5f);
        }

        /// <summary>
        /// Filled by BuildTbt22: indices 0 to 9 are the puzzle's buttons and 10 is the lever, each
        /// on a SkeletonAnimation.
        /// </summary>
        Button[] buttons;
        GameObject hammer;

        // Ten buttons, then the lever.
        void BuildTbt22()
        {
            var root = Root();
            var p = root.AddComponent<PuzzleTbt22>();
            // The eleventh skeleton goes to _lever, so buttons[10] pulls the lever.
            var skeletons = Enumerable.Range(0, 11).Select(i => Make<SkeletonAnimation>("button", root)).ToArray();
            buttons = skeletons.Select(s => s.gameObject.AddComponent<Button>()).ToArray();
            Set(p, "_butons", skeletons.Take(10).ToArray());
            Set(p, "_lever", skeletons[10]);
            Parts<SkeletonAnimation>(p, root, "_box");
            // The hammer starts hidden, and it showing is the solved signal.
            Set(p, "_hammer", hammer = Child(root, "hammer", false));
            root.SetActive(true);
        }

        /// <summary>
        /// A frame after each press lets the puzzle handle it before the next one; the lever then
        /// gets 0.1 s.
        /// </summary>
        void PressThenLever(params int[] order)
        {
            foreach (var i in order)
            {
                buttons[i].Interact();
                Frame();
            }
            buttons[10].Interact();
            Run(0.1f);
        }

        [Fact]
        public void PuzzleTbt22()
        {
            BuildTbt22();
            // This order of ten presses is the one that solves it.
            PressThenLever(0, 5, 8, 4, 2, 9, 7, 6, 1, 3);
            Assert.True(hammer.activeSelf);
        }

        [Fact]
        public void PuzzleTbt22WrongOrderResets()
        {
            BuildTbt22();
            // Here the last two presses are swapped. The lever leaves the hammer hidden and every
            // button back at Value 0, and the right order still solves afterwards.
            PressThenLever(0, 5, 8, 4, 2, 9, 7, 6, 3, 1);
            Assert.False(hammer.activeSelf);
            Assert.All(buttons, b => Assert.Equal(0, b.Value));
            PressThenLever(0, 5, 8, 4, 2, 9, 7, 6, 1, 3);
            Assert.True(hammer.activeSelf);
        }

        [Fact]
        public void Htf01Puzzle()
        {
            var p = Make<Htf01Puzzle>("tiles");
            Frame();
            // 1, 2, 2, 3 does not solve; after a wrong press, 4 and then 1, 2, 3 does.
            new[] { 1, 2, 2, 3 }.ToList().ForEach(p.CorrectTilePressed);
            Assert.Equal(0, p.Value);
            p.WrongTilePressed();
            p.CorrectTilePressed(4);
            Assert.Equal(0, p.Value);
            new[] { 1, 2, 3 }.ToList().ForEach(p.CorrectTilePressed);
            Assert.Equal(1, p.Value);
        }

        /// <summary>
        /// Filled by BuildHtf03 and used by Move.
        /// </summary>
        Htf03Puzzle htf;
        Button sign;
        Button[] places;

        // Places x = rank = 0..2; the sign of rank 2 starts on place 0; three step lights.
        void BuildHtf03()
        {
            // BlockInputManager is made first, since the solve blocks input while it plays out.
            Make<BlockInputManager>("input");
            var root = Root();
            htf = root.AddComponent<Htf03Puzzle>();
            Parts<AudioSource>(htf, root, "signSelectSound", "signDeselectSound", "wrongMoveSound", "correctMoveSound", "outOfMovesSound", "solvedSound");
            // Each place or sign is a Button with a ButtonMapper and the place component T, given
            // its column x and rank.
            Button Clickable<T>(GameObject parent, int x, int rank) where T : Htf03PuzzlePlace
            {
                var b = Make<Button>("place", parent);
                b.gameObject.AddComponent<ButtonMapper>();
                var place = b.gameObject.AddComponent<T>();
                place.x = x;
                place.placeRank = rank;
                return b;
            }
            places = Enumerable.Range(0, 3).Select(i => Clickable<Htf03PuzzlePlace>(root, i, i)).ToArray();
            // The sign's position is held by its parent, place 0, and moves reparent it.
            sign = Clickable<Htf03PuzzleSign>(places[0].gameObject, 0, 2);
            htf.places = places.Select(b => b.GetComponent<Htf03PuzzlePlace>()).ToArray();
            htf.signs = new[] { sign.GetComponent<Htf03PuzzleSign>() };
            // Each indicator needs an Animator, whose triggers the restart test reads.
            htf.indicators = Lights(3, root).Select(g => g.AddComponent<Animator>().gameObject.AddComponent<Htf03PuzzleIndicator>()).ToArray();
            Parts<ValueContainer>(htf, root, "solvedValue");
            htf.objectsToActivate = new[] { Child(root, "open", false) };
            htf.objectsToHide = new[] { Child(root, "closed") };
            root.SetActive(true);
            Frame();
        }

        // Clicks the sign, then the place.
        void Move(int to)
        {
            // Value is zeroed and a frame passes before each click, so every Interact starts from
            // an unpressed button; the final frame lets the move finish.
            foreach (var b in new[] { sign, places[to] })
            {
                b.Value = 0;
                Frame();
                b.Interact();
                Frame();
            }
            Frame();
        }

        [Fact]
        public void Htf03Puzzle()
        {
            BuildHtf03();
            // Reaching place 2 solves it, but solvedValue and the open/closed swap wait about a
            // second, and input is blocked until then.
            Move(1);
            Assert.Same(places[1].transform, sign.transform.parent);
            Move(2);
            Assert.Equal(0, htf.solvedValue.Value);
            Assert.True(BlockInputManager.Instance.IsBlocked);
            Run(1f);
            Assert.Equal(1, htf.solvedValue.Value);
            Assert.True(htf.objectsToActivate[0].activeSelf);
            Assert.False(htf.objectsToHide[0].activeSelf);
            Assert.False(BlockInputManager.Instance.IsBlocked);
        }

        [Fact]
        public void Htf03PuzzleOutOfMovesRestarts()
        {
            BuildHtf03();
            // Three moves that end off the goal use up the three step lights, so the sign goes
            // back to place 0 and every indicator gets isError.
            Move(1);
            Move(0);
            Move(1);
            Assert.Same(places[0].transform, sign.transform.parent);
            Assert.All(htf.indicators, i =>
            {
                Assert.Contains("isError", i.GetComponent<Animator>().triggers);
                // SelectErrorEnd hides its indicator.
                i.SelectErrorEnd();
                Assert.False(i.gameObject.activeSelf);
            });
            // After the restart, a single move to place 2 still solves.
            Move(2);
            Run(1f);
            Assert.Equal(1, htf.solvedValue.Value);
        }

        [Fact]
        public void lchPuzzle()
        {
            var root = Root();
            var p = root.AddComponent<lchPuzzle>();
            Parts<ValueContainer>(p, root, "counter", "solvedValue", "lampSwitch");
            // Both digits start as 8, so the 00 seen after one frame shows the puzzle reset them.
            Parts<TextMesh>(p, root, "numberLeft", "numberRight").ToList().ForEach(t => t.text = "8");
            root.SetActive(true);
            Frame();
            Assert.Equal("00", p.numberLeft.text + p.numberRight.text);
            // The lamp state is read only when UpdateLamp runs: off then on gives 1, and off gives
            // 0.
            p.counter.AddValue(2);
            p.LampOff();
            p.LampOn();
            p.UpdateLamp();
            Assert.Equal(1, p.lampSwitch.Value);
            p.LampOff();
            p.UpdateLamp();
            Assert.Equal(0, p.lampSwitch.Value);
            // A wrong answer leaves it unsolved, with the counter at 1 and its maxValue equal to
            // puzzleSecret.
            p.CheckAnswer();
            Assert.Equal(0, p.solvedValue.Value);
            Assert.Equal(1, p.counter.value);
            Assert.Equal(p.puzzleSecret, p.counter.maxValue);
            // The secret is entered tens digit first, then units.
            p.SetNumber((p.puzzleSecret / 10).ToString());
            p.SetNumber((p.puzzleSecret % 10).ToString());
            p.CheckAnswer();
            Assert.Equal(1, p.solvedValue.Value);
        }

        [Fact]
        public void OsPuzzle()
        {
            Make<BlockInputManager>("input");
            var root = Root();
            var p = root.AddComponent<OsPuzzle>();
            Parts<ValueContainer>(p, root, "solvedValue", "checkingPuzzle");
            // Two plus and two minus lights, plus two containers under a holder that Rotate turns.
            p.indicatorsPlus = Lights(2, root);
            p.indicatorsMinus = Lights(2, root);
            p.containersHolder = Child(root, "holder");
            p.containers = Enumerable.Range(0, 2).Select(i =>
            {
                var c = Make<OsPuzzleContainer>("container", p.containersHolder);
                c.indicators = Lights(2, c.gameObject);
                return c;
            }).ToArray();
            p.rotateEasing = Linear();
            root.SetActive(true);
            Frame();
            // Two left impulses and one bottom impulse light the second plus light; sending then
            // lights the first container's second light.
            p.AddImpulseLeft(1);
            p.AddImpulseLeft(1);
            p.AddImpulseBottom(1);
            Assert.True(p.indicatorsPlus[1].activeSelf);
            p.SendImpulse();
            Assert.True(p.containers[0].indicators[1].activeSelf);
            // CheckPuzzle on a wrong state finishes within 1.1 s without solving and turns off the
            // first container's first light.
            p.CheckPuzzle();
            Run(1.1f);
            Assert.Equal(0, p.solvedValue.Value);
            Assert.False(p.containers[0].indicators[0].activeSelf);
            // A negative impulse lights a minus light.
            p.AddImpulseLeft(-1);
            Assert.True(p.indicatorsMinus[0].activeSelf);
            p.AddImpulseRight(3);
            p.SendImpulse();
            // With linear easing the holder is at 90° halfway, 0.5 s in, and at 180° after 1.1 s.
            p.Rotate(1);
            Run(0.5f);
            Assert.Equal(90f, p.containersHolder.transform.eulerAngles.z, 0);
            Run(0.6f);
            Assert.Equal(180f, p.containersHolder.transform.eulerAngles.z, 3);
            p.AddImpulseLeft(2);
            p.SendImpulse();
            // This check solves it and leaves input unblocked.
            p.CheckPuzzle();
            Run(1.1f);
            Assert.Equal(1, p.solvedValue.Value);
            Assert.False(BlockInputManager.Instance.IsBlocked);
        }

        [Fact]
        public void Tmp05PuzzleLine()
        {
            var root = Root();
            var line = root.AddComponent<Tmp05PuzzleLine>();
            // restoreValue and prevLine are created with no parent, outside root, so moving root
            // does not move them.
            Parts<ValueContainer>(line, null, "restoreValue", "prevLine");
            line.changeEasing = Linear();
            // Each way is an inactive child joining lineIn to lineOut, and the line decides which
            // one to activate.
            Tmp05PuzzleLineActive Way(int lineIn, int lineOut)
            {
                var a = Make<Tmp05PuzzleLineActive>("line", root);
                a.lineIn = lineIn;
                a.lineOut = lineOut;
                a.gameObject.SetActive(false);
                return a;
            }
            var straight = Way(0, 1).gameObject;
            var back = Way(1, -1).gameObject;
            root.SetActive(true);
            Frame();
            // After activation the 0→1 way is shown and Value is 1.
            Assert.True(straight.activeSelf);
            Assert.Equal(1, line.Value);
            // Right stores the old value in restoreValue and holds Value at −100 while it moves.
            // After 0.6 s, root is at x = 100, the 1→−1 way is shown and Value is −2.
            line.Right();
            Assert.Equal(1, line.restoreValue.Value);
            Assert.Equal(-100, line.Value);
            Run(0.6f);
            Assert.Equal(100f, root.transform.localPosition.x, 3);
            Assert.True(back.activeSelf);
            Assert.Equal(-2, line.Value);
            // Setting prevLine to −1 brings back the straight way, with Value 0, a frame later.
            line.prevLine.Value = -1;
            Frame();
            Assert.False(back.activeSelf);
            Assert.True(straight.activeSelf);
            Assert.Equal(0, line.Value);
        }

        [Fact]
        public void BlankPuzzle()
        {
            var root = Root();
            var puzzle = root.AddComponent<BlankPuzzle>();
            var value = Parts<ValueContainer>(puzzle, root, "_value")[0];
            // Solved while _value is within 3 to 5: 2 leaves the puzzle at 0, and 4 sets it to 1.
            Set(puzzle, "_threshold", new Threshold { min = 3, max = 5 });
            root.SetActive(true);
            value.Value = 2;
            Frame();
            Assert.Equal(0, puzzle.Value);
            value.Value = 4;
            Frame();
            Assert.Equal(1, puzzle.Value);
            // The solved root stays active until between 0.9 s and 1.1 s, then turns itself off,
            // and re-enabling it is undone at once.
            Run(0.9f);
            Assert.True(root.activeSelf);
            Run(0.2f);
            Assert.False(root.activeSelf);
            root.SetActive(true);
            Assert.False(root.activeSelf);
            // After ResetPuzzle the root stays active and both values are 0.
            puzzle.ResetPuzzle();
            root.SetActive(true);
            Frame();
            Assert.True(root.activeSelf);
            Assert.Equal(0, value.Value + puzzle.Value);
        }

        // A new run of chapter 3's scene: its SavesManager wakes, then the puzzle.
        static BlankPuzzle ChapterScene()
        {
            // Each call builds the scene anew, so only saved state links one call to the next.
            Reset();
            SceneName = "ta3";
            var engine = new GameObject("Engine");
            // Engine stays inactive while SavesManager is added and is activated before root, so
            // the manager wakes first.
            engine.SetActive(false);
            Make<SavesManager>("SavesManager", engine);
            var root = Root();
            var puzzle = root.AddComponent<BlankPuzzle>();
            Parts<ValueContainer>(puzzle, root, "_value");
            engine.SetActive(true);
            root.SetActive(true);
            return puzzle;
        }

        [Fact]
        public void SavedValuesComeBack()
        {
            // The value set in the first run hides the solved puzzle in the second;
            // DeleteProgress(3) clears it, and the third run shows the puzzle again.
            ChapterScene().Value = 1;
            Assert.False(ChapterScene().gameObject.activeSelf);
            Singleton<SavesManager>.Instance.DeleteProgress(3);
            Assert.True(ChapterScene().gameObject.activeSelf);
        }

        // root's location (shown) and others (hidden).
        static (TransitionManager, Location[]) Map(GameObject root, params string[] others)
        {
            var manager = Make<TransitionManager>("transitions");
            // root's own name is the first location and the only active one, and root is moved
            // under it.
            manager.locations = new[] { root.name }.Concat(others).Select(n =>
            {
                var l = Make<Location>(n);
                l.identifier = n;
                l.gameObject.SetActive(n == root.name);
                return l;
            }).ToArray();
            root.transform.parent = manager.locations[0].transform;
            return (manager, manager.locations);
        }

        [Fact]
        public void C4Logic()
        {
            var root = Root();
            var (manager, locations) = Map(root, "d1", "d2");
            var logic = root.AddComponent<C4Logic>();
            Parts<BlankPuzzle>(logic, root, "puzzle");
            Parts<ValueContainer>(logic.puzzle, root, "_value");
            // Threshold 1..1: the puzzle counts as solved only at value 1.
            Set(logic.puzzle, "_threshold", new Threshold { min = 1, max = 1 });
            // With only the second condition set, DoorSelected shows the portal, and LoadPortal
            // goes to d2, the second transition's target, hiding the starting location.
            logic.puzzleConditions = new[] { Make<ValueContainer>("a", root), Make<ValueContainer>("b", root) };
            logic.puzzleTransitions = locations.Skip(1).Select(l =>
            {
                var t = Make<Transition>("portal", root);
                t.target = l;
                return t;
            }).ToArray();
            logic.solvedObjects = new[] { Child(root, "portal") };
            Make<SceneContext>("context");
            root.SetActive(true);
            Frame();
            Assert.False(logic.solvedObjects[0].activeSelf);
            Assert.All(logic.puzzleTransitions, t => Assert.Equal(0, t.Value));
            logic.puzzleConditions[1].Value = 1;
            logic.DoorSelected();
            Assert.True(logic.solvedObjects[0].activeSelf);
            logic.LoadPortal();
            Assert.Same(locations[2], manager.Current);
            Assert.False(locations[0].gameObject.activeSelf);
        }

        C7Logic c7;
        TransitionManager manager;
        Location[] locations;

        /// <summary>
        /// Texts of the phrase objects in child order, which is the order they were added.
        /// </summary>
        string[] Phrases() => c7.phrasesContainer.transform.Cast<Transform>().Select(t => t.GetComponent<TextMeshProUGUI>().text).ToArray();

        // A phrase, then two questions: the first wins the one win needed.
        void BuildC7()
        {
            var texts = Path.Combine(DataDir, "texts");
            Directory.CreateDirectory(texts);
            // Key=value lines found through SMARTLOCALIZATION_PATH; the dialog's phrases and
            // questions name these keys.
            File.WriteAllText(Path.Combine(texts, "en.txt"), "hi=Hello\nq1=Who are you?\nq2=Go away\na1=Lilit\na2=No\nbye=You win");
            Setting("SMARTLOCALIZATION_PATH", texts);
            var root = Root();
            (manager, locations) = Map(root, "start");
            c7 = root.AddComponent<C7Logic>();
            c7.lilitDialog = ScriptableObject.CreateInstance<LilitDialog>();
            c7.lilitLoseDialog = ScriptableObject.CreateInstance<LilitDialog>();
            LilitDialog.Phrase Lilit(string text) => new LilitDialog.Phrase { ownerLilit = true, text = text, questions = new LilitDialog.Question[0] };
            // A greeting, then an empty phrase carrying the two questions. Only q1 has isWin, and
            // winCount 1 means one such answer wins.
            c7.lilitDialog.phrases = new[] { Lilit("hi"), Lilit("") };
            c7.lilitDialog.phrases[1].questions = new[] { new LilitDialog.Question { text = "q1", answer = "a1", isWin = true }, new LilitDialog.Question { text = "q2", answer = "a2" } };
            c7.lilitLoseDialog.phrases = new[] { Lilit("bye") };
            c7.winCount = 1;
            Parts<ValueContainer>(c7, root, "isLocationStarted", "puzzleOpen", "puzzlePlayerWin", "puzzlePlayerWinRound", "puzzleLilitWin");
            Parts<SoundPlay>(c7, root, "dialoguePhraseLilit", "dialoguePhraseHero", "dialogueStart", "dialogueWin", "dialogueDeath");
            foreach (var f in new[] { "dialogScreen", "questionsGroup", "disableLayer", "deathScreen" })
            {
                Set(c7, f, Child(root, f));
            }
            Parts<TextMeshProUGUI>(c7, root, "question1", "question2");
            c7.phrasesContainer = Make<ContentSizeFitter>("phrases", root).gameObject;
            // Both speakers share one prefab, so Phrases sees only the text.
            c7.phraseLilitPrefab = c7.phrasePlayerPrefab = Make<TextMeshProUGUI>("phrase").gameObject;
            Parts<Scrollbar>(c7, root, "phrasesScrollBar");
            Parts<Transition>(c7, root, "deathTransition")[0].target = locations[1];
            Make<SceneContext>("context");
            root.SetActive(true);
            // The location starts after 1.1 s, and the dialog screen with the greeting appears 2.6
            // s later.
            Run(1.1f);
            Assert.Equal(1, c7.isLocationStarted.Value);
            Run(2.6f);
            Assert.True(c7.dialogScreen.activeSelf);
            Assert.Equal(new[] { "Hello" }, Phrases());
            Assert.Equal("Go away", c7.question2.text);
        }

        [Fact]
        public void C7Logic()
        {
            BuildC7();
            // Asking q1 hides the questions; 1.6 s later the question and its answer follow the
            // greeting, and the round is won.
            c7.AskQuestion1();
            Assert.False(c7.questionsGroup.activeSelf);
            Run(1.6f);
            Assert.Equal(new[] { "Hello", "Who are you?", "Lilit" }, Phrases());
            Assert.Equal(1, c7.puzzlePlayerWinRound.Value);
            // The lose dialog's bye line comes last and the player's win is set. The dialog and
            // disable layer are then hidden, and the location stays the same.
            c7.NextPhrase();
            Run(4f);
            Assert.Equal("You win", Phrases().Last());
            Assert.Equal(1, c7.puzzlePlayerWin.Value);
            Assert.False(c7.dialogScreen.activeSelf);
            Assert.False(c7.disableLayer.activeSelf);
            Assert.Same(locations[0], manager.Current);
        }

        [Fact]
        public void C7LogicLoseShowsDeathAndLeaves()
        {
            BuildC7();
            // q2 is not a win. After the answer and the next phrase, Lilit's win is set, the
            // location resets and the death screen shows for about 2 s before deathTransition
            // moves to start.
            c7.AskQuestion2();
            Run(1.6f);
            c7.NextPhrase();
            Run(1.6f);
            Assert.Equal(1, c7.puzzleLilitWin.Value);
            Assert.Equal(0, c7.isLocationStarted.Value);
            Assert.True(c7.deathScreen.activeSelf);
            Run(2f);
            Assert.False(c7.deathScreen.activeSelf);
            Assert.Same(locations[1], manager.Current);
            Assert.False(locations[0].gameObject.activeSelf);
        }

        [Fact]
        public void ElShLogic()
        {
            var root = Root();
            var logic = root.AddComponent<ElShLogic>();
            // The asserts read the values in this order: preX, preY, preXy, x, y, xy.
            var values = Parts<ValueContainer>(logic, root, "preXValue", "preYValue", "preXyValue", "xValue", "yValue", "xyValue");
            root.SetActive(true);
            Frame();
            // Moves change only the pre values until FinalizeXYMove copies them over. The numbers
            // fit coordinates that wrap within 0..2 with xy = 100·y + x: SubX from 0 gives 2, so
            // 100·1 + 2 = 102. AddX from 2 and two SubY from 1 then give x 0, y 2 and 200.
            logic.SubX();
            logic.AddY();
            Assert.Equal(new double[] { 2, 1, 102, 0, 0, 0 }, values.Select(v => v.Value));
            logic.FinalizeXYMove();
            logic.AddX();
            logic.SubY();
            logic.SubY();
            Assert.Equal(new double[] { 0, 2, 200, 2, 1, 102 }, values.Select(v => v.Value));
        }

        [Fact]
        public void TutorialTa3()
        {
            // Slots show items in the order given, and each slot has a hidden tutor child.
            var context = Make<GlobalContext>("context");
            var inventory = context.inventoryController = Make<InventoryController>("inventory");
            var view = inventory._view = Make<InventoryView>("view");
            view.panel = Child(view.gameObject, "panel", false);
            view.items = Enumerable.Range(0, 3).Select(i =>
            {
                var slot = Make<ItemController>("slot", view.panel);
                slot.icon = slot.gameObject.AddComponent<Image>();
                slot.tutor = Child(slot.gameObject, "tutor", false);
                return slot;
            }).ToArray();
            void Give(string name)
            {
                var item = ScriptableObject.CreateInstance<ItemType>();
                item.name = name;
                inventory.Put(item);
            }
            // Knob and stick are held before the tutorial wakes, filling slots 0 and 1; the hammer
            // is given later, into slot 2.
            Give("knob");
            Give("stick");
            var root = Root();
            var tutorial = root.AddComponent<TutorialTa3>();
            tutorial.gongTutor = Child(root, "gong", false);
            Make<SceneContext>("zenject");
            root.SetActive(true);
            var (knob, stick, hammer) = (view.items[0], view.items[1], view.items[2]);
            // The tutorial opens the inventory and points at the knob, and selecting the knob
            // moves the hint to the stick.
            Assert.True(view.panel.activeSelf);
            Assert.True(knob.tutor.activeSelf);
            knob.Select();
            Assert.False(knob.tutor.activeSelf);
            Assert.True(stick.tutor.activeSelf);
            // Selecting the stick and then the new hammer clears the stick hint and shows the gong
            // hint.
            stick.Select();
            Give("hammer");
            hammer.Select();
            Assert.False(stick.tutor.activeSelf);
            Assert.True(tutorial.gongTutor.activeSelf);
        }
    }
}
