/*
 * Dialog that asks for a ticket ID and restores that ticket's licenses for the connected device.
 * The caller must call Initialize with the license context and container before the user clicks
 * the button. Each text change validates the ID, shows or clears an error icon, and enables or
 * disables the button. A click reads the device serial number through the online device's target
 * description and passes it, together with the last valid ID, to the container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.OnlineClient;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"ELREVIA.chm::/_fenvavel_cmd_license_manager.htm")]
	public class RestoreLicensesDialog : Form
	{
		private ILicenseContainer _container;
		private ILicenseContext _context;
		private string _stTicketId;

		private IContainer components;
		private MaskedTextBox _ticketIdTextBox;
		private ErrorProvider _epTicketId;
		private Button _btnRestore;

		#region Constructor
		public RestoreLicensesDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region private methods

		public void Initialize(ILicenseContext context, ILicenseContainer container)
		{
			_context = context;
			_container = container;
		}

		/// <summary>
		/// Needs exactly 29 characters, with a hyphen at positions 5, 11, 17 and 23 and a letter or
		/// digit everywhere else. Char.IsLetterOrDigit also accepts non-ASCII letters and digits.
		/// </summary>
		private bool IsValidTicketId(string stTicketId)
		{
			//IMplicit assumed length of string == 29
			// aawww-bbbbb-ccccc-ddddd-eeeee
			return stTicketId.Length == 29 &&
				   Char.IsLetterOrDigit(stTicketId[0]) &&
				   Char.IsLetterOrDigit(stTicketId[1]) &&
				   Char.IsLetterOrDigit(stTicketId[2]) &&
				   Char.IsLetterOrDigit(stTicketId[3]) &&
				   Char.IsLetterOrDigit(stTicketId[4]) &&
				   stTicketId[5] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[6]) &&
				   Char.IsLetterOrDigit(stTicketId[7]) &&
				   Char.IsLetterOrDigit(stTicketId[8]) &&
				   Char.IsLetterOrDigit(stTicketId[9]) &&
				   Char.IsLetterOrDigit(stTicketId[10]) &&
				   stTicketId[11] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[12]) &&
				   Char.IsLetterOrDigit(stTicketId[13]) &&
				   Char.IsLetterOrDigit(stTicketId[14]) &&
				   Char.IsLetterOrDigit(stTicketId[15]) &&
				   Char.IsLetterOrDigit(stTicketId[16]) &&
				   stTicketId[17] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[18]) &&
				   Char.IsLetterOrDigit(stTicketId[19]) &&
				   Char.IsLetterOrDigit(stTicketId[20]) &&
				   Char.IsLetterOrDigit(stTicketId[21]) &&
				   Char.IsLetterOrDigit(stTicketId[22]) &&
				   stTicketId[23] == '-' &&
				   Char.IsLetterOrDigit(stTicketId[24]) &&
				   Char.IsLetterOrDigit(stTicketId[25]) &&
				   Char.IsLetterOrDigit(stTicketId[26]) &&
				   Char.IsLetterOrDigit(stTicketId[27]) &&
				   Char.IsLetterOrDigit(stTicketId[28]);
		}

		#endregion

		private void OnBtnOKClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(_stTicketId))
				return;

			// Every step uses an as-cast or null-conditional access. A device or description of
			// another type therefore ends with an empty serial and the error message rather than
			// an exception.
			IOnlineDevice21 onlDev = _context.OnlineDevice as IOnlineDevice21;
			ITargetDescription4 desc = onlDev?.TargetDescription as ITargetDescription4;
			string serialNr = desc?.SerialNumber;
			if (string.IsNullOrEmpty(serialNr))
			{
				APEnvironment.MessageService.Error(Strings.NoSerial, "NoSerial");
			}
			else
			{
				// Without a container, the click does nothing.
				_container?.RestoreLicense(serialNr, _stTicketId);
			}
		}

		private void _ticketIdTextBox_TextChanged(object sender, EventArgs e)
		{
			if (IsValidTicketId(_ticketIdTextBox.Text) == false)
			{
				// provider Error
				_epTicketId.SetIconAlignment(_ticketIdTextBox, ErrorIconAlignment.MiddleLeft);
				_epTicketId.SetError(_ticketIdTextBox, Properties.Resources.InvalidTicketId);
				_btnRestore.Enabled = false;
			}
			else
			{
				_epTicketId.Clear();
				// Only a valid ID is stored. After a later invalid edit, the earlier valid ID
				// stays in the field, but the button is disabled.
				_stTicketId = _ticketIdTextBox.Text;
				_btnRestore.Enabled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RestoreLicensesDialog));
			this._ticketIdTextBox = new MaskedTextBox();
			this._epTicketId = new ErrorProvider(this.components);
			this._btnRestore = new Button();
			Label label6 = new Label();
			((ISupportInitialize)this._epTicketId).BeginInit();
			this.SuspendLayout();
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.FlatStyle = FlatStyle.System;
			label6.Name = "label6";
			// 
			// _ticketIdTextBox
			// 
			resources.ApplyResources(this._ticketIdTextBox, "_ticketIdTextBox");
			this._ticketIdTextBox.Name = "_ticketIdTextBox";
			this._ticketIdTextBox.TextChanged += new EventHandler(this._ticketIdTextBox_TextChanged);
			// 
			// _epTicketId
			// 
			this._epTicketId.ContainerControl = this;
			// 
			// _btnRestore
			// 
			this._btnRestore.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._btnRestore, "_btnRestore");
			this._btnRestore.Name = "_btnRestore";
			this._btnRestore.UseVisualStyleBackColor = true;
			this._btnRestore.Click += new EventHandler(this.OnBtnOKClick);
			// 
			// RestoreLicensesDialog
			// 
			this.AcceptButton = this._btnRestore;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._btnRestore;
			this.Controls.Add(this._btnRestore);
			this.Controls.Add(label6);
			this.Controls.Add(this._ticketIdTextBox);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RestoreLicensesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((ISupportInitialize)this._epTicketId).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
