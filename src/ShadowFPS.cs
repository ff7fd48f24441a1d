using UnityEngine;

namespace MiroLor.BS100
{
    /// <summary>
    /// The frame-rate counter that every scene's context carries; nothing reads it.
    /// </summary>
    public class ShadowFPS : MonoBehaviour
    {
    }
}
