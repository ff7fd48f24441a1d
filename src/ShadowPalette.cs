using UnityEngine;

namespace MiroLor
{
    /// <summary>
    /// The game's colours: White, and CC0 to CC7 from grey through green, blue and purple to gold.
    /// </summary>
    public static class ShadowPalette
    {
        public static readonly Color32 White = new Color32(255, 255, 255, 255);
        public static readonly Color32 CC0 = new Color32(160, 160, 160, 255);
        public static readonly Color32 CC1 = new Color32(255, 255, 255, 255);
        public static readonly Color32 CC2 = new Color32(30, 255, 0, 255);
        public static readonly Color32 CC3 = new Color32(0, 112, 221, 255);
        public static readonly Color32 CC4 = new Color32(163, 53, 238, 255);
        public static readonly Color32 CC5 = new Color32(255, 128, 0, 255);
        public static readonly Color32 CC6 = new Color32(230, 204, 128, 255);
        public static readonly Color32 CC7 = new Color32(255, 215, 0, 255);
    }
}
