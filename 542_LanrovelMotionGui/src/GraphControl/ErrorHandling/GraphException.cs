using System;
using System.Runtime.Serialization;

namespace Lanrovel.Motion.Gui.GraphControl.ErrorHandling
{
    /// <summary>
    /// Exception that is thrown on errors of the graph
    /// </summary>
    [Serializable]
    public class GraphException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="GraphException" /> class.</summary>
        public GraphException() : base()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GraphException" /> class.</summary>
        /// <param name="message">The text message about the error.</param>
        public GraphException(string message) : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GraphException" /> class.</summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected GraphException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GraphException" /> class.</summary>
        /// <param name="message">The text message about the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public GraphException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
