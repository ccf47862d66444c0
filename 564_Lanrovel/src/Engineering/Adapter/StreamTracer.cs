namespace Lanrovel.Engineering.Adapter
{
    using System;
    using System.IO;

    /// <summary>
    /// Implements a simple stream tracing object.
    /// </summary>
    internal class StreamTracer : TracerBase, ITracingProvider, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamTracer"/> class.
        /// </summary>
        /// <param name="stream">Set the stream to write output to; if null writes nothing.</param>
        public StreamTracer(StreamWriter stream)
        {
            // A null stream is allowed and makes every write a no-op.
            this.stream = stream;
        }

        /// <summary>
        /// Gets the tracer for a specific object.
        /// </summary>
        /// <param name="sender">Sender of the trace messages</param>
        public ILogger GetTracing(object sender)
        {
            // The sender is ignored; every caller shares this one instance and its level settings.
            return this;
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
            return this;
        }

        #region IDisposable Members
        /// <summary>
        /// Finalizes an instance of the <see cref="StreamTracer"/> class.
        /// </summary>
        ~StreamTracer()
        {
            // The finalizer leaves the managed writer alone.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && stream != null)
            {
                // Setting the field to null after closing makes a second Dispose and later writes
                // no-ops.
                stream.Close();
                stream = null;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Writes the specified text into an output.
        /// </summary>
        /// <param name="text">The text.</param>
        protected override void WriteOutputLine(string text)
        {
            // Writes after Dispose are silently dropped.
            if (stream == null)
            {
                return;
            }

            // Locks on the writer itself, in addition to the lock WriteLine already takes in the
            // base class.
            lock (stream)
            {
                stream.WriteLine(text);
                stream.Flush();
            }
        }
        /// <summary>
        /// The stream
        /// </summary>
        StreamWriter stream;
    }
}
