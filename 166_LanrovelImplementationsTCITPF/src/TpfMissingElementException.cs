/*
 * Signals that a required TPF element was absent: the root InvocationInterface, DocumentInfo,
 * ConformanceClass or General, or any SubsystemItem at all. ElementName holds the name given to
 * the constructor, and deriving from TCIException lets callers handle it together with other parse
 * errors.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lanrovel.Implementations.TCI.TPF
{

    [Serializable]
    public class TpfMissingElementException : TCIException
    {
        public TpfMissingElementException()
            : base()
        {
            // empty
        }

        /// <summary>
        /// Formats the message with the invariant culture so it does not vary with the current
        /// locale.
        /// </summary>
        public TpfMissingElementException(string elementName)
            : base(string.Format(
                            CultureInfo.InvariantCulture, "Missing element: {0}", elementName))
        {
            this.ElementName = elementName;
        }

        public TpfMissingElementException(string elementName, Exception innerException)
            : base(string.Format(
                            CultureInfo.InvariantCulture, "Missing element: {0}", elementName), innerException)
        {
            this.ElementName = elementName;
        }

        protected TpfMissingElementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // empty
        }

        public string ElementName { get; private set; }

        /// <summary>
        /// Requires serialization formatter permission of callers before the base class writes the
        /// exception data.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }

}
