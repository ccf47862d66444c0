using System;

namespace Lanrovel.Engineering.Adapter
{
    /// <summary>
    /// Provides the tracing for components.
    /// </summary>
    internal interface ITracingProvider
    {
        /// <summary>
        /// Gets the tracing for the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        ILogger GetTracing(object sender);

        /// <summary>
        /// Gets the tracing for the specified sender type.
        /// </summary>
        /// <param name="senderType">Type of the sender.</param>
        ILogger GetTracing(Type senderType);
    }
}
