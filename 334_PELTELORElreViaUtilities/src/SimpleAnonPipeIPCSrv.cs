/*
 * Child-side end of the anonymous pipe link. It opens the client ends of the two pipes from handle
 * strings, taken either from the command line or from the caller. It then loops: read a 4-byte
 * command tag, let a factory build the command, and execute it with the shared execution context.
 * Replies go out through the writer, which is flushed after each command. The loop ends when a
 * command requests shutdown or a pipe operation throws IOException. SimpleAnonPipeIPCSrvTracing
 * decides which diagnostics are written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.Utilities
{
    public class SimpleAnonPipeIPCSrv
    {
        private PipeStream _input;
        private Stream _output;
        private BinaryReader _reader;
        private BinaryWriter _writer;
        private readonly SimpleAnonPipeIPCSrvTracing _tracing;

        private readonly SimpleAnonPipeIPCExecutionContextBase _executionContext;
        private readonly ISimpleAnonPipeIPCSrvCommandFactory _factory;
        private readonly uint _unknownCmdResult;

        /// <summary>
        /// Reads parentSenderID and parentReceiverID through CommandLine, and throws
        /// ApplicationException when either is missing or empty.
        /// </summary>
        public SimpleAnonPipeIPCSrv(SimpleAnonPipeIPCExecutionContextBase executionContext, ISimpleAnonPipeIPCSrvCommandFactory factory, SimpleAnonPipeIPCSrvTracing tracing, uint unknownCmdResult)
        {
            if (executionContext == null) throw new ArgumentNullException("executionContext");
            if (factory == null) throw new ArgumentNullException("factory");
            if (tracing == null) throw new ArgumentNullException("tracing");

            _executionContext = executionContext;
            _factory = factory;
            _tracing = tracing;
            _unknownCmdResult = unknownCmdResult;

            var c = new CommandLine();
            var sender = c.GetOptionValue("parentSenderID");
            if (String.IsNullOrEmpty(sender)) throw new ApplicationException("Commandline argument 'parentSenderID' missing");

            var receiver = c.GetOptionValue("parentReceiverID");
            if (String.IsNullOrEmpty(receiver)) throw new ApplicationException("Commandline argument 'parentReceiverID' missing");

            var traceErrors = c.ContainsSwitch("traceErrors");
            var trace = c.ContainsSwitch("trace");

            // derive handles for pipe
            Initialize(sender, receiver);
        }

        public SimpleAnonPipeIPCSrv(SimpleAnonPipeIPCExecutionContextBase executionContext, ISimpleAnonPipeIPCSrvCommandFactory factory, SimpleAnonPipeIPCSrvTracing tracing, uint unknownCmdResult, string parentSenderId, string parentReceiverId)
        {
            if (executionContext == null) throw new ArgumentNullException("executionContext");
            if (factory == null) throw new ArgumentNullException("factory");
            if (tracing == null) throw new ArgumentNullException("tracing");
            if (parentSenderId == null) throw new ArgumentNullException("parentSenderId");
            if (parentSenderId == String.Empty) throw new ArgumentException("must not be empty", "parentSenderId");
            if (parentReceiverId == null) throw new ArgumentNullException("parentReceiverId");
            if (parentReceiverId == String.Empty) throw new ArgumentException("must not be empty", "parentReceiverId");

            _executionContext = executionContext;
            _factory = factory;
            _tracing = tracing;
            _unknownCmdResult = unknownCmdResult;

            Initialize(parentSenderId, parentReceiverId);
        }

        /// <summary>
        /// Runs at least one command before HaveToShutdown is checked. A closed pipe shows up as
        /// IOException, which EndOfStreamException derives from, so a vanished parent ends the loop
        /// with an info trace; other exceptions propagate.
        /// </summary>
        public void Execute()
        {
            try
            {
                do
                {
                    var command = ReadNextCommand();

                    // The lambda keeps the type-name lookup from running unless full tracing is
                    // on.
                    _tracing.TraceConditional(() => "Executing command: " + command.GetType().Name);

                    command.Execute(_writer, _executionContext);

                    // Each reply is flushed so that the parent can read it before the next tag is
                    // awaited.
                    _writer.Flush();
                }
                while (!_executionContext.HaveToShutdown);
            }
            catch (IOException)
            {
                _tracing.Info("pipe broken so shutting down");
            }
        }

        public SimpleAnonPipeIPCSrvTracing Tracing
        {
            get { return _tracing; }
        }

        /// <summary>
        /// The factory receives the reader so it can consume the command's arguments; a null result
        /// means the tag is unknown.
        /// </summary>
        private ISimpleAnonPipeIPCCommand ReadNextCommand()
        {

            var command = _reader.ReadUInt32();
            var result = _factory.CreateCommand(command, _reader);

            if (result != null)
            {
                return result;
            }

            _tracing.Error("Unknown command received, tag: " + command.ToString());
            uint available;
            // PeekNamedPipe reports how many bytes are already waiting, and those bytes are read
            // and dropped. This keeps leftover arguments of the unknown command from being taken
            // as the next tag. Bytes that arrive later are not affected.
            if (PeekNamedPipe(_input.SafePipeHandle, IntPtr.Zero, 0, IntPtr.Zero, out available, IntPtr.Zero) && available > 0) _reader.ReadBytes((int)available); // flush content
            return new SimpleAnonPipeIPCUnknownCommand(_unknownCmdResult);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool PeekNamedPipe(SafePipeHandle hNamedPipe, IntPtr lpBuffer, uint nBufferSize, IntPtr lpBytesRead, out uint lpTotalBytesAvail, IntPtr lpBytesLeftThisMessage);

        /// <summary>
        /// The sender ID is the parent's writing pipe, so it becomes the input here, and the
        /// receiver ID becomes the output.
        /// </summary>
        private void Initialize(string parentSenderId, string parentReceiverId)
        {
            _input = new AnonymousPipeClientStream(PipeDirection.In, parentSenderId);
            _output = new AnonymousPipeClientStream(PipeDirection.Out, parentReceiverId);
            _reader = new BinaryReader(_input);
            _writer = new BinaryWriter(_output);
        }
    }

    /// <summary>
    /// Info and Trace write only when full tracing is on. Error writes when error or full tracing
    /// is on, and ErrorForced always writes. Each message is prefixed and sent to
    /// System.Diagnostics.Trace under a category.
    /// </summary>
    public class SimpleAnonPipeIPCSrvTracing
    {
        private readonly Boolean _traceErrors;
        private readonly Boolean _traceAll;
        private readonly string _prefix;

        internal const string CatInfo = "Info";
        internal const string CatError = "Error";
        internal const string CatTrace = "Trace";

        /// <summary>
        /// Reads --trace and --traceErrors from the command line. It also requires both handle
        /// options and throws ApplicationException if either is missing.
        /// </summary>
        public SimpleAnonPipeIPCSrvTracing(String prefix)
        {
            if (String.IsNullOrEmpty(prefix))
            {
                prefix = string.Empty;
            }

            _prefix = prefix;

            CommandLine c = new CommandLine();

            var sender = c.GetOptionValue("parentSenderID");
            if (String.IsNullOrEmpty(sender)) throw new ApplicationException("Commandline argument 'parentSenderID' missing");

            var receiver = c.GetOptionValue("parentReceiverID");
            if (String.IsNullOrEmpty(receiver)) throw new ApplicationException("Commandline argument 'parentReceiverID' missing");

            _traceAll = c.ContainsSwitch("trace");
            _traceErrors = _traceAll || c.ContainsSwitch("traceErrors");
        }

        public SimpleAnonPipeIPCSrvTracing(String prefix, Boolean traceErrors, Boolean traceAll)
        {
            if (String.IsNullOrEmpty(prefix))
            {
                prefix = string.Empty;
            }

            _prefix = prefix;
            _traceAll = traceAll;
            // Full tracing always switches on error tracing as well.
            _traceErrors = _traceAll | traceErrors;
        }

        public void Info(String st)
        {
            if (_traceAll)
            {
                System.Diagnostics.Trace.WriteLine(_prefix + st, SimpleAnonPipeIPCSrvTracing.CatInfo);
            }
        }

        private void ErrorOverride(String st, bool forced)
        {
            if (forced | _traceErrors)
            {
                System.Diagnostics.Trace.WriteLine(_prefix + st, SimpleAnonPipeIPCSrvTracing.CatError);
            }
        }

        public void Error(String st)
        {
            ErrorOverride(st, false);
        }

        public void ErrorForced(String st)
        {
            ErrorOverride(st, true);
        }

        /// <summary>
        /// The message is built only when full tracing is on, so a costly message costs nothing
        /// otherwise.
        /// </summary>
        public void TraceConditional(Func<string> tracing)
        {
            if (_traceAll)
            {
                Trace(tracing());
            }
        }

        public void Trace(String st)
        {
            if (_traceAll)
            {
                System.Diagnostics.Trace.WriteLine(_prefix + st, SimpleAnonPipeIPCSrvTracing.CatTrace);
            }
        }
    }
}
