using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Lanrovel.Engineering.Adapter
{
    /// <summary>
    /// Trace adapter the <see cref="SystemManager"/> starts with: it writes to the .NET trace
    /// listeners and hands itself to every sender whose type lies in a filtered namespace (to
    /// all senders while the filter is empty); other senders get a tracer that writes nothing.
    /// </summary>
    public class DefaultTraceAdapter : TracingBase, ITraceAdapter
    {
        private readonly List<string> namespaceFilter = new List<string>();
        private readonly SilentTracing silentTracing = new SilentTracing();

        public ITracing GetTracing(object sender)
        {
            return sender == null ? silentTracing : GetTracing(sender.GetType());
        }

        public ITracing GetTracing(Type senderType)
        {
            if (senderType == null)
            {
                return silentTracing;
            }

            if (namespaceFilter.Count == 0)
            {
                return this;
            }

            string typeName = senderType.FullName;
            if (typeName != null)
            {
                foreach (string name in namespaceFilter)
                {
                    if (typeName.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return this;
                    }
                }
            }

            return silentTracing;
        }

        public void AddNamespaceToFilter(string value)
        {
            namespaceFilter.Add(value);
        }

        public void RemoveNamespaceToFilter(string value)
        {
            namespaceFilter.Remove(value);
        }

        protected override void WriteOutputLine(string text)
        {
            Trace.WriteLine(text);
            Trace.Flush();
        }

        private class SilentTracing : TracingBase
        {
            protected override void WriteOutputLine(string text)
            {
            }
        }
    }
}
