using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;

namespace _3S.ElreVia.DeviceScan
{
	/// <summary>
	/// This Interface is responsible for scanning devices of a special type and get additional data to the scanned devices.
	/// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
	[System.Obsolete("this interface is not supported any more!", true)]
	public interface IDeviceScanFactory
	{
		/// <summary>
		/// Checks if the Factory is responsible to scann the Device with the given Devicetype
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <param name="bMatch">Returns if the Factory returns Enabled because it matches</param>
		/// <returns>Is the Device supported by this Factory</returns>
		bool Enabled(int iDeviceType, out bool bMatch);
		/// <summary>
		/// Returns if the Factory returns TRUE because the device-type matches. 
		/// If this factory only returns true in Enabled because there is no better factory available return FALSE.
		/// This is used to distinguish match from not matching devices.
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>Returns if the Factory returns Enabled because it matches</returns>
		bool GetMatch(int iDeviceType);
		/// <summary>
		/// Checks a single value of a scanned device's additional input
		/// </summary>
		/// <param name="Additionalparams">The Additional Information, containing the information of the static parameters for the scanned device</param>
		/// <param name="stData">The input, that has to be checked</param>
		/// <returns>TRUE: Input is OK, FALSE: Input failed</returns>
		bool CheckInput(DeviceScanAdditionalParams Additionalparams, string stData);
		/// <summary>
		/// Returns the additional controls (editors) of the active scanned Device
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>The Controls, that are needed. (may be empty, but never is Null)</returns>
		List<Control> GetAdditionalControls(int iDeviceType);
		/// <summary>
		/// Returns the parameters of the additional controls of the active scanned Device
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>The Parameters, that are needed including the limitations. (may be empty, but not Null)</returns>
		List<DeviceScanAdditionalParams> GetAdditionalParameters(int iDeviceType);
		/// <summary>
		/// The new Device has been inserted into the Tree and the parameters may be saved
		/// </summary>
		/// <param name="paramlist">The list of Parameters containing the values. Values have to be validated</param>
		/// <param name="device">The new Device. The parameters have to be set to this device</param>
		/// <param name="rootdevice">The Rootdevice. The Parameters have to be set in one of this rootdevice's parameter objects</param>
		/// <returns>Returns FALSE if the process has to be aborted</returns>
		bool SaveData(List<DeviceScanAdditionalParams> paramlist, IDeviceObject device, IDeviceObject rootdevice);
		/// <summary>
		/// Filters the Parameter list. There may be devices with same iDeviceType and different parameters
		/// The parameterlist has to be adjusted to the best matching parameterlist
		/// </summary>
		/// <param name="paramlist">The List of scanned Parameters</param>
		/// <returns>Returns FALSE if the selected device failed or was deselected</returns>
		bool FilterData(List<DeviceScanAdditionalParams> paramlist);
		/// <summary>
		/// A notification that the selected device has been changed
		/// </summary>
		/// <param name="paramlist">The List of scanned Parameters</param>
		void DeviceSelectChanged(List<DeviceScanAdditionalParams> paramlist);
		/// <summary>
		/// Returns if the plugin has the Identify Button available
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>TRUE if available, FALSE if not</returns>
		bool IdentifyButtonAvailable(int iDeviceType);
		/// <summary>
		/// Returns if the plugin has the Nominate Button available
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>TRUE if available, FALSE if not</returns>
		bool NominateButtonAvailable(int iDeviceType);
		/// <summary>
		/// Returns if the plugin has to Upload Device Description command available
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <returns>TRUE if available, FALSE if not</returns>
		bool UploadDeviceDescriptionAvailable(int iDeviceType);
		/// <summary>
		/// Converts a byte array to corresponding string
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <param name="lParameterID">The ID of the parameter</param>
		/// <param name="str">The byte array</param>
		/// <param name="bUseDefaultConverter">TRUE if the plugin has no own converter, else FALSE</param>
		/// <returns></returns>
		string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter);
		/// <summary>
		/// Converts the Parameter Data to byte-Arrays (over the Editing Control). This method is needed for scanners only
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <param name="param">The Parameter, that should be converted</param>
		/// <param name="bUseDefaultConverter">TRUE if the plugin has no own converter, else FALSE</param>
		/// <returns></returns>
		byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParams param, ref bool bUseDefaultConverter);

		/// <summary>
		/// Returns a string containing the name of one Device.
		/// </summary>
		/// <param name="iDeviceType">The Type of the Device</param>
		/// <param name="iVendorID">The VendorID</param>
		/// <param name="iProductID">The Product ID</param>
		/// <param name="iRevision">The Revision</param>
		/// <param name="paramlist">The Parameterlist of one device</param>
		/// <returns>A string containing the Device-name.</returns>
		string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParams> paramlist);

		/// <summary>
		/// Returns the Device Description Converter Factory for this scanner
		/// </summary>
		/// <returns></returns>
		IDeviceDescriptionConverterFactory GetConverter();

		/// <summary>
		/// Callback on clicking the <code>Nominate</code> button. Nominates the device in the network
		/// </summary>
		/// <param name="paramlist">The List of Parameters</param>
		/// <param name="devdesc">The selected <code>DeviceDescription</code></param>
		/// <returns>TRUE if the scanforDevices method has to be called to refresh the list</returns>
		bool NominateButtonClicked(List<DeviceScanAdditionalParams> paramlist, IDeviceDescription devdesc);
		/// <summary>
		/// Callback on clicking the <code>Idetifies</code> button. Activates the Identifier of the device
		/// </summary>
		/// <param name="paramlist">The List of Parameters</param>
		/// <param name="devdesc">The selected <code>DeviceDescription</code></param>
		/// <returns>TRUE if the link has to be set disabled afterwards, else FALSE</returns>
		bool IdentifyButtonClicked(List<DeviceScanAdditionalParams> paramlist, IDeviceDescription devdesc);
		/// <summary>
		/// Callback on clicking the <code>Upload Device Description</code> button. Uploads the device description from the device
		/// </summary>
		/// <param name="paramlist">The List of Parameters</param>
		/// <param name="devdesc">The selected <code>DeviceDescription</code></param>
		void UploadButtonClicked(List<DeviceScanAdditionalParams> paramlist, IDeviceDescription devdesc);
	}
}
