using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This class represents the package signature data.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageSignatureData
	{
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The packages ID.</value>
		Guid Id { get;}

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The packages version.</value>
		Version Version { get;}

		/// <summary>
		/// Gets the sign certificate.
		/// </summary>
		/// <returns>Sign certificate.</returns>
		byte[] GetCertificate();

		/// <summary>
		/// Gets the time stamp.
		/// </summary>
		/// <value>The time stamp.</value>
		DateTime TSATimestamp { get;}

		/// <summary>
		/// Gets the TSA certificate.
		/// </summary>
		/// <returns>Certificate of Time Stamp Authorithy.</returns>
		byte[] GetTSACertificate();
	}
}
