/*
 * Toolbar subtype that adds a single public UILabel reference and no behavior of its own.
 */
namespace MiroLor.JalreRa
{
    public class Toolbar_Blocker : Toolbar
    {
        public UILabel label;
    }
}
