/*
 * Each test builds a few scene objects with Make, wires their fields directly or through Set, then
 * advances frames and simulated time with EngineHost. It then checks object active states,
 * positions, values, texts and log lines. Val and World are shared fixtures: Val makes a numeric
 * ValueContainer used as a condition or counter, and World builds a two-location transition map.
 * Tests that need injection add a Zenject SceneContext after all objects are wired and before the
 * first frame.
 */
using System.Linq;
using Abandoned;
using Abandoned.Controllers;
using Abandoned.Items;
using FenleZo;
using FenleZo.Abandoned.Controllers;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.UI;
using FenleZo.Cola;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ControllerTests : EngineTest
    {
        /// <summary>
        /// Makes a ValueContainer on a fresh object holding v. The tests switch such a container
        /// between 0 and 1 to drive a condition, or read it as a counter.
        /// </summary>
        static ValueContainer Val(double v = 0)
        {
            var c = Make<ValueContainer>("value");
            c.value = v;
            return c;
        }

        // Locations A (1,2) and B (2,2), a Right way from A to B and a Left way back.
        static TransitionManager World()
        {
            var tm = Make<TransitionManager>("Transitions");
            var a = Make<Location>("A", tm.gameObject);
            var b = Make<Location>("B", tm.gameObject);
            (a.identifier, a.coordinate, b.identifier, b.coordinate) = ("a", new Vector2(1, 2), "b", new Vector2(2, 2));
            // B starts inactive, so A is the current location when the first frame runs; the
            // GestureManager test later checks that B is inactive again after moving back to A.
            b.gameObject.SetActive(false);
            var ab = Make<Transition>("ToB", a.gameObject);
            var ba = Make<Transition>("ToA", b.gameObject);
            (ab.type, ab.target, ba.type, ba.target) = (TransitionType.Right, b, TransitionType.Left, a);
            (a.transitions, b.transitions, tm.locations) = (new[] { ab }, new[] { ba }, new[] { a, b });
            return tm;
        }

        [Fact]
        public void MultiItemInput()
        {
            var key = ScriptableObject.CreateInstance<ItemType>();
            var view = Make<InventoryView>("Inventory");
            // The view has three slots, each with an Image icon. The activeSelf assertions below
            // show that a slot is inactive while it holds no item and is not moved when others
            // empty.
            view.items = new ItemController[3];
            for (int i = 0; i < 3; i++)
            {
                view.items[i] = Make<ItemController>("slot", view.gameObject);
                view.items[i].icon = view.items[i].gameObject.AddComponent<Image>();
            }
            var inv = Make<InventoryController>("Controller");
            inv._view = view;
            var input = Make<MultiItemInput>("Lock");
            var counter = Val();
            // The input takes either of these two types and needs two of them. With removable on,
            // Interact on a full input gives an item back.
            Set(input, "items", new[] { key, ScriptableObject.CreateInstance<ItemType>() });
            Set(input, "neededQuantity", 2);
            Set(input, "removable", true);
            input.counterValue = counter;
            // The context is created last, after every field is set, so the first frame starts
            // everything already wired.
            Make<Zenject.SceneContext>("Context");
            EngineHost.Frame();
            // Three keys fill the three slots. Offering each slot in turn puts the first two keys
            // in (neededQuantity 2), and the third is refused once the input is full, so slot 2
            // stays active and selected.
            for (int i = 0; i < 3; i++) inv.Put(key);
            foreach (var s in view.items)
            {
                s.Select();
                input.Interact();
            }
            Assert.True(input.IsFull);
            Assert.Equal(2, counter.value);
            Assert.Same(key, inv.Selected.type);
            Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(view.items, s => s.gameObject.activeSelf));
            // Interacting on the full, removable input takes one item back: Count and counter go
            // from 2 to 1, and the key reappears in slot 0, the first empty slot.
            view.items[2].Select();
            input.Interact();
            Assert.Equal(1, input.Count);
            Assert.Equal(1, counter.value);
            Assert.True(view.items[0].gameObject.activeSelf);
            // With removable off, the same Interact leaves Count at 1.
            Set(input, "removable", false);
            input.Interact();
            Assert.Equal(1, input.Count);
            Set(input, "removable", true);
            // Remove is delayed by 0.5 s: the item is still there after 0.4 s and is gone after
            // 0.6 s in all.
            input.Remove(0.5f);
            EngineHost.Run(0.4f);
            Assert.Equal(1, input.Count);
            EngineHost.Run(0.2f);
            Assert.Equal(0, input.Count);
            // The empty input overlaps its own origin but not a point two units away, and by
            // default it lets clicks fall through.
            Assert.True(input.Overlap(Vector3.zero) && !input.Overlap(new Vector2(2, 0)) && input.ClickCanFallTrough());
            // With WithItem, the input still overlaps but no longer lets clicks fall through; once
            // an inventory item is selected, Overlap at the origin turns false.
            Set(input, "_fallTroughWith", global::FenleZo.Abandoned.Controllers.MultiItemInput.FallTrouhgKind.WithItem);
            Assert.True(input.Overlap(Vector3.zero) && !input.ClickCanFallTrough());
            view.items[0].Select();
            Assert.False(input.Overlap(Vector3.zero));
        }

        [Fact]
        public void ObjectSync()
        {
            // sync mirrors a onto b inverted; all maps the pair a, c onto d.
            GameObject a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c"), d = new GameObject("d");
            var sync = Make<ObjectSync>("sync");
            (sync.objFrom, sync.objTo, sync.inverse) = (a, b, true);
            var all = Make<ObjectArraySync>("all");
            (all.objFrom, all.objTo) = (new[] { a, c }, new[] { d });
            // With a off and c on, the inverted sync turns b on and d stays off; with both sources
            // on, b goes off and d comes on.
            a.SetActive(false);
            EngineHost.Frame();
            Assert.True(b.activeSelf);
            Assert.False(d.activeSelf);
            a.SetActive(true);
            EngineHost.Frame();
            Assert.False(b.activeSelf);
            Assert.True(d.activeSelf);
            // Turning inverse on for the array sync flips d off while both sources stay on.
            all.inverse = true;
            EngineHost.Frame();
            Assert.False(d.activeSelf);
        }

        [Fact]
        public void SceneLoader()
        {
            // One frame is enough for the loader to switch the scene, and its own object no longer
            // exists afterwards.
            Make<SceneLoader>("Loader").sceneName = "2ta1";
            EngineHost.Frame();
            Assert.Equal("2ta1", EngineHost.SceneName);
            Assert.Null(GameObject.Find("Loader"));
        }

        [Fact]
        public void ShakeController()
        {
            var shake = Make<ShakeController>("Shake");
            var box = new GameObject("box");
            box.transform.position = new Vector3(5, 5, 0);
            (shake.container, shake.condition, shake.shakesCount, shake.shakeDuration) = (box, Val(), 3, 0.1f);
            (shake.shakeDelta, shake.shakeEasing, shake.shakeOnce) = (new Vector2(1, 1), new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)), true);
            // With the condition at 0, 0.1 s of running leaves the box at (5, 5, 0).
            EngineHost.Run(0.1f);
            Assert.Equal(new Vector3(5, 5, 0), box.transform.position);
            ((ValueContainer)shake.condition).value = 1;
            // One frame after the condition turns on, the box has moved on x, by at most
            // shakeDelta (1 unit) on each axis.
            EngineHost.Frame();
            var p = box.transform.position;
            Assert.True(p.x != 5 && Mathf.Abs(p.x - 5) <= 1 && Mathf.Abs(p.y - 5) <= 1);
            // With shakeOnce, three shakes of 0.1 s end within 0.5 s and the box is back at its
            // start.
            EngineHost.Run(0.5f);
            Assert.Equal(new Vector3(5, 5, 0), box.transform.position);
            shake.shakeOnce = false; // held on: shakes repeat around the same place
            EngineHost.Run(1f);
            ((ValueContainer)shake.condition).value = 0;
            // After the condition goes back to 0, the repeating shakes stop and the box settles at
            // (5, 5, 0) within 0.5 s.
            EngineHost.Run(0.5f);
            Assert.Equal(new Vector3(5, 5, 0), box.transform.position);
        }

        [Fact]
        public void SkinSwitcher()
        {
            var sw = Make<SkinSwitcher>("Door");
            (sw.condition, sw.activeSkin, sw.inactiveSkin) = (Val(), "open", "closed");
            // The Spine SkeletonAnimation is already on the object right after Make, so its
            // skeleton can be read before the first frame.
            var skeleton = sw.GetComponent<Spine.Unity.SkeletonAnimation>().skeleton;
            // With the condition at 0, the first frame applies inactiveSkin.
            EngineHost.Frame();
            Assert.Equal("closed", skeleton.Skin.Name);
            ((ValueContainer)sw.condition).value = 1;
            EngineHost.Frame();
            Assert.Equal("open", skeleton.Skin.Name);
        }

        [Fact]
        public void VerticalScrollController()
        {
            var root = new GameObject("root");
            root.SetActive(false);
            var scroll = Make<VerticalScrollController>("Scroll", root);
            var go = Val();
            (scroll.defaultScroll, scroll.scrollHeight, scroll.oneScrollDuration) = (1, 10, 0.5f);
            scroll.scrollEasing = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
            scroll.scrolls = new[] { new VerticalScrollController.ScrollParam { condition = go, from = 1, to = 3 } };
            root.SetActive(true);
            // defaultScroll 1 times scrollHeight 10 gives a local y of 10.
            EngineHost.Frame();
            Assert.Equal(10, scroll.transform.localPosition.y);
            // A 0.1 s pulse on the condition starts the scroll from step 1 to 3. With linear
            // easing it reaches y 20 after 0.5 s (one oneScrollDuration) and 30 after another 0.6
            // s.
            go.value = 1;
            EngineHost.Run(0.1f);
            go.value = 0;
            EngineHost.Run(0.4f);
            Assert.Equal(20, scroll.transform.localPosition.y, 3);
            EngineHost.Run(0.6f);
            Assert.Equal(30, scroll.transform.localPosition.y);
            // Deactivating and reactivating root resets the position to defaultScroll, y 10,
            // without a frame.
            root.SetActive(false);
            root.SetActive(true);
            Assert.Equal(10, scroll.transform.localPosition.y);
        }

        [Fact]
        public void GestureManager()
        {
            var cam = Make<Camera>("Ingame Camera", new GameObject("Engine")).transform;
            var blocks = Make<BlockInputManager>("Blocks");
            var gm = Make<GestureManager>("Gestures");
            (gm.easingDuration, gm.easingCurve) = (0.5f, new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
            var tm = World();
            Make<Zenject.SceneContext>("Context");
            EngineHost.Frame();
            // The right arrow follows A's Right way, so the location becomes B.
            EngineHost.PressKey(KeyCode.RightArrow);
            EngineHost.Frame();
            Assert.Equal("B", tm.LocationName);
            // While gestures are disabled, a 500 px rightward drag is ignored. Once enabled, the
            // same drag follows B's Left way back to A, and B is deactivated.
            gm.DisableGestures();
            EngineHost.Drag(new Vector2(400, 360), new Vector2(900, 360));
            EngineHost.Run(0.06f);
            Assert.Equal("B", tm.LocationName);
            gm.EnableGestures();
            EngineHost.Drag(new Vector2(400, 360), new Vector2(900, 360));
            EngineHost.Run(0.06f);
            Assert.Equal("A", tm.LocationName);
            Assert.False(tm.locations[1].gameObject.activeSelf);
            // The up arrow starts the eased camera move. At 0.24 s, near the curve's peak, the
            // camera is above 0.5 and input is blocked.
            EngineHost.PressKey(KeyCode.UpArrow);
            EngineHost.Run(0.24f);
            Assert.True(cam.localPosition.y > 0.5f);
            Assert.True(blocks.IsBlocked);
            // A right arrow pressed during the move changes nothing: after 0.4 s more the camera
            // is back at zero, the block is lifted and the location is still A.
            EngineHost.PressKey(KeyCode.RightArrow);
            EngineHost.Run(0.4f);
            Assert.Equal("A", tm.LocationName);
            Assert.Equal(Vector3.zero, cam.localPosition);
            Assert.False(blocks.IsBlocked);
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void BlockInputManager()
        {
            var blocks = Make<BlockInputManager>("Blocks");
            EngineHost.Frame();
            // Adding "a" twice logs the duplicate message, and a single RemoveBlock clears it, so
            // blocks behave as a set of names, not a count.
            blocks.AddBlock("a");
            blocks.AddBlock("a");
            blocks.RemoveBlock("a");
            Assert.False(blocks.IsBlocked);
            Assert.Contains(EngineHost.Log, l => l.Contains("[a]. This block is already exists"));
            // RemoveAllBlocks clears every name at once.
            blocks.AddBlock("a");
            blocks.AddBlock("b");
            blocks.RemoveAllBlocks();
            Assert.False(blocks.IsBlocked);
            blocks.AddBlock("b");
            // The delayed removal keeps the block for 0.5 s: it is still blocked at 0.4 s and free
            // at 0.6 s.
            blocks.RemoveBlockWithDelay("b", 0.5f);
            EngineHost.Run(0.4f);
            Assert.True(blocks.IsBlocked);
            EngineHost.Run(0.2f);
            Assert.False(blocks.IsBlocked);
        }

        [Fact]
        public void DebugMenuUI()
        {
            var tm = World();
            var menu = Make<DebugMenuUI>("Debug");
            (menu.view, menu.locationText, menu.fpsText, menu.coordsText) = (new GameObject("view"), Make<Text>("loc"), Make<Text>("fps"), Make<Text>("xy"));
            Make<Zenject.SceneContext>("Context");
            // After the first frame the view is hidden, and the texts show location A, its
            // coordinates as "x/y" and an fps of 50.
            EngineHost.Frame();
            Assert.False(menu.view.activeSelf);
            Assert.Equal(("A", "1/2", "50"), (menu.locationText.text, menu.coordsText.text, menu.fpsText.text));
            menu.Toggle();
            Assert.True(menu.view.activeSelf);
            menu.Toggle();
            Assert.False(menu.view.activeSelf);
            // Only a Right way leaves A, so Up then Right end at B with "2/2"; after two 0.01 s
            // frames the fps text reads 60.
            menu.Up();
            menu.Right();
            EngineHost.Frame(0.01f);
            EngineHost.Frame(0.01f);
            Assert.Equal(("B", "2/2", "60"), (menu.locationText.text, menu.coordsText.text, menu.fpsText.text));
        }

        [Fact]
        public void Cola()
        {
            var button = Make<global::Abandoned.Cola.Button>("Button");
            // The mapper turns the button's state into events: the first Interact fires OnClick,
            // and the second, two frames later, fires OnClickOff.
            var mapper = button.gameObject.AddComponent<ButtonMapper>();
            string fired = "";
            mapper.OnClick.AddListener(() => fired += "on ");
            mapper.OnClickOff.AddListener(() => fired += "off ");
            // The counter cycles within 0 to maxValue 3: adding 1 to 3 wraps to 0, and subtracting
            // 1 from 0 wraps to 3.
            var counter = Val(3);
            (counter.cycleValue, counter.maxValue) = (true, 3);
            var setter = Make<ValueSetter>("Setter");
            (setter.condition, setter.target, setter.value) = (Val(1), Val(), 5);
            var split = Make<ValueSplitter>("Split");
            (split.sourceValue, split.splittedValues) = (Val(2.5), new[] { Val(), Val(), Val() });
            button.Interact();
            EngineHost.Frame();
            EngineHost.Frame();
            button.Interact();
            EngineHost.Frame();
            Assert.Equal("on off ", fired);
            counter.AddValue(1);
            Assert.Equal(0, counter.value);
            counter.AddValue(-1);
            Assert.Equal(3, counter.value);
            Assert.Equal(5, setter.target.Value);
            setter.condition.Value = 0;
            EngineHost.Frame();
            Assert.Equal(1, setter.target.Value);
            Assert.Equal(new double[] { 1, 1, 0 }, System.Array.ConvertAll(split.splittedValues, v => v.value));
        }

        // A holder at z 0 over a button at z 1, both at (2, 1): on the screen (784, 432), 72 px a unit.
        [Fact]
        public void Clicks()
        {
            var engine = new GameObject("Engine");
            Make<Camera>("Ingame Camera", engine);
            var blocks = engine.AddComponent<BlockInputManager>();
            engine.AddComponent<GestureManager>();
            engine.AddComponent<global::Abandoned.Cola.Clicker>();
            var tm = World();
            Make<InventoryController>("Inventory");
            var input = Make<MultiItemInput>("Holder");
            var button = Make<global::Abandoned.Cola.Button>("Button");
            (input.transform.position, button.transform.position) = (new Vector3(2, 1, 0), new Vector3(2, 1, 1));
            Make<Zenject.SceneContext>("Context");
            // Drags from fromX to the shared screen point and waits 0.06 s. With fromX 784 the
            // drag has no length and counts as a click.
            void Click(float fromX)
            {
                EngineHost.Drag(new Vector2(fromX, 432), new Vector2(784, 432));
                EngineHost.Run(0.06f);
            }
            // A click on the empty holder falls through and presses the button, setting its value
            // to 1.
            Click(784);
            Assert.Equal(1, button.value);
            // With _fallTroughWith set to 2, the click stops at the holder and the button keeps
            // value 1.
            Set(input, "_fallTroughWith", 2);
            Click(784);
            Assert.Equal(1, button.value);
            Set(input, "_fallTroughWith", 0);
            // With fall-through restored, a 300 px leftward drag is a swipe, not a click; the last
            // assertion shows the location has become B.
            Click(1084);
            // While the "reset" block is on, a click leaves the button untouched. Once the block
            // is removed, a click toggles the value back to 0.
            blocks.AddBlock("reset");
            Click(784);
            Assert.Equal(1, button.value);
            blocks.RemoveBlock("reset");
            Click(784);
            Assert.Equal((0, "B"), (button.value, tm.LocationName));
        }

        [Fact]
        public void Cursor()
        {
            Sprite arrow = new Sprite(), hand = new Sprite(), grab = new Sprite(), look = new Sprite();
            var ui = Make<SpriteCursorUI>("Cursor");
            ui.cursors = new[]
            {
                new SpriteCursorUI.CursorSprite { tag = "arrow", sprite = arrow },
                new SpriteCursorUI.CursorSprite { tag = "hand", sprite = hand, pressedSprite = grab },
                new SpriteCursorUI.CursorSprite { tag = "look", sprite = look },
            };
            var image = ui.GetComponent<Image>();
            var handler = Make<CursorHandler>("Door");
            handler.tag = "hand";
            var button = Make<CursorHandlerUI>("Button");
            button.tag = "look";
            GameObject locked = new GameObject("Lock"), activator = new GameObject("Popup");
            locked.SetActive(false);
            activator.SetActive(false);
            locked.AddComponent<CursorLock>().cursorTag = "hand";
            activator.AddComponent<CursorHandlerUIActivator>();
            // With nothing hovered, the cursor image shows the arrow.
            EngineHost.Frame();
            Assert.Same(arrow, image.sprite);
            // Mouse messages on the handler show its hand sprite on over and its pressedSprite on
            // down; up releases the press.
            handler.gameObject.BroadcastMessage("OnMouseOver", null, SendMessageOptions.RequireReceiver);
            Assert.Same(hand, image.sprite);
            handler.gameObject.BroadcastMessage("OnMouseDown", null, SendMessageOptions.RequireReceiver);
            Assert.Same(grab, image.sprite);
            handler.gameObject.BroadcastMessage("OnMouseUp", null, SendMessageOptions.RequireReceiver);
            // Entering the UI handler switches the cursor to its look tag.
            button.OnPointerEnter(new PointerEventData());
            Assert.Same(look, image.sprite);
            // An active CursorLock forces its hand tag; after the lock and the UI pointer are
            // gone, the still-hovered door keeps the hand.
            locked.SetActive(true);
            Assert.Same(hand, image.sprite);
            locked.SetActive(false);
            button.OnPointerExit(new PointerEventData());
            Assert.Same(hand, image.sprite);
            // An active CursorHandlerUIActivator brings back the arrow, and so does deactivating
            // the hovered handler.
            activator.SetActive(true);
            Assert.Same(arrow, image.sprite);
            activator.SetActive(false);
            handler.gameObject.SetActive(false);
            Assert.Same(arrow, image.sprite);
        }

        [Fact]
        public void GALLAVEXHelpers()
        {
            var leaf = new GameObject("Leaf");
            // The path is built from the root down, each name preceded by a slash.
            leaf.transform.parent = Child(new GameObject("Root"), "Child").transform;
            Assert.Equal("/Root/Child/Leaf", FenleZo.GALLAVEXHelpers.GetObjectPath(leaf.transform));
            // The start ratios are 0, 1.5 and 2. The chosen prefab has the highest ratio not above
            // the screen's: the default screen gives "wide", 2400x1080 (about 2.22) gives "ultra",
            // and 1024x768 (about 1.33) gives "any".
            var prefabs = new[] { ("any", 0f), ("wide", 1.5f), ("ultra", 2f) }.Select(p => new PrefabForAspectRatio { startAspectRatio = p.Item2, prefab = new GameObject(p.Item1) }).ToArray();
            Assert.Equal("wide", FenleZo.GALLAVEXHelpers.GetAspectRatioPrefab(prefabs).name);
            Setting("UNITY_SCREEN", "2400x1080");
            Assert.Equal("ultra", FenleZo.GALLAVEXHelpers.GetAspectRatioPrefab(prefabs).name);
            Setting("UNITY_SCREEN", "1024x768");
            Assert.Equal("any", FenleZo.GALLAVEXHelpers.GetAspectRatioPrefab(prefabs).name);
        }

        [Fact]
        public void InventoryHider()
        {
            var view = Make<InventoryView>("Inventory");
            // An active hider keeps the inventory view hidden; deactivating the hider shows the
            // view again.
            var hider = Make<InventoryHider>("Puzzle");
            Assert.False(view.gameObject.activeSelf);
            hider.gameObject.SetActive(false);
            Assert.True(view.gameObject.activeSelf);
        }

        [Fact]
        public void SliderController()
        {
            var slider = Make<SliderController>("Slider");
            (slider.sliderImage, slider.delta) = (slider.gameObject.AddComponent<Image>(), 0.3f);
            // 0.5 plus delta 0.3 gives 0.8, and Dec returns to 0.5; comparing to 4 decimal places
            // absorbs float rounding.
            slider.Value = 0.5f;
            slider.Inc();
            Assert.Equal(0.8f, slider.Value, 4);
            slider.Dec();
            Assert.Equal(0.5f, slider.Value, 4);
        }
    }
}
