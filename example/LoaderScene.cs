using Abandoned.Audio;
using FenleZo;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.Settings;
using FenleZo.Abandoned.UI;
using FenleZo.Abandoned.UI.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// The mobile game's Loader scene, built in code from the real classes as the scene file holds them.
    /// </summary>
    public static class LoaderScene
    {
        public static MenuController Build()
        {
            EngineHost.SceneName = "Loader";
            var engine = new GameObject("Engine");
            engine.SetActive(false);
            var canvas = new GameObject("Canvas");
            canvas.SetActive(false);

            Add<GlobalContext>("GlobalContext", engine);
            Add<AudioManager>("AudioManager", engine).clickSound = new AudioClip { name = "click" };
            Add<BlockInputManager>("BlockInputManager", engine);
            Add<LocaleManager>("LocaleManager", engine);
            Add<SavesManager>("SavesManager", engine);
            Add<SettingsManager>("SettingsManager", engine).fontSettings = ScriptableObject.CreateInstance<FontSettings>();
            Add<PurchaseManager>("PurchaseManager", engine);
            var promo = Add<PromoManager>("PromoManager", engine);
            promo.frontImage = PromoImage("Front", canvas);
            promo.promoImage = PromoImage("Promo", canvas);
            promo.endImage = PromoImage("End", canvas);
            Add<AdsManager>("AdsManager", engine);
            var hints = Add<HintManager>("HintManager", engine);
            hints.hintDuration = 60f;
            hints.highlightBlinkDuration = 1f;
            hints.highlightColor = new Color(1, 1, 0, 1);

            var menu = Add<MenuController>("MenuController", canvas);
            menu.loaderScreen = Screen<BaseScreen>("LoaderScreen", menu);
            menu.autoSavesScreen = Screen<AutoSavesScreen>("AutoSavesScreen", menu);

            var main = menu.mainMenuScreen = Screen<MainMenuScreen>("MainMenuScreen", menu);
            main.vipImage = Child("vip", View(main));
            main.backWide = Child("backWide", View(main));
            main.backShort = Child("backShort", View(main));
            main.discountVip = Text("discountVip", View(main));

            var play = menu.playScreen = Screen<PlayScreen>("PlayScreen", menu);
            play.chapterPlayController1 = Chapter(1, true, View(play));
            play.chapterPlayController2 = Chapter(2, false, View(play));
            play.chapterPlayController3 = Chapter(3, false, View(play));
            play.deleteConfirmScreen = Child("deleteConfirm", View(play));
            play.deleteConfirmScreen.SetActive(false);
            play.deleteConfirmMessage = Text("deleteConfirmMessage", play.deleteConfirmScreen);

            var shop = menu.shopScreen = Screen<ShopScreen>("ShopScreen", menu);
            shop.restorePurchasesObject = Child("restorePurchases", View(shop));
            shop.priceChapter2 = Add<Text>("priceChapter2", View(shop));
            shop.priceChapter3 = Add<Text>("priceChapter3", View(shop));
            shop.priceVip = Add<Text>("priceVip", View(shop));
            shop.priceNoAds = Add<Text>("priceNoAds", View(shop));
            shop.discountVip = Text("discountVip", View(shop));

            var settings = menu.settingsScreen = Screen<SettingsScreen>("SettingsScreen", menu);
            settings.iosRateLink = "https://apps.apple.com/app/rate";
            settings.googlePlayRateLink = "https://play.google.com/store/apps/rate";
            settings.soundOnObject = Child("soundOn", View(settings));
            settings.musicOnObject = Child("musicOn", View(settings));

            menu.languageScreen = Screen<LanguageScreen>("LanguageScreen", menu);
            menu.infoScreen = Screen<InfoScreen>("InfoScreen", menu);

            var walkthrough = menu.walkthroughScreen = Screen<WalkthroughScreen>("WalkthroughScreen", menu);
            walkthrough.videoTa1 = "https://video.example/ta1";
            walkthrough.videoTa2 = "https://video.example/ta2";
            walkthrough.videoTa3 = "https://video.example/ta3";
            walkthrough.viewRect = View(walkthrough).AddComponent<RectTransform>();

            var help = menu.helpScreen = Screen<HelpScreen>("HelpScreen", menu);
            for (int i = 1; i <= 3; i++)
            {
                Child("slide" + i, View(help));
            }
            menu.hintsScreen = Screen<HintsScreen>("HintsScreen", menu);

            menu.paymentWaitLayer = Child("PaymentWait", canvas);
            menu.paymentWaitLayer.SetActive(false);

            Add<SceneContext>("SceneContext", engine);
            engine.SetActive(true);
            canvas.SetActive(true);
            return menu;
        }

        private static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Child(name, parent).AddComponent<T>();
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        private static T Screen<T>(string name, MenuController menu) where T : BaseScreen
        {
            var screen = Add<T>(name, menu.gameObject);
            Child("view", screen.gameObject);
            return screen;
        }

        public static GameObject View(BaseScreen screen)
        {
            return screen.transform.Find("view").gameObject;
        }

        private static LocalizedTextProUI Text(string name, GameObject parent)
        {
            var text = Add<LocalizedTextProUI>(name, parent);
            text.keys = new[] { string.Empty };
            return text;
        }

        private static Image PromoImage(string name, GameObject canvas)
        {
            var image = Add<Image>(name + "Image", Child(name + "Screen", canvas));
            image.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            return image;
        }

        private static ChapterPlayController Chapter(int id, bool embedded, GameObject parent)
        {
            var chapter = Add<ChapterPlayController>("Chapter" + id, parent);
            chapter.id = id;
            chapter.isEmbedded = embedded;
            chapter.availableObject = Child("available", chapter.gameObject);
            chapter.unavailableObject = Child("unavailable", chapter.gameObject);
            chapter.playButton = Child("play", chapter.gameObject);
            chapter.continueButton = Child("continue", chapter.gameObject);
            chapter.deleteSavesButton = Child("deleteSaves", chapter.gameObject);
            return chapter;
        }
    }
}
