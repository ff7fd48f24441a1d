/*
 * Fills the notes grid once at bind, with one Item_Note per note in Common.Notes. It frees every
 * item when the mediator goes, and it shows or hides the panel on each layout switch.
 */
namespace MiroLor.JalreRa
{
    /// <summary>
    /// Notes list: one item per note, shown only on the notes layout.
    /// </summary>
    public class MediatorPanel_Notes : Mediator_Panel<ViewPanel_Notes>
    {
        protected override void OnBind()
        {
            base.OnBind();

            // The grid holds Common.Notes as it is at bind time, because InitGrid runs only here.
            InitGrid();

            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;
        }

        protected override void OnFree()
        {
            base.OnFree();

            FreeGrid();

            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;
        }

        private void InitGrid()
        {
            // Without a list or a prefab, the grid is left as it is.
            if (view.itemList && view.itemPrefab)
            {
                // Clearing the list first keeps items from piling up on top of ones already there.
                ShadowTools.DestroyAllChildren(view.itemList);
                foreach (ModelItem_Note model in Common.Notes.valueCollection)
                {
                    Item_Note item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Note>();
                    // A prefab instance with no Item_Note stays as an uninitialised child.
                    if (item)
                    {
                        item.Init(model);
                    }
                }
            }
        }

        private void FreeGrid()
        {
            if (view.itemList)
            {
                // Passing true includes inactive children, so items under a hidden panel are freed
                // too.
                foreach (Item_Note item in view.itemList.GetComponentsInChildren<Item_Note>(true))
                {
                    item.Free();
                }
            }
        }

        private void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Common_Notes:
                    {
                        view.Show();
                        break;
                    }
                default:
                    {
                        view.Hide();
                        break;
                    }
            }
        }
    }
}
