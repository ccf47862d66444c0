/*
 * An editor page that sends shell commands typed by the user to the online device and logs each
 * command and its reply in a read-only text box. Pressing Enter in the combo box runs its text.
 * The button opens a dialog of standard commands, which is told to fetch the list from the device
 * until a fetched list is cached here. The online device is looked up lazily from the editor's
 * device object and connected on demand with SharedConnect. It is released with SharedDisconnect
 * when the page is left or its handle is destroyed. A change of active path on the classic
 * communication page drops the cached device and command list. Initialize must run before the
 * handlers because they use _comEditor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_plc_shell.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/plc_shell.htm")]
	public class PLCShellPage: UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Command list taken from the dialog's BrowserCommands after its first confirmed use; it
		/// is null before then and an empty array after a path change.
		/// </summary>
		string[] _astCommands;
		AutoCompleteComboBox _commandComboBox;
		Button _selectStandardCommandButton;
		DeviceCommunicationEditor _comEditor;
		/// <summary>
		/// False makes the next dialog fetch the command list from the device, because the dialog
		/// is constructed with !_bInitialized.
		/// </summary>
		bool _bInitialized;
		/// <summary>
		/// Resolved on first use and cleared on path change or handle destruction, so the next
		/// command looks it up again.
		/// </summary>
		IOnlineDevice9 _onlineDevice;
		RichTextBox _commandOutputTextBox;
		private System.ComponentModel.IContainer components;
		SelectStandardCommandDialog _dialog;
		private string _stReply = String.Empty;
		private string _stPreviousCommand = String.Empty;

		public PLCShellPage()
		{
			InitializeComponent();
			_commandOutputTextBox.TextChanged += OnCommandOutputTextBoxTextChanged;
		}
		/// <summary>
		/// Throws ArgumentNullException for a null editor. It subscribes to path changes only when
		/// a classic communication page exists, and it gives the command box the initial focus.
		/// </summary>
		public void Initialize(DeviceCommunicationEditor comEditor)
		{
			if (comEditor == null)
				throw new ArgumentNullException("comEditor");
			_comEditor = comEditor;

			if (_comEditor.ClassicComPage != null)
			{
				_comEditor.ClassicComPage.ActivePathChanged += this.OnCommunicationPageActivePathChanged;
			}

			Leave += OnPlcShellPageLeave;

			ActiveControl = _commandComboBox;
		}

		/// <summary>
		/// Upper bound on the lines kept in the output box; older lines are dropped first.
		/// </summary>
		static int MAX_LINES = 5000;

		/// <summary>
		/// Event handlers are detached whatever the value of disposing, but the editor
		/// unsubscription and the disposal of child controls happen only when disposing with a
		/// components container; that branch reads _comEditor, so Initialize must have run.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			_commandComboBox.KeyPress -= OnEditCommand;
			_commandOutputTextBox.TextChanged -= this.OnCommandOutputTextBoxTextChanged;

			if( disposing && components != null )
			{
				if (_comEditor.ClassicComPage != null)
				{
					_comEditor.ClassicComPage.ActivePathChanged -= this.OnCommunicationPageActivePathChanged;
				}

				if (!_commandOutputTextBox.IsDisposed)
				{
					_commandOutputTextBox.Dispose();
				}

				if (!_commandComboBox.IsDisposed)
				{
					_commandComboBox.Dispose();
				}

				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The shared connection is released and the device reference dropped, so a later command
		/// looks the device up and connects again.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			if (_comEditor.ClassicComPage != null)
			{
				_comEditor.ClassicComPage.ActivePathChanged -= this.OnCommunicationPageActivePathChanged;
			}

			this.Leave -= OnPlcShellPageLeave;

			if (_onlineDevice != null && _onlineDevice.IsConnected) _onlineDevice.SharedDisconnect(this);

			_onlineDevice = null;
		}

		/// <summary>
		/// Only the connection is released and _onlineDevice is kept; the next command sees
		/// IsConnected false and calls SharedConnect again.
		/// </summary>
		private void OnPlcShellPageLeave(object sender, EventArgs args)
		{
			if (_onlineDevice != null && _onlineDevice.IsConnected) _onlineDevice.SharedDisconnect(this);
		}

		/// <summary>
		/// The selected device path may now name another device, so the device and the cached
		/// commands are discarded and the dialog fetches them again.
		/// </summary>
		private void OnCommunicationPageActivePathChanged(object sender, EventArgs args)
		{
			_onlineDevice = null;
			_bInitialized = false;
			_astCommands = new String[0];
		}

		private void OnCommandOutputTextBoxTextChanged(object sender, EventArgs args)
		{
			// Keeps only the newest lines: with 5003 lines, copying starts at index 3 and the
			// first three are dropped. Assigning Lines raises TextChanged again, but then the
			// count is exactly 5000 and no further trim happens.
			if (_commandOutputTextBox.Lines.Length > MAX_LINES)
			{
				string[] rgStr = new string[MAX_LINES];
				Array.Copy(_commandOutputTextBox.Lines, _commandOutputTextBox.Lines.Length - MAX_LINES, rgStr, 0, MAX_LINES);
				_commandOutputTextBox.Lines = rgStr;
			}
			// The caret moves to the end and the box scrolls there, so the latest output stays
			// visible.
			_commandOutputTextBox.SelectionStart = _commandOutputTextBox.Text.Length;
			_commandOutputTextBox.ScrollToCaret();
		}

		#region C O M P O N E N T D E S I G N E R generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PLCShellPage));
			this._commandComboBox = new PELTELOR.ElreVia.Controls.Controls.AutoCompleteComboBox();
			this._selectStandardCommandButton = new System.Windows.Forms.Button();
			this._commandOutputTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// _commandComboBox
			// 
			resources.ApplyResources(this._commandComboBox, "_commandComboBox");
			this._commandComboBox.Name = "_commandComboBox";
			this._commandComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnEditCommand);
			// 
			// _selectStandardCommandButton
			// 
			resources.ApplyResources(this._selectStandardCommandButton, "_selectStandardCommandButton");
			this._selectStandardCommandButton.Name = "_selectStandardCommandButton";
			this._selectStandardCommandButton.UseVisualStyleBackColor = true;
			this._selectStandardCommandButton.Click += new System.EventHandler(this.OnCommandButtonClick);
			// 
			// _commandOutputTextBox
			// 
			resources.ApplyResources(this._commandOutputTextBox, "_commandOutputTextBox");
			this._commandOutputTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._commandOutputTextBox.Name = "_commandOutputTextBox";
			this._commandOutputTextBox.ReadOnly = true;
			this._commandOutputTextBox.Text = string.Empty;
			this._commandOutputTextBox.TextChanged += new System.EventHandler(this.OnCommandOutputTextBoxTextChanged);
			// 
			// PLCShellPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._commandOutputTextBox);
			this.Controls.Add(this._selectStandardCommandButton);
			this.Controls.Add(this._commandComboBox);
			this.Name = "PLCShellPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion C O M P O N E N T D E S I G N E R generated code

		#region IEditorPage Members

		public string PageName
		{
			get
			{
				return Strings.PlcShellPageName;
			}
		}

		public Icon Icon
		{
			get
			{
				return null;
			}
		}

		public Control Control
		{
			get { return this; }
		}


		public string PageIdentifier
		{
			get
			{
				return "PLCShellPage";
			}
		}

		public bool HasOnlineMode
		{
			get { return true; }
		}

		#endregion

		/// <summary>
		/// The device is not connected here; the dialog receives it and fetches the commands itself
		/// when told to.
		/// </summary>
		private void OnCommandButtonClick(object sender, EventArgs e)
		{
			if (_onlineDevice == null)
			{
				IDeviceObject6 objDevice = _comEditor.GetDeviceObject(false) as IDeviceObject6;
				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(objDevice.MetaObject.ObjectGuid) as IOnlineDevice9;
			}
			if (_onlineDevice == null)
			{
				APEnvironment.MessageService.Information(Strings.PlcShellErr_NotConnected,
                    "PlcShellErr_NotConnected");
				return;
			}

			_dialog = new SelectStandardCommandDialog(!_bInitialized, _onlineDevice);
			_dialog.Initialize(Strings.PlcShellInsertStandardCommand, _astCommands);
			DialogResult result = _dialog.ShowDialog(this);
			// Cancel keeps the cache state, while Abort clears _bInitialized so the list is
			// fetched again next time.
			if (result == DialogResult.Cancel)
				return;
			if (result == DialogResult.Abort)
			{
				_bInitialized = false;
				return;
			}

			if (!_bInitialized)
			{
				_astCommands = _dialog.BrowserCommands;
				_bInitialized = true;
			}

			// A chosen command is only placed at the top of the history and into the box; it is
			// not executed until Enter is pressed.
			if (_dialog.SelectedCommand == null || _dialog.SelectedCommand == String.Empty)
				return;

			if (!_commandComboBox.Items.Contains(_dialog.SelectedCommand))
				_commandComboBox.Items.Insert(0, _dialog.SelectedCommand);
			_commandComboBox.Text = _dialog.SelectedCommand;
			_commandComboBox.Focus();
		}

		private void OnEditCommand(object sender, KeyPressEventArgs e)
		{
			// Before the command runs, new text goes to the top of the history; text already in
			// the list is not added twice.
			if (e.KeyChar.Equals(Convert.ToChar(Keys.Return)))
			{
				if (!_commandComboBox.Items.Contains(_commandComboBox.Text))
				{
					_commandComboBox.Items.Insert(0, _commandComboBox.Text);
				}
				ExecuteBrowserCommand(_commandComboBox.Text);
			}
		}

		public void ExecuteBrowserCommand(string stCommand)
		{
			// Null or empty commands return before the cursor or device are touched.
			if (stCommand == null || stCommand == String.Empty)
				return;

			IProgressCallback progressCallback = null;
			bool bCancelled = false;
			IAsyncResult asyncResult = null;

			Cursor = Cursors.WaitCursor;
			if (_onlineDevice == null)
			{
				IDeviceObject6 objDevice = _comEditor.GetDeviceObject(false) as IDeviceObject6;
				_onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(objDevice.MetaObject.ObjectGuid) as IOnlineDevice9;
			}

			if (_onlineDevice == null)
			{
				APEnvironment.MessageService.Error(Strings.PlcShellErr_NotConnected, 
                    "PlcShellErr_NotConnected");
				return;
			}

			if (!_onlineDevice.IsConnected)
			{
				// The controls are disabled while SharedConnect runs; the finally block re-enables
				// them and restores the cursor whether the connect succeeds or fails.
				try
				{
					_selectStandardCommandButton.Enabled = false;
					_commandComboBox.Enabled = false;
					_onlineDevice.SharedConnect(this);
				}
				catch (Exception exc)
				{
					// A failed interactive login that asks to be handled silently shows no
					// message; any other connect failure is reported. Either way, the command is
					// not run.
					if (!(exc is InteractiveLoginFailedException) || !((InteractiveLoginFailedException)exc).ShouldBeHandledSilently)
					{
						APEnvironment.MessageService.Error(exc.Message, "Error_ExecutingBrowserCommand");
					}
					return;
				}
				finally
				{
					_selectStandardCommandButton.Enabled = true;
					_commandComboBox.Enabled = true;
					ActiveControl = _commandComboBox;
					Cursor = Cursors.Default;
				}
			}
			try
			{
				// A new service handler is created for each command.
				IPLCShellServiceHandler objPLCShavelServiceHandler = _onlineDevice.CreatePLCShellServiceHandler();

				progressCallback = APEnvironment.Engine.StartLengthyOperation();
				progressCallback.Abortable = true;
				progressCallback.NextTask("Execute command", 1, "");
				progressCallback.TaskProgress("", 0);

				asyncResult = objPLCShavelServiceHandler.BeginExecuteShellCommand(null, objPLCShavelServiceHandler, stCommand);

				// The loop polls the async result and pumps messages so the UI stays responsive
				// and the progress callback can report an abort. After a cancel request the loop
				// exits without waiting, and EndExecuteShellCommand then returns or throws.
				while (!asyncResult.IsCompleted && !bCancelled)
				{
					if (progressCallback.Aborting)
					{
						bCancelled = true;
						progressCallback.NextTask("Cancel command", 1, "");
						progressCallback.TaskProgress("", 0);
						objPLCShavelServiceHandler.CancelCommand(asyncResult);
					}
					Application.DoEvents();
				}
				if (!bCancelled)
					progressCallback.TaskProgress("", 1);

				String stReply = String.Empty;
				stReply = objPLCShavelServiceHandler.EndExecuteShellCommand(asyncResult);

				// Entries after the first are preceded by a "----" separator line. Each entry is
				// the combo box text, a blank line, and then the reply, or the executed message
				// when the reply is empty.
				if (_commandOutputTextBox.Text != null &&
					_commandOutputTextBox.Text != String.Empty)
				{
					_commandOutputTextBox.AppendText(Environment.NewLine + "----" + Environment.NewLine);
				}
				_commandOutputTextBox.AppendText(_commandComboBox.Text + Environment.NewLine + Environment.NewLine);
				if (stReply != String.Empty)
					_commandOutputTextBox.AppendText(stReply + Environment.NewLine);
				else
					_commandOutputTextBox.AppendText(Strings.PlcShell_CommandExecuted + Environment.NewLine);
			}
			catch (OnlineManagerException)
			{
			}
			catch (Exception exc)
			{
				// An OnlineManagerException is caught above without any message. Other failures
				// show the cancellation message if the user aborted, and otherwise the formatted
				// failure text.
				if (bCancelled)
                    APEnvironment.MessageService.Error(exc.Message, "Error_ExecutionHasBeenCancelled");
				else
					APEnvironment.MessageService.Error(String.Format(Strings.PlcShellErr_ExecuteCommandFailed, exc.Message), "PlcShellErr_ExecuteCommandFailed");
			}
			finally
			{
				// The progress callback is finished only if it was started, because an exception
				// may occur before StartLengthyOperation returns.
				Cursor = Cursors.Default;
				ActiveControl = _commandComboBox;
				if (progressCallback != null)
					progressCallback.Finish();
			}
		}
	}
}
