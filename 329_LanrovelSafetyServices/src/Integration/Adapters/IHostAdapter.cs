/*
 * Gives the safety parts what the host knows: help pages, a device's serial number, name and two
 * checksums, the display text of a selectable parameter value, and whether a parameter exists.
 */
using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public interface IHostAdapter : ISafetyAdapter
    {
        void ShowHelp();

        void ShowHelp(object engineeringDevice, string parameterId);

        void ShowTopicHelp(object engineeringDevice, string topicId);

        string GetSerialNumber(object engineeringDevice);

        string GetDeviceName(object engineeringDevice);

        string GetChecksum(object engineeringDevice);

        string GetChecksum2(object engineeringDevice);

        string GetSelectText(int parameterAddress, int subIndex, object value);

        bool ExistsParameter(int index, int subIndex);
    }
}
