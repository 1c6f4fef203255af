/*
 * Builds a small menu scene in code and drives it through its screen methods and simulated key
 * presses, checking results through view visibility, PlayerPrefs, the audio component and
 * EngineHost's log. Scene puts the context, audio, saves, locale and menu components on one
 * inactive Engine object and gives the menu six screens, each with a "view" child. It then
 * activates Engine and runs one frame. PlayerPrefs values written before Scene is called are in
 * place when the components start.
 */
using Abandoned.Audio;
using FenleZo;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.UI.Steam;
using FenleZo.Abandoned.UI.Steam.Screens;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SteamMenuTests : EngineTest
    {
        /// <summary>
        /// Set by Scene so the tests can read the music AudioSource and the mute flags afterwards.
        /// </summary>
        private AudioManager audio;

        // A chapter scene with the Steam menu, as its scene file holds it.
        private MenuController Scene(string scene)
        {
            // The scene name is set before any component exists, so startup code sees the chapter:
            // "ta2" leads the test to expect background and title index 1, "ta3" index 2.
            EngineHost.SceneName = scene;
            var engine = new GameObject("Engine");
            // Engine stays inactive until every screen and array field is assigned, so the
            // components' startup code never sees unset fields.
            engine.SetActive(false);
            Make<GlobalContext>("GlobalContext", engine);
            audio = Make<AudioManager>("AudioManager", engine);
            Make<SavesManager>("SavesManager", engine);
            Make<LocaleManager>("LocaleManager", engine);
            var menu = Make<MenuController>("MenuController", engine);
            menu.loaderScreen = Screen<BaseScreen>("Loader", menu);
            menu.mainMenuScreen = Screen<MainMenuScreen>("Main", menu);
            menu.deleteSavesScreen = Screen<DeleteSavesScreen>("DeleteSaves", menu);
            menu.languageScreen = Screen<LanguageScreen>("Language", menu);
            menu.seriesScreen = Screen<SeriesScreen>("Series", menu);
            menu.infoScreen = Screen<BaseScreen>("Info", menu);
            var main = menu.mainMenuScreen;
            // Three backgrounds and three titles, one per chapter; after startup only the entry
            // matching the scene is expected active.
            main.backs = new[] { Child(View(main), "back1"), Child(View(main), "back2"), Child(View(main), "back3") };
            main.titles = new[] { Child(View(main), "title1"), Child(View(main), "title2"), Child(View(main), "title3") };
            menu.seriesScreen.series = new[] { Child(View(menu.seriesScreen), "ta1"), Child(View(menu.seriesScreen), "ta2") };
            engine.SetActive(true);
            // One frame lets the now-active components run their per-frame code before the tests
            // assert.
            EngineHost.Frame();
            return menu;
        }

        private static T Screen<T>(string name, MenuController menu) where T : BaseScreen
        {
            // Every screen gets a child literally named "view", which View looks up by name;
            // without it Find returns null and View throws.
            var screen = Make<T>(name, menu.gameObject);
            Child(screen.gameObject, "view");
            return screen;
        }

        private static GameObject View(BaseScreen screen)
        {
            return screen.transform.Find("view").gameObject;
        }

        private bool[] Views(MenuController m)
        {
            // The order here is the order of every expected array in the tests: loader, main,
            // delete saves, language, series, info.
            return new[] { View(m.loaderScreen).activeSelf, View(m.mainMenuScreen).activeSelf, View(m.deleteSavesScreen).activeSelf,
                View(m.languageScreen).activeSelf, View(m.seriesScreen).activeSelf, View(m.infoScreen).activeSelf };
        }

        [Fact]
        public void SteamMenu()
        {
            // Written before the scene starts. The test still expects music playing and not muted
            // at startup, and muted again only after Play.
            PlayerPrefs.SetInt("audio_music_muted", 1);
            var menu = Scene("ta2");
            var main = menu.mainMenuScreen;
            var music = audio.GetComponent<AudioSource>();
            Assert.Equal(new[] { false, true, false, false, false, false }, Views(menu));
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(main.backs, b => b.activeSelf));
            Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(main.titles, t => t.activeSelf));
            Assert.True(music.isPlaying);
            Assert.Equal("Abandoned", music.clip.name);
            Assert.False(audio.IsMusicMuted);

            main.OpenSeries();
            // Series opens alongside the main menu rather than replacing it, and shows only the
            // entry for the current chapter.
            Assert.Equal(new[] { false, true, false, false, true, false }, Views(menu));
            Assert.False(menu.seriesScreen.series[0].activeSelf);
            Assert.True(menu.seriesScreen.series[1].activeSelf);
            menu.seriesScreen.OpenTa1Link();
            menu.seriesScreen.OpenTa2Link();
            // Both link calls must appear in EngineHost.Log, in call order, as lines starting with
            // "OpenURL".
            Assert.Equal(new[] { "OpenURL https://store.steampowered.com/app/389270/Through_Abandoned/",
                "OpenURL https://store.steampowered.com/app/513340/Through_Abandoned_2_The_Forest/" },
                EngineHost.Log.FindAll(l => l.StartsWith("OpenURL")));
            EngineHost.PressKey(KeyCode.Escape);
            // Key input takes effect only during a frame, so Escape closes the series screen only
            // after Frame runs.
            EngineHost.Frame();
            Assert.Equal(new[] { false, true, false, false, false, false }, Views(menu));

            main.OpenLanguage();
            Assert.True(View(menu.languageScreen).activeSelf);
            menu.languageScreen.SetLanguage("de-DE");
            Assert.Equal("de-DE", PlayerPrefs.GetString("savedLang"));
            Assert.Equal("de-DE", Singleton<LocaleManager>.Instance.GetLanguageCode());
            menu.languageScreen.BackButton();
            main.OpenCredits();
            Assert.Equal(new[] { false, true, false, false, false, true }, Views(menu));
            menu.infoScreen.BackButton();
            Assert.Equal(new[] { false, true, false, false, false, false }, Views(menu));

            main.SoundOff();
            Assert.True(audio.IsVolumeMuted);
            main.SoundOn();
            Assert.False(audio.IsVolumeMuted);
            main.MusicOff();
            Assert.Equal(1, PlayerPrefs.GetInt("audio_music_muted"));
            main.MusicOn();
            Assert.Equal(0, PlayerPrefs.GetInt("audio_music_muted"));

            main.Play();
            // A fresh bool[6] is all false: Play hides every screen's view, including the main
            // menu.
            Assert.Equal(new bool[6], Views(menu));
            Assert.False(music.isPlaying);
            Assert.True(audio.IsMusicMuted);
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void SteamMenuDeleteSaves()
        {
            // Saves for two chapters, so the test can show that only the current scene's key
            // ("ta3") is removed.
            PlayerPrefs.SetString("saves_ta1", "a");
            PlayerPrefs.SetString("saves_ta3", "b");
            var menu = Scene("ta3");
            Assert.True(menu.mainMenuScreen.backs[2].activeSelf);
            menu.mainMenuScreen.DeleteSaves();
            Assert.True(View(menu.deleteSavesScreen).activeSelf);
            menu.deleteSavesScreen.DeleteSaves();
            Assert.False(PlayerPrefs.HasKey("saves_ta3"));
            Assert.True(PlayerPrefs.HasKey("saves_ta1"));
            // The scene change shows up only after a frame has run.
            EngineHost.Frame();
            Assert.Equal("2ta3", EngineHost.SceneName);
        }
    }
}
