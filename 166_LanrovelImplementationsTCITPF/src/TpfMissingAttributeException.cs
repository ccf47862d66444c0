/*
 * Signals that a required attribute was absent from a TPF element. The reader raises it through
 * GetStringAttribute, and AttributeName holds the name given to the constructor. Because it
 * derives from TCIException, callers that catch TCIException also receive it.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lanrovel.Implementations.TCI.TPF
{

    [Serializable]
    public class TpfMissingAttributeException : TCIException
    {
        public TpfMissingAttributeException()
            : base()
        {
            // empty
        }

        /// <summary>
        /// The message is formatted with the invariant culture from the attribute name, so it reads
        /// the same in every locale.
        /// </summary>
        public TpfMissingAttributeException(string attributeName)
            : base(string.Format(
                CultureInfo.InvariantCulture, "Missing element: {0}", attributeName))
        {
            this.AttributeName = attributeName;
        }

        public TpfMissingAttributeException(string attributeName, Exception innerException)
            : base(string.Format(
                CultureInfo.InvariantCulture, "Missing element: {0}", attributeName),
                innerException)
        {
            this.AttributeName = attributeName;
        }

        protected TpfMissingAttributeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // empty
        }

        public string AttributeName { get; private set; }

        /// <summary>
        /// Demands serialization formatter permission from callers, then leaves the serialized data
        /// entirely to the base class.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }

}
