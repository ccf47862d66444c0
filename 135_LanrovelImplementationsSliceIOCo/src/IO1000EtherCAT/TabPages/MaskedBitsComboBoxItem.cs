/*
 * Pairs a combo box display text with the unshifted field value that the masked-bits editor writes
 * when that text is chosen.
 */
namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    internal class MaskedBitsComboBoxItem
    {
        public MaskedBitsComboBoxItem(string displayText, byte selectionValue)
        {
            this.DisplayText = displayText;
            this.SelectionValue = selectionValue;
        }

        public string DisplayText { get; private set; }
        public byte SelectionValue { get; private set; }
    }
}
