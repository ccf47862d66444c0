using System;

namespace Lanrovel.Motion.Gui.OtherControls
{
    /// <summary> Class to provide the dragged item </summary>
    public class ToolboxItemDragEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the dragged item's tag converted to text, not its display name.
        /// </summary>
        private string itemText;

        /// <summary>Initializes a new instance of the <see cref="ToolboxItemDragEventArgs"/> class.</summary>
        /// <param name="itemText">The text of the dragged item.</param>
        public ToolboxItemDragEventArgs(string itemText)
        {
            // The value is fixed at construction, because the property setter is private.
            this.itemText = itemText;
        }

        /// <summary> Gets the item's unique number. </summary>
        public string ItemText
        {
            get
            {
                return itemText;
            }
            private set
            {
                itemText = value;
            }
        }
    }
}
