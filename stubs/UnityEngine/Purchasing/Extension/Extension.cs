// Stand-in for UnityEngine.Purchasing.Extension (Unity IAP, not available here): the base
// interfaces of store modules, extensions and configurations.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IStoreConfiguration
    {
    }
}
