namespace MiroLor
{
    /// <summary>
    /// Base of the localization services; the text itself comes from NGUI's Localization.
    /// </summary>
    public abstract class IServiceLocalization
    {
    }
}
