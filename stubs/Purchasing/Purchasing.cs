// Stand-in for the engine's in-app purchase plug-in (UnityEngine.Purchasing), a billing service: not
// rebuilt. Its store knows the products that the configuration added and answers unpaid: a purchase
// ends in OnPurchaseFailed with PaymentDeclined, unless a test's own call (StoreStandIn.PayNextPurchase)
// says that the user pays. A paid purchase reaches ProcessPurchase with a JSON receipt holding a
// Payload (JSON text too) and stays pending until it is completed or confirmed; a restore hands the
// paid non-consumables to ProcessPurchase again. The store logs what it does, "Store: ...".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        internal ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithStoreSpecificID(string id) { return all.Find(p => p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreConfiguration { }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        bool canMakePayments { get; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IAppleConfiguration
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>The device may pay; whether the user does is the store's answer to each purchase.</summary>
        bool IAppleConfiguration.canMakePayments { get { return true; } }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>A new store for the added products; none added is NoProductsAvailable.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn.payNext = false;
            // Unlike Unity IAP, which answers later once the store has replied, this stub calls
            // OnInitializeFailed or OnInitialized at once, before Initialize returns.
            if (builder.definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StoreStandIn store = new StoreStandIn(listener, builder.definitions);
            listener.OnInitialized(store, store);
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static bool payNext;

        private readonly IStoreListener listener;
        private readonly List<Product> pending = new List<Product>();
        private readonly List<Product> paid = new List<Product>();
        private int purchases;

        /// <summary>
        /// Host driver, no plug-in API, for tests only: the user pays for the next purchase of the
        /// store that runs now.
        /// </summary>
        public static void PayNextPurchase() { payNext = true; }

        internal StoreStandIn(IStoreListener aListener, List<ProductDefinition> definitions)
        {
            listener = aListener;
            products = new ProductCollection();
            foreach (ProductDefinition definition in definitions) products.all.Add(new Product { definition = definition });
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithStoreSpecificID(productId);
            PurchaseFailureReason reason = PurchaseFailureReason.PaymentDeclined;
            if (product == null)
            {
                product = new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } };
                reason = PurchaseFailureReason.ProductUnavailable;
            }
            else if (pending.Contains(product))
            {
                reason = PurchaseFailureReason.ExistingPurchasePending;
            }
            else if (payNext)
            {
                payNext = false;
                // The receipt holds only Store and Payload, unlike Unity IAP's unified receipt,
                // which also carries a TransactionID.
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    { "Store", "StoreStandIn" },
                    { "Payload", JsonSerializer.Serialize(new Dictionary<string, string> { { "ProductId", productId }, { "Purchase", (++purchases).ToString() } }) },
                });
                if (!paid.Contains(product)) paid.Add(product);
                Debug.Log("Store: " + productId + " paid");
                Deliver(product);
                return;
            }
            Debug.Log("Store: " + productId + " failed, " + reason);
            listener.OnPurchaseFailed(product, reason);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (pending.Remove(product)) Debug.Log("Store: " + product.definition.id + " closed");
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        /// <summary>The stand-in never defers a purchase, so the listener is never called.</summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in paid)
            {
                if (product.definition.type == ProductType.NonConsumable && !pending.Contains(product))
                {
                    Debug.Log("Store: " + product.definition.id + " restored");
                    Deliver(product);
                }
            }
            callback(true);
        }

        private void Deliver(Product product)
        {
            pending.Add(product);
            if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }
    }
}
