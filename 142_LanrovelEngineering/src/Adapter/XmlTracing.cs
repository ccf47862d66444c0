/*
 * Writes the same trace calls as XML elements directly to the System.Diagnostics.Trace listeners.
 * The constructor opens the root element and the finalizer closes it. In between, each call writes
 * one element holding a file-time timestamp and CDATA content, with the Trace indent level
 * following element nesting. WriteMessage, WriteEnterMethod, WriteLeaveMethod and WriteException
 * each hold the private lock for a whole element, so its lines are not mixed with other writes
 * through this instance. Enter and leave calls find the traced method by reading the call stack,
 * and values are rendered by a GetString that caps collections at ten items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text;
using Lanrovel.Engineering;

namespace Lanrovel.Engineering.Adapter
{
    /// <summary>
    /// Implements ITracing directly rather than through TracingBase. All output goes to the static
    /// Trace class, so its listeners and indent level are shared with any other Trace user in the
    /// process.
    /// </summary>
    public class XmlTracing : ITracing
    {
        /// <summary>
        /// Element and attribute names used in the output. TimeStampElementName and
        /// TypeAttributeName share a value, but one names an element and the other an attribute, so
        /// they do not clash.
        /// </summary>
        private const string RootElementName = "Trace";
        private const string DebugElementName = "D";
        private const string InfoElementName = "I";
        private const string WarningElementName = "W";
        private const string ErrorElementName = "E";
        private const string FatalElementName = "F";
        private const string ExceptionElementName = "EXC";
        private const string EnterMethodElementName = "EM";
        private const string LeaveMethodElementName = "LM";
        private const string EnterServiceElementName = "ES";
        private const string LeaveServiceElementName = "LS";
        private const string TimeStampElementName = "T";
        private const string MessageElementName = "C";
        private const string ExceptionTypeElementName = "EXCT";
        private const string ExceptionMessageElementName = "EXCM";
        private const string StsackTraceElementName = "ST";
        private const string InnerExceptionElementName = "IEXC";
        private const string LoaderExceptionElementName = "LEXC";
        private const string MethodNameElementName = "MN";
        private const string ValueElementName = "V";
        private const string TypeAttributeName = "T";
        private const string NameAttributeName = "N";

        /// <summary>
        /// Held around each complete element; Monitor locks are re-entrant, so the nested
        /// WriteException calls made on the same thread do not block.
        /// </summary>
        private readonly object traceLock = "TraceLock";

        /// <summary>
        /// All flags start off, and the root start tag is written at once, so each instance adds
        /// its own opening tag to the shared Trace output.
        /// </summary>
        public XmlTracing()
        {
            IsFatalEnabled = false;
            IsErrorEnabled = false;
            IsWarnEnabled = false;
            IsInfoEnabled = false;
            IsDebugEnabled = false;

            IsMethodTraceEnabled = false;
            IsServiceTraceEnabled = false;

            Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "<{0}>", RootElementName));
        }

        /// <summary>
        /// Closes the root element only when the instance is finalized, at a time the garbage
        /// collector decides.
        /// </summary>
        ~XmlTracing()
        {
            Trace.WriteLine(String.Format(FormatProvider, "</{0}>", RootElementName));
        }

        #region interface ITracing

        #region properties

        public bool IsDebugEnabled { get; set; }

        public bool IsInfoEnabled { get; set; }

        public bool IsWarnEnabled { get; set; }

        public bool IsErrorEnabled { get; set; }

        public bool IsFatalEnabled { get; set; }

        public bool IsMethodTraceEnabled { get; set; }

        public bool IsServiceTraceEnabled { get; set; }

        public bool IsSwitchEnabled(string switchName)
        {
            return false;
        }

        #endregion

        #region methods

        public void Debug(string message)
        {
            if (!IsDebugEnabled) return;
            WriteMessage(DebugElementName, message);
        }

        public void Info(string message)
        {
            if (!IsInfoEnabled) return;
            WriteMessage(InfoElementName, message);
        }

        public void Warn(string message)
        {
            if (!IsWarnEnabled) return;
            WriteMessage(WarningElementName, message);
        }

        public void Error(string message)
        {
            if (!IsErrorEnabled) return;
            WriteMessage(ErrorElementName, message);
        }

        public void Fatal(string message)
        {
            if (!IsFatalEnabled) return;
            WriteMessage(FatalElementName, message);
        }

        public void Debug(string format, params object[] args)
        {
            if (!IsDebugEnabled) return;
            WriteMessage(DebugElementName, format, args);
        }

        public void Info(string format, params object[] args)
        {
            if (!IsInfoEnabled) return;
            WriteMessage(InfoElementName, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            if (!IsWarnEnabled) return;
            WriteMessage(WarningElementName, format, args);
        }

        public void Error(string format, params object[] args)
        {
            if (!IsErrorEnabled) return;
            WriteMessage(ErrorElementName, format, args);
        }

        public void Fatal(string format, params object[] args)
        {
            if (!IsFatalEnabled) return;
            WriteMessage(FatalElementName, format, args);
        }

        /// <summary>
        /// Exceptions ignore the level flags; a null exception writes nothing, in the message
        /// overload as well.
        /// </summary>
        public void Exception(Exception instance)
        {
            WriteException(instance, null);
        }

        public void Exception(string message, Exception instance)
        {
            WriteException(instance, message);
        }

        /// <summary>
        /// GetMethod is called here, directly inside the public method, so frame 2 of its stack is
        /// the traced method.
        /// </summary>
        public void EnterMethod(params object[] args)
        {
            if (!IsMethodTraceEnabled) return;
            WriteEnterMethod(EnterMethodElementName, GetMethod(), args);
        }

        public void LeaveMethod(params object[] returnValues)
        {
            if (!IsMethodTraceEnabled) return;
            WriteLeaveMethod(LeaveMethodElementName, GetMethod(), returnValues);
        }

        public void EnterService(params object[] args)
        {
            if (!IsServiceTraceEnabled) return;
            WriteEnterMethod(EnterServiceElementName, GetMethod(), args);
        }

        public void LeaveService(params object[] returnValues)
        {
            if (!IsServiceTraceEnabled) return;
            WriteLeaveMethod(LeaveServiceElementName, GetMethod(), returnValues);
        }

        public void WriteIf(string switchName, string format, params object[] args)
        {
        }

        #endregion

        #endregion

        protected virtual IFormatProvider FormatProvider { get { return CultureInfo.InvariantCulture; } }

        /// <summary>
        /// Writes the type element holding a T timestamp and a C element with CDATA text. A null
        /// message still writes the element with only the timestamp, whereas TracingBase writes
        /// nothing. With no arguments the message is not formatted, so braces stay literal.
        /// </summary>
        protected virtual void WriteMessage(string messageType, string message, params object[] args)
        {
            lock (this.traceLock)
            {
                try
                {
                    WriteStartElement(messageType);

                    DateTime now = DateTime.Now;
                    // ToFileTimeUtc gives a single number of 100-nanosecond intervals in UTC,
                    // independent of the local time zone.
                    WriteElementString(TimeStampElementName, string.Format(FormatProvider, "{0}", now.ToFileTimeUtc()));

                    if (message != null)
                    {
                        object[] strArgs;
                        if (args != null)
                        {
                            strArgs = new object[args.Length];
                            for (int i = 0; i < args.Length; i++) strArgs[i] = GetString(args[i]);
                        }
                        else
                        {
                            strArgs = new object[] {};
                        }

                        string msg = message;
                        if (strArgs.Length > 0) msg = string.Format(FormatProvider, message, strArgs);

                        WriteStartElement(MessageElementName);
                        WriteCData(msg);
                        WriteEndElement(MessageElementName);
                    }

                    WriteEndElement(messageType);
                }
                catch (Exception ex)
                {
                    // A formatting or writing failure is recorded as an exception element instead
                    // of reaching the caller.
                    WriteException(ex, null);
                }
            }
        }

        /// <summary>
        /// Takes the lock and delegates; WriteExceptionOutput calls back into this method for inner
        /// and loader exceptions, re-entering the lock on the same thread.
        /// </summary>
        protected virtual void WriteException(Exception exception, string message)
        {
            lock (this.traceLock)
            {
                WriteExceptionOutput(exception, message);
            }
        }

        /// <summary>
        /// The EXC element holds a timestamp, the optional message, and the type, message and stack
        /// elements. It then holds an IEXC element for the inner exception and an LEXC element per
        /// loader exception, each wrapping a nested EXC. Null exceptions, including null loader
        /// entries, write nothing.
        /// </summary>
        private void WriteExceptionOutput(Exception exception, string message)
        {
            if (exception == null) return;
            // Any failure inside is swallowed, so exception output, which is also the fallback of
            // the other writers, does not throw.
            try
            {
                WriteStartElement(ExceptionElementName);

                DateTime now = DateTime.Now;
                WriteElementString(TimeStampElementName, string.Format(FormatProvider, "{0}", now.ToFileTimeUtc()));

                if (message != null)
                {
                    WriteStartElement(MessageElementName);
                    WriteCData(message);
                    WriteEndElement(MessageElementName);
                }

                WriteExceptionDetails(exception);

                if (exception.InnerException != null)
                {
                    WriteStartElement(InnerExceptionElementName);
                    WriteException(exception.InnerException, null);
                    WriteEndElement(InnerExceptionElementName);
                }

                var rlex = exception as ReflectionTypeLoadException;
                if (rlex != null && rlex.LoaderExceptions != null)
                {
                    foreach (var lex in rlex.LoaderExceptions)
                    {
                        WriteStartElement(LoaderExceptionElementName);
                        WriteException(lex, null);
                        WriteEndElement(LoaderExceptionElementName);
                    }
                }

                WriteEndElement(ExceptionElementName);
            }
            catch (Exception)
            {
            }
        }

        private void WriteExceptionDetails(Exception exception)
        {
            WriteStartElement(ExceptionTypeElementName);
            // Uses the short type name, while method-name elements use the declaring type's full
            // name.
            WriteCData(exception.GetType().Name);
            WriteEndElement(ExceptionTypeElementName);

            WriteStartElement(ExceptionMessageElementName);
            WriteCData(exception.Message);
            WriteEndElement(ExceptionMessageElementName);

            WriteStartElement(StsackTraceElementName);
            WriteCData(exception.StackTrace);
            WriteEndElement(StsackTraceElementName);
        }

        /// <summary>
        /// Each argument becomes a V element, and when the count matches the method's parameters
        /// each one gets its parameter name in the N attribute. Example: Foo(int a, string b) with
        /// EnterMethod(1, "x") gives V N="a" T="System.Int32" holding 1 and V N="b"
        /// T="System.String" holding x; EnterMethod(1) gives a single V without N.
        /// </summary>
        protected virtual void WriteEnterMethod(string messageType, MethodBase method, params object[] args)
        {
            lock (this.traceLock)
            {
                try
                {
                    WriteStartElement(messageType);

                    DateTime now = DateTime.Now;
                    WriteElementString(TimeStampElementName, string.Format(FormatProvider, "{0}", now.ToFileTimeUtc()));
                    // If the stack lookup found no method, only the timestamp is written and the
                    // arguments are dropped as well.
                    if (method != null)
                    {
                        WriteElementString(MethodNameElementName, string.Format(FormatProvider, "{0}.{1}", method.DeclaringType.FullName, method.Name));

                        // build parameter string for enter method
                        var parameters = method.GetParameters();
                        if (args != null)
                        {
                            if (args.Length == parameters.Length)
                            {
                                for (int i = 0; i < parameters.Length; i++)
                                {
                                    var param = parameters[i];
                                    WriteValue(args[i], param.Name);
                                }
                            }
                            else
                            {
                                foreach (var arg in args)
                                {
                                    WriteValue(arg, null);
                                }
                            }
                        }
                    }

                    WriteEndElement(messageType);
                }
                catch (Exception ex)
                {
                    WriteException(ex, null);
                }
            }
        }

        /// <summary>
        /// Unlike the enter variant, return values are written even when the method is unknown; a
        /// null array and an empty array both write no V elements.
        /// </summary>
        protected virtual void WriteLeaveMethod(string messageType, MethodBase method, params object[] returnValues)
        {
            lock (this.traceLock)
            {
                try
                {
                    WriteStartElement(messageType);

                    DateTime now = DateTime.Now;
                    WriteElementString(TimeStampElementName, string.Format(FormatProvider, "{0}", now.ToFileTimeUtc()));
                    if (method != null)
                    {
                        WriteElementString(MethodNameElementName, string.Format(FormatProvider, "{0}.{1}", method.DeclaringType.FullName, method.Name));
                    }

                    // build return value string for leave method
                    if (returnValues != null)
                    {
                        foreach (var val in returnValues)
                        {
                            WriteValue(val, null);
                        }
                    }

                    WriteEndElement(messageType);
                }
                catch (Exception ex)
                {
                    WriteException(ex, null);
                }
            }
        }

        /// <summary>
        /// The attribute dictionary is never null, so WriteStartElement always takes its attribute
        /// branch, which still yields a plain "&lt;V&gt;" when the dictionary is empty. A null
        /// value gets no T attribute and the content "null".
        /// </summary>
        private void WriteValue(object value, string name)
        {
            var attr = new Dictionary<string, string>();
            if (name != null) attr.Add(NameAttributeName, name);
            if (value != null) attr.Add(TypeAttributeName, value.GetType().FullName);
            WriteStartElement(ValueElementName, attr);
            WriteCData(GetString(value));
            WriteEndElement(ValueElementName);
        }

        /// <summary>
        /// Same rendering as TracingBase: strings first, entries as "&lt;key: value&gt;",
        /// collections capped at 10 items followed by ", ..." and the full count, e.g. 12 items
        /// show 10 and " [Count: 12]".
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
        /// Frame 0 is GetMethod, frame 1 is the public Enter/Leave method, and frame 2 is its
        /// caller; returns null if the stack is shorter or the frame is unavailable.
        /// </summary>
        private static MethodBase GetMethod()
        {
            var stackFrames = new StackTrace().GetFrames();
            if (stackFrames == null || stackFrames.Length < 3) return null;

            var stackFrame = stackFrames[2];
            if (stackFrame == null) return null;

            return stackFrame.GetMethod();
        }

        /// <summary>
        /// The indent is raised after the start tag so child lines sit one level deeper; every call
        /// must be paired with WriteEndElement to keep the shared indent level balanced.
        /// </summary>
        private void WriteStartElement(string name, IEnumerable<KeyValuePair<string, string>> attributes = null)
        {
            if (attributes == null)
            {
                Trace.WriteLine(String.Format(FormatProvider, "<{0}>", name));
            }
            else
            {
                Trace.Write(String.Format(FormatProvider, "<{0}", name));
                foreach (var attr in attributes)
                {
                    Trace.Write(string.Format(FormatProvider, " {0}=\"{1}\"", attr.Key, attr.Value));
                }
                Trace.WriteLine(">");
            }

            Trace.Indent();
            // Flushing after every element passes output to the listeners at once.
            Trace.Flush();
        }

        /// <summary>
        /// Unindents before writing so the end tag lines up with its start tag.
        /// </summary>
        private void WriteEndElement(string name)
        {
            Trace.Unindent();
            Trace.WriteLine(String.Format(FormatProvider, "</{0}>", name));
            Trace.Flush();
        }

        /// <summary>
        /// Writes a leaf element on a single line without changing the indent level.
        /// </summary>
        private void WriteElementString(string name, string content)
        {
            Trace.Write(String.Format(FormatProvider, "<{0}>", name));
            Trace.Write(content);
            Trace.WriteLine(String.Format(FormatProvider, "</{0}>", name));
            Trace.Flush();
        }

        /// <summary>
        /// Content goes inside a CDATA section on its own line; a null string, such as a missing
        /// stack trace, yields an empty section.
        /// </summary>
        private void WriteCData(string content)
        {
            Trace.WriteLine(String.Format(FormatProvider, "<![CDATA[{0}]]>", content));
            Trace.Flush();
        }
    }
}
