using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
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
	internal class FourByteToWordMultiplyGridValueProvider : IGridValueProvider, IParameterResultNotification
	{
		/// <summary>
	    /// Tracing lifetime object
	    /// </summary>
		private readonly ITracing tracing;

		/// <summary>
		/// Regex to check for digits with an optional decimal separator and at most two decimals
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex regXForFloatValue = new System.Text.RegularExpressions.Regex(@"^[0-9]*[" + System.Text.RegularExpressions.Regex.Escape(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + "]?[0-9]?[0-9]?$");

		/// <summary>
		/// Number of individual Bytes
		/// </summary>
		private const int noOfBytes = 4;

		/// <summary>
		/// Min value of parameter
		/// </summary>
		private readonly int minCellValue;

		/// <summary>
		/// Max value of parameter word
		/// </summary>
		private readonly long maxCellValue;

		/// <summary>
	    /// Max raw value to be written to the parameters
	    /// </summary>
        private readonly long maxCodeValue;

        /// <summary>
	    /// Value to be multiplied with to convert to actual value
	    /// </summary>
		private readonly double valueToBeMultiplied;
        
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
		/// Array to store the bytes
		/// </summary>
		private readonly IParameterValue[] parameterCounterBytes;
        
		/// <summary>
		/// ReadOnlyCollection of Parameters
		/// </summary>
		private readonly ReadOnlyCollection<IParameterValue> parameters;
        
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
			// This clears HasError, so HasError is set after it and stays true.
			SetParameterValue(null);
			HasError = true;
			lastErrorText = errorText;  
		}
        
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="parameterSignalByte3">first 8 bits of the parameter</param>
		/// <param name="parameterSignalByte2">second 8 bits of the parameter</param>
		/// <param name="parameterSignalByte1">thid 8 bits of the parameter</param>
		/// <param name="parameterSignalByte0">fourth 8 bits of the parameter</param>
		/// <param name="valueToBeMultiplied">Variable to hold value to be multiplied</param>
		/// <param name="minCellValue"></param>
		/// <param name="maxCellValue"></param>
		/// <param name="maxCodeValue"></param>
		public FourByteToWordMultiplyGridValueProvider(DataGridViewCell cell, IParameterValue parameterSignalByte3, IParameterValue parameterSignalByte2, IParameterValue parameterSignalByte1, IParameterValue parameterSignalByte0, double valueToBeMultiplied, int minCellValue, long maxCellValue, long maxCodeValue)
		{
			tracing = SystemManager.GetTracing(this);
            
			if (SystemManager.IsInitialized)
			{
				SystemManager.InjectServices(this);
			}

			actionManager = SystemManager.GetService<IActionManager>();
			Cell = cell;
			this.minCellValue = minCellValue;
			this.maxCellValue = maxCellValue;
			this.maxCodeValue = maxCodeValue;
			this.valueToBeMultiplied = valueToBeMultiplied;
			parameterCounterBytes = new IParameterValue[noOfBytes];
			List<IParameterValue> parameterList = new List<IParameterValue>(noOfBytes);
			parameterCounterBytes[0] = parameterSignalByte0;
			parameterList.Add(parameterCounterBytes[0]);
			parameterCounterBytes[1] = parameterSignalByte1;
			parameterList.Add(parameterCounterBytes[1]);
			// Here index 0 holds byte 0 and index 3 holds byte 3, the reverse of
			// FourByteToWordGridValueProvider's order.
			parameterCounterBytes[2] = parameterSignalByte2;
			parameterList.Add(parameterCounterBytes[2]);
			parameterCounterBytes[3] = parameterSignalByte3;
			parameterList.Add(parameterCounterBytes[3]);
			parameters = parameterList.AsReadOnly();
            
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
				MaxLength = 8,
				BackColor = ModuleGridControl.OnlineWriteableBackColor
			};
            
			counterTextBox.TextChanged += counterTextBox_TextChanged;
			counterTextBox.KeyPress += counterTextBox_KeyPress;
			counterTextBox.PreviewKeyDown += counterTextBox_PreviewKeyDown;
			counterTextBox.Validating += counterTextBox_Validating;
			// Handlers are already attached, so the initial text is validated as it is set.
			counterTextBox.Text = Cell.Value.ToString();
            
			if (HasError)
				counterTextBox.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
			else if (IsOnline)
				counterTextBox.BackColor = ModuleGridControl.OnlineWriteableBackColor;
			else
				counterTextBox.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            
			originalFont = counterTextBox.Font;
			Cell.DataGridView.EditingPanel.Controls.Clear();
			Cell.DataGridView.EditingPanel.Controls.Add(counterTextBox);
            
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
			if (Cell != null)
			{
				Cell.DataGridView.CancelEdit();
			}
            
			// A provider that never began an edit has no text box to detach from.
			if (counterTextBox == null)
				return;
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
		/// Keeps track of shift-insert keypress for clipboard ops
		/// </summary>
		private bool isShiftInsertPressed;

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
				isShiftInsertPressed = true;
				counterTextBox.Tag = counterTextBox.Text;
			}
			else if (e.KeyCode == Keys.Return)
			{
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
		/// Validating counter field
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void counterTextBox_Validating(object sender,  CancelEventArgs e)
        {
            if (!ValidateCounterField())
            {
                //Wrong inputs will go back to their original font, so we need to do this again
                ChangeToErrorFont();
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
			if (counterTextBox.Text.Length != counterTextBox.MaxLength) 
			{
				counterTextBox.ForeColor = SystemColors.WindowText;
				counterTextBox.Font = originalFont;
			}

            //If we are using Numpad 0 to 9 then allow it
            //If we are using the decimal separator then allow it
            //If we are using Delete/Backspace on keyboard then allow it
            if ((e.KeyChar >= 48) && (e.KeyChar <= 57) ||
			    e.KeyChar == (Char) (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0]) ||
			    (e.KeyChar == (char) 8) || (e.KeyChar == (char) 13))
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
            if (isShiftInsertPressed)
			{
				isShiftInsertPressed = false;
                // Pasted text is replaced with the text from before the paste.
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
		/// Get string value from parameters
		/// </summary>
		private string GetValueString()
		{
			string temp = string.Empty;
			
			try
			{
				byte[] counterBytes = new byte[noOfBytes];
				
				for (int i = 0; i < noOfBytes; i++)
				{
					if(parameterCounterBytes[i] != null)
					counterBytes[i] = Convert.ToByte(parameterCounterBytes[i].Value);
				}
			    BitArray counterBits = new BitArray(counterBytes);

                for (int i = counterBits.Count - 1; i >= 0; i--)
				{
					temp += Convert.ToByte(counterBits.Get(i)).ToString();
				}
				// Example: raw 1234 times 0.5 gives 617; the shown value is rounded to a whole
				// number.
				return Convert.ToString(Math.Round(Convert.ToInt64(temp, 2) * valueToBeMultiplied, 0));
                
			}
			catch (Exception exception)
			{
				tracing.Exception(exception);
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
			// Digits, at most one separator and at most two decimals; an empty text matches.
			if (!regXForFloatValue.IsMatch(counterTextBox.Text))
			{
				return false;
			}

			// Empty text skips the range check and is valid here, unlike the unscaled provider.
			if (!string.IsNullOrEmpty(counterTextBox.Text))
			{
				double checkValue;
				// TryParse uses the current culture, the same one that sets the allowed separator.
				if (!double.TryParse(counterTextBox.Text, out checkValue) || checkValue < minCellValue || checkValue > maxCellValue)
				{
					return false;
				}
			}
			return true;
		}
        
		/// <summary>
		/// Write value to parameter 
		/// </summary>
		/// <param name="newValue"></param>
		private void WriteValue(string newValue)
		{
			try
			{
				// The typed value is divided back into a device code; example 617 divided by 0.5
				// gives 1234.
				Int64 tempNewValue = Convert.ToInt64(Math.Round(Convert.ToDouble(newValue) / valueToBeMultiplied, 0));

				// Codes above maxCodeValue are cut to it; there is no matching lower clamp here.
				if(tempNewValue > maxCodeValue){
					tempNewValue = maxCodeValue;
				}

				string temp = Convert.ToString(tempNewValue, 2).PadLeft(32, '0');
				int length = temp.Length;
				// The highest byte is written to index 3, which here holds byte 3, and index 0
				// gets the lowest.
				int j = 3;
				for (int i = 0; i < temp.Length; i = i + 8)
				{
				    byte val = 0;
					if (length > 8)
					{
						val = Convert.ToByte(temp.Substring(i, 8), 2);
					}

					IParameterValue paramValue = ParameterManager.CreateParameterValue(parameterCounterBytes[j].Parameter, null, Convert.ChangeType(val, parameterCounterBytes[j].Parameter.ValueDataType, CultureInfo.InvariantCulture));
					ParameterManager.StartWrite(this, paramValue);
					Cell.Value = newValue;
					if (parameterCounterBytes[j] != null)
					{
						parameterCounterBytes[j] = paramValue;
					}
					j--;
				}
			}
			catch (Exception exception)
			{
				tracing.Exception(exception);
			}
		}
        
		#region IGridValueProvider Members

		/// <summary>
		/// IsOnline
		/// </summary>
		public bool IsOnline { get; set; }

		/// <summary>
		/// Get Cell
		/// </summary>
		public DataGridViewCell Cell { get; private set; }

        
		/// <summary>
		/// Update the corresponding cell
		/// </summary>
		public void UpdateCell()
		{
			Cell.Value = HasError ? lastErrorText : GetValueString();

		    ActionManagerExecutionLevel execLevel = ActionManagerExecutionLevel.OfflineOrBlocking;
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
			HasError = false;
			//This add test is due to the fact that sometimes a SetParameterValue callback appear after the provider is no longer used.
			//The callback try to change a cells that does not exist and an exception is thrown.
			if (paramValue == null)
				return;
			for (int index = 0; index < noOfBytes; index++)
			{
				// Every matching entry is replaced, and a null entry in the array throws.
				if (paramValue.Parameter == parameterCounterBytes[index].Parameter)
				{
					parameterCounterBytes[index] = paramValue; //update values in for specific indices where parameter is changed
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
