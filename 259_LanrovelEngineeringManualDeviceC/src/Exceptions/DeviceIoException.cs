using System;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions
{
    /// <summary>
    /// Non-success bei der Ausführung (wird aus der Strategy berichtet)
    /// </summary>
    [Serializable]
    public class DeviceIoException : ApplicationException
    {
        /// <summary>
        /// Reports a device call that did not succeed.
        /// </summary>
        public DeviceIoException(string message) : base(message)
        {
        }

        public DeviceIoException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
