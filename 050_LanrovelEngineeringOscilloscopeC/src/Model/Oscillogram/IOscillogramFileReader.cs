/*
 * Reads archived oscillograms from a file path or a stream. CanRead lets a caller test a path
 * before reading it.
 */
using System.IO;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOscillogramFileReader
    {
        IToolBase ToolBase { get; }
        bool CanRead(string filePath);
        IArchivedOscillogram Read(string filePath);
        IArchivedOscillogram Read(Stream stream);
    }
}
