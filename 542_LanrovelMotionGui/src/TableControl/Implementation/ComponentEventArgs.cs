namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Component event args.
    /// </summary>
    public class ComponentEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets or sets the component ids.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public int[] ComponentIds { get; set; }

        #endregion Properties
    }
}
