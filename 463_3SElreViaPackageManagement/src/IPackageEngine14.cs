using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This Package engine provide methods for handling SignatureVerificationInfo.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine14 : IPackageEngine13
	{
		/// <summary>
		/// Converts SignatureVerificationInfos to AcceptedPackageSignatures.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		IAcceptedPackageSignature[] GetSignatureVerificationInfos(IPackageSignatureData[] data);
	}
}
