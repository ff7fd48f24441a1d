// Stand-in for Unity IAP's enums (UnityEngine.Purchasing, not available here).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    /// <summary>
    /// Unity IAP also defines Complete = 0; this stub has only Pending.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Pending = 1
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined = 5
    }
}
