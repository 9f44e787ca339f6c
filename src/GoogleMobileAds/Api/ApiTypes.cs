/*
 * Public ad types: targeting gender, the custom in-app purchase contract that exposes a product id
 * and records a PurchaseResolutionType outcome, and the native ad kind.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }

    public interface ICustomInAppPurchase
    {
        string ProductId { get; }

        void RecordResolution(PurchaseResolutionType resolution);
    }

    public enum NativeAdType
    {
        CustomTemplate,
    }

    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct,
    }
}
