using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface extends the X509CertificateAgent interface by methods which are required for the rest of ElreVia.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineX509CertificateAgent2 : IOnlineX509CertificateAgent
	{
		/// <summary>
		/// Gets additional certificate information, e.g. UI component attributes (like icon) for certificate lists.
		/// </summary>
		object[] GetAdditionalCertificateInformation(AdditionalCertificateInformationUsage usage, object context);
	}
}
