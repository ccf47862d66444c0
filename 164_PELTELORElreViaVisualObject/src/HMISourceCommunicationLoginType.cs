namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies how to inform the HMI runtime of the credentials needed to login to the source communication channel.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HMISourceCommunicationLoginType
	{
		/// <summary>
		/// This Loginmode is no longer supported, as setting this setting does completely disable any login to source device.
		/// This does not work with runtimes of versions of at least 3.5.2.0
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		[System.Obsolete("This Loginmode is no longer supported as it does not work with runtimes of versions of at least 3.5.2.0")]
		NoLogin = 0,
		
		/// <summary>
		/// This transfers the credentials to the HMI and they are stored in the Runtimesettings
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		CredentialsInProject = 1,
		/// <summary>
		/// Use this, if the credentials should be asked at runtimestart
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		CredentialsAtRuntime = 2
	}
}
