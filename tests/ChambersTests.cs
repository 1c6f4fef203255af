using Abandoned;
using Abandoned.Audio;
using Abandoned.Cola.Components;
using Abandoned.Controllers;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Chambers;
using FenleZo.Cola;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests
{
    public class ChambersTests : EngineTest
    {
        private AudioManager audio;
        private GameObject engine, view;

        private void Managers(string scene)
        {
            EngineHost.SceneName = scene;
            engine = new GameObject("Engine");
            engine.SetActive(false);
            audio = Make<AudioManager>("AudioManager", engine);
            Make<SavesManager>("SavesManager", engine);
            Make<BlockInputManager>("BlockInputManager", engine);
        }

        // The menu with its screen prefabs (kept outside the scene, under an inactive holder).
        private MenuController Menu()
        {
            var menu = Make<MenuController>("Menu", engine);
            view = Child(menu.gameObject, "view", false);
            view.AddComponent<RectTransform>();
            menu.navAnimEasing = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            menu.deleteSavesScreen = Make<DeleteSavesScreen>("DeleteSaves", prefabs).gameObject;
            menu.creditsScreen = Make<MenuScreen>("Credits", prefabs).gameObject;
            var settings = Make<SettingsScreen>("Settings", prefabs);
            settings.soundOn = Child(settings.gameObject, "soundOn");
            settings.soundOff = Child(settings.gameObject, "soundOff");
            settings.musicOn = Child(settings.gameObject, "musicOn");
            settings.musicOff = Child(settings.gameObject, "musicOff");
            menu.settingsScreen = settings.gameObject;
            foreach (Transform t in prefabs.transform)
            {
                t.gameObject.AddComponent<RectTransform>();
            }
            engine.SetActive(true);
            EngineHost.Frame();
            return menu;
        }

        private float ViewX()
        {
            return ((RectTransform)view.transform).anchoredPosition.x;
        }

        [Fact]
        public void ChambersMenu()
        {
            PlayerPrefs.SetInt("audio_music_muted", 1);
            Managers("ta1");
            var menu = Menu();
            var music = audio.GetComponent<AudioSource>();
            menu.ShowScreen();
            Assert.True(view.activeSelf);
            Assert.Equal("ChambersMenuMsc", music.clip.name);
            Assert.False(audio.IsMusicMuted);

            menu.OpenSettingsScreen();
            EngineHost.Run(0.5f);
            Assert.InRange(ViewX(), -4000, -600);
            EngineHost.Run(0.6f);
            Assert.Equal(-4620, ViewX());
            menu.OpenCreditsScreen();
            EngineHost.Run(1.1f);
            Assert.Equal(-9240, ViewX());
            var credits = view.transform.Find("Credits(Clone)");
            Assert.Equal(9240, credits.localPosition.x);
            Assert.Equal(4620, view.transform.Find("Settings(Clone)").localPosition.x);

            credits.GetComponent<MenuScreen>().CloseScreen();
            EngineHost.Run(1.1f);
            Assert.Equal(-4620, ViewX());
            Assert.Null(view.transform.Find("Credits(Clone)"));
            view.GetComponentInChildren<SettingsScreen>().CloseScreen();
            EngineHost.Run(1.1f);
            Assert.Equal(0, ViewX());
            menu.DeleteSaves();
            EngineHost.Run(1.1f);
            Assert.Equal(-4620, ViewX());
            Assert.NotNull(view.GetComponentInChildren<DeleteSavesScreen>());

            menu.HideScreen();
            Assert.False(view.activeSelf);
            Assert.False(music.isPlaying);
            Assert.True(audio.IsMusicMuted);
            menu.ShowScreen();
            menu.Play();
            Assert.False(view.activeSelf);
            menu.Exit();
            Assert.True(EngineHost.QuitRequested);
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void ChambersSettings()
        {
            PlayerPrefs.SetString("saves_ta1", "a");
            Managers("ta1");
            var menu = Menu();
            audio.MuteVolume();
            menu.ShowScreen();
            menu.OpenSettingsScreen();
            EngineHost.Run(1.1f);
            var settings = view.GetComponentInChildren<SettingsScreen>();
            Assert.False(settings.soundOn.activeSelf);
            Assert.True(settings.soundOff.activeSelf);
            Assert.True(settings.musicOn.activeSelf);
            Assert.False(settings.musicOff.activeSelf);
            settings.SoundOn();
            settings.MusicOff();
            Assert.True(settings.soundOn.activeSelf && !settings.soundOff.activeSelf);
            Assert.True(settings.musicOff.activeSelf && !settings.musicOn.activeSelf);
            Assert.False(audio.IsVolumeMuted);
            Assert.Equal(1, PlayerPrefs.GetInt("audio_music_muted"));

            menu.DeleteSaves();
            EngineHost.Frame();
            view.GetComponentInChildren<DeleteSavesScreen>().DeleteSaves();
            Assert.False(PlayerPrefs.HasKey("saves_ta1"));
            EngineHost.Frame();
            Assert.Equal("2ta1", EngineHost.SceneName);

            // RestartGameController restarts the scene it is shown in.
            PlayerPrefs.SetString("saves_ta1", "a");
            Managers("ta3");
            var restart = Child(engine, "Restart", false);
            restart.AddComponent<RestartGameController>();
            engine.SetActive(true);
            EngineHost.Frame();
            Assert.Equal("ta3", EngineHost.SceneName);
            restart.SetActive(true);
            Assert.False(PlayerPrefs.HasKey("saves_ta1"));
            EngineHost.Frame();
            Assert.Equal("2ta3", EngineHost.SceneName);
        }

        [Fact]
        public void Logic14()
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            var transitions = Make<TransitionManager>("TransitionManager", root);
            var cells = new Location[6];
            for (int i = 0; i < 6; i++)
            {
                cells[i] = Make<Location>("cell" + i, root);
                cells[i].identifier = "c" + i;
                cells[i].gameObject.SetActive(i == 0);
            }
            transitions.locations = cells;
            var logic = Make<FenleZo.Chambers.Logic14>("Logic14", root);
            logic.locationRows = new[]
            {
                new FenleZo.Chambers.Logic14.LocationsRow { cells = new[] { cells[0], cells[1], cells[2] } },
                new FenleZo.Chambers.Logic14.LocationsRow { cells = new[] { cells[3], cells[4], cells[5] } }
            };
            var opened = Make<ValueContainer>("Opened", root);
            opened.value = 5;
            logic.openedValue = opened;
            Make<SceneContext>("SceneContext", root);
            root.SetActive(true);
            EngineHost.Frame();
            Assert.Equal(0, opened.value);

            // Each step, then the cell OpenScreen shows.
            System.Action[] moves = { logic.Left, logic.Right, logic.Down, logic.Right, logic.Up, logic.Left };
            int[] shown = { 2, 0, 3, 4, 1, 0 };
            for (int i = 0; i < moves.Length; i++)
            {
                moves[i]();
                logic.OpenScreen();
                Assert.Equal(cells[shown[i]], transitions.Current);
                Assert.Single(cells, c => c.gameObject.activeSelf);
            }
            Assert.Equal(1, opened.value);
        }

        private LogicSafe safe;
        private Animator dial, fixate;
        private ValueContainer solved;

        private void Safe()
        {
            Managers("ta2");
            var root = Child(engine, "Safe");
            var button = Make<Abandoned.Cola.Button>("Turn", root);
            var variomator = Make<Variomator>("Dial", root);
            variomator.value = button;
            variomator.animator = dial = variomator.gameObject.AddComponent<Animator>();
            safe = Make<LogicSafe>("LogicSafe", root);
            safe.combination = new[] { 2, 3 };
            safe.safeVariomator = variomator;
            safe.turnButton = button;
            safe.fixateAnimator = fixate = safe.gameObject.AddComponent<Animator>();
            safe.solvedValue = solved = Make<ValueContainer>("Solved", root);
            engine.SetActive(true);
            EngineHost.Frame();
        }

        // Turns the dial (one button press a turn), then leaves it still.
        private void Turn(int turns, float still = 1.1f)
        {
            for (int i = 0; i < turns; i++)
            {
                safe.turnButton.Interact();
                EngineHost.Run(0.5f);
            }
            EngineHost.Run(still);
        }

        [Fact]
        public void LogicSafe()
        {
            Safe();
            Turn(2, 0.9f);
            Assert.Empty(fixate.triggers);
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { "fixate" }, fixate.triggers);
            Turn(1);
            Assert.Equal(2, fixate.triggers.Count);
            Assert.Equal(1, solved.value);
            Assert.Equal(3, dial.triggers.Count);
        }

        [Fact]
        public void LogicSafeResetTurns()
        {
            Safe();
            Turn(1);
            Turn(2);
            Assert.Equal(0, solved.value);
            Assert.True(Singleton<BlockInputManager>.Instance.IsBlocked);
            EngineHost.Run(6.6f);
            Assert.False(Singleton<BlockInputManager>.Instance.IsBlocked);
            Assert.Equal(16, dial.triggers.Count);
            Assert.Equal(2, fixate.triggers.Count);
            Turn(2);
            Turn(1);
            Assert.Equal(1, solved.value);
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
        }
    }
}
