namespace Lanrovel.Engineering.Adapter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Base implementation of a tracing interface.   
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Mapping exception to a trace message lead to increase the class coupling.")]
    internal abstract class TracerBase : ILogger
    {
        /// <summary>
        /// The type of a trace message.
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
        }

        /// <summary>
        /// The maximum number of collection items written into a trace message.
        /// </summary>
        private const int MaxLoggedItems = 10;

        /// <summary>
        /// The trace lock object.
        /// </summary>
        readonly object traceLock = new object();
        /// <summary>
        /// Map of switch states to their name.
        /// </summary>
        private readonly Dictionary<string, bool> switches = new Dictionary<string, bool>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TracerBase"/> class.
        /// </summary>
        protected TracerBase()
        {
            // Every level starts disabled, so a new tracer writes nothing until a level or switch
            // is turned on.
            this.IsFatalEnabled = false;

            this.IsErrorEnabled = false;

            this.IsWarnEnabled = false;

            this.IsInfoEnabled = false;

            this.IsDebugEnabled = false;

            this.IsMethodTraceEnabled = false;

            this.IsServiceTraceEnabled = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether debug tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsDebugEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether information tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsInfoEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether warning tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsWarnEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether error tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsErrorEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether fatal tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if trace message has to be written; otherwise <c>false</c>.</returns>
        public bool IsFatalEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether method tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if method messages will be traced; otherwise <c>false</c>.</returns>
        public bool IsMethodTraceEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether service tracing is enabled.
        /// </summary>
        /// <returns>Set <c>true</c> if service messages will be traced; otherwise <c>false</c>.</returns>
        public bool IsServiceTraceEnabled { get; set; }

        #region Methods

        /// <summary>
        /// Gets a value indicating whether tracing with a specific switch is enabled.
        /// </summary>
        /// <param name="switchName">Name of the switch which should be checked.</param>
        /// <returns>
        /// Set <c>true</c> if trace switch is enabled; otherwise <c>false</c>.
        /// </returns>
        public bool IsSwitchEnabled(string switchName)
        {
            bool isEnabled;
            // An unknown switch counts as disabled; a null name makes TryGetValue throw.
            if (!this.switches.TryGetValue(switchName, out isEnabled))
            {
                isEnabled = false;
            }

            return isEnabled;
        }

        /// <summary>
        /// Traces the specified message on debug level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Debug(string message)
        {
            if (!IsDebugEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Debug, message);
        }

        /// <summary>
        /// Traces the specified message on info level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Info(string message)
        {
            if (!IsInfoEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Info, message);
        }

        /// <summary>
        /// Traces the specified message on warn level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Warn(string message)
        {
            if (!IsWarnEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Warn, message);
        }

        /// <summary>
        /// Traces the specified message on error level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Error(string message)
        {
            if (!IsErrorEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Error, message);
        }

        /// <summary>
        /// Traces the specified message on fatal level.
        /// </summary>
        /// <param name="message">The message which should be traced.</param>
        public void Fatal(string message)
        {
            if (!IsFatalEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Fatal, message);
        }

        /// <summary>
        /// Traces the specified message with arguments on debug level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Debug(string format, params object[] args)
        {
            if (!IsDebugEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Debug, format, args);
        }

        /// <summary>
        /// Traces the specified message with arguments on info level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Info(string format, params object[] args)
        {
            if (!IsInfoEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Info, format, args);
        }

        /// <summary>
        /// Traces the specified message with arguments on warn level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Warn(string format, params object[] args)
        {
            if (!IsWarnEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Warn, format, args);
        }

        /// <summary>
        /// Traces the specified message with arguments on error level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Error(string format, params object[] args)
        {
            if (!IsErrorEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Error, format, args);
        }

        /// <summary>
        /// Traces the specified message with arguments on fatal level.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void Fatal(string format, params object[] args)
        {
            if (!IsFatalEnabled)
            {
                return;
            }

            WriteMessage(MessageType.Fatal, format, args);
        }

        /// <summary>
        /// Traces the stack of an exception.
        /// </summary>
        /// <param name="instance">An exception</param>
        public void Exception(System.Exception instance)
        {
            // Exception output is not gated by any level flag, unlike the other message methods.
            if (instance != null)
            {
                WriteMessage(MessageType.Exception, instance.Message);
            }

            this.WriteException(instance);
        }

        /// <summary>
        /// Traces an exception with a specific message.
        /// </summary>
        /// <param name="message">A message describing the context of the exception. Will be traced.</param>
        /// <param name="instance">The exception to trace.</param>
        public void Exception(string message, System.Exception instance)
        {
            // A null message writes only the exception details, because WriteMessage returns early
            // on null.
            this.WriteMessage(MessageType.Exception, message);
            this.WriteException(instance);
        }

        /// <summary>
        /// Enter methods the specified args.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void EnterMethod(params object[] args)
        {
            if (!IsMethodTraceEnabled)
            {
                return;
            }

            // Message building runs only after the flag check, so the stack walk costs nothing
            // while tracing is off.
            WriteMessage(MessageType.EnterMethod, BuildEnterMethodString(args));
        }

        /// <summary>
        /// Leave method. Trace valid return values automatically if not specified.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        public void LeaveMethod(params object[] returnValues)
        {
            if (!IsMethodTraceEnabled)
            {
                return;
            }

            WriteMessage(MessageType.LeaveMethod, BuildLeaveMethodString(returnValues));
        }

        /// <summary>
        /// Enterservices the specified args.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void EnterService(params object[] args)
        {
            if (!IsServiceTraceEnabled)
            {
                return;
            }

            WriteMessage(MessageType.EnterService, BuildEnterMethodString(args));
        }

        /// <summary>
        /// Leaveservices the specified return values.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        public void LeaveService(params object[] returnValues)
        {
            if (!IsServiceTraceEnabled)
            {
                return;
            }

            WriteMessage(MessageType.LeaveService, BuildLeaveMethodString(returnValues));
        }

        /// <summary>
        /// Writes the specified message with arguments into the trace if the switch was enabled or ignores it.
        /// </summary>
        /// <param name="switchName">Name of the switch.</param>
        /// <param name="format">The format string.</param>
        /// <param name="args">The arguments of the format string.</param>
        public void WriteIf(string switchName, string format, params object[] args)
        {
            if (!IsSwitchEnabled(switchName))
            {
                return;
            }

            // The switch name itself becomes the line prefix.
            WriteMessage(switchName, format, args);
        }
        #endregion

        /// <summary>
        /// Gets the format provider. Default is the invariant culture.
        /// </summary>
        /// <value>The format provider.</value>
        protected virtual IFormatProvider FormatProvider
        {
            get
            {
                return CultureInfo.InvariantCulture; 
            }
        }

        /// <summary>
        /// Writes the specified message into the trace.
        /// </summary>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">The arguments.</param>
        protected virtual void WriteMessage(MessageType messageType, string message, params object[] args)
        {
            // A null message writes nothing at all, not even the prefix.
            if (message == null)
            {
                return;
            }
            
            var prefix = string.Empty;
            switch (messageType)
            {
                case MessageType.Debug: 
                    prefix = "Debug";
                    break;
                case MessageType.Info:
                    prefix = "Info";
                    break;
                case MessageType.Warn:
                    prefix = "Warn";
                    break;
                case MessageType.Error:
                    prefix = "Error";
                    break;
                case MessageType.Fatal:
                    prefix = "Fatal";
                    break;
                case MessageType.EnterMethod:
                    prefix = "Method enter";
                    break;
                case MessageType.LeaveMethod:
                    prefix = "Method leave";
                    break;
                case MessageType.EnterService:
                    prefix = "SERVICE ENTER";
                    break;
                case MessageType.LeaveService:
                    prefix = "SERVICE LEAVE";
                    break;
                case MessageType.Exception:
                    prefix = "### EXCEPTION ###";
                    break;
            }
            
            // An unlisted message type reaches here with an empty prefix.
            this.WriteMessage(prefix, message, args);
        }

        /// <summary>
        /// Writes the specified message into the trace.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">The arguments.</param>
        protected virtual void WriteMessage(string prefix, string message, params object[] args)
        {
            if (message == null)
            {
                return;
            }

            try
            {
                // build the time string
                DateTime now = System.DateTime.Now;
                // Example: 09:05:03.007 followed by the raw tick count, which keeps ordering exact
                // when millisecond values repeat.
                var time = string.Format(this.FormatProvider, "{0:00}:{1:00}:{2:00}.{3:000} {4}", now.Hour, now.Minute, now.Second, now.Millisecond, now.Ticks);

                // build the thread id string
                var thread = string.Format(this.FormatProvider, "(TID {0,2})", Thread.CurrentThread.ManagedThreadId);

                // create the trace object explicit, because collections may contain null variables which do not overload ToString()
                object[] objargs;
                if (args != null)
                {
                    // Every argument is replaced by its GetString text before formatting, so
                    // collections show their items and nulls show as "null".
                    objargs = new object[args.Length];
                    for (var i = 0; i < args.Length; i++)
                    {
                        objargs[i] = GetString(args[i]);
                    }
                }
                else
                {
                    objargs = new object[0];
                }

                var msg = message;
                // Without arguments the message is not formatted, so literal braces in it are
                // written as they are.
                if (objargs.Length != 0)
                {
                    // A message whose placeholders exceed the arguments throws a FormatException
                    // here, which the catch below turns into an error line.
                    msg = string.Format(this.FormatProvider, message, objargs);
                }

                WriteLine(string.Format(this.FormatProvider, "{0} {1} >>> {2}: {3}", time, thread, prefix, msg));
            }
            catch (Exception instance)
            {
                // Tracing must never throw back into the caller, so a failure here is written to
                // the trace instead.
                WriteLine("Error in trace!");
                WriteException(instance);
            }
        }

        /// <summary>
        /// Writes the exception.
        /// </summary>
        /// <param name="exception">The ex.</param>
        protected virtual void WriteException(System.Exception exception)
        {
            if (exception == null)
            {
                return;
            }

            WriteLine("#################### Exception ####################");
            WriteLine(string.Format(this.FormatProvider, "{0}: {1}", exception.GetType(), exception.Message));
            WriteLine("####################");
            WriteLine(exception.StackTrace);
            WriteLine("####################");
            if (exception.InnerException != null)
            {
                this.WriteLine("Inner exception:");
                // Inner exceptions are written recursively, so a chain of three produces three
                // blocks.
                this.WriteException(exception.InnerException);
            }
            
            var exception1 = exception as ReflectionTypeLoadException;
            if ((exception1 != null) && (exception1.LoaderExceptions != null))
            {
                // Loader exceptions hold the real reasons for a type load failure and are not part
                // of the inner exception chain.
                foreach (Exception loaderException in exception1.LoaderExceptions)
                {
                    this.WriteLine("Loader exception:");
                    this.WriteException(loaderException);
                }
            }
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="text">The text.</param>
        protected void WriteLine(string text)
        {
            // One lock per tracer keeps the lines of a multi-line exception block from
            // interleaving with other threads.
            lock (this.traceLock)
            {
                this.WriteOutputLine(text);
            }
        }

        /// <summary>
        /// Writes the specified text into an output.
        /// </summary>
        /// <param name="text">The text.</param>
        protected abstract void WriteOutputLine(string text);

        /// <summary>
        /// Builds the enter method string.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>Enter method message</returns>
        protected virtual string BuildEnterMethodString(params object[] args)
        {
            var stackTrace = new StackTrace();

            StackFrame[] frames = stackTrace.GetFrames();
            if ((frames == null) || (frames.Length < 3))
            {
                return string.Empty;
            }

            // Frame 0 is this method, 1 is EnterMethod or EnterService, and 2 is the method being
            // traced; calling this from any other depth names the wrong method.
            StackFrame frame = frames[2];
            if (frame == null)
            {
                return string.Empty;
            }

            MethodBase method = frame.GetMethod();
            if (method == null)
            {
                return string.Empty;
            }
            
            // DeclaringType is null for a global or dynamic method, which makes this line throw.
            var s = new StringBuilder(string.Format(this.FormatProvider, "{0}.{1} (", method.DeclaringType.Name, method.Name));

            ParameterInfo[] p2 = method.GetParameters();
            if (args != null)
            {
                // Names are paired with values only when the counts match; otherwise the values
                // are listed without names.
                if (args.Length == p2.Length)
                {
                    for (var i = 0; i < p2.Length; i++)
                    {
                        if (i > 0)
                        {
                            s.Append(", ");
                        }

                        ParameterInfo paraInfo = p2[i];
                        s.Append(string.Format(this.FormatProvider, "{0} = {1}", paraInfo.Name, GetString(args[i])));
                    }
                }
                else
                {
                    for (var i = 0; i < args.Length; i++)
                    {
                        if (i > 0)
                        {
                            s.Append(", ");
                        }

                        s.Append(string.Format(this.FormatProvider, "{0}", GetString(args[i])));
                    }
                }
            }

            s.Append(")");
            return s.ToString();
        }


        /// <summary>
        /// Builds the leave method string.
        /// </summary>
        /// <param name="returnValues">The return values.</param>
        /// <returns>Leave method message</returns>
        protected virtual string BuildLeaveMethodString(params object[] returnValues)
        {
            var stackTrace = new StackTrace();

            StackFrame[] frames = stackTrace.GetFrames();
            if ((frames == null) || (frames.Length < 3))
            {
                return string.Empty;
            }

            // Uses the same frame depth as BuildEnterMethodString, so it must be called directly
            // from LeaveMethod or LeaveService.
            StackFrame frame = frames[2];
            if (frame == null)
            {
                return string.Empty;
            }

            MethodBase method = frame.GetMethod();
            if (method == null)
            {
                return string.Empty;
            }
            
            var s = new StringBuilder(string.Format(this.FormatProvider, "{0}.{1}", method.DeclaringType.Name, method.Name));
            // A "params" call with no arguments passes an empty array, not null, so it writes only
            // the method name without " => none".
            if (returnValues == null)
            {
                s.Append(" => none");
            }
            else
            {
                for (var i = 0; i < returnValues.Length; i++)
                {
                    if (i == 0)
                    {
                        s.Append(" => ");
                    }
                    else
                    {
                        s.Append(", ");
                    }

                    s.Append(string.Format(this.FormatProvider, "{0}", GetString(returnValues[i])));
                }
            }

            return s.ToString();
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns>String of an object</returns>
        private string GetString(object o)
        {
            if (o == null)
            {
                return "null";
            }
            
            var s = o as string;
            if (s != null)
            {
                return s;
            }
            
            // DictionaryEntry is checked before the collection cases so each pair prints as <key:
            // value>.
            if (o is DictionaryEntry)
            {
                var entry = (DictionaryEntry)o;
                return string.Format(this.FormatProvider, "<{0}: {1}>", this.GetString(entry.Key), this.GetString(entry.Value));
            }
            
            var dictionary = o as System.Collections.IDictionary;
            if (dictionary != null)
            {
                var s1 = new StringBuilder();
                // Doubled braces survive the later string.Format call in WriteMessage as single
                // braces; on other paths they appear doubled.
                s1.Append("{{");
                var num = 0;
                foreach (DictionaryEntry entry2 in dictionary)
                {
                    // Only the first MaxLoggedItems items are written, but the whole collection is
                    // enumerated so the count is exact; 25 items give 10 values, "...", and Count:
                    // 25.
                    if (num < MaxLoggedItems)
                    {
                        if (num > 0)
                        {
                            s1.Append(", ");
                        }

                        s1.Append(this.GetString(entry2));
                    }
                    else if (num == MaxLoggedItems)
                    {
                        s1.Append(", ...");
                    }

                    num++;
                }

                s1.Append(string.Format(this.FormatProvider, " [Count: {0}]", num));
                s1.Append("}}");

                return s1.ToString();
            }

            // Checked after IDictionary, because every dictionary is also enumerable and would
            // otherwise lose its key-value form.
            var enumerable = o as System.Collections.IEnumerable;
            if (enumerable != null)
            {
                var s2 = new StringBuilder();
                s2.Append("{{");
                var i = 0;
                foreach (var dictionary2 in enumerable)
                {
                    if (i < MaxLoggedItems)
                    {
                        if (i > 0)
                        {
                            s2.Append(", ");
                        }

                        // Nested collections recurse, so a collection that contains itself never
                        // ends.
                        s2.Append(this.GetString(dictionary2));
                    }
                    else if (i == MaxLoggedItems)
                    {
                        s2.Append(", ...");
                    }

                    i++;
                }

                s2.Append(string.Format(this.FormatProvider, " [Count: {0}]", i));
                s2.Append("}}");

                return s2.ToString();
            }

            return o.ToString();
        }

        /// <summary>
        /// Sets the switch value.
        /// </summary>
        /// <param name="switchName">Name of the switch.</param>
        /// <param name="value">if set to <c>true</c> switch will be enabled.</param>
        public void SetSwitch(string switchName, bool value)
        {
            // Overwrites any earlier value for the name; the dictionary is not locked, so setting
            // switches while other threads trace is not synchronized.
            this.switches[switchName] = value;
        }
    }
}
