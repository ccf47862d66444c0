using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// One command of the simple anonymous pipe server: it runs and writes its answer.
    /// </summary>
    public interface ISimpleAnonPipeIPCCommand
    {
        void Execute(BinaryWriter writer, SimpleAnonPipeIPCExecutionContextBase executionContext);
    }

    /// <summary>
    /// Creates the command for a tag read from the pipe, or null for an unknown tag.
    /// </summary>
    public interface ISimpleAnonPipeIPCSrvCommandFactory
    {
        ISimpleAnonPipeIPCCommand CreateCommand(uint tag, BinaryReader reader);
    }
}
