/*
 * Assembles the Loader scene's object tree in code: an inactive Engine object holding the manager
 * components, and an inactive Canvas holding the promo images, the MenuController and its screens,
 * each screen with a "view" child that holds its buttons and texts. Build wires each button's
 * onClick to the method of the screen, manager or chapter it belongs to, and fills the fields
 * those components read. Only then does it activate Engine and then Canvas, so their Awake and
 * OnEnable run on a finished tree. Each helper makes a new child GameObject per component, and
 * View finds a screen's parts by the "view" name that Screen gave it.
 */
using System.Linq;
using Abandoned.Audio;
using FenleZo;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.Settings;
using FenleZo.Abandoned.UI;
using FenleZo.Abandoned.UI.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// The mobile game's Loader scene, built in code from the real classes as the scene file holds them.
    /// </summary>
    public static class LoaderScene
    {
        // The language codes LocaleManager chooses from, and those of them written in other scripts than the default font's.
        private static readonly string[] Languages = { "en", "de-DE", "fr", "it", "es", "pt-PT", "ja", "zh-CHT", "zh-CN", "ko", "ru", "uk",
            "da", "nl", "fi", "vi", "th", "el", "id", "sv", "tr", "ar" };
        /// <summary>
        /// Nine of the 22 codes; in the font settings these get the Unicode font and the rest keep
        /// the Latin one.
        /// </summary>
        private static readonly string[] OtherScripts = { "ja", "zh-CHT", "zh-CN", "ko", "ru", "uk", "th", "el", "ar" };
        /// <summary>
        /// Text reads this field, so Build must create the fonts before its first text.
        /// </summary>
        private static TMP_FontAsset defaultFont;

        public static MenuController Build()
        {
            EngineHost.SceneName = "Loader";
            var engine = new GameObject("Engine");
            // Both roots start inactive so that components added below get no Awake or OnEnable
            // until the whole tree and its fields are in place at the end of Build.
            engine.SetActive(false);
            var canvas = new GameObject("Canvas");
            canvas.SetActive(false);

            Add<GlobalContext>("GlobalContext", engine);
            Add<AudioManager>("AudioManager", engine).clickSound = new AudioClip { name = "click" };
            Add<BlockInputManager>("BlockInputManager", engine);
            Add<LocaleManager>("LocaleManager", engine);
            Add<SavesManager>("SavesManager", engine);
            defaultFont = Font("Latin SDF");
            var otherFont = Font("Unicode SDF");
            var fonts = ScriptableObject.CreateInstance<FontSettings>();
            // One entry per language, each mapping the Latin font to its replacement: for example
            // "ja" maps Latin SDF to Unicode SDF, while "de-DE" maps it to itself.
            fonts.langFonts = Languages.Select(code => new FontSettings.LangFonts { lang = code, replaceFonts = new[] { new FontSettings.ReplaceFonts
                { originFont = defaultFont, replaceFont = OtherScripts.Contains(code) ? otherFont : defaultFont } } }).ToArray();
            Add<SettingsManager>("SettingsManager", engine).fontSettings = fonts;
            Add<PurchaseManager>("PurchaseManager", engine);
            var promo = Add<PromoManager>("PromoManager", engine);
            // Each promo image sits in its own Screen object under the canvas, with a lower-case
            // button child: Front gives FrontScreen/FrontImage/front, whose click calls
            // FrontClick.
            promo.frontImage = PromoImage("Front", canvas, promo.FrontClick);
            promo.promoImage = PromoImage("Promo", canvas, promo.PromoClick);
            promo.endImage = PromoImage("End", canvas, promo.EndClick);
            // Only the End screen's object starts hidden; Front and Promo stay active.
            promo.endImage.transform.parent.gameObject.SetActive(false);
            Add<AdsManager>("AdsManager", engine);
            var hints = Add<HintManager>("HintManager", engine);
            hints.hintDuration = 60f;
            hints.highlightBlinkDuration = 1f;
            hints.highlightColor = new Color(1, 1, 0, 1);

            // The menu and all screens live under the canvas, so they wake after the managers on
            // Engine.
            var menu = Add<MenuController>("MenuController", canvas);
            menu.loaderScreen = Screen<BaseScreen>("LoaderScreen", menu);
            menu.autoSavesScreen = Screen<AutoSavesScreen>("AutoSavesScreen", menu);

            var main = menu.mainMenuScreen = Screen<MainMenuScreen>("MainMenuScreen", menu);
            main.vipImage = Child("vip", View(main));
            main.backWide = Child("backWide", View(main));
            main.backShort = Child("backShort", View(main));
            main.discountVip = Text("discountVip", View(main));
            Button("play", View(main), main.OpenPlay);
            Button("shop", View(main), main.OpenShop);
            Button("settings", View(main), main.OpenSettings);
            Button("info", View(main), main.OpenInfo);

            var play = menu.playScreen = Screen<PlayScreen>("PlayScreen", menu);
            // Only chapter 1 is flagged embedded; each chapter is a child of the play view.
            play.chapterPlayController1 = Chapter(1, true, play);
            play.chapterPlayController2 = Chapter(2, false, play);
            play.chapterPlayController3 = Chapter(3, false, play);
            play.deleteConfirmScreen = Child("deleteConfirm", View(play));
            // The confirmation starts hidden, and its yes and no buttons are its children, so they
            // show only with it.
            play.deleteConfirmScreen.SetActive(false);
            play.deleteConfirmMessage = Text("deleteConfirmMessage", play.deleteConfirmScreen);
            Button("yes", play.deleteConfirmScreen, play.DeleteConfirmYes);
            Button("no", play.deleteConfirmScreen, play.DeleteConfirmNo);

            var shop = menu.shopScreen = Screen<ShopScreen>("ShopScreen", menu);
            shop.restorePurchasesObject = Child("restorePurchases", View(shop));
            Button("restore", shop.restorePurchasesObject, shop.RestorePurchases);
            // Makes buttons chapter2, chapter3 and chapter23; the foreach variable is fresh in
            // each iteration, so each lambda passes its own id.
            foreach (int id in new[] { 2, 3, 23 })
            {
                Button("chapter" + id, View(shop), () => shop.BuyChapter(id));
            }
            Button("noAds", View(shop), shop.BuyRemoveAds);
            // Prices are plain Text components, while discountVip goes through the localized Text
            // helper.
            shop.priceChapter2 = Add<Text>("priceChapter2", View(shop));
            shop.priceChapter3 = Add<Text>("priceChapter3", View(shop));
            shop.priceVip = Add<Text>("priceVip", View(shop));
            shop.priceNoAds = Add<Text>("priceNoAds", View(shop));
            shop.discountVip = Text("discountVip", View(shop));

            var settings = menu.settingsScreen = Screen<SettingsScreen>("SettingsScreen", menu);
            settings.iosRateLink = "https://apps.apple.com/app/rate";
            settings.googlePlayRateLink = "https://play.google.com/store/apps/rate";
            Button("soundOn", View(settings), settings.SoundOn);
            Button("musicOn", View(settings), settings.MusicOn);
            // These objects share the names of the soundOn and musicOn buttons but are separate;
            // the Off buttons are their children, so they show and hide with them.
            settings.soundOnObject = Child("soundOn", View(settings));
            settings.musicOnObject = Child("musicOn", View(settings));
            Button("soundOff", settings.soundOnObject, settings.SoundOff);
            Button("musicOff", settings.musicOnObject, settings.MusicOff);
            Button("rate", View(settings), settings.OpenRate);
            Button("language", View(settings), settings.OpenLanguage);
            Button("help", View(settings), settings.OpenHelp);
            Button("shop", View(settings), settings.OpenShop);
            Button("mainMenu", View(settings), settings.OpenMainMenu);

            var language = menu.languageScreen = Screen<LanguageScreen>("LanguageScreen", menu);
            // One button per language code, named by the code, each lambda capturing its own code.
            foreach (var code in Languages)
            {
                Button(code, View(language), () => language.SetLanguage(code));
            }
            menu.infoScreen = Screen<InfoScreen>("InfoScreen", menu);

            var walkthrough = menu.walkthroughScreen = Screen<WalkthroughScreen>("WalkthroughScreen", menu);
            walkthrough.videoTa1 = "https://video.example/ta1";
            walkthrough.videoTa2 = "https://video.example/ta2";
            walkthrough.videoTa3 = "https://video.example/ta3";
            // The walkthrough's RectTransform is added to the view object itself.
            walkthrough.viewRect = View(walkthrough).AddComponent<RectTransform>();
            Button("close", View(walkthrough), walkthrough.CloseAndBack);

            var help = menu.helpScreen = Screen<HelpScreen>("HelpScreen", menu);
            // Three slides, slide1 to slide3; i serves only for the name and is not captured.
            for (int i = 1; i <= 3; i++)
            {
                // The view's children are the slides, so each slide holds the buttons.
                var slide = Child("slide" + i, View(help));
                Button("next", slide, help.NextHelpSlide);
                Button("back", slide, help.BackButton);
            }
            var hintsScreen = menu.hintsScreen = Screen<HintsScreen>("HintsScreen", menu);
            Button("useHint", View(hintsScreen), hintsScreen.UseHint);
            Button("walkthrough", View(hintsScreen), hintsScreen.OpenWalkthrough);
            // Seven screens get a back button in their view; help's backs sit on its slides,
            // walkthrough has close instead, and the loader and autosaves screens get none.
            foreach (var screen in new BaseScreen[] { main, play, shop, settings, language, menu.infoScreen, hintsScreen })
            {
                Button("back", View(screen), screen.BackButton);
            }

            // The payment wait overlay sits directly under the canvas and starts hidden.
            menu.paymentWaitLayer = Child("PaymentWait", canvas);
            menu.paymentWaitLayer.SetActive(false);

            // SceneContext is added last, once every other Engine component exists; Engine is then
            // activated before Canvas, so the managers wake before the menu and screens.
            Add<SceneContext>("SceneContext", engine);
            engine.SetActive(true);
            canvas.SetActive(true);
            return menu;
        }

        /// <summary>
        /// Each component gets its own new GameObject, named name, under parent.
        /// </summary>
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

        /// <summary>
        /// The screen object sits under the menu with one empty child named view, from which all of
        /// the screen's buttons and texts hang.
        /// </summary>
        private static T Screen<T>(string name, MenuController menu) where T : BaseScreen
        {
            var screen = Add<T>(name, menu.gameObject);
            Child("view", screen.gameObject);
            return screen;
        }

        public static GameObject View(BaseScreen screen)
        {
            // Finds the direct child named view; a screen not made by Screen has none, and then
            // .gameObject throws a NullReferenceException. It is public because Program checks
            // whether a screen's view is active.
            return screen.transform.Find("view").gameObject;
        }

        private static LocalizedTextProUI Text(string name, GameObject parent)
        {
            // The localized key is the object's own name, for example discountVip; the text starts
            // on the Latin font, with a FontSwitcher added beside it.
            var text = Add<LocalizedTextProUI>(name, parent);
            text.keys = new[] { string.Empty };
            text.LocalizedKey = name;
            text.GetComponent<TextMeshProUGUI>().font = defaultFont;
            text.gameObject.AddComponent<FontSwitcher>();
            return text;
        }

        private static TMP_FontAsset Font(string name)
        {
            // An empty font asset; only its name tells the two fonts apart.
            var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            font.name = name;
            return font;
        }

        // A UI Button whose onClick calls the given method, as the scene wires it.
        private static Button Button(string name, GameObject parent, UnityAction click)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(click);
            return button;
        }

        private static Image PromoImage(string name, GameObject canvas, UnityAction click)
        {
            var image = Add<Image>(name + "Image", Child(name + "Screen", canvas));
            // A blank 4×4 texture made into a sprite covering all of it, with its pivot at the
            // centre.
            image.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            // The button is a child of the image, named in lower case: "End" gives "end".
            Button(name.ToLowerInvariant(), image.gameObject, click);
            return image;
        }

        // Play, continue and delete sit inside "available", so a locked chapter shows none of them.
        private static ChapterPlayController Chapter(int id, bool embedded, PlayScreen play)
        {
            // Every child name carries the chapter id, for example play2 and buy2.
            var chapter = Add<ChapterPlayController>("Chapter" + id, View(play));
            chapter.id = id;
            chapter.isEmbedded = embedded;
            chapter.availableObject = Child("available", chapter.gameObject);
            chapter.unavailableObject = Child("unavailable", chapter.gameObject);
            chapter.playButton = Button("play" + id, chapter.availableObject, chapter.Play).gameObject;
            // Continue calls the same Play as the play button.
            chapter.continueButton = Button("continue" + id, chapter.availableObject, chapter.Play).gameObject;
            // The lambda captures the id parameter, so chapter 3's delete button calls
            // DeleteConfirmShow(3).
            chapter.deleteSavesButton = Button("deleteSaves" + id, chapter.availableObject, () => play.DeleteConfirmShow(id)).gameObject;
            Button("buy" + id, chapter.unavailableObject, chapter.Buy);
            return chapter;
        }
    }
}
