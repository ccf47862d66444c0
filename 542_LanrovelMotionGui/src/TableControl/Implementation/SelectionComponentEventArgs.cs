namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Selection component event args.
    /// </summary>
    public class SelectionComponentEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets or sets the SelectComponent ids.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public int[] SelectComponentIds { get; set; }

        /// <summary>
        /// Gets or sets the DeselectComponent ids.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public int[] DeselectComponentIds { get; set; }
        #endregion Properties
    }
}
