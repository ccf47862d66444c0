using System;
using Lanrovel.Engineering;

namespace Lanrovel.Engineering.Adapter
{
    /// <summary>
    /// Provides tracers bound to an owning object or type.
    /// </summary>
    public interface ITraceAdapter
    {
        #region methods

        /// <summary>
        /// Gets tracing instance by owner object (sender).
        /// </summary>
        /// <param name="sender">Object with which tracing instance is bound to.</param>
        /// <returns>Tracing instance.</returns>
        ITracing GetTracing(object sender);

        /// <summary>
        /// Gets tracing instance by owner object (sender).
        /// </summary>
        /// <param name="senderType">Object type with which tracing instance is bound to.</param>
        /// <returns>Tracing instance.</returns>
        ITracing GetTracing(Type senderType);

        #endregion
    }
}
