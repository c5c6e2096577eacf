/*
 * Declares the contracts for in-app purchase handling: a four-way outcome enum, a custom purchase
 * that records its outcome, a processor that receives such purchases, and a default processor that
 * exposes a public key, checks a product id and handles completed purchase results.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }

    public interface ICustomInAppPurchase
    {
        string ProductId
        {
            get;
        }

        /// <summary>
        /// Reports how the purchase ended, using one of the PurchaseResolutionType values.
        /// </summary>
        void RecordResolution(PurchaseResolutionType resolution);
    }

    public interface ICustomInAppPurchaseProcessor
    {
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }

    public interface IInAppPurchaseResult
    {
        string ProductId
        {
            get;
        }

        void FinishPurchase();
    }

    public interface IDefaultInAppPurchaseProcessor
    {
        string AndroidPublicKey
        {
            get;
        }

        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        bool IsValidPurchase(string sku);
    }
}
