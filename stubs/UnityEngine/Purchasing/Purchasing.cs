// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the game's products and never takes payment.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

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

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped and the definition keeps no type, while Unity's
        /// ProductDefinition exposes it as type.
        /// </summary>
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }
    }

    public class Product
    {
        // Tests build products with a receipt of their choice to call the game's listener.
        public Product(ProductDefinition definition, string receipt = null)
        {
            this.definition = definition;
            this.receipt = receipt;
            // Every product is always available here, whereas in Unity availability comes from the
            // store.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> all = new List<Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            all.AddRange(products);
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, whereas in Unity they choose the store that backs
        /// purchasing.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, builder.products);
            // OnInitialized runs before Initialize returns, whereas Unity IAP reports
            // initialization later, once the store answers.
            listener.OnInitialized(store, store);
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.ConvertAll(d => new Product(d)));
            }

            public ProductCollection products { get; private set; }

            // No payment is ever taken: every purchase is declined.
            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("[Store] purchase of " + product.definition.id + " declined: no payment is taken");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>()
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("[Store] restore transactions: nothing to restore");
                // This reports success at once with nothing restored, whereas the Apple store in
                // Unity first replays earlier purchases through ProcessPurchase.
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
