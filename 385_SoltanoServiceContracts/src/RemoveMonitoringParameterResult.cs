using System;
using System.Runtime.Serialization;

namespace Soltano.Service.Contracts
{
    /// <inheritdoc />
    /// <summary>
    /// Represents the result of removing a parameter from a monitoring group.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RemoveMonitoringParameterResult : ServerResult
    {
        /// <summary>
        /// Gets the handle of the removed monitoring parameter.
        /// </summary>
        [DataMember]
        public uint Handle { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParameterResult"/> class.
        /// </summary>
        /// <param name="handle">The handle of the removed monitoring parameter.</param>
        /// <param name="res">The server result.</param>
        public RemoveMonitoringParameterResult(uint handle, ServerResult res)
            : base(res)
        {
            // The handle is kept even when the copied result reports failure, so a caller can
            // match this entry to the parameter it asked to remove.
            Handle = handle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParameterResult"/> class.
        /// </summary>
        /// <param name="error">The error that occurred while removing the parameter.</param>
        public RemoveMonitoringParameterResult(Error error) : base(error)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParameterResult"/> class.
        /// </summary>
        /// <param name="handle">The handle of the removed monitoring parameter.</param>
        /// <param name="error">The error that occurred while removing the parameter.</param>
        public RemoveMonitoringParameterResult(uint handle, Error error)
            : base(error)
        {
            // The handle travels with the error, so a failed removal in a batch still shows which
            // parameter it belongs to.
            Handle = handle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveMonitoringParameterResult"/> class with an error code.
        /// </summary>
        /// <param name="handle">The handle of the removed monitoring parameter.</param>
        public RemoveMonitoringParameterResult(uint handle)
            : base(new Error(3723493375u, 4096u))
        {
            // This overload always yields an error result: the base constructor receives a fixed
            // error code with class 4096, and Success follows from whether that error counts as
            // empty or info.
            Handle = handle;
        }

        /// <summary>
        /// Sets the error for the result.
        /// </summary>
        /// <param name="err">The error to set.</param>
        public void SetError(Error err)
        {
            // Only Error is replaced here; Success and Failed keep the values set at construction,
            // so they can disagree with the new error.
            Error = err;
        }
    }
}
