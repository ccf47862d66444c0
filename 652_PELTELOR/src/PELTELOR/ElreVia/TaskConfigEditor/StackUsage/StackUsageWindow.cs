/*
 * Hosts the stack usage table and the stack size fields, and receives updates from a
 * StackUsageController that it creates with itself as the model listener. The controller pushes
 * table models, values, enabled states and visibility through the IStackUsageModelListener
 * methods. User edits go back through IStackUsageViewListener. While the controller sets values,
 * _bFromController is true, so the TextChanged and CheckedChanged events those writes raise are
 * not forwarded again as user edits.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig.StackUsage;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{

	public partial class StackUsageWindow : UserControl, IStackUsageModelListener
	{
		private delegate void SetStackSizeInPrimaryDelegate(string stStackSize, bool bIsDifferentToDefault);
		private delegate void StackUsageModelListenerAction();

		private readonly IStackUsageViewListener _stackUsageViewListener;
		/// <summary>
		/// True only during DoStackUsageModelListenerAction; the three event handlers ignore events
		/// raised while it is set.
		/// </summary>
		private bool _bFromController = false;
		/// <summary>
		/// These four positions come from the designer layout and are the reference for
		/// SetStackSizeConfigurationVisible.
		/// </summary>
		private readonly int _nRightXByteLabel;
		private readonly int _nLeftXDescriptionLabel;
		private readonly int _nLeftXHintIcon;
		private readonly int _nLeftXHintLabel;
		private readonly StackUsagePresentationLayerTestAutomationSupport _autotestSupport;

		public StackUsageWindow()
		{
			// InitializeComponent must run first, because the lines below read control positions
			// that it sets.
			InitializeComponent();

			// Turns on the plus/minus signs and root lines that the designer turns off.
			_ttv.ShowPlusMinus = true;
			_ttv.ShowRootLines = true;
			_stackUsageViewListener = new StackUsageController(this);
			_autotestSupport = new StackUsagePresentationLayerTestAutomationSupport(this);
			_nRightXByteLabel = _lblStackSizeBytes.Right;
			_nLeftXDescriptionLabel = _descriptionLabel.Left;
			_nLeftXHintIcon = _hintIconLabel.Left;
			_nLeftXHintLabel = _hintLabel.Left;
		}

		internal IStackUsageProcessingLogicTestAutomationSupport ProcessingLogicTestAutomationSupport
		{
			// The controller doubles as the processing-logic test hook.
			get { return _stackUsageViewListener; }
		}

		internal IStackUsagePresentationLayerTestAutomationSupport PresentationLayerTestAutomationSupport
		{
			get { return _autotestSupport; }
		}

		internal TextBox StackSizeTextBox
		{
			get { return _tbStackSize; }
		}

		internal TextBox StackSizeExternalCallsTextBox
		{
			get { return _tbStackSizeExternalCalls; }
		}

		internal StackUsageModel TableModel
		{
			get { return _ttv.Model as StackUsageModel; }
		}

		internal TreeTableView TreeTableView
		{
			get { return _ttv; }
		}

		internal bool IsEnabled(EEditorPosition eEditorPosition)
		{
			switch(eEditorPosition)
			{
				case EEditorPosition.StackSize:
					return _tbStackSize.Enabled;
				case EEditorPosition.EstimatedStackSizeForExternalCalls:
					return _tbStackSizeExternalCalls.Enabled;
				case EEditorPosition.UseOverriddenStackSize:
					return _cbOverrideStackSize.Enabled;
				case EEditorPosition.Reset:
					return _btnReset.Enabled;
				default:
					System.Diagnostics.Debug.Assert(false, string.Format("Missing case {0} in StackUsageWindow.IsEnabled", eEditorPosition));
					return false;
			}
		}

		public void SetEditor(TaskConfigEditor editor)
		{
			_stackUsageViewListener.SetOwningEditor(editor);
		}

		internal void DoAfterGenerateCode(Guid applicationGuid)
		{
			_stackUsageViewListener.AfterGenerateCode(applicationGuid);
		}

		internal void DoAfterUnsuccessfullGenerateCode(Guid applicationGuid)
		{
			_stackUsageViewListener.AfterUnsuccessfulGenerateCode(applicationGuid);
		}

		/// <summary>
		/// The flag is reset in finally, so an exception in the action cannot block later user
		/// edits from reaching the controller.
		/// </summary>
		private void DoStackUsageModelListenerAction(StackUsageModelListenerAction action)
		{
			try
			{
				_bFromController = true;
				action();
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Keeps the caret in place: a caret at the end stays at the end of the new text, otherwise
		/// the old index is reused, so "4096" with caret 4 replaced by "16384" puts the caret at 5.
		/// Bold text marks a value that differs from the default.
		/// </summary>
		private void SetstStackSizeInPrimary(string stStackSize, bool bIsDifferentToDefault)
		{
			DoStackUsageModelListenerAction(() =>
			{
				int nSelectionStart = _tbStackSize.SelectionStart;
				bool bWasAtEnd = nSelectionStart == _tbStackSize.Text.Length;
				_tbStackSize.Text = stStackSize;
				if(bWasAtEnd)
				{
					_tbStackSize.SelectionStart = stStackSize.Length;
				}
				else
				{
					_tbStackSize.SelectionStart = nSelectionStart;
				}
				_tbStackSize.Font = new Font(_tbStackSize.Font, bIsDifferentToDefault ? FontStyle.Bold : FontStyle.Regular);
			});
		}

		internal bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if(_stackUsageViewListener == null)
			{
				return false;
			}
			return _stackUsageViewListener.CanExecuteStandardCommand(commandGuid);
		}

		internal void ExecuteStandardCommand(Guid commandGuid)
		{
			if(_stackUsageViewListener != null)
			{
				_stackUsageViewListener.ExecuteStandardCommand(commandGuid);
			}
		}

		/// <summary>
		/// Only StackUsageNode rows can jump to source; task roots, the hint row and grouped hidden
		/// rows return false.
		/// </summary>
		internal bool ShowSourcePosition(TreeTableViewMouseEventArgs args)
		{
			if (args.Node != null)
			{
				StackUsageNode node = _ttv.GetModelNode(args.Node) as StackUsageNode;
				if (node != null)
				{
					return _stackUsageViewListener.ShowSourcePosition(node);
				}
			}
			return false;
		}

		#region IStackUsageModelListener Members

		/// <summary>
		/// The model gets the view before it becomes the view's model, since Clear and Refill
		/// depend on it.
		/// </summary>
		public void SetTableModel(StackUsageModel stackUsageModel)
		{
			stackUsageModel.SetTreeTableView(_ttv);
			_ttv.Model = stackUsageModel;
		}

		/// <summary>
		/// Text boxes also become read-only when disabled and editable when enabled.
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			switch(eEditorPosition)
			{
				case EEditorPosition.StackSize:
					_tbStackSize.Enabled = bEnable;
					_tbStackSize.ReadOnly = !bEnable;
					break;
				case EEditorPosition.EstimatedStackSizeForExternalCalls:
					_tbStackSizeExternalCalls.Enabled = bEnable;
					_tbStackSizeExternalCalls.ReadOnly = !bEnable;
					break;
				case EEditorPosition.UseOverriddenStackSize:
					_cbOverrideStackSize.Enabled = bEnable;
					break;
				case EEditorPosition.Reset:
					_btnReset.Enabled = bEnable;
					break;
				default:
					System.Diagnostics.Debug.Assert(false, string.Format("Missing case {0} in StackUsageWindow.SetEnabled", eEditorPosition));
					break;
			}
		}

		/// <summary>
		/// When hidden, the description label moves to 10 pixels right of the bytes label, and the
		/// hint icon and label keep their offsets from it. With bytes right at 300, description at
		/// 400 and hint icon at 410, the results are 310 and 320.
		/// </summary>
		public void SetStackSizeConfigurationVisible(bool bVisible)
		{
			_cbOverrideStackSize.Visible = bVisible;
			_btnReset.Visible = bVisible;
			if(bVisible)
			{
				_hintIconLabel.Left = _nLeftXHintIcon;
				_hintLabel.Left = _nLeftXHintLabel;
				_descriptionLabel.Left = _nLeftXDescriptionLabel;
			}
			else
			{
				_descriptionLabel.Left = _nRightXByteLabel + 10;
				_hintIconLabel.Left = _nRightXByteLabel + 10 + (_nLeftXHintIcon - _nLeftXDescriptionLabel);
				_hintLabel.Left = _nRightXByteLabel + 10 + (_nLeftXHintLabel - _nLeftXDescriptionLabel);
			}
		}

		/// <summary>
		/// Focusing the stack size selects its whole text; only the stack size and checkbox
		/// positions are handled here.
		/// </summary>
		public void SetFocus(EEditorPosition eEditorPosition)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.StackSize:
					_tbStackSize.Select();
					_tbStackSize.SelectionStart = 0;
					_tbStackSize.SelectionLength = _tbStackSize.Text.Length;
					break;
				case EEditorPosition.UseOverriddenStackSize:
					_cbOverrideStackSize.Select();
					break;
				default:
					System.Diagnostics.Debug.Assert(false, string.Format("Missing case {0} in StackUsageWindow.SetEnabled", eEditorPosition));
					break;
			}
		}

		public void ShowStackSize(string stStackSize, bool bIsDifferentToDefault)
		{
			// Goes through the primary thread because it writes to WinForms controls.
			APEnvironment.Engine.InvokeInPrimaryThread(new SetStackSizeInPrimaryDelegate(SetstStackSizeInPrimary), new object[] { stStackSize, bIsDifferentToDefault }, true);
		}

		public void ShowEstimatedStackSizeForExternalCalls(string stStackSize)
		{
			DoStackUsageModelListenerAction(() =>
			{
				_tbStackSizeExternalCalls.Text = stStackSize;
			});
		}

		public void ShowUseOverriddenStackSize(bool bUseOverriddenStackSize)
		{
			DoStackUsageModelListenerAction(() =>
			{
				_cbOverrideStackSize.Checked = bUseOverriddenStackSize;
			});
		}

		public PromptResult ShowPrompt()
		{
			// Yes/No prompt that defaults to No.
			return APEnvironment.MessageService.Prompt(Resources.UseOverriddenStackSizePrompt, PromptChoice.YesNo, PromptResult.No, "UseOverriddenStackSizePrompt");
		}

		#endregion

		private void OnMouseDoubleClicked(object sender, TreeTableViewMouseEventArgs args)
		{
			ShowSourcePosition(args);
		}

		/// <summary>
		/// The handlers below forward only changes the user makes, not writes by the controller.
		/// </summary>
		private void OnCheckboxOverrideStackSize_CheckedChanged(object sender, EventArgs e)
		{
			if(!_bFromController)
			{
				_stackUsageViewListener.UseOverriddenStackSize(_cbOverrideStackSize.Checked);
			}
		}

		private void OnButtonReset_Click(object sender, EventArgs e)
		{
			if(!_bFromController)
			{
				_stackUsageViewListener.ResetToDefault();
			}
		}

		private void OnTextboxStackSize_TextChanged(object sender, EventArgs e)
		{
			if(!_bFromController)
			{
				_stackUsageViewListener.StackSizeChanged(_tbStackSize.Text);
			}
		}
	}

}
