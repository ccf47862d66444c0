/*
 * Exception for an unusable online target setting. It prefixes the message with the setting name
 * and keeps the device in m_dev.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public class OnlineSettingsException : Exception
    {
        internal IDeviceObject m_dev; 

        public OnlineSettingsException(IDeviceObject dev, string stSetting, string message)
            : base("Setting '" + stSetting + "': " + message)
        {
            m_dev = dev;
        }
    }
}
