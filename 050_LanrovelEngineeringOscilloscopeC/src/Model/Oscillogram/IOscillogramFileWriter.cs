/*
 * Writes an oscillogram to a file path or a stream. Each target has a second overload that takes a
 * writeNextSettings flag, so callers choose per call whether that extra flag applies.
 */
using System.IO;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOscillogramFileWriter
    {
        IToolBase ToolBase { get; }
        void Write(IOscillogram oscillogram, string filePath);
        void Write(IOscillogram oscillogram, string filePath, bool writeNextSettings);
        void Write(IOscillogram oscillogram, Stream stream);
        void Write(IOscillogram oscillogram, Stream stream, bool writeNextSettings);
    }
}
