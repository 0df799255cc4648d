using System.Collections.Generic;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A group of selections (check boxes, radio buttons): it keeps them in order and is told when one
    /// of them is checked (SelectionHandler).
    /// </summary>
    public class SelectionGroup
    {
        protected List<Selection> itemGroup = new List<Selection>();

        public SelectionGroup()
        {
        }

        /// <summary>The selection's place in the group, or -1.</summary>
        public int GetIndex(Selection selection)
        {
            return itemGroup.IndexOf(selection);
        }

        protected void AddSelection(Selection selection)
        {
            if (selection == null || itemGroup.Contains(selection))
            {
                return;
            }
            itemGroup.Add(selection);
            selection.StateChangeEvent += OnStateChange;
        }

        protected void RemoveSelection(Selection selection)
        {
            if (selection != null && itemGroup.Remove(selection))
            {
                selection.StateChangeEvent -= OnStateChange;
            }
        }

        private void OnStateChange(object sender, Selection.StateChangeEventArgs e)
        {
            if (e.EventType == Selection.SelectionEventType.CheckChanged && e.CheckState)
            {
                SelectionHandler(sender as Selection);
            }
        }

        /// <summary>Called when a selection of the group has been checked.</summary>
        protected virtual void SelectionHandler(Selection selection)
        {
        }
    }
}
