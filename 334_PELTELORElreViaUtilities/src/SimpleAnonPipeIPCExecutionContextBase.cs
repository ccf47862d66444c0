/*
 * Base class for the state that each command receives during execution. It carries a shutdown flag
 * that a command sets and the server loop reads after each command.
 */
using System.IO.Pipes;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Utilities
{
    public abstract class SimpleAnonPipeIPCExecutionContextBase
    {
        private bool _shutdown = false;

        public void Shutdown()
        {
            _shutdown = true;
        }

        public bool HaveToShutdown
        {
            get { return _shutdown; }
        }

        protected SimpleAnonPipeIPCExecutionContextBase()
        {
        }
    }
}
