using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{	
    using System.Collections.ObjectModel;
	/// <summary>
	/// HighLowByte Value provider
	/// </summary>
	internal class HighLowByteGridValueProvider: IGridValueProvider, IParameterResultNotification
	{
		/// <summary>
	    /// Tracing lifetime object
	    /// </summary>
		private readonly ITracing tracing;
        
	    /// <summary>
	    /// ReadOnlyCollection of Parameters
	    /// </summary>
	    private readonly ReadOnlyCollection<IParameterValue> parameters;
        
	    /// <summary>
		/// Array to store the bytes
		/// </summary>
		private readonly IParameterValue[] parameterBytes;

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
		/// ComboBox control
		/// </summary>
		private ComboBox control;

		/// <summary>
		/// Text for combobox
		/// </summary>
		private readonly HighLowByteComboBoxItem[] valueText;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell"></param>
		/// <param name="parHighByte">bits 8-15</param>
		/// <param name="parLowByte">bits 0-7</param>
		/// <param name="valueText"></param>
		public HighLowByteGridValueProvider(DataGridViewCell cell, IParameterValue parHighByte, IParameterValue parLowByte, HighLowByteComboBoxItem[] valueText)
		{
			tracing = SystemManager.GetTracing(this);
            
			if (SystemManager.IsInitialized)
			{
				SystemManager.InjectServices(this);
			}
			actionManager = SystemManager.GetService<IActionManager>();
			Cell = cell;
			parameterBytes = new IParameterValue[2];
			List<IParameterValue> parameterList = new List<IParameterValue>(2);
			// Index 0 is always the high byte and index 1 the low byte; GetValueString and the
			// write keep this order.
			parameterBytes[0] = parHighByte;
			parameterList.Add(parameterBytes[0]);
			parameterBytes[1] = parLowByte;
			parameterList.Add(parameterBytes[1]);
			parameters = parameterList.AsReadOnly();
			
			this.valueText = valueText;
		}

		/// <summary>
		/// Occurs when the selection changes, if a new index becomes selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void control_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The field is set from the sender, so it points to whichever combo box raised the
			// event.
			control = (sender as ComboBox);
			if (control == null)
				return;
            // Selection changes while the box is hidden, such as when the index is set during
            // BeginEdit, are ignored and write nothing.
            if (!control.Visible)
				return;
            var cell = control.Tag as DataGridViewCell;
            if (cell == null)
				return;
			
			try
			{
				// SelectedIndex follows valueText order, because the items were added in that
				// order.
				byte errCntHbValue = valueText[control.SelectedIndex].HighByteValue;
				byte errCntLbValue = valueText[control.SelectedIndex].LowByteValue;
				// High byte is started before low byte; both writes run independently.
				IParameterValue paramValue = ParameterManager.CreateParameterValue(parameterBytes[0].Parameter, errCntHbValue, null);
				ParameterManager.StartWrite(this, paramValue);
				paramValue = ParameterManager.CreateParameterValue(parameterBytes[1].Parameter, errCntLbValue, null);
				ParameterManager.StartWrite(this, paramValue);
			}
			catch (Exception exception)
			{
				tracing.Exception(exception);
			}
		}

		/// <summary>
		/// Get Value String
		/// </summary>
		private string GetValueString()
		{
			try
			{
				int[] counterBytes = new int[2];
				
				for (int i = 0; i < 2; i++)
				{
					if(parameterBytes[i] != null)
						counterBytes[i] = Convert.ToInt32(parameterBytes[i].Value);
				}

				// The first item matching both bytes is shown; a pair with no item shows
				// NotDefined.
				foreach (HighLowByteComboBoxItem value in valueText)
				{
					if ((value.HighByteValue == counterBytes[0]) && (value.LowByteValue == counterBytes[1]))
					{
						return value.Display;
					}
				}
				return Resources.NotDefined;
			}
			catch(Exception exception)
			{
				tracing.Exception(exception);
				return Resources.NotDefined;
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
		/// UpdateCell
		/// </summary>
		public void UpdateCell()
		{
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
		/// Check if has error
		/// </summary>
		public bool HasError { get; protected set; }

		///  <summary>
		/// Set the last error message using SetError(string errorText) function.
		/// </summary>
		string lastErrorText = "";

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
		/// Begin edit
		/// </summary>
		public void BeginEdit()
		{
			//As the cell is read only then the combobox should not be created
			if (Cell.ReadOnly)
			{
				// A read-only cell gets no editor, so EndEdit finds control null or still set from
				// an earlier edit.
				return;
			}
			control = new ComboBox
			{
				DropDownStyle = ComboBoxStyle.DropDownList,
				Dock = DockStyle.Fill,
				Tag = Cell
			};
            
			if (HasError) {
				control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
			} else if (IsOnline) {
				control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
			} else {
				control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
			}
			foreach (HighLowByteComboBoxItem values in valueText)
			{
			    control.Items.Add(values.Display);
			}
		    // FindString matches by prefix, so the first item starting with the cell text is
		    // picked; no match gives -1 and no selection.
		    control.SelectedIndex = control.FindString(Cell.Value.ToString());
			// The handler is attached after the first selection so loading the cell value does not
			// write to the device.
			control.SelectedIndexChanged += control_SelectedIndexChanged;
			Cell.DataGridView.EditingPanel.Controls.Clear();
			Cell.DataGridView.EditingPanel.Controls.Add(control);
		}

		/// <summary>
		/// End edit
		/// </summary>
		public void EndEdit()
		{
			if (control != null)
			{
				control.SelectedIndexChanged -= control_SelectedIndexChanged;
			}
		}

		/// <summary>
		/// Set Focus
		/// </summary>
		public void SetFocus()
		{
		}
        
		/// <summary>
		/// Get Parameters
		/// </summary>
		public ReadOnlyCollection<IParameterValue> Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Set parameter value
		/// </summary>
		/// <param name="paramValue"></param>
		public void SetParameterValue(IParameterValue paramValue)
		{
			HasError = false;
			// This add test is due to the fact that sometimes a SetParameterValue callback appear after the provider is no longer used. 
			// The callback try to change a cell that does not exist and an exception is thrown.
			if (paramValue == null)
				return;
			for (int i = 0; i < 2; i++)
			{
				// A null entry in parameterBytes throws here.
				if (paramValue.Parameter == parameterBytes[i].Parameter)
				{
					parameterBytes[i] = paramValue;
				}
			}
		}
		#endregion

		#region IParameterResultNotification Members
		/// <summary>
		/// Notify finished
		/// </summary>
		/// <param name="result"></param>
		public void NotifyFinished(IParameterResult result)
		{
		}
		#endregion
		}
	
	/// <summary>
	/// Class of combo box Items
	/// </summary>
	internal class HighLowByteComboBoxItem
	{
		/// <summary>
		/// COnstrution init all fields
		/// </summary>
		/// <param name="display"></param>
		/// <param name="highByteValue"></param>
		/// <param name="lowByteValue"></param>
		public HighLowByteComboBoxItem(string display, byte highByteValue, byte lowByteValue)
		{
			Display = display;
			HighByteValue = highByteValue;
			LowByteValue = lowByteValue;
		}

		public string Display { get; private set; }

		public byte HighByteValue { get; private set; }
		
		public byte LowByteValue { get; private set; }
	}
}
