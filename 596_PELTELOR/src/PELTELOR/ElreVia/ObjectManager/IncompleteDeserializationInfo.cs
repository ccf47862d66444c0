using System;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Represents details about the loading problems that occurred with an object
    /// when it was initially deserialized.
    /// </summary>
    internal class IncompleteDeserializationInfo : IIncompleteDeserializationInfo
    {
        /// <summary>
        /// Private constructor, so instances come only from the factory methods below. Each one
        /// sets a single kind of problem and leaves the other properties at their defaults.
        /// </summary>
        private IncompleteDeserializationInfo()
        {
        }

        /// <summary>
        /// Describes the cancellation message.
        /// </summary>
        public string Cancellation { get; private set; }
        /// <summary>
        /// Gets the type of the object, as determined by its serialized type guid.
        /// </summary>
        public Type Type { get; private set; }
        /// <summary>
        /// If an object cannot be created because it contains a type
        /// that is unknown to the current installation, this is set accordingly.
        /// You may be able to create a user library that implements the
        /// missing types.
        /// </summary>
        public bool UnknownObject { get; private set; }
        /// <summary>
        /// If a serialized value cannot be set because its type is unknown,
        /// or the object does not implement the required interface, then its serialized
        /// value name will be put in this string. If all these values existed,
        /// the object would have been complete.
        /// </summary>
        public string UnknownSerializableValueName { get; private set; }
        /// <summary>
        /// Describes other warnings that occurred during a deserialization process.
        /// </summary>
        public string Warning { get; private set; }

        #region Internal factory methods

        /// <summary>
        /// Records a serialized value that could not be applied. Type and the value name are set
        /// together, while Warning, Cancellation and UnknownObject keep their defaults.
        /// </summary>
        internal static IncompleteDeserializationInfo DataSkipped(Type type, string serializableValueName)
        {
            return new IncompleteDeserializationInfo
                       {
                           Type = type,
                           UnknownSerializableValueName = serializableValueName
                       };
        }

        /// <summary>
        /// Warning and Cancel each carry only a message. DeserializedIncompletely on the meta
        /// object becomes true for any of these kinds.
        /// </summary>
        internal static IncompleteDeserializationInfo Warn(string message)
        {
            return new IncompleteDeserializationInfo{Warning = message};
        }

        internal static IncompleteDeserializationInfo Cancel(string message)
        {
            return new IncompleteDeserializationInfo{Cancellation = message};
        }

        /// <summary>
        /// Marks the whole object as unknown to the installation, with no message and no Type
        /// attached.
        /// </summary>
        internal static IncompleteDeserializationInfo Unknown()
        {
            return new IncompleteDeserializationInfo{UnknownObject = true};
        }

        #endregion
    }
}
