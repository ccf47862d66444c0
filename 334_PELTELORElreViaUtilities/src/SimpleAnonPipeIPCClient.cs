/*
 * Starts a child process and links to it through two anonymous pipes, one for sending and one for
 * receiving, exposed as a BinaryWriter and a BinaryReader. The client handles reach the child on
 * its command line as --parentSenderID and --parentReceiverID, which SimpleAnonPipeIPCSrv reads on
 * the other side. Inheritable handles, together with UseShellExecute set to false, let the child
 * inherit them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PELTELOR.ElreVia.Utilities
{
    public class SimpleAnonPipeIPCClient
    {
        private readonly AnonymousPipeServerStream _writing;
        private readonly AnonymousPipeServerStream _reading;
        private readonly Process _p;

        private readonly BinaryReader _reader;
        private readonly BinaryWriter _writer;

        public SimpleAnonPipeIPCClient(string executablePath, bool traceErrors = false, bool traceAll = false)
        {
            if (executablePath == null) throw new ArgumentNullException("executablePath");
            if (executablePath == String.Empty) throw new ArgumentException("must not be empty", "executablePath");

            // Both pipes are inheritable, so the started process receives their client ends.
            _writing = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            _reading = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);

            _p = new Process();

            _p.StartInfo.FileName = executablePath;
            // The arguments must be built before Start, because they embed the client handle
            // strings.
            _p.StartInfo.Arguments = DeriveArguments(traceErrors, traceAll);
            _p.StartInfo.UseShellExecute = false;

            _p.Start();

            // Once the child has started, the parent releases its own copies of the client
            // handles. Otherwise the pipes would stay open on the parent side even after the child
            // exits.
            _writing.DisposeLocalCopyOfClientHandle();
            _reading.DisposeLocalCopyOfClientHandle();

            _reader = new BinaryReader(_reading);
            _writer = new BinaryWriter(_writing);
        }

        public Process Process
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _p; }
        }

        public BinaryReader Reader
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _reader; }
        }

        public BinaryWriter Writer
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _writer; }
        }

        /// <summary>
        /// Gives the two handle options, followed by --traceErrors and then --trace when their
        /// flags are set, all joined with single spaces.
        /// </summary>
        private String DeriveArguments(bool traceErrors, bool traceAll)
        {
            var argutments = new[]
                              {
                                  String.Format("--parentSenderID={0}", _writing.GetClientHandleAsString()),
                                  String.Format("--parentReceiverID={0}", _reading.GetClientHandleAsString())
                              };

            if (traceErrors)
            {
                argutments = argutments.Concat(new[] { "--traceErrors" }).ToArray();
            }
            if (traceAll)
            {
                argutments = argutments.Concat(new[] { "--trace" }).ToArray();
            }

            return String.Join(" ", argutments);
        }
    }
}
