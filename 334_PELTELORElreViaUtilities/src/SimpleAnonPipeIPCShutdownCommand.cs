/*
 * Command that asks the server loop to stop and answers with the configured success code, written
 * as a 4-byte unsigned integer.
 */
using System.IO;
using System.IO.Pipes;

namespace PELTELOR.ElreVia.Utilities
{
    public class SimpleAnonPipeIPCShutdownCommand : ISimpleAnonPipeIPCCommand
    {
        private readonly uint _okresult;

        public SimpleAnonPipeIPCShutdownCommand(uint okresult)
        {
            _okresult = okresult;
        }

        public void Execute(BinaryWriter writer, SimpleAnonPipeIPCExecutionContextBase executionContext)
        {
            // The flag is set before replying, and the server loop checks it only after flushing
            // this reply.
            executionContext.Shutdown();
            writer.Write(_okresult);
        }
    }
}
