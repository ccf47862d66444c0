/*
 * Creates and updates validation files for an installation directory and checks whether an
 * installation is valid, reporting through OperationResult.
 */
using System.IO;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IInstallationVerification
{
	FileInfo CreateValidationFile( DirectoryInfo installDirectory );
	FileInfo UpdateValidationFile( FileInfo verificationFile, FileInfo schemaFile, DirectoryInfo installDirectory );

	OperationResult IsInstallationValid( DirectoryInfo installDirectory );
}
