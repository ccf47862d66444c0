/*
 * Persists parameter sets: Save and Load use streams, with Load returning a dump; Export writes a
 * file in a chosen format; separate calls verify a file, compute a checksum and validate stream
 * data, the last returning a checksum.
 */
using System.Collections.ObjectModel;
using System.IO;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Services;

public interface IParametersetManager
{
	OperationResult Save( Stream stream, ReadOnlyCollection<IParameterValue> parameterset );
	OperationResult<IParametersetDump> Load( Stream stream );

	OperationResult Export( FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset, ExportFormat format );

	OperationResult VerifyParametersetFile( string filePath );

	Checksum CalculateChecksum( ReadOnlyCollection<IParameterValue> parameterValues );

	OperationResult<Checksum> ValidateStreamData( Stream stream );
}
