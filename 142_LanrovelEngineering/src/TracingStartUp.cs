/*
 * Configures the current trace adapter from an XML file in a given folder. InitializeTracing reads
 * the file, adds a file listener to System.Diagnostics.Trace when an Output element is present,
 * sets the level flags when the adapter is a TracingBase, and passes namespace entries on when it
 * is a DefaultTraceAdapter. Read supplies each flag. Read failures of the listed kinds go to Trace
 * as a message instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Adapter;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Sets up the tracing of a program from the TraceConfig.xml in its folder: the trace levels
    /// named there are switched on or off, its Output element names a file the trace goes to and
    /// its Namespace elements filter the traced namespaces. Without the file all levels are off.
    /// </summary>
    public static class TracingStartUp
    {
        public const string TraceConfigFileName = "TraceConfig.xml";

        public static void InitializeTracing(DirectoryInfo directory)
        {
            var tracing = SystemManager.CurrentTraceAdapter as TracingBase;
            var configFile = directory == null ? null : new FileInfo(Path.Combine(directory.FullName, TraceConfigFileName));
            if (configFile == null || !configFile.Exists)
            {
                // Only a TracingBase adapter has level flags, so any other adapter is left
                // untouched when no file exists.
                if (tracing != null)
                {
                    tracing.IsDebugEnabled = tracing.IsInfoEnabled = tracing.IsWarnEnabled = false;
                    tracing.IsErrorEnabled = tracing.IsFatalEnabled = false;
                    tracing.IsMethodTraceEnabled = tracing.IsServiceTraceEnabled = false;
                }

                return;
            }

            // A faulty file leaves the settings read before the fault in effect.
            try
            {
                // A null resolver stops the loader from fetching external entities or DTDs that
                // the file names.
                var document = new XmlDocument { XmlResolver = null };
                document.Load(configFile.FullName);
                XmlElement root = document.DocumentElement;
                if (root == null)
                {
                    return;
                }

                if (root["Output"] != null)
                {
                    // A relative path resolves against the process's current directory. Append
                    // keeps earlier output, and FileShare.Read lets others read the file while it
                    // is open.
                    Trace.Listeners.Add(new TextWriterTraceListener(File.Open(root["Output"].InnerText, FileMode.Append, FileAccess.Write, FileShare.Read)));
                    Trace.AutoFlush = true;
                }

                if (tracing != null)
                {
                    // Example: with <TraceWarn>True</TraceWarn> and no TraceDebug element,
                    // warnings turn on and debug keeps its earlier value.
                    tracing.IsDebugEnabled = Read(root, "TraceDebug", tracing.IsDebugEnabled);
                    tracing.IsWarnEnabled = Read(root, "TraceWarn", tracing.IsWarnEnabled);
                    tracing.IsInfoEnabled = Read(root, "TraceInfo", tracing.IsInfoEnabled);
                    tracing.IsErrorEnabled = Read(root, "TraceError", tracing.IsErrorEnabled);
                    tracing.IsFatalEnabled = Read(root, "TraceFatal", tracing.IsFatalEnabled);
                    tracing.IsMethodTraceEnabled = Read(root, "TraceMethods", tracing.IsMethodTraceEnabled);
                    tracing.IsServiceTraceEnabled = Read(root, "TraceServices", tracing.IsServiceTraceEnabled);
                }

                var adapter = SystemManager.CurrentTraceAdapter as DefaultTraceAdapter;
                // GetElementsByTagName searches all descendants, so a Namespace element nested at
                // any depth under Namespaces is added.
                if (adapter != null && root["Namespaces"] != null)
                {
                    foreach (XmlElement element in root["Namespaces"].GetElementsByTagName("Namespace"))
                    {
                        adapter.AddNamespaceToFilter(element.InnerText);
                    }
                }
            }
            catch (Exception exception) when (exception is XmlException || exception is IOException || exception is FormatException || exception is UnauthorizedAccessException)
            {
                Trace.WriteLine("Tracing configuration not read: " + exception.Message);
            }
        }

        private static bool Read(XmlElement root, string name, bool value)
        {
            // bool.Parse accepts "true" or "false" in any case. Other text throws FormatException,
            // which the caller's filter catches.
            return root[name] != null ? bool.Parse(root[name].InnerText) : value;
        }
    }
}
