// Stand-in for UnityEngine.Purchasing.Security (Unity IAP, not available here): the game imports
// this namespace but uses nothing from it; receipt validation is not done here.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
    }
}
