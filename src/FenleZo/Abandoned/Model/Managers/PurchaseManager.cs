/*
 * Connects the game to Unity IAP: it registers four non-consumable products (chapter 2, chapter 3,
 * the combined chapter 2 and 3 bundle and ad removal) and then handles the store's callbacks.
 * OnInitialized keeps the store controller, collects each product's localized metadata and works
 * out the bundle discount percentage before raising OnProductsRecieved. Purchases go through
 * BuyProduct, which shows the menu's payment wait. ProcessPurchase or OnPurchaseFailed then closes
 * that wait, updating the persisted no-ads flag and unlocking chapters through MenuController.
 */
using FenleZo.Abandoned.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace FenleZo.Abandoned.Model.Managers
{

    public class PurchaseManager : Singleton<PurchaseManager>, IStoreListener
    {
        StorageValueBool storageNoAds;
        /// <summary>
        /// Reads the persisted flag, so it can be used only after Start has created storageNoAds.
        /// </summary>
        public bool IsNoAds
        { get { return storageNoAds.value; } }

        private IStoreController controller;                          // Reference to the Purchasing system.
        private IExtensionProvider extensions;                        // Reference to store-specific Purchasing subsystems.
        public const string PRODUCT_CHAPTER_2 = "com.welrevel.throughabandoned.chapter2";
        public const string PRODUCT_CHAPTER_3 = "com.welrevel.throughabandoned.chapter3";
        public const string PRODUCT_CHAPTER_23 = "com.welrevel.throughabandoned.chapter23";
        public const string PRODUCT_NO_ADS = "com.welrevel.throughabandoned.noads";

        private IStoreController m_StoreController;          // The Unity Purchasing system.
        private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        public Dictionary<string, ProductMetadata> localizedProducts;
        /// <summary>
        /// Shown until the store reports prices, and then replaced by the value worked out in
        /// OnInitialized.
        /// </summary>
        public int discount = 42;

        public UnityEvent OnProductsRecieved;
        private static Action<bool> ats;

        void Start()
        {
            // InitializePurchasing also returns early once initialized; the store answers later
            // through OnInitialized or OnInitializeFailed.
            if (m_StoreController == null)
            { InitializePurchasing(); }

            storageNoAds = new StorageValueBool("noAds");

        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
                return;

            // Every product is non-consumable, so the store remembers ownership and can restore
            // it.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(PRODUCT_CHAPTER_2, ProductType.NonConsumable);
            builder.AddProduct(PRODUCT_CHAPTER_3, ProductType.NonConsumable);
            builder.AddProduct(PRODUCT_CHAPTER_23, ProductType.NonConsumable);
            builder.AddProduct(PRODUCT_NO_ADS, ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyRemoveAds()
        { BuyProduct(PRODUCT_NO_ADS); }

        /// <summary>
        /// Id 23 means the two-chapter bundle; any other id besides 2 and 3 does nothing.
        /// </summary>
        public void BuyChapter(int chapterId)
        {
            switch (chapterId)
            {
                case 2:
                    BuyProduct(PRODUCT_CHAPTER_2);
                    break;
                case 3:
                    BuyProduct(PRODUCT_CHAPTER_3);
                    break;
                case 23:
                    BuyProduct(PRODUCT_CHAPTER_23);
                    break;
            }
        }

        public void BuyProduct(string productId)
        {
            if (IsInitialized())
            {
                // The wait screen is closed in ProcessPurchase or OnPurchaseFailed.
                MenuController.Instance.StartPaymentWait();

                Product product = m_StoreController.products.WithID(productId);
                
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The purchase runs asynchronously; its result comes back through
                    // ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring is only requested on Apple platforms; restored products come back through
            // ProcessPurchase just like new purchases.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

                apple.RestoreTransactions(result => { Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore."); });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
            m_StoreController = controller; m_StoreExtensionProvider = extensions;
            localizedProducts = new Dictionary<string, ProductMetadata>();
            // Keyed by product id, so each registered id must be reported by the store, or the
            // lookups below throw KeyNotFoundException.
            foreach (var product in controller.products.all)
            { localizedProducts[product.definition.id] = product.metadata; }

            float costChapter23 = (float)localizedProducts[PRODUCT_CHAPTER_23].localizedPrice;
            float costChapter2 = (float)localizedProducts[PRODUCT_CHAPTER_2].localizedPrice;
            float costChapter3 = (float)localizedProducts[PRODUCT_CHAPTER_3].localizedPrice;
            float costNoAds = (float)localizedProducts[PRODUCT_NO_ADS].localizedPrice;

            // The saving of the bundle compared with buying chapter 2, chapter 3 and ad removal
            // separately, cut down to a whole percentage. For example, with 2.99 for each chapter,
            // 1.99 for no ads and 4.99 for the bundle: 1 - 4.99 / 7.97 is about 0.374, which gives
            // 37.
            discount = (int)((1f - costChapter23 / (costChapter2 + costChapter3 + costNoAds)) * 100f);

            // Raised after the discount is set, so listeners can show it along with the localized
            // prices.
            OnProductsRecieved.Invoke();
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Ids are compared with ordinal equality. Each branch returns Complete, which tells the
        /// store the purchase has been handled, so it is not delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_NO_ADS, StringComparison.Ordinal))
            {
                storageNoAds.value = true;
                MenuController.Instance.shopScreen.RemoveAdsDone();
                MenuController.Instance.StopPaymentWait();
                return PurchaseProcessingResult.Complete;
            }

            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_CHAPTER_2, StringComparison.Ordinal))
            {
                storageNoAds.value = true;
                MenuController.Instance.playScreen.chapterPlayController2.UnlockDone();
                MenuController.Instance.StopPaymentWait();
                return PurchaseProcessingResult.Complete;
            }

            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_CHAPTER_3, StringComparison.Ordinal))
            {
                storageNoAds.value = true;
                MenuController.Instance.playScreen.chapterPlayController3.UnlockDone();
                MenuController.Instance.StopPaymentWait();
                return PurchaseProcessingResult.Complete;
            }

            if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_CHAPTER_23, StringComparison.Ordinal))
            {
                storageNoAds.value = true;
                // The bundle unlocks both chapter controllers.
                MenuController.Instance.playScreen.chapterPlayController2.UnlockDone();
                MenuController.Instance.playScreen.chapterPlayController3.UnlockDone();
                MenuController.Instance.StopPaymentWait();
                return PurchaseProcessingResult.Complete;
            }

            // An id that matches none of the products still closes the wait screen and is marked
            // complete.
            MenuController.Instance.StopPaymentWait();
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // The payment wait is closed before logging, so the menu is usable again whatever the
            // failure reason.
            MenuController.Instance.StopPaymentWait();
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
