using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        // Product identifiers for all products capable of being purchased: 
        // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
        // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
        // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
        
        // General product identifier for the non-consumable item.
        private static string kProductIDPremiumPackNonConsumable     = "PremiumPack";

        // Apple App Store-specific product identifier for the non-consumable item.
        private static string kProductNameApplePremiumPackNonConsumable = "PremiumPackIOS";

        // Google Play Store-specific product identifier non-consumable item.
        private static string kProductNameGooglePlayPremiumPackNonConsumable = "premuim_pack";

        // Windows Store-specific product identifier non-consumable item.
        private static string kProductNameWindowsStorePremiumPackNonConsumable = "PremiumPackWin";

        /// <summary>
        /// Selects the toast that ProcessPurchase shows: Buy reports a new purchase, and Restore
        /// reports a purchase delivered again by the store.
        /// </summary>
        private enum PurchaseState {
            Buy, Restore
        }
        /// <summary>
        /// This is per instance while the store references are static. It starts as Buy, the enum
        /// default, until Setup or BuyPremiumPack sets it.
        /// </summary>
        PurchaseState purchaseState;


        // static for singleton
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        /// <summary>
        /// These are static, so a second Purchaser instance reuses the first one's connection, and
        /// Setup on that instance does nothing.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        static System.Action<bool> fn;

        /// <summary>
        /// Sets Restore before initializing. Purchases the store delivers during or right after
        /// initialization are then announced as restored, not as newly bought. If initialization
        /// failed, the controller is still null and calling Setup again retries.
        /// </summary>
        public void Setup(){
            if (m_StoreController == null) {
                // Begin to configure our connection to Purchasing
                purchaseState = PurchaseState.Restore;
                InitializePurchasing(); 
            }
        }

        /// <summary>
        /// Returns early only when both references are set. Initialize answers asynchronously, so
        /// calling this twice before OnInitialized arrives starts two initializations.
        /// </summary>
        public void InitializePurchasing() 
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add the non-consumable product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(kProductIDPremiumPackNonConsumable, ProductType.NonConsumable, new IDs(){{ kProductNameApplePremiumPackNonConsumable, AppleAppStore.Name },{ kProductNameGooglePlayPremiumPackNonConsumable, GooglePlay.Name },{ kProductNameWindowsStorePremiumPackNonConsumable, WinRT.Name }});
            
            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// Both references are assigned together in OnInitialized, so a set controller alone does
        /// not count as initialized.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// The state is set before the purchase starts because ProcessPurchase can arrive later and
        /// reads it. It stays Buy even when the purchase is never started or fails.
        /// </summary>
        public void BuyPremiumPack() {
            purchaseState = PurchaseState.Buy;
            BuyProductID(kProductIDPremiumPackNonConsumable);
        }

        private void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            try {
                // Any exception from the lookup or InitiatePurchase is only logged. The caller
                // gets no callback and the user gets no toast.
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing 
                    // system's products collection.
                    Product product = m_StoreController.products.WithID(productId);
                    
                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                        // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                        // asynchronously.
                        m_StoreController.InitiatePurchase(product);
                    }
                    // Otherwise ...
                    else
                    {
                        // ... report the product look-up failure situation  
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                // Otherwise ...
                else
                {
                    // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                    // retrying initiailization.
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            } catch (System.Exception e) {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                // The caller is not notified. Nothing is restored until initialization has
                // completed.
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The result is only logged. Restored products arrive through ProcessPurchase,
                    // and this method does not change purchaseState, so their toast follows
                    // whichever state was last set.
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });

            }
            else {
                // On Android, ownership is checked from the product receipt in OnInitialized
                // instead.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");
            
            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
            // On Android, the saved ppb flag is brought in line with the store after every
            // initialization. A receipt grants the pack, and a missing product or missing receipt
            // revokes it.
            if (IsInitialized() && Application.platform == RuntimePlatform.Android) {
                Product product = m_StoreController.products.WithID(kProductIDPremiumPackNonConsumable);
                if (product != null && product.hasReceipt) {
                    // Saves and toasts only when the flag actually changes, so launches that
                    // change nothing stay silent.
                    if (!GameController.instance.global.ppb) {
                        GameController.instance.global.ppb = true;
                        Global.Save(GameController.instance.global, true);
                        Debug.Log(L.premiumPack + " " + L.succesfullyPurchased);
                        Toast.Show(L.premiumPack + " " + L.succesfullyPurchased, 10);
                    }
                } else {
                    // This path also runs when the product is not found, so the pack is revoked
                    // then too.
                    if (GameController.instance.global.ppb) {
                        GameController.instance.global.ppb = false;
                        Global.Save(GameController.instance.global, true);
                        Debug.Log(L.premiumPack + " " + L.cancelled);
                        Toast.Show(L.premiumPack + " " + L.cancelled);
                    }
                }
            }
             
        }


        /// <summary>
        /// No retry is made. IsInitialized stays false, so buy and restore calls just log "Not
        /// initialized".
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error) 
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Grants the pack, saves, toasts, hides the in-app UI and the banner, and closes the
        /// panel. It returns Complete for every product, including unrecognized ones, so the store
        /// does not deliver them again. The grant must therefore be saved before returning.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
        {
            // A non-consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDPremiumPackNonConsumable, StringComparison.Ordinal))
            {
                // The flag is set and saved before any UI work, so the grant persists even if a
                // later UI call throws. Repeated deliveries only save the same value again.
                GameController.instance.global.ppb = true;
                Global.Save(GameController.instance.global, true);
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameController.instance.gaLogEvent("Purchaser", "ProcessPurchase", string.Format("PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The non-consumable item has been successfully purchased, grant this item to the player.
                if (purchaseState == PurchaseState.Buy) {
                    Toast.Show(L.premiumPack + " " + L.succesfullyPurchased, 10);
                } else if (purchaseState == PurchaseState.Restore) {
                    Toast.Show(L.premiumPack + " " + L.restored, 10);
                }
                // UIScript is touched only when the canvas exists and the panel elements are open.
                if (GameController.instance.UICanvas != null && GameController.instance.isPanelElementsOpen) {
                    GameController.instance.UICanvas.GetComponent<UIScript>().InAppText.gameObject.SetActive(false);
                    GameController.instance.UICanvas.GetComponent<UIScript>().InAppButton.gameObject.SetActive(false);
				}
				GameController.instance.GetComponent<GMA>().SetBannerVisibility(false);
				GameController.instance.CloseInAppPanel();
			}
            // Or ... an unknown product has been purchased by this user.
            else 
            {
                // An unrecognized product is logged, shown and reported, but still acknowledged as
                // Complete below.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                Toast.Show(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                GameController.instance.gaLogEvent("Purchaser", "ProcessPurchase", string.Format("FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            // A user cancellation gets no toast but is still logged and sent to analytics.
            if (failureReason != PurchaseFailureReason.UserCancelled) {
                Toast.Show(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            }
			GameController.instance.gaLogEvent("Purchaser", "OnPurchaseFailed", string.Format("Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
