// Stand-in for UnityEngine.Rendering's BlendMode, CullMode and CompareFunction enums (Unity
// engine, not available here): the values the game names, with Unity's numbers.
namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0,
        OneMinusDstColor = 4
    }

    public enum CullMode
    {
        Off = 0
    }

    public enum CompareFunction
    {
        Always = 8
    }
}
