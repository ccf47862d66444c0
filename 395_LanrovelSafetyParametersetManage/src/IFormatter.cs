using System.Collections.ObjectModel;
using System.IO;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// A binary parameter set format; the description's "BinaryFormatter" strategy names it by <see cref="Name"/>.
    /// </summary>
    public interface IFormatter
    {
        string Name { get; }

        OperationResult<IParametersetDump> ReadFormat(Stream stream);

        OperationResult WriteFormat(Stream stream, ReadOnlyCollection<IParameterValue> parameterset);

        OperationResult VerifyParametersetFile(string filePath);

        Checksum GetParametersetChecksum(ReadOnlyCollection<IParameterValue> parameterValues);

        OperationResult<Checksum> ValidateStreamAndGetChecksum(MemoryStream stream);
    }

    /// <summary>
    /// A format a parameter set is exported to, chosen by <see cref="Name"/>.
    /// </summary>
    public interface IExportFormatter
    {
        string Name { get; }

        OperationResult ExportFormat(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset);
    }
}
