// Stand-in for the Unity IAP store (UnityEngine.Purchasing), written for this game: the store
// initializes with the configured products and answers unpaid, so every purchase fails; only a
// test's own call (UnityPurchasing.ApproveForTest) approves one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable = 1 }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined = 5 }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is dropped in this stub. Unity IAP keeps it in the product's
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        internal Product(string id) { definition = new ProductDefinition { id = id }; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// This is always true in the stub. In Unity IAP it depends on what the store reported for
        /// the product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store(listener, new ProductCollection(builder.products));
            // The stub reports success at once, inside Initialize. Unity IAP calls OnInitialized
            // later, after the store has answered.
            listener.OnInitialized(store, store);
        }

        /// <summary>For tests only: the store approves the purchase of this product.</summary>
        public static void ApproveForTest(string productId) =>
            store.listener.ProcessPurchase(new PurchaseEventArgs(store.products.WithID(productId)));

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>Unpaid: the purchase is declined.</summary>
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store declined: " + product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>Nothing was bought, so nothing is restored.</summary>
            public void RestoreTransactions(Action<bool> callback) => callback(false);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }
}
