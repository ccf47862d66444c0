/*
 * Shows licences from the local and remote dongle containers in a list and lets the user borrow a
 * licence from a borrow server into a chosen container or return a borrowed one. Every action
 * wraps its BorrowManager call between DisableForm(true) and DisableForm(false), then rebuilds the
 * list with RefreshLicenses. Each row's Tag carries its CmLicense, which DisableForm and both
 * click handlers read back to decide what may be done. LicenseContainer is read only when
 * borrowing, to restrict the target containers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LicenseManagement;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace LicenseManager
{
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_license_manager.htm")]
	public class BorrowLicenseDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private Button _btnReturnLicense;
		private Button _btnBorrowLicense;
		private ListView _lvAvailableLicenses;
		private ColumnHeader chName;
		private ColumnHeader chServer;
		private ColumnHeader chCmContainer;
		private ColumnHeader chExpirationTime;
		private ColumnHeader chType;
		private ColumnHeader chTotalLicenses;
		private ColumnHeader chBorrowedLicenses;
		private ColumnHeader chFreeLicenses;
		private ColumnHeader chUsedLicenses;
		private Label label1;
		private Button _btnClose;

		/// <summary>
		/// Passed with LicenseContainer to ListAllCmContainers to build the list of targets a
		/// licence can be borrowed into.
		/// </summary>
		internal static readonly IEnumerable<string> BorrowClientIds = new List<string>()
		{
			"1000",
			"2001",
		};

		private ILicenseContainer LicenseContainer { get; set; }
		
		/// <summary>
		/// Shown in the expiration column when a licence has no expiration time.
		/// </summary>
		private string _doesNotExpire = "-";

		public BorrowLicenseDialog(ILicenseContainer container)
		{
			InitializeComponent();

			// Filling the list does not use LicenseContainer, so the order against the assignment
			// below does not matter.
			RefreshLicenses();
			
			LicenseContainer = container;
			
		}

		private void RefreshLicenses()
		{
			DisableForm(true);

			_lvAvailableLicenses.Items.Clear();

			var borrowManager = new BorrowManager();
			var licenses = borrowManager.ListAllLicenses(true, true, null); //this listing will display local cm-container and remote containers 
			
			// Unexpired licences stay; an expired one stays only if it expired under seven days
			// ago, e.g. three days ago is listed, ten days ago is not.
			var licensesFiltered = licenses.Where(p => !p.IsExpired || p.EffectiveExpirationTime.ToDateTime() > DateTime.Now.AddDays(-7)); // show licenses which were expired for less than 7 days
			
			foreach (var license in licensesFiltered)
			{
				string expirationString = _doesNotExpire;
				if(license.EffectiveExpirationTime != null)
				{
					if(license.IsExpired)
					{
						expirationString = Strings.Expired;
					}
					else
					{
						expirationString = license.EffectiveExpirationTime.ToDateTime().ToLocalTime().ToShortDateString() + " " + license.EffectiveExpirationTime.ToDateTime().ToLocalTime().ToLongTimeString();
					}
				}	
				
				ListViewItem item = new ListViewItem(license.Text);
				// Image 0 marks a standard licence, 1 a borrow client, 2 a borrow server; 3 below
				// overrides them for expired rows.
				item.ImageIndex = 0;
				string licenseType = Strings.StandardLicense;
				if(license.LicenseBorrowType == CmLicenseBorrowType.BorrowClient)
				{
					licenseType = Strings.BorrowClient;
					item.ImageIndex = 1;
				}
				if(license.LicenseBorrowType == CmLicenseBorrowType.BorrowServer)
				{
					licenseType = Strings.BorrowServer;
					item.ImageIndex = 2;
				}
				// Read back by cast in DisableForm and in both click handlers.
				item.Tag = license;
				string server = Strings.Localhost;
				if(license.CmContainer.Server.IsRemote)
                {
					server = license.CmContainer.Server.IpAddress;
                }
				
				// Subitem order follows the column headers: server, container, expiration, type,
				// total, borrowed, free, used.
				item.SubItems.Add(server);
				item.SubItems.Add(license.CmContainer.ToString());
				item.SubItems.Add(expirationString);
				item.SubItems.Add(licenseType);
				item.SubItems.Add(license.TotalLicenses.ToString());
				item.SubItems.Add(license.BorrowedLicenses.ToString());
				item.SubItems.Add(license.AvailableLicenses.ToString());
				item.SubItems.Add(license.UsedLicenses.ToString());
				item.SubItems.Add(license.Users);

				if(license.IsExpired)
				{
					item.ForeColor = SystemColors.GrayText;
					item.ImageIndex = 3;
				}
				// Italic rows also never enable the borrow button, which DisableForm checks
				// against HasRequiredVersion.
				if(!license.CmContainer.HasRequiredVersion)
				{
					item.Font = new System.Drawing.Font(item.Font, item.Font.Style | System.Drawing.FontStyle.Italic);
				}

				_lvAvailableLicenses.Items.Add(item);
			}
			DisableForm(false);

		}

		/// <summary>
		/// With true, everything is locked under a wait cursor; with false, the list is unlocked
		/// and buttons recomputed from a single selection: borrow for a borrow server with a free
		/// licence and the required version, return for an unexpired borrow client.
		/// </summary>
		private void DisableForm(bool inAction)
		{
			if(inAction)
			{
				Cursor.Current = Cursors.WaitCursor;

				_btnBorrowLicense.Enabled = false;
				_btnReturnLicense.Enabled = false;
				_lvAvailableLicenses.Enabled = false;
			}
			else
			{
				Cursor.Current = Cursors.Default;

				_lvAvailableLicenses.Enabled = true;

				_btnBorrowLicense.Enabled = false;
				_btnReturnLicense.Enabled = false;

				if(_lvAvailableLicenses.SelectedItems.Count == 1)
				{
					var license = (CmLicense)_lvAvailableLicenses.SelectedItems[0].Tag;

					if(license.LicenseBorrowType == CmLicenseBorrowType.BorrowServer && license.AvailableLicenses > 0 && license.CmContainer.HasRequiredVersion)
						_btnBorrowLicense.Enabled = true;
					
					if(license.LicenseBorrowType == CmLicenseBorrowType.BorrowClient)
					{
						if(!license.IsExpired)
						{
							_btnReturnLicense.Enabled = true;
						}
						else
						{
							_btnReturnLicense.Enabled = false;
						}
					}
				}
			}
		}

		private void OnLvAvailableLicensesSelectedIndexChanged(object sender, EventArgs e)
		{
			DisableForm(false);
		}

		private void OnBtnBorrowLicenseClick(object sender, EventArgs e)
		{
			if(_lvAvailableLicenses.SelectedItems.Count != 1)
			{
				APEnvironment.MessageService.Error(Strings.NoLicenseSelected, "BorrowNoLicenseSelected");
				return;
			}
			DisableForm(true);
			try
			{
				var license = (CmLicense)_lvAvailableLicenses.SelectedItems[0].Tag;
				var borrowManager = new BorrowManager();
				// The options dialog gets the allowed targets and the licence's MaxBorrowSeconds
				// as its limit.
				var borrowOptionsDialog = new BorrowOptionsDialog(borrowManager.ListAllCmContainers(BorrowClientIds, false, LicenseContainer), license.MaxBorrowSeconds);

				if(borrowOptionsDialog.ShowDialog(this) != DialogResult.OK)
				{
					// Cancelling restores the controls here because the return skips the call
					// after the catch.
					DisableForm(false);
					return;
				}

                var choosenCmContainer = borrowOptionsDialog.GetChoosenCmContainer();
				var borrowSeconds = borrowOptionsDialog.GetBorrowSeconds();
				// Disposed only after its chosen container and seconds have been read.
				borrowOptionsDialog.Dispose();

				borrowManager.BorrowLicense(choosenCmContainer, license, borrowSeconds);
				RefreshLicenses();
				APEnvironment.MessageService.Information(Strings.LicenseSuccessfullyBorrowed, "BorrowSuccess");

			}
			catch(Exception ex)
			{
				// Errors from the dialog, the borrow or the refresh are shown as a message, and
				// the form is re-enabled below.
				APEnvironment.MessageService.Error(ex.Message, "BorrowLicenseError");
			}
			DisableForm(false);
		}

		private void OnBtnReturnLicenseClick(object sender, EventArgs e)
		{

			if(_lvAvailableLicenses.SelectedItems.Count != 1)
			{
				APEnvironment.MessageService.Error(Strings.NoLicenseSelected, "ReturnNoLicenseSelected");
				return;
			}

			DisableForm(true);
			try
			{
				var license = (CmLicense)_lvAvailableLicenses.SelectedItems[0].Tag;

				var borrowManager = new BorrowManager();
				// The list is rebuilt after the return so the counts and types shown match the
				// containers.
				borrowManager.ReturnLicense(license);
				RefreshLicenses();
				APEnvironment.MessageService.Information(Strings.LicenseSuccessfullyReturned, "BorrowReturnSuccess");

			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "ErrorReturnBorrow");
			}
			DisableForm(false);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts and layout come from the resources; MultiSelect is off so at most one row is
		/// selected, matching the single-selection checks, and the close button as CancelButton
		/// closes the dialog on Escape.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BorrowLicenseDialog));
			_btnReturnLicense = new Button();
			_btnBorrowLicense = new Button();
			_lvAvailableLicenses = new ListView();
			chName = new ColumnHeader();
			chServer = new ColumnHeader();
			chCmContainer = new ColumnHeader();
			chExpirationTime = new ColumnHeader();
			chType = new ColumnHeader();
			chTotalLicenses = new ColumnHeader();
			chBorrowedLicenses = new ColumnHeader();
			chFreeLicenses = new ColumnHeader();
			chUsedLicenses = new ColumnHeader();
			label1 = new Label();
			_btnClose = new Button();
			this.SuspendLayout();
			// 
			// _btnReturnLicense
			// 
			resources.ApplyResources(_btnReturnLicense, "_btnReturnLicense");
			_btnReturnLicense.Name = "_btnReturnLicense";
			_btnReturnLicense.UseVisualStyleBackColor = true;
			_btnReturnLicense.Click += new EventHandler(OnBtnReturnLicenseClick);
			// 
			// _btnBorrowLicense
			// 
			resources.ApplyResources(_btnBorrowLicense, "_btnBorrowLicense");
			_btnBorrowLicense.Name = "_btnBorrowLicense";
			_btnBorrowLicense.UseVisualStyleBackColor = true;
			_btnBorrowLicense.Click += new EventHandler(OnBtnBorrowLicenseClick);
			// 
			// _lvAvailableLicenses
			// 
			resources.ApplyResources(_lvAvailableLicenses, "_lvAvailableLicenses");
			_lvAvailableLicenses.Columns.AddRange(new ColumnHeader[] {
				chName,
				chServer,
				chCmContainer,
				chExpirationTime,
				chType,
				chTotalLicenses,
				chBorrowedLicenses,
				chFreeLicenses,
				chUsedLicenses});
			_lvAvailableLicenses.FullRowSelect = true;
			_lvAvailableLicenses.MultiSelect = false;
			_lvAvailableLicenses.Name = "_lvAvailableLicenses";
			_lvAvailableLicenses.UseCompatibleStateImageBehavior = false;
			_lvAvailableLicenses.View = View.Details;
			_lvAvailableLicenses.SelectedIndexChanged += new EventHandler(OnLvAvailableLicensesSelectedIndexChanged);
			// 
			// columns
			// 
			resources.ApplyResources(chName, "chName");
			resources.ApplyResources(chServer, "chServer");
			resources.ApplyResources(chCmContainer, "chCmContainer");
			resources.ApplyResources(chExpirationTime, "chExpirationTime");
			resources.ApplyResources(chType, "chType");
			resources.ApplyResources(chTotalLicenses, "chTotalLicenses");
			resources.ApplyResources(chBorrowedLicenses, "chBorrowedLicenses");
			resources.ApplyResources(chFreeLicenses, "chFreeLicenses");
			resources.ApplyResources(chUsedLicenses, "chUsedLicenses");
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _btnClose
			// 
			resources.ApplyResources(_btnClose, "_btnClose");
			_btnClose.DialogResult = DialogResult.Cancel;
			_btnClose.Name = "_btnClose";
			_btnClose.UseVisualStyleBackColor = true;
			// 
			// BorrowLicenseDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = _btnClose;
			this.Controls.Add(_btnClose);
			this.Controls.Add(_btnReturnLicense);
			this.Controls.Add(_btnBorrowLicense);
			this.Controls.Add(_lvAvailableLicenses);
			this.Controls.Add(label1);
			this.Name = "BorrowLicenseDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
