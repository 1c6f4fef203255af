// Stands in for Unity IAP (UnityEngine.Purchasing): a store priced from catalog.txt that never takes payment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Standins;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The type argument is ignored and the store-specific id is always the id, while Unity IAP
        /// keeps the type on the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Test-only hook: return true to have a purchase of that product paid. Unset, nothing is ever paid.
        internal static Func<Product, bool> TestPays;

        static UnityPurchasing()
        {
            EngineHost.Resetting += () => TestPays = null;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FrameRunner.Later(() =>
            {
                var store = new Store(listener, builder.products);
                if (store.products.all.Any(p => p.availableToPurchase)) listener.OnInitialized(store, store);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            // catalog.txt lines: product id=price|price text
            public Store(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                var file = Path.Combine(AppContext.BaseDirectory, "catalog.txt");
                var prices = (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    .Where(l => !l.StartsWith("#") && l.Contains('=') && l.Contains('|'))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).Split('|'));
                products = new ProductCollection
                {
                    all = definitions.Select(d => new Product
                    {
                        definition = d,
                        availableToPurchase = prices.ContainsKey(d.id),
                        metadata = prices.TryGetValue(d.id, out var p)
                            ? new ProductMetadata { localizedPrice = decimal.Parse(p[0], CultureInfo.InvariantCulture), localizedPriceString = p[1] }
                            : new ProductMetadata { localizedPriceString = string.Empty }
                    }).ToArray()
                };
            }

            public void InitiatePurchase(Product product)
            {
                FrameRunner.Later(() =>
                {
                    // The listener's ProcessPurchase result is ignored, so Pending never waits for
                    // a confirmation as in Unity IAP, and availableToPurchase is not checked,
                    // while Unity IAP fails a purchase of an unavailable product.
                    if (TestPays != null && TestPays(product)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    else listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                });
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            /// <summary>
            /// Always reports failure a frame later and re-delivers nothing, while Unity IAP can
            /// report success and sends restored purchases to ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => FrameRunner.Later(() => callback(false));
        }
    }
}
