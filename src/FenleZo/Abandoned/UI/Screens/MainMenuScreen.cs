/*
 * Main menu screen. On each show it refreshes the VIP banner and discount text, picks a wide or
 * short background from the aspect ratio, and makes back quit the application. After showing, it
 * displays promo content once the promo manager is ready. It listens for product data only while
 * shown: AfterShow adds the listener and AfterHide removes it. Unlike most screens, it stops menu
 * music when hidden non-silently.
 */
using Abandoned.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace FenleZo.Abandoned.UI.Screens
{
    using Model.Managers;
    using UI;

    public class MainMenuScreen : BaseScreen
    {
        public GameObject vipImage;

        public GameObject backWide;
        public GameObject backShort;

        public FenleZo.Abandoned.UI.LocalizedTextProUI discountVip;

        private StorageValueBool storageChapter2Unlocked;
        private StorageValueBool storageChapter3Unlocked;

        protected override void BeforeShow()
        {
            UpdateUI();
            Singleton<BlockInputManager>.Instance.RemoveAllBlocks();

            var aspect = 1f * Screen.width / (1f * Screen.height);
            // For example, 1920 by 1080 gives about 1.78 and shows the wide background, while 1024
            // by 768 gives about 1.33 and shows the short one.
            if (aspect >= 1.5)
            {
                backWide.SetActive(true);
                backShort.SetActive(false);
            }
            else
            {
                backWide.SetActive(false);
                backShort.SetActive(true);
            }

            BackAction = Application.Quit;
        }

        protected override void AfterShow()
        {
            if (Singleton<PromoManager>.Instance != null)
            {
                if (Singleton<PromoManager>.Instance.IsLoaded)
                {
                    ShowPromo();
                }
                else
                {
                    // Removing first keeps a single ShowPromo listener even if the menu is shown
                    // several times before promos load.
                    Singleton<PromoManager>.Instance.OnReady.RemoveListener(ShowPromo);
                    Singleton<PromoManager>.Instance.OnReady.AddListener(ShowPromo);
                }
            }

            // Paired with the removal in AfterHide. Because ShowScreen hides this screen before
            // AfterShow runs, at most one listener is registered.
            Singleton<PurchaseManager>.Instance.OnProductsRecieved.AddListener(UpdateVip);
        }

        private void ShowPromo()
        {
            // The front promo is shown only if the menu view is still active when the promo
            // becomes ready; PromoShow runs either way.
            if (view.activeSelf)
            {
                Singleton<PromoManager>.Instance.FrontShow();
            }
            Singleton<PromoManager>.Instance.PromoShow();
        }

        protected override void AfterHide()
        {
            if (Singleton<PromoManager>.Instance != null)
            {
                Singleton<PromoManager>.Instance.FrontHide();
            }

            Singleton<PurchaseManager>.Instance.OnProductsRecieved.RemoveListener(UpdateVip);
        }

        private void Start()
        {
            // Makes a non-silent hide of this screen stop the menu music.
            stopMusicOnHide = true;
        }

        public void UpdateVip()
        {
            discountVip.keys[0] = Singleton<PurchaseManager>.Instance.discount.ToString();
            discountVip.UpdateTexts();
        }

        private void UpdateUI()
        {
            storageChapter2Unlocked = new StorageValueBool("chapter_unlocked_2");
            storageChapter3Unlocked = new StorageValueBool("chapter_unlocked_3");

            // The VIP image is hidden once chapter 2 or chapter 3 is unlocked.
            if (storageChapter2Unlocked.value || storageChapter3Unlocked.value)
            {
                vipImage.SetActive(false);
            }
            else
            {
                vipImage.SetActive(true);
            }

            UpdateVip();
        }

        public void OpenMenu()
        {
            AudioManager.Instance.ClickSound();
            Singleton<BlockInputManager>.Instance.RemoveAllBlocks();
            ShowScreen();
        }

        public void OpenSettingsFromGame()
        {
            AudioManager.Instance.ClickSound();
            // When settings are opened from the game, back closes the whole menu; OpenSettings
            // instead sends back to the main menu.
            MenuController.Instance.settingsScreen.SetBackAction(MenuController.Instance.CloseMenu);
            MenuController.Instance.settingsScreen.ShowScreen();
        }

        public void OpenSettings()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.settingsScreen.SetBackAction(MenuController.Instance.mainMenuScreen.ShowScreen);
            MenuController.Instance.settingsScreen.ShowScreen();
        }

        public void OpenPlay()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.playScreen.ShowScreen();
        }

        public void OpenShop()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.shopScreen.ShowScreen();
        }

        public void OpenInfo()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.infoScreen.ShowScreen();
        }
    }
}
