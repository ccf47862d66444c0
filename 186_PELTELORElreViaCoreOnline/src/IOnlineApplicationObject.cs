using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface represents an online application and its relations on a specific device.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject
	{
		/// <summary>
		/// GUID of the application.
		/// </summary>
		System.Guid ApplicationGuid
		{ get; }

		/// <summary>
		/// Retrieves a GUID that points to the device object that contains the online application.
		/// </summary>
		/// <returns>Guid of the device object that contains the online application.</returns>
		Guid DeviceGuid
		{ get; }

		/// <summary>
		/// Retrieves a GUID that points to the parent application of the online application.
		/// </summary>
		/// <returns>Guid of the parent application of the online application.</returns>
		Guid ParentApplicationGuid
		{ get; }

		/// <summary>
		/// Returns the name of this online application.
		/// </summary>
		/// <returns>The name of this online application</returns>
		[Obsolete("The name 'Name' is not specific enough, use ApplicationName instead", false)]
		string Name
		{ get; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject2 : IOnlineApplicationObject
	{
		/// <summary>
		/// The name of the application.
		/// </summary>
		string ApplicationName
		{ get; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject3 : IOnlineApplicationObject2
	{
		/// <summary>
		/// Returns if online changes are possible.
		/// @returns @trueif online changes are possible
		/// @returns @falseif not
		/// </summary>
		bool OnlineChangePossible
		{ get; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject4 : IOnlineApplicationObject3
	{
		/// <summary>
		/// Allows to manually create a boot project with the parent online application.
		/// </summary>
		/// <param name="bUserCommand">
		/// Pass @trueif the method is invoked by a UI command.
		/// </param>
		/// <returns>true if succeeded</returns>
		bool CreateBootProjectWithParent(bool bUserCommand);
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject5: IOnlineApplicationObject4
	{
		/// <summary>
		/// Provides information about the boot application setting of the online application.
		/// </summary>
		/// <remarks>
		/// If the boot application is not applicable (because device doesn't support it), then the
		/// <c>BootApplicationSettings.IsApplicable</c> is <c>false</c>.
		/// </remarks>
		/// <since>V3</since>
		IBootApplicationSettings BootApplicationSettings { get; }

		/// <summary>
		/// Indicates whether booting *on download* is supported by the target.
		/// </summary>
		/// <since>V3</since>
		bool TargetSupportsBootApplicationOnDownload
		{ get; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject6 : IOnlineApplicationObject5
	{
	  /// <summary>
	  /// Read-only property.
	  /// Indicates whether download encrypted (for a crypted profile) is already enabled or not.
	  /// Device address must be specified.
	  /// @returns @trueif download encrypted is enabled, else @false
	  /// </summary>
	  bool EncryptedDownload { get; }

	  /// <summary>
	  /// Returns vendor ID of the selected device.
	  /// </summary>
	  uint FirmCode { get; }

	  /// <summary>
	  /// Returns product ID of the selected device.
	  /// </summary>
	  uint ProductCode { get; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject7: IOnlineApplicationObject6
	{
		/// <summary>
		/// Indicates whether booting *on online change*is supported by the target.
		/// </summary>
		/// <remarks>
		/// Version 2.3.9 of the runtime or higher is needed in order to support this feature.
		/// </remarks>
		bool TargetSupportsBootApplicationOnOnlineChange
		{ get; }
	}
	
	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject8 : IOnlineApplicationObject7
	{
		/// <summary>
		/// Read-only property
		/// </summary>
		bool EncryptedDownloadWithX509Certificates { get; }

		/// <summary>
		/// Common Name of the X509 certificate that will be used
		/// for download encrypted (for a crypted profile) if
		/// EncryptedDownloadWithX509Certificates is @true..
		/// </summary>
		[Obsolete("This is not used anymore as there can be more than one certificate for encrypted downloads!")]
		string EncryptedDownloadX509CommonName { get; set; }

		/// <summary>
		/// Thumbprint of the X509 certificate that will be used
		/// for download encrypted * (for a crypted profile) if
		/// EncryptedDownloadWithX509Certificates is @true..
		/// </summary>
		[Obsolete("Use EncryptedDownloadX509Thumbprints instead as there can be more than one certificate for encrypted downloads!")]
		string EncryptedDownloadX509Thumbprint { get; set; }
	}

	/// <summary>
	/// <see cref="IOnlineApplicationObject"/>
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationObject9 : IOnlineApplicationObject8
	{
		/// <summary>
		/// Provides a list of all encrypted download x509 thumbprints that are actually defined within the devices user manager.
		/// This property will have its effect, if EncryptedDownloadWithX509Certificates is true.
		/// </summary>
		System.Collections.Generic.IList<string> EncryptedDownloadX509Thumbprints { get; }

		/// <summary>
		/// If EncryptedDownloadWithX509Certificates is true, you can chose between single x509 certificates for each
		/// request or (if true) choose the entire certificate chain to encrypt any download request.
		/// </summary>
		bool SignDownloadWithX509Certificate { get; }
	}
}
