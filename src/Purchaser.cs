/*
 * Wraps Unity IAP for one non-consumable product and reports every outcome through static Action
 * events that other classes subscribe to. Awake keeps the first instance in a static field and
 * Start begins store initialization. The store later calls OnInitialized, and from then on
 * IsInitialized is true. BuyProductID and RestorePurchases check test mode, the saved premium flag
 * and initialization in that order, raising one event at each early exit. A real purchase reports
 * success later, through ProcessPurchase.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace SolraVio
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// When set, buying and restoring skip the store entirely and raise their success events at
        /// once.
        /// </summary>
        [SerializeField] private bool isTestMode;
        [SerializeField] private Purchase purBunnyPremium;
        
        private IStoreController controller;
        private IExtensionProvider extensions;

        public Purchase PurBunnyPremium => purBunnyPremium;

        /// <summary>
        /// Only the first instance is kept; later ones leave it unchanged, and nothing here resets
        /// it to null.
        /// </summary>
        public static Purchaser instance = null;
        
        /// <summary>
        /// Every event starts as an empty delegate, so Invoke works even before any handler is
        /// added.
        /// </summary>
        public static Action OnPurchaseFail = () => { };
        public static Action OnPurchaseNotInit = () => { };
        public static Action OnPurchaseSuccess = () => { };
        public static Action OnPurchaseWasAlready = () => { };
        public static Action OnRestoreFail = () => { };
        public static Action OnRestoreSuccess = () => { };
        public static Action OnRestoreNotBuy = () => { };
        public static Action OnRestoreNotInit = () => { };

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        private void Start()
        {
            InitializePurchasing();
        }

        /// <summary>
        /// Store callback on successful initialization; once both references are set, IsInitialized
        /// returns true.
        /// </summary>
        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
        {
            controller = _controller;
            extensions = _extensions;
        }

        public void InitializePurchasing()
        {
            // Prevents a second initialization when the store is already set up.
            if (IsInitialized())
            {
                Debug.Log(" already initialized");
                return;
            }
     
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // The product is registered under purBunnyPremium.ID, the same value ProcessPurchase
            // compares against.
            builder.AddProduct(purBunnyPremium.ID, ProductType.NonConsumable);
            
            // Initialization is asynchronous; its result arrives later through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProductID(string productId)
        {
            if (isTestMode)
            {
                OnPurchaseSuccess.Invoke();
                return;
            }

            // A premium flag saved on the device short-circuits the purchase without contacting
            // the store.
            if (DataPrefsSaver.instance.IsBunnyPremium)
            {
                OnPurchaseWasAlready.Invoke();
                return;
            }

            if (IsInitialized())
            {
                // WithID can return null for an id the store does not know, which is why the null
                // check follows.
                Product product = controller.products.WithID(productId);
     
                 if (product != null && product.availableToPurchase)
                 {
                     Debug.Log($"Purchasing product asychronously: '{product.definition.id}'");             
                     // The outcome comes later, through ProcessPurchase or OnPurchaseFailed, not
                     // from this call.
                     controller.InitiatePurchase(product);
                 }
                 else
                 {
                    OnPurchaseFail.Invoke();
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                 }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                OnPurchaseNotInit.Invoke();
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Ordinal comparison; any other product id raises no event but still returns Complete.
            if (string.Equals(args.purchasedProduct.definition.id, purBunnyPremium.ID, StringComparison.Ordinal))
            {
                Debug.Log($"ProcessPurchase: PASS. Product: '{args.purchasedProduct.definition.id}'");
                OnPurchaseSuccess.Invoke();
            }

            // Complete tells Unity IAP that the purchase is finished and need not be delivered
            // again.
            return PurchaseProcessingResult.Complete;
        }

        public void RestorePurchases()
        {
            if (isTestMode)
            {
                OnRestoreSuccess.Invoke();
                return;
            }

            // A restore goes on only when premium is already saved; otherwise OnRestoreNotBuy is
            // raised.
            if (!DataPrefsSaver.instance.IsBunnyPremium)
            {
                OnRestoreNotBuy.Invoke();
                return;
            }

            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                OnRestoreNotInit.Invoke();
                return;
            }

            // Only iPhone and macOS players reach the Apple restore; every other platform gets
            // OnRestoreFail.
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = extensions.GetExtension<IAppleExtensions>();
                // The callback raises OnRestoreSuccess whatever its boolean result is; the result
                // only goes to the log.
                apple.RestoreTransactions((result) =>
                {
                    OnRestoreSuccess.Invoke();
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                OnRestoreFail.Invoke();
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        private bool IsInitialized()
        {
            return controller != null && extensions != null;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log($"{"OnInitializeFailed.".StrColored(DebugColors.red)}");
        }

        /// <summary>
        /// Only logs; none of the static events is raised, so subscribers get no notice of a failed
        /// purchase.
        /// </summary>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            Debug.Log($"{"FAILED.".StrColored(DebugColors.red)}");
        }

        [Serializable]
        public class Purchase
        {
            [SerializeField] private string idIOS;
            [SerializeField] private string idAndroid;
            [SerializeField] private int value;

            /// <summary>
            /// ID returns the Android identifier, and it is used both to register the product and
            /// to match purchases.
            /// </summary>
            public string ID => idAndroid;
            public int Value => value;
        }
    }
}
