using System;
using System.Windows.Forms;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
	/// <summary>
    /// Class to display options in the combo box 
    /// </summary>
    internal class MaskedBitsComboBoxItem
    {
	    /// <summary>
	    /// Constructor
	    /// </summary>
	    /// <param name="displayText">text to be displayed</param>
	    /// <param name="selectionValue">byte value to display (ie parameter value of 'World' = 255)</param>
	    /// 
	    public MaskedBitsComboBoxItem(string displayText, byte selectionValue)
	    {
		    DisplayText = displayText;
		    SelectionValue = selectionValue;
	    }

	    /// <summary>
	    /// string to display in combobox
	    /// </summary>
	    public string DisplayText { get; private set; }
        
	    /// <summary>
	    /// Byte Value to write to parameter on displaying string ('World' - VIS- C9)
	    /// </summary>
	    public byte SelectionValue  { get; private set; }
    }
}
