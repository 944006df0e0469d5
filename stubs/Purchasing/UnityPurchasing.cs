// Stand-in for Unity IAP (UnityEngine.Purchasing): initialization, the store listener and controller,
// and purchases, which are answered a frame later as the store console decides.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP has more failure reasons, such as UserCancelled; this stub has only
    /// PaymentDeclined.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// Unity IAP also has Pending, which keeps a purchase open until it is confirmed; this stub has
    /// only Complete.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once with the builder's products, priced from the store console.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController { listener = listener };
            foreach (ProductDefinition definition in builder.products)
            {
                StoreConsole.prices.TryGetValue(definition.id, out string price);
                controller.products.all.Add(new Product
                {
                    definition = definition,
                    metadata = new ProductMetadata { localizedPriceString = price ?? "" },
                    availableToPurchase = price != null
                });
            }
            // Answers at once, before Initialize returns, and passes null for the extensions.
            // Unity IAP initializes asynchronously and passes an extension provider.
            listener.OnInitialized(controller, null);
        }
    }

    internal class StoreController : IStoreController
    {
        internal IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        /// <summary>
        /// The answer comes at the start of the next frame: declined, unless the store console
        /// was told to pay this one.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            bool paid = StoreConsole.TakePayment();
            Engine.Defer(() =>
            {
                if (paid)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }
    }
}
