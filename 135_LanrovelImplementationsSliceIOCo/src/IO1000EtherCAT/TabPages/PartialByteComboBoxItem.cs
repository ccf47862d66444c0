namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// This class defines an Display text and a Partial Value for a dropdown item.
    /// </summary>
    internal class PartialByteComboBoxItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartialByteComboBoxItem"/> class.
        /// </summary>
        /// <param name="display">The display.</param>
        /// <param name="bitValue">The bit value.</param>
        public PartialByteComboBoxItem(string display, int bitValue)
        {
            // BitValue should already be positioned within the owner's bitMask, since it is OR-ed
            // in without shifting.
            this.Display = display;
            this.BitValue = bitValue;
        }

        /// <summary>
        /// Gets the display.
        /// </summary>
        /// <value>
        /// The display.
        /// </value>
        public string Display { get; private set; }

        /// <summary>
        /// Gets the bit value.
        /// </summary>
        /// <value>
        /// The bit value.
        /// </value>
        public int BitValue { get; private set; }
    }
}
