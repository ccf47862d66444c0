using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LicenseManagement;
using LicenseManager.Properties;

namespace LicenseManager
{
	/// <summary>
	/// Asks where the licences to manage are: on this workstation or on a device, in a dongle or in a soft
	/// container. Closed with OK, Context holds the choice for the licence manager dialog.
	/// </summary>
	public class LicenseManagerSelectionWizardDialog : Form
	{
		private readonly RadioButton _workstationRadioButton = new RadioButton { Text = Strings.Workstation, Checked = true, AutoSize = true };
		private readonly RadioButton _deviceRadioButton = new RadioButton { Text = Strings.Device, AutoSize = true };
		private readonly RadioButton _dongleRadioButton = new RadioButton { Text = Strings.Dongle, Checked = true, AutoSize = true };
		private readonly RadioButton _softContainerRadioButton = new RadioButton { Text = Strings.Softcontainer, AutoSize = true };

		public LicenseManagerSelectionWizardDialog()
		{
			Text = Strings.LicenseManager;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			Button okButton = new Button { Text = Resources.Ok, AutoSize = true };
			Button cancelButton = new Button { Text = Resources.Cancel, AutoSize = true, DialogResult = DialogResult.Cancel };
			okButton.Click += (sender, e) => Finish();

			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.AddRange(new Control[] { cancelButton, okButton });

			TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };
			layout.Controls.Add(CreateGroup(string.Empty, _workstationRadioButton, _deviceRadioButton));
			layout.Controls.Add(CreateGroup(Resources.Container, _dongleRadioButton, _softContainerRadioButton));
			layout.Controls.Add(buttons);
			Controls.Add(layout);

			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		/// <summary>
		/// Where the licences are, once the dialog closed with OK; null before.
		/// </summary>
		public ILicenseContext Context { get; private set; }

		private static GroupBox CreateGroup(string stText, params RadioButton[] choices)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
			panel.Controls.AddRange(choices);
			GroupBox group = new GroupBox { Text = stText, AutoSize = true, Dock = DockStyle.Fill };
			group.Controls.Add(panel);
			return group;
		}

		private void Finish()
		{
			LicenseContainer container = _dongleRadioButton.Checked ? LicenseContainer.Dongle : LicenseContainer.SoftContainer;
			if (_workstationRadioButton.Checked)
			{
				Context = new LicenseManagementContext(LicenseTarget.Workstation, container, null);
			}
			else
			{
				IOnlineDevice device = SelectDevice();
				if (device == null)
				{
					return;
				}
				Context = new LicenseManagementContext(LicenseTarget.Device, container, device);
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The device that the user picks, through the device's own selection service where one is
		/// registered; null where the user picks none or the device is not found.
		/// </summary>
		private IOnlineDevice SelectDevice()
		{
			ISelectDeviceService selectDeviceService = LicenseHelper.GetCustomSelectDeviceProvider() ?? APEnvironment.CreateSelectDeviceService();
			selectDeviceService.Invoke(this, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent);
			if (address == null)
			{
				return null;
			}

			IOnlineDevice device = (APEnvironment.OnlineMgr as IOnlineManager3)?.CreateOnlineDevice(stGateway, address);
			if (device == null)
			{
				APEnvironment.MessageService.Error(Resources.SpecifiedDeviceNotFound, "SpecifiedDeviceNotFound");
			}
			return device;
		}
	}
}
