using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.IO;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides methods to verify libraries before opening them
	/// </summary>
    [ReleasedInterface]
	public interface ICompiledLibraryVerifier
	{
		/// <summary>
		/// Checks the specified CompiledLibrary file to see whether is is signed and whether the signature is valid
		/// </summary>
		/// <param name="stream">A cloned stream of the original stream, otherwise the original stream will be influenced by this method.</param>
		/// <param name="timeOfUse">The time of use stored in the local master data, if there is no local entry the required date</param>
		/// <param name="verificationInfo">An out parameter for more details about the result of the verification process and if needed the result of the signature check e.g. the certificates if verified</param>
		/// <returns>
		/// The stream provided in <paramref name="stream"/> after verification.
		/// </returns>
		/// <exception cref="ExternalException">A general sign tool error has occurred.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="timeOfUse"/> is before the Year 1844.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="stream"/> is not initialized.</exception>
		/// <exception cref="NotSupportedException"><paramref name="stream"/> does not support reading.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="timeOfUse"/> is not between Year 1844- Year 9999</exception>
		Stream CheckCompiledLibraryArchive(Stream stream, DateTime timeOfUse, out ICompiledLibraryVerificationState verificationInfo);
	}
}
