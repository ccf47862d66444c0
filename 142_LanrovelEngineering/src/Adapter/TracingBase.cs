/*
 * Formats trace calls into timestamped text lines and hands each line to a subclass through
 * WriteOutputLine. The level methods and the enter/leave methods return early when their flag is
 * off, and WriteIf checks the switch table. Everything that passes funnels into WriteMessage,
 * which maps the MessageType to a prefix, turns the arguments into strings with GetString, formats
 * them and writes one line through the locked WriteLine. Exceptions ignore the level flags and are
 * written as multi-line blocks, recursing into inner and loader exceptions. Method and service
 * messages read the traced method from the call stack, so they depend on being called directly by
 * that method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using Lanrovel.Engineering;

namespace Lanrovel.Engineering.Adapter
{
    /// <summary>
    /// Subclasses supply only WriteOutputLine; filtering, formatting and exception recursion all
    /// happen here, and FormatProvider or the protected WriteMessage and Build overloads can be
    /// overridden to change the text.
    /// </summary>
    public abstract class TracingBase : ITracing
    {
        /// <summary>
        /// Lock taken by WriteLine so that WriteOutputLine is never entered by two threads at once
        /// on the same instance; it covers a single line, not a whole exception block.
        /// </summary>
        readonly object traceLock = new object();
        /// <summary>
        /// Named switches for WriteIf, filled through SetSwitch; a name that was never set counts
        /// as disabled.
        /// </summary>
        readonly Dictionary<string, bool> switches = new Dictionary<string, bool>();

        #region Construction/Destruction

        /// <summary>
        /// All levels and method/service tracing start disabled, so until a caller turns flags on,
        /// only exceptions and enabled switches produce output.
        /// </summary>
        protected TracingBase()
        {
            IsFatalEnabled = false;
            IsErrorEnabled = false;
            IsWarnEnabled = false;
            IsInfoEnabled = false;
            IsDebugEnabled = false;

            IsMethodTraceEnabled = false;
            IsServiceTraceEnabled = false;
        }

        #endregion

        #region interface ITracing

        #region properties

        public bool IsDebugEnabled { get; set; }

        public bool IsInfoEnabled { get; set; }

        public bool IsWarnEnabled { get; set; }

        public bool IsErrorEnabled { get; set; }

        public bool IsFatalEnabled { get; set; }

        public bool IsMethodTraceEnabled { get; set; }

        public bool IsServiceTraceEnabled { get; set; }

        /// <summary>
        /// A missing name yields false, while a null name makes the dictionary lookup throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsSwitchEnabled(string switchName)
        {
            bool sValue;
            if (!switches.TryGetValue(switchName, out sValue))
                sValue = false;
            return sValue;
        }

        #endregion

        #region methods

        public void Debug(string message)
        {
            if (!IsDebugEnabled) return;
            WriteMessage(MessageType.Debug, message);
        }

        public void Info(string message)
        {
            if (!IsInfoEnabled) return;
            WriteMessage(MessageType.Info, message);
        }

        public void Warn(string message)
        {
            if (!IsWarnEnabled) return;
            WriteMessage(MessageType.Warn, message);
        }

        public void Error(string message)
        {
            if (!IsErrorEnabled) return;
            WriteMessage(MessageType.Error, message);
        }

        public void Fatal(string message)
        {
            if (!IsFatalEnabled) return;
            WriteMessage(MessageType.Fatal, message);
        }

        public void Debug(string format, params object[] args)
        {
            if (!IsDebugEnabled) return;
            WriteMessage(MessageType.Debug, format, args);
        }

        public void Info(string format, params object[] args)
        {
            if (!IsInfoEnabled) return;
            WriteMessage(MessageType.Info, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            if (!IsWarnEnabled) return;
            WriteMessage(MessageType.Warn, format, args);
        }

        public void Error(string format, params object[] args)
        {
            if (!IsErrorEnabled) return;
            WriteMessage(MessageType.Error, format, args);
        }

        public void Fatal(string format, params object[] args)
        {
            if (!IsFatalEnabled) return;
            WriteMessage(MessageType.Fatal, format, args);
        }

        /// <summary>
        /// The exception's message goes out first as a prefixed line, then the full block; for a
        /// null instance both steps write nothing.
        /// </summary>
        public void Exception(Exception instance)
        {
            if (instance != null) WriteMessage(MessageType.Exception, instance.Message);
            WriteException(instance);
        }

        /// <summary>
        /// Writes the caller's message line, then the exception block; a null message skips the
        /// line and a null exception skips the block.
        /// </summary>
        public void Exception(string message, Exception instance)
        {
            WriteMessage(MessageType.Exception, message);
            WriteException(instance);
        }

        /// <summary>
        /// Must be called directly from the traced method, because the method name is taken from a
        /// fixed stack depth (see BuildEnterMethodString).
        /// </summary>
        public void EnterMethod(params object[] args)
        {
            if (!IsMethodTraceEnabled) return;
            WriteMessage(MessageType.EnterMethod, BuildEnterMethodString(args));
        }

        public void LeaveMethod(params object[] returnValues)
        {
            if (!IsMethodTraceEnabled) return;
            WriteMessage(MessageType.LeaveMethod, BuildLeaveMethodString(returnValues));
        }

        public void EnterService(params object[] args)
        {
            if (!IsServiceTraceEnabled) return;
            WriteMessage(MessageType.EnterService, BuildEnterMethodString(args));
        }

        public void LeaveService(params object[] returnValues)
        {
            if (!IsServiceTraceEnabled) return;
            WriteMessage(MessageType.LeaveService, BuildLeaveMethodString(returnValues));
        }

        /// <summary>
        /// The switch name becomes the line prefix, e.g. WriteIf("Db", "rows {0}", 3) with that
        /// switch on writes "... &gt;&gt;&gt; Db: rows 3".
        /// </summary>
        public void WriteIf(string switchName, string format, params object[] args)
        {
            if (!IsSwitchEnabled(switchName)) return;
            WriteMessage(switchName, format, args);
        }

        /// <summary>Writes the given string to the trace target.</summary>
        /// <param name="text">String to write</param>
        protected abstract void WriteOutputLine(string text);

        #endregion

        #endregion

        /// <summary>
        /// Invariant culture by default, so numbers and times do not depend on the machine's
        /// regional settings; override to change that.
        /// </summary>
        protected virtual IFormatProvider FormatProvider
        {
            get
            {
                return CultureInfo.InvariantCulture;
            }
        }

        /// <summary>
        /// Only selects the prefix text in WriteMessage; the numeric value is never written.
        /// </summary>
        protected enum MessageType
        {
            Debug,
            Info,
            Warn,
            Error,
            Fatal,
            Exception,
            EnterMethod,
            EnterService,
            LeaveMethod,
            LeaveService
        } ;

        /// <summary>
        /// Every member has a case here; a member added without a case would get an empty prefix.
        /// </summary>
        protected virtual void WriteMessage(MessageType messageType, string message, params object[] args)
        {
            if (message == null) return;

            string prefix = "";
            switch (messageType)
            {
                case MessageType.Debug: prefix = "Debug"; break;
                case MessageType.Info: prefix = "Info"; break;
                case MessageType.Warn: prefix = "Warn"; break;
                case MessageType.Error: prefix = "Error"; break;
                case MessageType.Fatal: prefix = "Fatal"; break;

                case MessageType.EnterMethod: prefix = "Method enter"; break;
                case MessageType.LeaveMethod: prefix = "Method leave"; break;

                case MessageType.EnterService: prefix = "SERVICE ENTER"; break;
                case MessageType.LeaveService: prefix = "SERVICE LEAVE"; break;

                case MessageType.Exception: prefix = "### EXCEPTION ###"; break;
            }

            WriteMessage(prefix, message, args);
        }

        /// <summary>
        /// Builds one line of the form "HH:mm:ss.fff ticks (TID nn) &gt;&gt;&gt; prefix: text". A
        /// null message writes nothing.
        /// </summary>
        protected virtual void WriteMessage(string prefix, string message, params object[] args)
        {
            if (message == null) return;

            try
            {
                var now = DateTime.Now;
                // Example: 9:05:03.007 gives "09:05:03.007" followed by the raw DateTime ticks,
                // which order lines more finely than the milliseconds do.
                string time = string.Format(FormatProvider, "{0:00}:{1:00}:{2:00}.{3:000} {4}", now.Hour, now.Minute, now.Second, now.Millisecond, now.Ticks);
                // Thread id right-aligned to width 2, e.g. thread 7 gives "(TID  7)".
                string thread = string.Format(FormatProvider, "(TID {0,2})", Thread.CurrentThread.ManagedThreadId);
                object[] strArgs;
                // Each argument is replaced by its GetString text first, so collections show their
                // items instead of their type name.
                if (args != null)
                {
                    strArgs = new object[args.Length];
                    for (int i = 0; i < args.Length; i++) strArgs[i] = GetString(args[i]);
                }
                else
                {
                    strArgs = new object[] { };
                }

                string msg = message;
                // The message is formatted only when there are arguments, so a plain message
                // containing braces is written as is. With arguments, a placeholder mismatch
                // raises FormatException, which the catch below reports.
                if (strArgs.Length > 0) msg = string.Format(FormatProvider, message, strArgs);

                WriteLine(string.Format(FormatProvider, "{0} {1} >>> {2}: {3}", time, thread, prefix, msg));
            }
            catch (Exception ex)
            {
                // A failure while building the line is reported as a marker line plus the
                // exception block instead of reaching the caller.
                WriteLine("Error in trace!");
                WriteException(ex);
            }
        }

        /// <summary>
        /// Writes a header, the type and message, and the stack trace, then recurses into the inner
        /// exception and, for ReflectionTypeLoadException, into each loader exception; the null
        /// check at the top also absorbs null entries in LoaderExceptions.
        /// </summary>
        protected virtual void WriteException(Exception exception)
        {
            if (exception == null) return;
            WriteLine("#################### Exception ####################");
            WriteLine(string.Format(FormatProvider, "{0}: {1}", exception.GetType(), exception.Message));
            WriteLine("####################");

            WriteLine(exception.StackTrace);

            WriteLine("####################");

            if (exception.InnerException != null) 
            {
                WriteLine("Inner exception:");
                WriteException(exception.InnerException);
            }

            var rlex = exception as ReflectionTypeLoadException;
            if (rlex != null && rlex.LoaderExceptions != null)
            {
                foreach (var lex in rlex.LoaderExceptions)
                {
                    WriteLine("Loader exception:");
                    WriteException(lex);
                }
            }
        }

        /// <summary>
        /// The only path to WriteOutputLine, so every output line passes through the lock.
        /// </summary>
        protected void WriteLine(string text)
        {
            lock (traceLock) WriteOutputLine(text);
        }

        /// <summary>
        /// Frame 0 is this method, frame 1 is EnterMethod or EnterService, and frame 2 is the
        /// traced method; an extra call level in between would report the wrong method. Example:
        /// for Foo(int a, string b) in class Bar, EnterMethod(1, "x") gives "Bar.Foo (a = 1, b =
        /// x)".
        /// </summary>
        protected virtual string BuildEnterMethodString(params object[] args)
        {
            var stackFrames = new StackTrace().GetFrames();
            if (stackFrames == null || stackFrames.Length < 3) return "";

            var stackFrame = stackFrames[2];
            if (stackFrame == null) return "";

            // get method
            var method = stackFrame.GetMethod();
            if (method == null) return "";

            // build parameter string for enter method
            StringBuilder sb = new StringBuilder(string.Format(FormatProvider, "{0}.{1} (", method.DeclaringType.Name, method.Name));
            var parameters = method.GetParameters();
            if (args != null)
            {
                // Names are paired with values only when the counts match; otherwise the values
                // are listed alone, e.g. EnterMethod(1) inside Foo(int a, string b) gives "Bar.Foo
                // (1)".
                if (args.Length == parameters.Length)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        if (i != 0) sb.Append(", ");
                        var param = parameters[i];
                        sb.Append(string.Format(FormatProvider, "{0} = {1}", param.Name, GetString(args[i])));
                    }
                }
                else
                {
                    for (int i = 0; i < args.Length; i++)
                    {
                        if (i != 0) sb.Append(", ");
                        sb.Append(string.Format(FormatProvider, "{0}", GetString(args[i])));
                    }
                }
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same frame-2 lookup as BuildEnterMethodString, so the same direct-call rule
        /// applies.
        /// </summary>
        protected virtual string BuildLeaveMethodString(params object[] returnValues)
        {
            var stackFrames = new StackTrace().GetFrames();
            if (stackFrames == null || stackFrames.Length < 3) return "";

            var stackFrame = stackFrames[2];
            if (stackFrame == null) return "";

            // get method
            var method = stackFrame.GetMethod();
            if (method == null) return "";

            // build return value string for leave method
            var sb = new StringBuilder(string.Format(FormatProvider, "{0}.{1}", method.DeclaringType.Name, method.Name));
            // An explicit null gives "Bar.Foo => none"; an empty array, as from LeaveMethod() with
            // no arguments, appends nothing; the values 5 and "ok" give "Bar.Foo => 5, ok".
            if (returnValues == null)
            {
                sb.Append(" => none");
            }
            else
            {
                for (int i = 0; i < returnValues.Length; i++)
                {
                    if (i == 0) sb.Append(" => ");
                    else sb.Append(", ");
                    sb.Append(string.Format(FormatProvider, "{0}", GetString(returnValues[i])));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Strings are tested before IEnumerable so they are not split into characters, and
        /// DictionaryEntry is tested before IDictionary so a single entry renders as "&lt;key:
        /// value&gt;".
        /// </summary>
        private string GetString(object o)
        {
            if (o == null) return "null";

            string s = o as string;
            if (s != null) return s;

            if (o is DictionaryEntry)
            {
                var de = (DictionaryEntry)o;
                return string.Format(FormatProvider, "<{0}: {1}>", GetString(de.Key), GetString(de.Value));
            }

            var dic = o as IDictionary;
            if (dic != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("{{");
                // The loop runs to the end to count every entry but renders only the first 10, and
                // the 11th adds ", ..." once. A 12-entry dictionary shows 10 entries, ", ..." and
                // " [Count: 12]".
                int i = 0;
                foreach (DictionaryEntry de in dic)
                {
                    if (i < 10)
                    {
                        if (i > 0) sb.Append(", ");
                        sb.Append(GetString(de));
                    }
                    else if (i == 10)
                    {
                        sb.Append(", ...");
                    }

                    i++;
                }
                sb.Append(string.Format(FormatProvider, " [Count: {0}]", i));
                sb.Append("}}");
                return sb.ToString();
            }

            // Same 10-item cap and full count as for dictionaries, applied to any other sequence;
            // nested collections recurse through GetString.
            var ienumerable = o as System.Collections.IEnumerable;
            if (ienumerable != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("{{");
                int i = 0;
                foreach (var val in ienumerable)
                {
                    if (i < 10)
                    {
                        if (i > 0) sb.Append(", ");
                        sb.Append(GetString(val));
                    }
                    else if (i == 10)
                    {
                        sb.Append(", ...");
                    }

                    i++;
                }
                sb.Append(string.Format(FormatProvider, " [Count: {0}]", i));
                sb.Append("}}");
                return sb.ToString();
            }

            return o.ToString();
        }

        /// <summary>
        /// Adds or overwrites the switch, so later IsSwitchEnabled and WriteIf calls see the new
        /// value.
        /// </summary>
        public void SetSwitch(string switchName, bool value)
        {
            switches[switchName] = value;
        }
    }
}
