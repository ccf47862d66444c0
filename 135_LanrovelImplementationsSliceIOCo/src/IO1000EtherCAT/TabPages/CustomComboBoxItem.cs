namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// This class represents an item in the custom combo box
    /// </summary>
    internal class CustomComboBoxItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomComboBoxItem"/> class.
        /// </summary>
        /// <param name="display">The display.</param>
        /// <param name="value">The value.</param>
        public CustomComboBoxItem(string display, int value)
        {
            Display = display;
            ComboValue = value;
        }

        #region Properties

        /// <summary>
        /// Gets the display.
        /// </summary>
        /// <value>
        /// The display.
        /// </value>
        public string Display { get; private set; }

        /// <summary>
        /// Gets the combo value.
        /// </summary>
        /// <value>
        /// The combo value.
        /// </value>
        public int ComboValue { get; private set; }

        #endregion
    }
}
