using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
namespace PELTELOR.ElreVia.DeviceCommunicationEditor {
	/// <summary>
	/// Implementation of the ISelectDeviceService
	/// </summary>
	[TypeGuid("{110AA1D5-DB85-45c6-845C-7D275A03876F}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic("core.deviceeditor.editor.chm::/communication_settings.htm")]
	public class SelectDeviceService : PELTELOR.ElreVia.DeviceEditor.ISelectDeviceService3
	{
		#region ISelectDeviceService3 Members

		/// <summary>
		/// Invokes the device selection dialog.
		/// </summary>
		/// <param name="window">Window handle</param>
		/// <param name="stGateway">Selected gateway</param>
		/// <param name="address">Target address of the device</param>
		/// <param name="deviceIdent">Device identification object</param>
		public void Invoke(System.Windows.Forms.IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent) {
			// Each call shows a new modal dialog owned by the given window.
			SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog();
			// Any result other than OK, including Cancel or closing the window, sets all three
			// outputs to null. Callers test for null to detect cancellation.
			if (dlg.ShowDialog(window) == DialogResult.OK) {
				stGateway = dlg.GetSelectedGateway;
				address = dlg.GetSelectedDeviceAddress;
				deviceIdent = dlg.GetSelectedDeviceIdent;
			} else {
				stGateway = null;
				address = null;
				deviceIdent = null;
			}
		}

		/// <summary>
		/// Invokes the device selection dialog.
		/// </summary>
		/// <param name="window">Window handle</param>
		/// <param name="stGateway">Selected gateway</param>
		/// <param name="targetDesc">Selected target description</param>
		/// <param name="deviceIdent">Device identification</param>
		public void Invoke(System.Windows.Forms.IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent) {
			// Same dialog as the overload above, but it returns the target description in place of
			// the device address.
			SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog();
			if (dlg.ShowDialog(window) == DialogResult.OK) {
				stGateway = dlg.GetSelectedGateway;
				targetDesc = dlg.GetSelectedTargetDesc;
				deviceIdent = dlg.GetSelectedDeviceIdent;				
			} else {
				stGateway = null;
				targetDesc = null;
				deviceIdent = null;
			}

		}		

		#endregion


		#region ISelectDeviceService3 Members


		/// <summary>
		/// Invokes the device selection dialog.
		/// </summary>
		/// <param name="window">Window handle</param>
		/// <param name="stGateway">Selected gateway</param>
		/// <param name="targetDesc">Selected target description</param>
		/// <param name="deviceIdent">Device identification</param>
		/// <param name="devidToMatch">Device identification</param>
		/// <param name="gwToUse">Used gateway</param>
		/// <param name="bIsSimpleComMode">True if the simple communication mode is used</param>
		/// <param name="bFilterByTargetID">True if the filtering by the target ID is required</param>
		public void InvokeWithFilter(System.Windows.Forms.IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent, IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID) {
			// The device to match, the gateway and both flags are handed to the dialog. The
			// outputs follow the same OK-or-null rule as Invoke.
			SelectOnlineDeviceDialog dlg = new SelectOnlineDeviceDialog(devidToMatch, gwToUse, bIsSimpleComMode, bFilterByTargetID);
			if (dlg.ShowDialog(window) == DialogResult.OK) {
				stGateway = dlg.GetSelectedGateway;
				targetDesc = dlg.GetSelectedTargetDesc;
				deviceIdent = dlg.GetSelectedDeviceIdent;				
			} else {
				stGateway = null;
				targetDesc = null;
				deviceIdent = null;
			}
		}
		#endregion
	}
}
