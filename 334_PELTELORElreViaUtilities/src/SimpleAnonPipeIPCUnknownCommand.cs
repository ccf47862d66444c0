/*
 * Reply for a tag that the factory did not recognise. It writes the configured result code as a
 * 4-byte unsigned integer and leaves the shutdown flag alone, so the server keeps running.
 */
using System.IO;
using System.IO.Pipes;

namespace PELTELOR.ElreVia.Utilities
{
    internal class SimpleAnonPipeIPCUnknownCommand : ISimpleAnonPipeIPCCommand
    {
        private readonly uint _unknownResult;

        internal SimpleAnonPipeIPCUnknownCommand(uint unknownResult)
        {
            _unknownResult = unknownResult;
        }

        public void Execute(BinaryWriter writer, SimpleAnonPipeIPCExecutionContextBase executionContext)
        {
            writer.Write(_unknownResult);
        }
    }
}
