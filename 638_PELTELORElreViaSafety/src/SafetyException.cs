using System;
using System.Runtime.Serialization;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// Derives from ApplicationException with the four usual exception constructors. The runtime
    /// finds the (SerializationInfo, StreamingContext) constructor by its signature when
    /// deserializing, so that signature must stay unchanged.
    /// </summary>
    [ReleasedClass]
    public class SafetyException : ApplicationException
    {
        #region Constructors

        /// <summary>
        /// Constructor without messages
        /// </summary>
        public SafetyException()
        {
        }

        /// <summary>
        /// Constructor with a message
        /// </summary>
        public SafetyException(string stMessage)
            : base(stMessage)
        {
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        public SafetyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Constructor with a message and an inner exception
        /// </summary>
        public SafetyException(string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
        }

        #endregion Constructors
    }
}
