/*
 * Shop screen that fills in localized prices and the VIP discount each time it opens. It passes
 * purchase, remove-ads and restore requests to PurchaseManager.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace FenleZo.Abandoned.UI.Screens
{
    public class ShopScreen : BaseScreen
    {
        public GameObject restorePurchasesObject;

        [Header("Prices")]
        public Text priceChapter2;
        public Text priceChapter3;
        public Text priceVip;
        public FenleZo.Abandoned.UI.LocalizedTextProUI discountVip;
        public Text priceNoAds;

        private void Start()
        {
            BackAction = MenuController.Instance.mainMenuScreen.ShowScreen;
        }

        protected override void BeforeShow()
        {
            // Restore purchases is offered only on iPhone and macOS players.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                restorePurchasesObject.SetActive(true);
            }
            else
            {
                restorePurchasesObject.SetActive(false);
            }

            // Prices are read by fixed product identifier from the purchase manager's localized
            // product table on each open, so they show whatever data it holds at that moment.
            priceChapter2.text = Singleton<PurchaseManager>.Instance.localizedProducts["com.welrevel.throughabandoned.chapter2"].localizedPriceString;
            priceChapter3.text = Singleton<PurchaseManager>.Instance.localizedProducts["com.welrevel.throughabandoned.chapter3"].localizedPriceString;
            priceVip.text = Singleton<PurchaseManager>.Instance.localizedProducts["com.welrevel.throughabandoned.chapter23"].localizedPriceString;
            priceNoAds.text = Singleton<PurchaseManager>.Instance.localizedProducts["com.welrevel.throughabandoned.noads"].localizedPriceString;

            // Same update as MainMenuScreen.UpdateVip: the discount fills the first key and the
            // text is refreshed.
            discountVip.keys[0] = Singleton<PurchaseManager>.Instance.discount.ToString();
            discountVip.UpdateTexts();
        }

        public void BuyChapter(int id)
        {
            AudioManager.Instance.ClickSound();
            Singleton<PurchaseManager>.Instance.BuyChapter(id);
        }

        public void BuyRemoveAds()
        {
            AudioManager.Instance.ClickSound();
            Singleton<PurchaseManager>.Instance.BuyRemoveAds();
        }

        public void RestorePurchases()
        {
            AudioManager.Instance.ClickSound();
            Singleton<PurchaseManager>.Instance.RestorePurchases();
        }

        /// <summary>
        /// Leaves the shop for the main menu.
        /// </summary>
        public void RemoveAdsDone()
        {
            MenuController.Instance.mainMenuScreen.ShowScreen();
        }
    }
}
