/*
 * Each test boots the menu with LoaderScene.Build, names the current scene and runs simulated
 * time, then checks screen visibility, texts, PlayerPrefs and log lines. Setting resets the
 * engine, so tests that change the platform, screen or system language boot again afterwards. Lang
 * writes a language file into the test's data folder and points localization at it. It gives
 * discountVip and deleteConfirmMessage the same text, so formatted arguments can be checked
 * directly.
 */
using System.IO;
using System.Linq;
using Abandoned.Audio;
using Example;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.Settings;
using FenleZo.Abandoned.UI;
using FenleZo.Abandoned.UI.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The mobile menu: the Loader scene (or its menu inside chapter scene) run as the start builds it.
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// By default it runs 2.1 s, just past the point where the auto-saves screen gives way to
        /// the main menu, which the Loader test shows happens between 1.9 s and 2.1 s.
        /// </summary>
        static MenuController Boot(float seconds = 2.1f, string scene = "Loader")
        {
            var menu = LoaderScene.Build();
            EngineHost.SceneName = scene;
            EngineHost.Run(seconds);
            return menu;
        }

        /// <summary>
        /// A screen counts as shown when its view object is active.
        /// </summary>
        static bool Shown(BaseScreen screen) => LoaderScene.View(screen).activeSelf;

        static string Text(Component text) => text.GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// The frame after the key press lets the back handling run before the test checks screens.
        /// </summary>
        static void Escape()
        {
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
        }

        static void NoException() => Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));

        // A language file whose text for the scene's keys is `text`.
        void Lang(string code, string text)
        {
            var dir = Path.Combine(DataDir, "lang");
            Directory.CreateDirectory(dir);
            // Both keys get the same text, so "{0}" tests formatting on the main menu and on the
            // delete prompt alike.
            File.WriteAllText(Path.Combine(dir, code + ".txt"), "discountVip=" + text + "\ndeleteConfirmMessage=" + text);
            Setting("SMARTLOCALIZATION_PATH", dir);
        }

        [Fact]
        public void Loader()
        {
            var menu = Boot(1.9f);
            Assert.True(menu.IsLoaderScene && Shown(menu.autoSavesScreen));
            Assert.False(Shown(menu.mainMenuScreen) || Shown(menu.loaderScreen));
            EngineHost.Run(0.2f);
            Assert.True(Shown(menu.mainMenuScreen));
            Assert.False(Shown(menu.autoSavesScreen));
            // Click returns true when the button was found; the play screen appears only on the
            // next frame.
            Assert.True(EngineHost.Click("play"));
            Assert.False(Shown(menu.playScreen));
            EngineHost.Frame();
            Assert.True(Shown(menu.playScreen));
            // "play2" cannot be clicked here, so Click returns false.
            Assert.False(EngineHost.Click("play2"));
            NoException();
        }

        [Fact]
        public void MainMenu()
        {
            Lang("en", "Save {0}%");
            var main = Boot().mainMenuScreen;
            // On the default screen the wide back and the VIP image are shown, and 43 is formatted
            // into the discount text.
            Assert.True(main.vipImage.activeSelf && main.backWide.activeSelf);
            Assert.False(main.backShort.activeSelf);
            Assert.Equal("Save 43%", Text(main.discountVip));
            // With chapter 3 unlocked, reopening the menu hides the VIP image.
            PlayerPrefs.SetInt("chapter_unlocked_3", 1);
            main.OpenMenu();
            Assert.False(main.vipImage.activeSelf);
            // Escape on the main menu requests quitting.
            Escape();
            Assert.True(EngineHost.QuitRequested);
            // A 4:3 screen needs a new boot, and then shows the short back instead of the wide
            // one.
            Setting("UNITY_SCREEN", "1024x768");
            main = Boot().mainMenuScreen;
            Assert.True(main.backShort.activeSelf);
            Assert.False(main.backWide.activeSelf);
        }

        [Fact]
        public void PlayScreen()
        {
            Lang("en", "Delete chapter {0}?");
            // Chapter 1 is stored as locked, yet opening the play screen shows it as playable and
            // writes 1 back to its unlock key.
            PlayerPrefs.SetInt("chapter_unlocked_1", 0);
            var menu = Boot();
            var play = menu.playScreen;
            ChapterPlayController c1 = play.chapterPlayController1, c2 = play.chapterPlayController2;
            menu.mainMenuScreen.OpenPlay();
            Assert.True(Shown(play) && c1.availableObject.activeSelf && c1.playButton.activeSelf && c2.unavailableObject.activeSelf);
            Assert.False(c1.unavailableObject.activeSelf || c2.availableObject.activeSelf || c1.continueButton.activeSelf || c1.deleteSavesButton.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("chapter_unlocked_1"));
            // A saves entry for chapter 1 replaces Play with Continue and Delete.
            PlayerPrefs.SetString("saves_ta1", "a:SaveValue=1");
            menu.mainMenuScreen.OpenPlay();
            Assert.True(c1.continueButton.activeSelf && c1.deleteSavesButton.activeSelf);
            Assert.False(c1.playButton.activeSelf);
            // The prompt formats the chapter number into the message. Yes removes the saves key,
            // hides the prompt and hides Continue.
            play.DeleteConfirmShow(1);
            Assert.True(play.deleteConfirmScreen.activeSelf);
            Assert.Equal("Delete chapter 1?", Text(play.deleteConfirmMessage));
            play.DeleteConfirmYes();
            Assert.False(PlayerPrefs.HasKey("saves_ta1") || play.deleteConfirmScreen.activeSelf || c1.continueButton.activeSelf);
            // Playing chapter 2 while in scene ta2 only hides the play screen. From Loader,
            // chapter 1 switches the scene on the next frame.
            EngineHost.SceneName = "ta2";
            c2.Play();
            Assert.False(Shown(play));
            EngineHost.SceneName = "Loader";
            c1.Play();
            EngineHost.Frame();
            Assert.Equal("2ta1", EngineHost.SceneName);
            NoException();
        }

        [Fact]
        public void Shop()
        {
            var menu = Boot();
            var shop = menu.shopScreen;
            menu.mainMenuScreen.OpenPlay();
            // Buying the locked second chapter opens the shop with all four prices filled in.
            menu.playScreen.chapterPlayController2.Buy();
            Assert.True(Shown(shop));
            Assert.Equal(new[] { "$2.99", "$2.99", "$4.49", "$1.99" }, new[] { shop.priceChapter2.text, shop.priceChapter3.text, shop.priceVip.text, shop.priceNoAds.text });
            // The restore button is hidden on the default platform, and calling restore there logs
            // that it is not supported.
            Assert.False(shop.restorePurchasesObject.activeSelf);
            // A purchase shows the wait layer. The unpaid purchase ends within 0.1 s, hiding the
            // layer without opening the play screen.
            shop.BuyChapter(2);
            Assert.True(menu.paymentWaitLayer.activeSelf);
            EngineHost.Run(0.1f);
            Assert.False(menu.paymentWaitLayer.activeSelf || Shown(menu.playScreen));
            // With paymentWaitTimer at 1 s, the layer is still up at 0.9 s and hidden by 1.1 s.
            menu.paymentWaitTimer = 1f;
            menu.StartPaymentWait();
            EngineHost.Run(0.9f);
            Assert.True(menu.paymentWaitLayer.activeSelf);
            EngineHost.Run(0.2f);
            Assert.False(menu.paymentWaitLayer.activeSelf);
            shop.RestorePurchases();
            Assert.Contains(EngineHost.Log, l => l.StartsWith("RestorePurchases FAIL. Not supported"));
            NoException();
            // On iPhone the restore button is shown, and restoring logs its continuing result as
            // False.
            Setting("UNITY_PLATFORM", "IPhonePlayer");
            menu = Boot();
            menu.mainMenuScreen.OpenShop();
            Assert.True(menu.shopScreen.restorePurchasesObject.activeSelf);
            menu.shopScreen.RestorePurchases();
            EngineHost.Run(0.1f);
            Assert.Contains(EngineHost.Log, l => l.StartsWith("RestorePurchases continuing: False"));
            // Bought before the play screen was ever shown.
            UnityPurchasing.TestPays = p => p.definition.id == PurchaseManager.PRODUCT_CHAPTER_23;
            menu.shopScreen.BuyChapter(23);
            EngineHost.Run(0.1f);
            Assert.True(Shown(menu.playScreen) && menu.playScreen.chapterPlayController3.availableObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        }

        [Fact]
        public void Settings()
        {
            var menu = Boot();
            var s = menu.settingsScreen;
            menu.mainMenuScreen.OpenSettings();
            Assert.True(s.soundOnObject.activeSelf && s.musicOnObject.activeSelf);
            // Sound and music settings persist across reopening the screen: the sound volume reads
            // 0 and the stored music volume is 0.
            s.SoundOff();
            s.MusicOff();
            s.OpenMainMenu();
            menu.mainMenuScreen.OpenSettings();
            Assert.False(s.soundOnObject.activeSelf || s.musicOnObject.activeSelf);
            Assert.Equal(0f, AudioManager.Instance.GetSoundVolume());
            Assert.Equal(0f, PlayerPrefs.GetFloat("audio_music_volume", 1));
            s.SoundOn();
            s.MusicOn();
            Assert.True(s.soundOnObject.activeSelf && s.musicOnObject.activeSelf && AudioManager.Instance.GetMusicVolume() == 1);
            // On the default platform, rating opens no URL; on Android and iPhone the last log
            // line opens that platform's rate link.
            s.OpenRate();
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("OpenURL"));
            s.OpenLanguage();
            Assert.True(Shown(menu.languageScreen));
            s.OpenHelp();
            Assert.True(Shown(menu.helpScreen));
            s.OpenShop();
            Assert.True(Shown(menu.shopScreen));
            foreach (var (platform, url) in new[] { ("Android", s.googlePlayRateLink), ("IPhonePlayer", s.iosRateLink) })
            {
                Setting("UNITY_PLATFORM", platform);
                Boot(0.1f).settingsScreen.OpenRate();
                Assert.Equal("OpenURL " + url, EngineHost.Log.Last());
            }
        }

        [Fact]
        public void Language()
        {
            Lang("en", "Save {0}%");
            Lang("de-DE", "Spare {0}%");
            var menu = Boot();
            TMP_FontAsset origin = ScriptableObject.CreateInstance<TMP_FontAsset>(), german = ScriptableObject.CreateInstance<TMP_FontAsset>();
            // For de-DE the font settings replace origin with german; before any language change
            // the label keeps origin.
            Singleton<SettingsManager>.Instance.fontSettings.langFonts = new[] { new FontSettings.LangFonts { lang = "de-DE",
                replaceFonts = new[] { new FontSettings.ReplaceFonts { originFont = origin, replaceFont = german } } } };
            var label = Make<TextMeshProUGUI>("Label", menu.transform.parent.gameObject);
            label.font = origin;
            label.gameObject.AddComponent<FontSwitcher>();
            Assert.Same(origin, label.font);
            menu.mainMenuScreen.OpenSettings();
            menu.settingsScreen.OpenLanguage();
            // Setting the language returns to the settings screen, and the FontSwitcher swaps the
            // label's font at once.
            menu.languageScreen.SetLanguage("de-DE");
            Assert.True(Shown(menu.settingsScreen));
            Assert.Same(german, label.font);
            menu.settingsScreen.OpenMainMenu();
            Assert.Equal("Spare 43%", Text(menu.mainMenuScreen.discountVip));
            // NewRun and Reset start a fresh run, and the chosen language still applies after
            // booting again.
            NewRun();
            EngineHost.Reset();
            Assert.Equal("Spare 43%", Text(Boot().mainMenuScreen.discountVip));
            NoException();
        }

        [Fact]
        public void LanguageFromSystem()
        {
            // A German system language maps to de-DE, while Hungarian falls back to en.
            foreach (var (system, code) in new[] { ("German", "de-DE"), ("Hungarian", "en") })
            {
                Setting("UNITY_SYSTEM_LANGUAGE", system);
                Boot(0.1f);
                Assert.Equal(code, Singleton<LocaleManager>.Instance.GetLanguageCode());
            }
        }

        [Fact]
        public void HelpAndCredits()
        {
            var menu = Boot();
            var help = menu.helpScreen;
            menu.mainMenuScreen.OpenSettings();
            menu.settingsScreen.OpenHelp();
            var slides = LoaderScene.View(help).transform;
            // Exactly one of the three slides is active, matching the loop index. Next on the last
            // slide returns to the main menu and hides help.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i, Enumerable.Range(0, 3).Single(k => slides.GetChild(k).gameObject.activeSelf));
                help.NextHelpSlide();
            }
            Assert.True(Shown(menu.mainMenuScreen));
            Assert.False(Shown(help));
            menu.mainMenuScreen.OpenInfo();
            Assert.True(Shown(menu.infoScreen));
            // Escape on the info screen returns to the main menu.
            Escape();
            Assert.True(Shown(menu.mainMenuScreen));
        }

        [Fact]
        public void Hints()
        {
            // Booted in the chapter scene ta2, so hints and the walkthrough have a scene to refer
            // to.
            var menu = Boot(0.1f, "ta2");
            var hints = menu.hintsScreen;
            var icon = Make<HintIconController>("HintIcon", menu.transform.parent.gameObject);
            icon.hintTimerImage = Make<Image>("Timer", icon.gameObject);
            Advertisement.ViewerResult = ShowResult.Finished;
            hints.ShowScreen();
            // The hint screen stays shown until the rewarded ad finishes on a later frame, then it
            // hides.
            hints.UseHint();
            Assert.True(Shown(hints));
            EngineHost.Run(0.1f);
            Assert.Contains("Advertisement.Show rewardedVideo: Finished", EngineHost.Log);
            Assert.False(Shown(hints));
            // After 30 s the timer image is visible and about half filled; by 60.3 s in all it is
            // hidden again.
            EngineHost.Run(30);
            Assert.True(icon.hintTimerImage.gameObject.activeSelf);
            Assert.InRange(icon.hintTimerImage.fillAmount, 0.48f, 0.52f);
            EngineHost.Run(30.2f);
            Assert.False(icon.hintTimerImage.gameObject.activeSelf);
            // The walkthrough screen opens within 0.1 s and loads a web view for the current
            // scene.
            hints.OpenWalkthrough();
            EngineHost.Run(0.1f);
            Assert.True(Shown(menu.walkthroughScreen));
            Assert.Contains("UniWebView Load https://video.example/ta2", EngineHost.Log);
            // With noAds set, UseHint turns hints on without showing another ad, so the count of
            // ad log lines stays the same.
            PlayerPrefs.SetInt("noAds", 1);
            int ads = EngineHost.Log.Count(l => l.StartsWith("Advertisement.Show"));
            hints.UseHint();
            Assert.True(Singleton<HintManager>.Instance.IsHintsActive);
            Assert.Equal(ads, EngineHost.Log.Count(l => l.StartsWith("Advertisement.Show")));
            NoException();
        }

        [Fact]
        public void RateUs()
        {
            var menu = Boot(0.1f);
            var rate = Make<RateUsScreen>("RateUsScreen", menu.transform.parent.gameObject);
            var view = Child(rate.gameObject, "view");
            // The rate screen shows on the first request; once hidden, a later ShowRateUs leaves
            // it hidden.
            rate.ShowRateUs();
            Assert.True(view.activeSelf);
            rate.HideScreen();
            rate.ShowRateUs();
            Assert.False(view.activeSelf);
        }

        [Fact]
        public void BackKey()
        {
            var menu = Boot();
            // Escape on the language screen opened from settings returns to settings. A second
            // Escape at once is ignored and settings stay shown.
            menu.mainMenuScreen.OpenSettingsFromGame();
            menu.settingsScreen.OpenLanguage();
            Escape();
            Assert.True(Shown(menu.settingsScreen));
            Escape();
            Assert.True(Shown(menu.settingsScreen));
            // After 0.5 s, Escape closes settings without showing the main menu and without
            // quitting.
            EngineHost.Run(0.5f);
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame(0.01f); // no fixed step in this frame
            Assert.False(Shown(menu.settingsScreen) || Shown(menu.mainMenuScreen) || EngineHost.QuitRequested);
        }

        [Fact]
        public void Ads()
        {
            Boot(0.1f);
            // Neither callback runs during the call; on the next frame Finished calls the success
            // callback, and Skipped or Failed call the error callback.
            foreach (var result in new[] { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed })
            {
                string got = null;
                Advertisement.ViewerResult = result;
                Singleton<AdsManager>.Instance.ShowRewardedVideo(() => got = "done", () => got = "error");
                Assert.Null(got);
                EngineHost.Frame();
                Assert.Equal(result == ShowResult.Finished ? "done" : "error", got);
            }
            // Leaving out the error callback raises no exception.
            Singleton<AdsManager>.Instance.ShowRewardedVideo(() => { });
            EngineHost.Frame();
            NoException();
        }
    }
}
