using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{	
    using System.Collections.ObjectModel;
	/// <summary>
	/// Value provider for parameters spread over 4 individual bytes
	/// i.e. to be read as a single unsigned word value
	/// </summary>
	internal class FourByteToWordGridValueProvider : IGridValueProvider, IParameterResultNotification
	{
		/// <summary>
	    /// Tracing lifetime object
	    /// </summary>
		private readonly ITracing tracing;

		/// <summary>
		/// Number of individual Bytes
		/// </summary>
		private const int noOfBytes = 4;

		/// <summary>
		/// Min value of parameter
		/// </summary>
		private const long minValue = 0;

		/// <summary>
		/// Max value of parameter word
		/// </summary>
		private const long maxValue = 4294967295;
        
	    /// <summary>
	    /// Textbox counter
	    /// </summary>
	    private TextBox counterTextBox;

		/// <summary>
		/// font
		/// </summary>
		private Font originalFont;

	    /// <summary>
	    /// Fonts for text Box
	    /// </summary>
	    private readonly Font editFont;
        
		/// <summary>
		/// Access to parameter manager
		/// </summary>
		[Microsoft.Practices.Unity.Dependency]
		public IParameterManager ParameterManager { get; set; }
        
		/// <summary>
		/// Access to action manager
		/// </summary>
		private IActionManager actionManager;
        
		/// <summary>
		/// Attribute to hold the error state of the value provider
		/// </summary>
		public bool HasError { get; protected set; }

		///  <summary>
		/// Set the last error message using SetError(string errorText) function.
		/// </summary>
		private string lastErrorText = "";
        
		/// <summary>
		/// This function sets the error state of the value provider to error.
		/// </summary>
		public virtual void SetError(string errorText)
		{
			SetParameterValue(null);
			HasError = true;
			lastErrorText = errorText;  
		}

		/// <summary>
		/// Array to store the bytes
		/// </summary>
		private readonly IParameterValue[] parameterCounterBytes;
        
		/// <summary>
		/// ReadOnlyCollection of Parameters
		/// </summary>
		private readonly ReadOnlyCollection<IParameterValue> parameters;
        
	    /// <summary>
		/// Keeps track of shift-insert keypress for clipboard ops
		/// </summary>
		private bool isShiftInsertPressed;

	    /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="parameterSignalByte3">first 8 bits of the parameter</param>
		/// <param name="parameterSignalByte2">second 8 bits of the parameter</param>
		/// <param name="parameterSignalByte1">thid 8 bits of the parameter</param>
		/// <param name="parameterSignalByte0">fourth 8 bits of the parameter</param>
		public FourByteToWordGridValueProvider(DataGridViewCell cell, IParameterValue parameterSignalByte3, IParameterValue parameterSignalByte2, IParameterValue parameterSignalByte1, IParameterValue parameterSignalByte0)
		{
			// Tracing is taken before anything else so the catch blocks in WriteValue and
			// GetValueString always have a target.
			tracing = SystemManager.GetTracing(this);
            
			if (SystemManager.IsInitialized)
			{
				// ParameterManager is filled only by injection; when the system is not initialized
				// it stays null and every write will throw into the trace.
				SystemManager.InjectServices(this);
			}

			Cell = cell;
			actionManager = SystemManager.GetService<IActionManager>();
			parameterCounterBytes = new IParameterValue[noOfBytes];
			List<IParameterValue> parameterList = new List<IParameterValue>(noOfBytes);
			// Index 0 holds byte 3 and index 3 holds byte 0, so the array runs from most to least
			// significant byte; Parameters exposes the same order.
			parameterCounterBytes[0] = parameterSignalByte3;
			parameterList.Add(parameterCounterBytes[0]);
			parameterCounterBytes[1] = parameterSignalByte2;
			parameterList.Add(parameterCounterBytes[1]);
			parameterCounterBytes[2] = parameterSignalByte1;
			parameterList.Add(parameterCounterBytes[2]);
			parameterCounterBytes[3] = parameterSignalByte0;
			parameterList.Add(parameterCounterBytes[3]);
			parameters = parameterList.AsReadOnly();
            
			// Italic font used only to mark invalid input; originalFont restores the normal look.
			editFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Italic, GraphicsUnit.Point, 0);
		}
        
        
		/// <summary>
		/// Create the counter editor
		/// </summary>
		public void BeginEdit()
		{
			int index = 0;
			counterTextBox = new TextBox
			{
				Dock =  DockStyle.Fill,
				Tag = Cell,
				MaxLength = 10,
				BackColor = ModuleGridControl.OnlineWriteableBackColor
			};
            
			if (HasError)
				counterTextBox.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
			else if (IsOnline)
				counterTextBox.BackColor = ModuleGridControl.OnlineWriteableBackColor;
			else
				counterTextBox.BackColor = ModuleGridControl.OfflineWriteableBackColor;

			originalFont = counterTextBox.Font;
			// Handlers are attached before Text is set, so loading the cell value already runs
			// validation and may show the error font.
			counterTextBox.TextChanged += counterTextBox_TextChanged;
			counterTextBox.KeyPress += counterTextBox_KeyPress;
			counterTextBox.PreviewKeyDown += counterTextBox_PreviewKeyDown;
			counterTextBox.Validating += counterTextBox_Validating;
			counterTextBox.Text = Cell.Value.ToString();
            
			// The editing panel is cleared first so the new text box is the only control and sits
			// at index 0.
			Cell.DataGridView.EditingPanel.Controls.Clear();
			Cell.DataGridView.EditingPanel.Controls.Add(counterTextBox);
            
			// Index 0 is the text box added just above, because the panel was cleared first.
			if (Cell.DataGridView.EditingPanel.Controls[index] is TextBox) 
			{
				Cell.DataGridView.EditingPanel.Controls[index].Focus();
				(Cell.DataGridView.EditingPanel.Controls[index] as TextBox).SelectAll();
			}
            
		}

		/// <summary>
		/// End the counter editor
		/// </summary>
		public void EndEdit()
		{
			// Cell.DataGridView is still dereferenced without a check, so a cell detached from its
			// grid throws here.
			if (Cell != null)
			{
				Cell.DataGridView.CancelEdit();
			}
            
			// These lines assume BeginEdit ran; with no earlier BeginEdit counterTextBox is null.
			counterTextBox.TextChanged -= counterTextBox_TextChanged;
			counterTextBox.KeyPress -= counterTextBox_KeyPress;
			counterTextBox.PreviewKeyDown -= counterTextBox_PreviewKeyDown;
			counterTextBox.Validating -= counterTextBox_Validating;
		}
        
		/// <summary>
		/// Set Focus
		/// </summary>
		public void SetFocus()
		{
		}
        
		/// <summary>
		/// IsOnline
		/// </summary>
		public bool IsOnline { get; set; }
		
	    /// <summary>
		/// Validating counter field
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void counterTextBox_Validating(object sender, CancelEventArgs e)
        {
            // An invalid entry keeps focus in the box and is cleared, so the user cannot leave the
            // cell with it.
            if (!ValidateCounterField())
            {
				// Keeps the red error look after validation, since a key press may have reset the
				// font.
				ChangeToErrorFont(); //Wrong inputs will go back to their original font, so we need to do this again
                e.Cancel = true;
                counterTextBox.Clear();
                counterTextBox.Focus();
            }
		}

		/// <summary>
		/// Accept only numeric input from the Keyboard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void counterTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Typing resets the error look unless the box is already full, where a further key
			// cannot change the text.
			if (counterTextBox.Text.Length != counterTextBox.MaxLength) 
			{
				counterTextBox.ForeColor = SystemColors.WindowText;
				counterTextBox.Font = originalFont;
			}

			//If we are using Numpad 0 to 9 then allow it
			//If we are using Delete/Backspace on keyboard then allow it
			//NumPad "." or "," should Not be allowed
			if ((e.KeyChar >= 48) && (e.KeyChar <= 57) || (e.KeyChar == (char)8) || (e.KeyChar == 13))
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// This function is called when the text changes in text counter textbox.
		/// </summary>
		/// <param name="sender">source text box</param>
		/// <param name="e"></param>
		void counterTextBox_TextChanged(object sender, EventArgs e)
		{
		    // Pasted text can hold characters that KeyPress would reject, so the text saved on
		    // Shift+Insert is put back and the caret moved to the end.
		    if (isShiftInsertPressed)
		    {
		        isShiftInsertPressed = false;
                counterTextBox.Text = Convert.ToString(counterTextBox.Tag);
		        counterTextBox.Select(counterTextBox.TextLength, 0);
		        return;
		    }

			if (!ValidateCounterField())
			{
				ChangeToErrorFont();
			}
		}

		/// <summary>
		/// Preview Key for counter box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        void counterTextBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			//Cancel the changes if the Escape key has be pressed
			if (e.KeyCode == Keys.Escape)
			{
				Cell.DataGridView.CancelEdit();
				Cell.DataGridView.EndEdit();
			}

            //The shift key is probably irrelevant - but we'll check it anyway to avoid any future potential corruption...
            //If we are using Shift+Insert keyboard then set counterTextBox.Tag to paste-value (SHIFT-INSERT) 
			else if (e.Shift && e.KeyCode == Keys.Insert)
			{
				// Tag held the cell until now; from here it holds the text from before the paste.
				isShiftInsertPressed = true;
				counterTextBox.Tag = counterTextBox.Text;
			}
			else if (e.KeyCode == Keys.Return)
			{
				// Enter writes at once; invalid text is only marked and nothing is sent to the
				// device.
				if (!ValidateCounterField())
				{
					ChangeToErrorFont();
				}
				else
				{
					WriteValue(counterTextBox.Text);
				}
			}
		}
	
		/// <summary>
        /// Write value to parameter 
        /// </summary>
        /// <param name="newValue"></param>
        private void WriteValue(string newValue)
        {
            try
            {
                // Example: 305419896 gives a 29-digit binary string, padded to 32 and cut into
                // 8-bit groups 00010010, 00110100, 01010110, 01111000.
                string binaryNewValue = Convert.ToString(Convert.ToInt64(newValue), 2); //value in binary string
                binaryNewValue = binaryNewValue.PadLeft(32, '0');
                // After PadLeft the length is always 32, so the branch below always replaces the
                // old byte value.
                int length = binaryNewValue.Length;

                //For WORD parameter's all the four bytes are little endian
                //That is in parameterCounterBytes, we start with index=3 where we write highest 8 bits and decrement it by
                //1 at the end of every loop pass else we will write to wrong parameters
                int i = 3;
                // The first 8 binary digits are the highest byte and go to index 3; index 0 gets
                // the lowest byte last.
                for (int j = 0; j < binaryNewValue.Length; j = j + 8)
                {
                    byte val = (byte)((IParameterValue) parameterCounterBytes[i]).Value;
                    if (length > 8)
                    {
                        val = Convert.ToByte(binaryNewValue.Substring(j, 8), 2);//binary string to byte
                    }

                    IParameterValue paramValue = ParameterManager.CreateParameterValue(parameterCounterBytes[i].Parameter,
                                                                                       null,
                                                                                       Convert.ChangeType(val,
                                                                                                          parameterCounterBytes
                                                                                                              [i].Parameter.
                                                                                                              ValueDataType,
                                                                                                          CultureInfo.
                                                                                                              InvariantCulture
                                                                                                          )
                        );
                    // Four separate writes are started, one per byte, and nothing here waits for
                    // them to finish.
                    ParameterManager.StartWrite(this, paramValue);
                   
                    // The cell shows the typed decimal text at once, before the device confirms
                    // the write.
                    Cell.Value = newValue; //Cell.Value is in decimal string
                    //this condition will never happen just asking for a situation.
                    if (parameterCounterBytes[i] != null)
                    {
                        // The new value replaces the stored one so a read before the next refresh
                        // already sees the written byte.
                        parameterCounterBytes[i] = paramValue;
                    }

                    i--;
                }
            }
            catch (Exception exception)
            {
                tracing.Exception(exception);
            }
        }
		/// <summary>
		/// Get string value from parameters
		/// </summary>
		private string GetValueString()
		{
			string temp = string.Empty;
			
			try
			{
				// A null parameter counts as byte 0.
				byte[] counterBytes = new byte[noOfBytes];
				
				for (int i = 0; i < noOfBytes; i++)
				{
					if (parameterCounterBytes[i] != null)
						counterBytes[i] = Convert.ToByte(parameterCounterBytes[i].Value);
				}

				// BitArray puts bit 0 of counterBytes[0] first, so counterBytes[0] is the lowest
				// byte of the number.
				BitArray counterBits = new BitArray(counterBytes);

				// Bits are read from highest to lowest to build a 32-digit binary string; example
				// bytes 0x78,0x56,0x34,0x12 give 305419896.
				for (int i = counterBits.Count - 1; i >= 0; i--)
				{
					temp += Convert.ToByte(counterBits.Get(i)).ToString();
				}
                
				return (Convert.ToInt64(temp, 2).ToString());
			}
			catch (Exception exception)
			{
				tracing.Exception(exception);
				// A failed read shows the literal text "null" in the cell.
				return "null";
			}
		}

		/// <summary>
		/// Change the font for error
		/// </summary>
		private void ChangeToErrorFont()
		{
			counterTextBox.ForeColor = Color.Red;
			counterTextBox.Font = editFont;
		}
		/// <summary>
		/// Check whether min and max value is exceeding for the parameter
		/// </summary>
		private bool ValidateCounterField()
		{
			if (counterTextBox.Text != string.Empty)
			{
				// Text that is not a whole number is invalid; MaxLength 10 keeps digits inside Int64.
				long checkValue;
				if (!long.TryParse(counterTextBox.Text, out checkValue) || checkValue < minValue || checkValue > maxValue)
				{
					return false;
				}
			}
			else
			{
				// An empty box is invalid, so clearing the box and leaving it is rejected.
				return false;
			}
			return true;
		}

		#region IGridValueProvider Members

		/// <summary>
		/// Get Cell
		/// </summary>
		public DataGridViewCell Cell { get; private set; }

		/// <summary>
		/// Update the corresponding cell
		/// </summary>
		public void UpdateCell()
		{
			// An error text has priority over the value read from the parameters.
			Cell.Value = HasError ? lastErrorText : GetValueString();

		    var execLevel = ActionManagerExecutionLevel.OfflineOrBlocking;
            if (actionManager != null)
		        execLevel = actionManager.ExecutionLevel;

		    if (HasError)
		    {
		        Cell.Style.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
		    }
		    else if (execLevel != ActionManagerExecutionLevel.OfflineOrBlocking)
		    {
		        Cell.Style.BackColor = IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
		    }
		    else if (IsOnline)
		    {
		        Cell.Style.BackColor = ModuleGridControl.OnlineWriteableBackColor;
		    }
		    else
		    {
		        Cell.Style.BackColor = ModuleGridControl.OfflineWriteableBackColor;
		    }
    	}

		/// <summary>
		/// Gets the parameter object
		/// </summary>
		public ReadOnlyCollection<IParameterValue> Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Set Parameter value
		/// </summary>
		/// <param name="paramValue"></param>
		public void SetParameterValue(IParameterValue paramValue)
		{
			// The error flag is reset even when paramValue is null, so SetError must set HasError
			// after this call.
			HasError = false;
			// This add test is due to the fact that sometimes a SetParameterValue callback appear after the provider is no longer used.
			// The callback try to change a cells that does not exist and an exception is thrown.
			if (paramValue == null)
				return;
			// Only the first entry with a matching parameter is replaced.
			for (int index = 0; index < noOfBytes; index++)
			{
				if ((parameterCounterBytes[index] != null) && (paramValue.Parameter == (parameterCounterBytes[index].Parameter)))
				{
					parameterCounterBytes[index] = paramValue;
					return;
				}
			}
		}
		#endregion

		#region IParameterResultNotification Members
		/// <summary>
		/// NotifyFinished
		/// </summary>
		/// <param name="result"></param>
		public void NotifyFinished(IParameterResult result)
		{
		}
		#endregion
	}
}
