/*
 * Defines a serializable exception for device configuration errors; each constructor only forwards
 * its arguments to the matching Exception base constructor and adds no state.
 */
using System;
using System.Runtime.Serialization;

namespace Lanrovel.Oscilloscope2.Tool.i500.Device
{
    [Serializable]
    public class DeviceConfigurationException : Exception
    {
        public DeviceConfigurationException()
        {
        }

        public DeviceConfigurationException(string message)
            : base(message)
        {
        }

        public DeviceConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data, so instances marked Serializable can be
        /// rebuilt.
        /// </summary>
        protected DeviceConfigurationException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
