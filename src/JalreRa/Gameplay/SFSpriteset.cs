using System.Collections.Generic;

namespace MiroLor.JalreRa.Gameplay
{
    /// <summary>
    /// A named list of atlas sprites: a building's five level frames, or a unit's 128 direction
    /// slots. The view fills sprites from the objects atlas by name + frame suffix.
    /// </summary>
    public class SFSpriteset
    {
        public string name;
        public List<UISpriteData> sprites = new List<UISpriteData>();

        public SFSpriteset(string name)
        {
            this.name = name;
        }
    }
}
