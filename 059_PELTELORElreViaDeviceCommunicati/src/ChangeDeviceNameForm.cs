/*
 * Lets the user pick a new device name. The combo box is seeded with the current name, which is
 * selected, followed by the names of the project's top-level device objects. Initialize(string)
 * fills only the label and the list. Initialize(NetworkNode) also keeps the device node, so that
 * OK writes the trimmed choice into that node's NewName. The form's NewName holds the same trimmed
 * text after OK.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/communication_settings.htm")]
	public partial class ChangeDeviceNameForm : Form
	{
		#region DeviceNode
		/// <summary>
		/// Refers the device which device name has to be changed
		/// </summary>
		protected DeviceNetworkNode _deviceNode;
		/// <summary>
		/// Stays empty until OK is clicked, so a cancelled dialog reports an empty name.
		/// </summary>
		private string _stNewName = string.Empty;
		#endregion

		public ChangeDeviceNameForm()
		{
			InitializeComponent();
		}

		#region  public Initialize
		public void Initialize(string stCurrentName)
		{
			_lbCurrentName.Text = stCurrentName;
			PopulateDeviceNameComboBox(stCurrentName);
		}

        public string NewName
        {
            get { return _stNewName; }
        }

		public void Initialize(NetworkNode networkNode)
		{
			// Null and gateway nodes are rejected; any other type that is not a DeviceNetworkNode
			// fails at the cast below.
			if (networkNode == null ||
				networkNode as GatewayNetworkNode != null)
			{
				throw new ArgumentException("networkNode");
			}
			_deviceNode = (DeviceNetworkNode)networkNode;

			_lbCurrentName.Text = _deviceNode.Name;
			PopulateDeviceNameComboBox(_deviceNode.Name);
		}

		public DeviceNetworkNode NetworkNode
		{
			get { return _deviceNode; }
		}
		#endregion

		private void PopulateDeviceNameComboBox(string stCurrentName)
		{
			// Without a primary project the list stays empty, without even the current name.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			// Add returns the new item's index, so the current name becomes the default selection.
			_deviceNameComboBox.SelectedIndex = _deviceNameComboBox.Items.Add(stCurrentName);
			int nHdlPrj = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nHdlPrj);

			foreach (Guid guid in guids)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nHdlPrj, guid);
				if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
				{
					try
					{
						// get root node
						IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(nHdlPrj, guid);
						// Walks up parent links until an IDeviceObject is reached; a missing
						// parent object ends the whole population, not just this entry.
						while (!(device.Object is IDeviceObject))
						{
							if (device.ParentObjectGuid == Guid.Empty)
								break;

							device = APEnvironment.ObjectMgr.GetObjectToRead(nHdlPrj, device.ParentObjectGuid);
							if (device == null)
								return;
						}

						// Only objects without a parent are listed; a name longer than 64
						// characters is cut to its first 64.
						if (device.ParentObjectGuid == Guid.Empty)
						{
							if (device.Name.Length > 64)
								_deviceNameComboBox.Items.Add(device.Name.Substring(0, 64));
							else
								_deviceNameComboBox.Items.Add(device.Name);
						}
					}
					catch (Exception ex)
					{
						// A failure on one object goes to debug output, and the loop moves on.
						Debug.WriteLine(ex.Message);
					}
				}
			}
		}

		void _okButton_Click(object sender, EventArgs e)
		{
            _stNewName = _deviceNameComboBox.Text.Trim();
			if (_deviceNode != null)
			{
				_deviceNode.NewName = _deviceNameComboBox.Text.Trim();
			}
		}
	}
}
