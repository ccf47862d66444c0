using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.Common.Gui;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
	/// <summary>
	/// Edits the base index offset and instance name of a parameter instance. The values are
	/// written back to ParamInst only when the dialog closes with OK.
	/// </summary>
	public class IndexOffsetInputDlg : Form
	{
		private bool _ignoreDataChanged;
		private bool _dialogIsDisabled;
		private bool _hasErrorIndexOffset;
		/// <summary>
		/// The offset the instance had when the dialog opened. Entering it again is not treated as
		/// a collision. It stays 0 when the stored offset does not parse.
		/// </summary>
		private int _oldIndexOffset;
		private PeTypeNodeBaseIndexOffset _node;

		private IContainer components;
		private Button btCancel;
		private Button btOk;
		private TextBoxElreViaStyle tbIndexOffset;
		private Label label2;
		private Label label1;
		private TextBox tbInstanceName;

		internal LanrovelParamInst ParamInst { get; private set; }
		public bool IsChanged { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public IndexOffsetInputDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialize the dialog GUI
		/// </summary>
		/// <param name="enabled">Dialog is enabled for all entries</param>
		/// <param name="node">Tree node which checks whether an index offset is already used</param>
		/// <param name="paramInst">Instance of the dialog parameter</param>
		internal void Init(bool enabled, PeTypeNodeBaseIndexOffset node, LanrovelParamInst paramInst)
		{
			ParamInst = paramInst;
			_node = node;
			_dialogIsDisabled = !enabled;

			try
			{
				// initialize the dialog
				// change is  not a user change so we disable the changed notification during init
				_ignoreDataChanged = true;

				// Read default index offset and set it to the input text box
				if (int.TryParse(ParamInst.BaseIndexOffset, out _oldIndexOffset))
				{
					tbIndexOffset.InitWithCheck("WORD", "0", "255", ParamInst.BaseIndexOffset);
					tbIndexOffset.Text = ParamInst.BaseIndexOffset;
				}
				else
				{
					// A stored offset that does not parse is shown as 0. _oldIndexOffset is then 0
					// as well, because TryParse sets its out value to 0 on failure.
					tbIndexOffset.InitWithCheck("WORD", "0", "255", "0");
					tbIndexOffset.Text = "0";
				}

				// read the instance name from the parameter
				if (ParamInst.InstName != null)
				{
					tbInstanceName.Text = ParamInst.InstName;
				}

				// This must be reset before the OK state is updated, otherwise SetButtonOkState
				// returns early and leaves OK unchanged.
				_ignoreDataChanged = false;

				// Disable the complete dialog if necessary (only possible non default entry)
				if (!enabled)
				{
					foreach (Control ctrl in Controls)
					{
						// OK stays enabled in a disabled dialog so it can still be confirmed.
						// Every other control, Cancel included, is disabled.
						if (ctrl == btOk)
						{
							continue;
						}
						ctrl.Enabled = false;
					}
				}
				SetButtonOkState();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(
					string.Format("Sorry: An error occurs in methode PragmaEditorInputDlg.OnHandleCreated\n\nError Message:\n{0}"
						, ex.Message));
			}
			return;
		}

		/// <summary>
		/// Sets the ok button enable status
		/// </summary>
		private void SetButtonOkState()
		{
			// While initializing, or when the dialog is disabled, the OK button keeps the state
			// Init gave it.
			if (_ignoreDataChanged || _dialogIsDisabled)
			{
				return;
			}

			if (_hasErrorIndexOffset)
			{
				btOk.Enabled = false;
				return;
			}

			btOk.Enabled = true;
		}

		/// <summary>
		/// Is called when the dialog is closed
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnClosed(EventArgs e)
		{
			// we read the values only when the dialog result is "OK"
			if (DialogResult != DialogResult.OK)
			{
				base.OnClosed(e);
				return;
			}

			// read the new values from dialog
			ParamInst.BaseIndexOffset = tbIndexOffset.Text;
			ParamInst.InstName = tbInstanceName.Text;
			return;
		}

		/// <summary>
		/// Is called when a control value is changed
		/// </summary>
		/// <param name="sender">The sending control</param>
		/// <param name="e">Event arguments</param>
		private void ContentChanged(object sender, EventArgs e)
		{
			if (_ignoreDataChanged)
			{
				return;
			}
			IsChanged = true;
		}

		/// <summary>
		/// Is called when the user enter a new index offset
		/// </summary>
		/// <param name="sender">The sending control</param>
		/// <param name="e">Arguments with the new index offset</param>
		private void tbIndexOffset_OnValidateInput(object sender, Common.Gui.TextBoxElreViaStyle.EventArgsValidateInput e)
		{
			if (e.IsValid)
			{
				_hasErrorIndexOffset = false;
				int newIndexOffset;
				if (int.TryParse(e.NewValue, out newIndexOffset))
				{
					// read out if the new index offset is already used.
					if (newIndexOffset != _oldIndexOffset && _node.ExistAlreadyIndexOffset(newIndexOffset))
					{
						_hasErrorIndexOffset = true;
						e.IsValid = false;
						e.NewErrorText = string.Format(ResourcesEditor.ErrNewIndexOffsetAlreadyUsed,
							e.NewValue);
					}
				}
				else
				{
					e.IsValid = false;
					_hasErrorIndexOffset = true;
				}
			}
			else
			{
				_hasErrorIndexOffset = true;
			}
			SetButtonOkState();
		}

		/// <summary>
		/// Releases the used resources
		/// </summary>
		/// <param name="disposing">True, if managed resources are to be released</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(IndexOffsetInputDlg));
			btCancel = new Button();
			btOk = new Button();
			tbIndexOffset = new TextBoxElreViaStyle();
			label2 = new Label();
			label1 = new Label();
			tbInstanceName = new TextBox();
			SuspendLayout();
			// 
			// btCancel
			// 
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.ImeMode = ImeMode.NoControl;
			btCancel.Location = new Point(307, 154);
			btCancel.Name = "btCancel";
			btCancel.Size = new Size(75, 23);
			btCancel.TabIndex = 93;
			btCancel.Text = "Cancel";
			btCancel.UseVisualStyleBackColor = true;
			// 
			// btOk
			// 
			btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOk.DialogResult = DialogResult.OK;
			btOk.ImeMode = ImeMode.NoControl;
			btOk.Location = new Point(218, 154);
			btOk.Name = "btOk";
			btOk.Size = new Size(75, 23);
			btOk.TabIndex = 92;
			btOk.Text = "OK";
			btOk.UseVisualStyleBackColor = true;
			// 
			// tbIndexOffset
			// 
			tbIndexOffset.AfterCommaMax = 0;
			tbIndexOffset.Location = new Point(12, 34);
			tbIndexOffset.Multiline = false;
			tbIndexOffset.Name = "tbIndexOffset";
			tbIndexOffset.Size = new Size(73, 21);
			tbIndexOffset.TabIndex = 95;
			tbIndexOffset.OnEndEdit += new EventHandler(ContentChanged);
			tbIndexOffset.OnValidateInput += new TextBoxElreViaStyle.EventHandlerValidateInput(tbIndexOffset_OnValidateInput);
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.ImeMode = ImeMode.NoControl;
			label2.Location = new Point(9, 18);
			label2.Name = "label2";
			label2.Size = new Size(62, 13);
			label2.TabIndex = 94;
			label2.Text = "Index offset";
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.ImeMode = ImeMode.NoControl;
			label1.Location = new Point(9, 75);
			label1.Name = "label1";
			label1.Size = new Size(77, 13);
			label1.TabIndex = 96;
			label1.Text = "Instance name";
			// 
			// tbInstanceName
			// 
			tbInstanceName.Location = new Point(12, 92);
			tbInstanceName.Name = "tbInstanceName";
			tbInstanceName.Size = new Size(321, 20);
			tbInstanceName.TabIndex = 97;
			tbInstanceName.TextChanged += new EventHandler(ContentChanged);
			// 
			// IndexOffsetInputDlg
			// 
			AcceptButton = btOk;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btCancel;
			ClientSize = new Size(394, 189);
			Controls.Add(tbInstanceName);
			Controls.Add(label1);
			Controls.Add(tbIndexOffset);
			Controls.Add(label2);
			Controls.Add(btCancel);
			Controls.Add(btOk);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "IndexOffsetInputDlg";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Edit...";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
