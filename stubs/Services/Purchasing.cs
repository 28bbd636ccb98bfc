// Stand-in for the in-app store (UnityEngine.Purchasing): no store is reachable here, so it answers unpaid.
// The listener never finishes initialising and every purchase fails with PurchasingUnavailable.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public Product(string id) { definition = new ProductDefinition { id = id }; }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
    }

    public class CodelessIAPStoreListener
    {
        public static bool initializationComplete { get { return false; } }

        public static CodelessIAPStoreListener Instance { get; } = new CodelessIAPStoreListener();

        /// <summary>Products come from the store, which never answered: there are none.</summary>
        public Product GetProduct(string productId) { return null; }
    }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        /// <summary>The store is unavailable, so the purchase fails at once.</summary>
        public void PurchaseProduct()
        {
            onPurchaseFailed.Invoke(new Product(productId), PurchaseFailureReason.PurchasingUnavailable);
        }
    }
}
