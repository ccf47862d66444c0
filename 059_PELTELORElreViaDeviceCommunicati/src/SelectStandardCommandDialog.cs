/*
 * Lets the user pick a PLC shell command from a list. The list is either supplied through
 * Initialize or, when the dialog is built with bGetCommands and a device, read from the device's
 * reply to the getcmdlist shell command. On Shown the dialog connects the device if needed,
 * creates a shell service handler and starts the command asynchronously; CBExecuteBrowserCommand
 * then splits the reply into lines and fills the list. Closing the dialog cancels a pending
 * command and releases the shared connection. OK stays disabled until the selection changes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region SelectStandardCommandDialog

	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_plc_shell.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/plc_shell.htm")]

	public class SelectStandardCommandDialog : System.Windows.Forms.Form
	{

		#region Attributes
		string[] _astCommands;

		/// <summary>
		/// True while commands still have to be fetched; it is cleared once a non-empty reply has
		/// been loaded.
		/// </summary>
		private bool _bGetCommands;
		private IOnlineDevice9 _onlineDevice;
		/// <summary>
		/// The pending getcmdlist call. The callback ignores results that don't match it and resets
		/// it to null once the reply is handled.
		/// </summary>
		private IAsyncResult _asyncResult;
		private IPLCShellServiceHandler _plcShellServiceHandler;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox _standardCommandsListBox;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;

		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the browser commands.
		/// </summary>
		public string[] BrowserCommands
		{
			get { return _astCommands; }
			set { _astCommands = value; }
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string ErrorMessage
		{
			get { return _stErrorMessage; }
		}
		private string _stErrorMessage = string.Empty;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs a 'SelectStandardCommandDialog' instance.
		/// </summary>
		public SelectStandardCommandDialog(bool bGetCommands, IOnlineDevice9 onlineDevice)
		{
			InitializeComponent();

			_bGetCommands = bGetCommands;
			_onlineDevice = onlineDevice;

			_okButton.Enabled = false;

			this.Shown += new EventHandler(OnDialogShown);
			this.FormClosed += new FormClosedEventHandler(OnDialogFormClosed);
		}

		#endregion

		#region public methods

		private void OnDialogShown(object sender, EventArgs e)
		{
			if (_bGetCommands && _onlineDevice != null)
			{
				// Controls are locked during the connect and the fetch; the callback enables the
				// list and Cancel again.
				_standardCommandsListBox.Enabled = false;
				_okButton.Enabled = false;
				_cancelButton.Enabled = false;

				this.Cursor = Cursors.WaitCursor;

				if (!_onlineDevice.IsConnected)
				{
					try
					{
						_standardCommandsListBox.Items.Clear();
						_standardCommandsListBox.Items.Add(Strings.TryToConnect);					
						// The dialog is passed as owner, which matches the SharedDisconnect(this)
						// calls in the callback and on close.
						_onlineDevice.SharedConnect(this);
					}
					catch (Exception ex)
					{
						this.Cursor = Cursors.Default;

						// The dialog aborts and closes before the error is shown; login failures
						// marked to be handled silently produce no message.
						DialogResult = System.Windows.Forms.DialogResult.Abort;
						Close();

						if (!(ex is InteractiveLoginFailedException) || !((InteractiveLoginFailedException)ex).ShouldBeHandledSilently)
						{
							APEnvironment.MessageService.Error(ex.Message, "Error_NoConnectionToDevice");
						}
						return;
					}
				}

				_plcShellServiceHandler = _onlineDevice.CreatePLCShellServiceHandler();

				_standardCommandsListBox.Items.Clear();
				_standardCommandsListBox.Items.Add(Strings.PlcShellInfo_ReadCommands);

				// call shell command getcmdlist
				_asyncResult = _plcShellServiceHandler.BeginExecuteShellCommand(new AsyncCallback(CBExecuteBrowserCommand), _plcShellServiceHandler, "getcmdlist");

				_cancelButton.Enabled = true;
				// When the call reports synchronous completion, the callback is also run directly
				// here.
				if (_asyncResult.CompletedSynchronously)
				{
					CBExecuteBrowserCommand(_asyncResult);
				}
			}
		}

		private void OnDialogFormClosed(object sender, FormClosedEventArgs e)
		{
			this.Cursor = Cursors.Default;

			// Cancels the getcmdlist call only if a handler was created and the device is still
			// connected.
			if (_bGetCommands && _onlineDevice != null && _onlineDevice.IsConnected && _plcShellServiceHandler != null)
			{
				_plcShellServiceHandler.CancelCommand(_asyncResult);
			}

			if (_onlineDevice != null && _onlineDevice.IsConnected)
			{
				_onlineDevice.SharedDisconnect(this);
			}

			// Unhooks both handlers so the dialog stops reacting to Shown and FormClosed.
			this.Shown -= new EventHandler(OnDialogShown);
			this.FormClosed -= new FormClosedEventHandler(OnDialogFormClosed);
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Appends BrowserCommands to whatever is already listed, and does nothing if none were
		/// set.
		/// </summary>
		internal void Initialize()
		{
			if (_astCommands == null)
			{
				return;
			}
			_standardCommandsListBox.Items.AddRange(_astCommands);
		}

		/// <summary>
		/// Sets the title. A non-null array is stored and listed; a null array leaves the previous
		/// commands untouched.
		/// </summary>
		internal void Initialize(string stDialogTitel, string[] astCommands)
		{
			this.Text = stDialogTitel;

			if (astCommands == null)
			{
				return;
			}

			_astCommands = astCommands;
			if (_astCommands.Length != 0)
				_standardCommandsListBox.Items.AddRange(_astCommands);
		}

		/// <summary>
		/// Null when nothing is selected; the cast expects the items to be strings.
		/// </summary>
		internal string SelectedCommand
		{
			get { return (string)_standardCommandsListBox.SelectedItem; }
		}

		#endregion

		#region private methods

		private void CBExecuteBrowserCommand(IAsyncResult asyncResult)
		{
			_standardCommandsListBox.Enabled = true;

			_cancelButton.Enabled = true;

			// A result other than the pending one is only ended, with its errors ignored, and the
			// list is left as it is.
			if (asyncResult != _asyncResult)
			{
				try
				{					
					(asyncResult.AsyncState as IPLCShellServiceHandler).EndExecuteShellCommand(asyncResult);
				}
				catch
				{
					// no message box is required
				}
				return;
			}

			try
			{
				IPLCShellServiceHandler handler = asyncResult.AsyncState as IPLCShellServiceHandler;
				string stResult = string.Empty;

				stResult = handler.EndExecuteShellCommand(asyncResult);
				// An empty reply leaves the list showing the reading message and keeps
				// _bGetCommands set.
				if (stResult != string.Empty)
				{
					ArrayList arrayList = new ArrayList();
					// Splits on CRLF and keeps empty entries, e.g. "help\r\nstop\r\n" gives help,
					// stop and an empty item.
					arrayList.AddRange(stResult.Split(new String[] { "\r\n" }, StringSplitOptions.None));
					_astCommands = new string[arrayList.Count];
					arrayList.CopyTo(_astCommands);

					_standardCommandsListBox.Items.Clear();
					_standardCommandsListBox.Items.AddRange(_astCommands);
					_standardCommandsListBox.Refresh();

					_bGetCommands = false;
				}

				_asyncResult = null;
			}
			catch (Exception ex)
			{
				// On failure the dialog aborts and closes, then reports the message.
				this.DialogResult = System.Windows.Forms.DialogResult.Abort;
				this.Close();

				APEnvironment.MessageService.Error(ex.Message, "Error_CallbackBrowserCommand");
				_asyncResult = null;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				// The shared connection is released after each handled reply, whether it succeeded
				// or failed.
				if (_onlineDevice != null && _onlineDevice.IsConnected)
				{
					_onlineDevice.SharedDisconnect(this);
				}
			}
		}

		/// <summary>
		/// Enables OK on the first selection change; nothing here disables it again.
		/// </summary>
		private void OnCommandListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			if (!_okButton.Enabled)
			{
				_okButton.Enabled = true;
			}
		}

		#endregion

		#region Designer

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectStandardCommandDialog));
			this._standardCommandsListBox = new System.Windows.Forms.ListBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _standardCommandsListBox
			// 
			this._standardCommandsListBox.FormattingEnabled = true;
			resources.ApplyResources(this._standardCommandsListBox, "_standardCommandsListBox");
			this._standardCommandsListBox.Name = "_standardCommandsListBox";
			this._standardCommandsListBox.SelectedValueChanged += new System.EventHandler(this.OnCommandListBoxSelectedValueChanged);
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// SelectStandardCommandDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._standardCommandsListBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectStandardCommandDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion

	}
	#endregion
}
