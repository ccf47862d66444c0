namespace Lanrovel.Engineering.Adapter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Implements a tracing object which delegates all trace messages to .NET trace objects
    /// </summary>
    internal class TracingRouter : TracerBase, ITracingProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TracingRouter"/> class.
        /// </summary>
        public TracingRouter()
        {
            // The router is its own default logger until another one is assigned.
            CurrentTracing = this;
        }

        /// <summary>
        /// Gets or sets the current tracer.
        /// </summary>
        /// <value>The current tracing.</value>
        public ILogger CurrentTracing
        {
            get;
            set;
        }

        #region Methods
        /// <summary>
        /// Gets the tracer for a specific object.
        /// </summary>
        /// <param name="sender">Sender of the trace messages</param>
        /// <returns>The tracer (never null)</returns>
        public ILogger GetTracing(object sender)
        {
            // A null sender gets the do-nothing tracer, so callers never have to check for null.
            return sender == null ? dummyTracing : GetTracing(sender.GetType());
        }

        /// <summary>
        /// Gets the tracer for a specific type.
        /// </summary>
        /// <param name="senderType">Type of the sender.</param>
        /// <returns>
        /// The tracer (never null)
        /// </returns>
        public ILogger GetTracing(Type senderType)
        {
            if (senderType == null)
            {
                return dummyTracing;
            }

            // An empty filter lets every type trace through the current tracer.
            if (namespaceFilter.Count == 0)
            {
                return CurrentTracing;
            }

            string typeName = senderType.FullName;
            // FullName is null for some types, such as generic parameters; those never trace while
            // a filter is set.
            if (typeName == null)
            {
                return dummyTracing;
            }

            foreach (string name in namespaceFilter)
            {
                // The match is a case-insensitive prefix test, so a filter entry also admits every
                // nested namespace below it.
                if (typeName.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    return CurrentTracing;
                }
            }

            return dummyTracing;
        }

        /// <summary>
        /// Writes the specified text into an output.
        /// </summary>
        /// <param name="text">The text.</param>
        protected override void WriteOutputLine(string text)
        {
            // Flushing after every line keeps trace output complete if the process ends abruptly.
            Trace.WriteLine(text);
            Trace.Flush();
        }

        /// <summary>
        /// Adds the passed value into the namespace filter.
        /// </summary>
        /// <param name="value">The value.</param>
        public void AddNamespaceToFilter(string value)
        {
            // Duplicates are not checked; Remove takes out only one copy, so a value added twice
            // must be removed twice.
            namespaceFilter.Add(value);
        }

        /// <summary>
        /// Removes the passed value from namespace filter.
        /// </summary>
        /// <param name="value">The value.</param>
        public void RemoveNamespaceToFilter(string value)
        {
            namespaceFilter.Remove(value);
        }
        #endregion

        /// <summary>
        /// The namespace filter.
        /// </summary>
        readonly List<string> namespaceFilter = new List<string>();
        /// <summary>
        /// The dummy tracing.
        /// </summary>
        readonly NullTracer dummyTracing = new NullTracer();

    }
}
