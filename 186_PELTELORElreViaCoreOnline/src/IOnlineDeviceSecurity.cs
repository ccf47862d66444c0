using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface represents the security settings of a device
	/// and offers methods to read and write this settings.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceSecurity
	{
		/// <summary>
		/// This method reads all security settings from the device and
		/// offers them as list of ISecuritySetting objects.
		/// </summary>
		/// <returns>
		/// A list of security settings.
		/// </returns>
		IList<ISecuritySetting> ReadSecuritySettings();

		/// <summary>
		/// This method allows sending new security settings to the device.
		/// </summary>
		/// <param name="settings">
		/// List of ISecuritySetting objects whichi are send to the device.
		/// </param>
		/// <param name="bOnlyChangedSettings">
		/// If this parameter is true only changed settings are send to the device.
		/// </param>
		void SendSecuritySettings(IList<ISecuritySetting> settings, bool bOnlyChangedSettings);

		/// <summary>
		/// Method to read the Communication Policy and optionally the UserManagementPolicy from the device
		/// </summary>
		/// <param name="userMgmtPolicy">OUT: UserManagement settings</param>
		/// <returns>Communication Policy</returns>
		CommunicationPolicy ReadCommunicationPolicy(out OnlineUserManagementPolicy userMgmtPolicy);

		/// <summary>
		/// Method to send the Communication Policy and the UserManagementPolicy to the device 
		/// </summary>
		/// <param name="enforcement">
		/// Communication Policy to be set on the device
		/// </param>
		/// <param name="userMgmtPolicy">
		/// UserManagement settings
		/// </param>
		void SendCommunicationPolicy(CommunicationPolicy enforcement, OnlineUserManagementPolicy userMgmtPolicy);

		/// <summary>
		/// This method provides information about the setting whether to enforce the above two settings in the device.
		/// </summary>
		bool EnforceEncryptionTargetSetting { get; }

		/// <summary>
		/// This setting defines if TLS should be used to connect to the runtime.
		/// </summary>
		bool TryEncryptedCommunication { get; set; }
	}
}
