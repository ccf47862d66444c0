using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Motion Setting table view event
    /// </summary>
    public class MotionSettingTableViewChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Get the column header visiblilty values from the grid header popup
        /// </summary>
        public object ColumnVisibility { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="columnVisibility"></param>
        public MotionSettingTableViewChangedEventArgs(object columnVisibility)
        {
            // Stored untyped, so handlers must cast it to the type the grid header popup supplies.
            ColumnVisibility = columnVisibility;
        }
    }
}
