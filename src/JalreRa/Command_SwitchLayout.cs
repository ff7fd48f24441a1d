/*
 * Tracks which layout is shown and keeps a one-step history in each direction. Every successful
 * switch fires onSwitchLayout with the new current layout. Undefine marks an empty slot, and a
 * call whose target is Undefine does nothing. Example: current A, then Show(B) gives prev A and
 * current B. ShowPrev then gives current A and next B, with prev cleared. A second ShowPrev does
 * nothing until ShowNext or Show runs again.
 */
using System;

namespace MiroLor.JalreRa
{
    public class Command_SwitchLayout : Command<Command_SwitchLayout>
    {
        public Action<Layout_Name> onSwitchLayout;

        /// <summary>
        /// Stays Undefine until code outside this class sets it, so ShowMain does nothing until
        /// then.
        /// </summary>
        public Layout_Name mainLayout = Layout_Name.Undefine;
        public Layout_Name currLayout = Layout_Name.Undefine;
        public Layout_Name prevLayout = Layout_Name.Undefine;
        public Layout_Name nextLayout = Layout_Name.Undefine;

        protected override void OnInstance()
        {
            base.OnInstance();
        }

        /// <summary>
        /// A fresh navigation drops any forward entry, so ShowNext cannot return to a layout that a
        /// new choice has replaced.
        /// </summary>
        public void Show(Layout_Name layout)
        {
            if (layout != Layout_Name.Undefine)
            {
                nextLayout = Layout_Name.Undefine;
                prevLayout = currLayout;
                currLayout = layout;

                if (onSwitchLayout != null)
                    onSwitchLayout(currLayout);
            }
        }

        public void ShowMain()
        {
            if (mainLayout != Layout_Name.Undefine)
            {
                nextLayout = Layout_Name.Undefine;
                prevLayout = currLayout;
                currLayout = mainLayout;

                if (onSwitchLayout != null)
                    onSwitchLayout(currLayout);
            }
        }

        /// <summary>
        /// Only one step back is kept. Clearing prev means that going back twice in a row needs an
        /// intervening switch.
        /// </summary>
        public void ShowPrev()
        {
            if (prevLayout != Layout_Name.Undefine)
            {
                nextLayout = currLayout;
                currLayout = prevLayout;
                prevLayout = Layout_Name.Undefine;

                if (onSwitchLayout != null)
                    onSwitchLayout(currLayout);
            }
        }

        public void ShowNext()
        {
            if (nextLayout != Layout_Name.Undefine)
            {
                prevLayout = currLayout;
                currLayout = nextLayout;
                nextLayout = Layout_Name.Undefine;

                if (onSwitchLayout != null)
                    onSwitchLayout(currLayout);
            }
        }
    }
}
