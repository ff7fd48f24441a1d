using UnityEngine;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// Base of the toolbars.
    /// </summary>
    public class Toolbar : MonoBehaviour
    {
    }
}
