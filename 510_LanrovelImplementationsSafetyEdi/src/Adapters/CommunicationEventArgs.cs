/*
 * Event data that pairs an online flag with an engineering device, passed as object; both values
 * are set once in the constructor.
 */
using System;

namespace Lanrovel.Implementations.SafetyEditorController.Adapters
{
    public class CommunicationEventArgs : EventArgs
    {
        public CommunicationEventArgs(bool isOnline, object engineeringDevice)
        {
            this.IsOnline = isOnline;
            this.EngineeringDevice = engineeringDevice;
        }

        public bool IsOnline { get; private set; }

        public object EngineeringDevice { get; private set; }
    }
}
