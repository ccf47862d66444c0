using System;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// Helpers shared by the oscilloscope model, views and device tools.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Sets the set point value of a value trigger (the value the user sees) from its raw trigger value: scaled by the
        /// trigger's signal source where that source scales, and rounded to <paramref name="digits"/> decimal digits.
        /// </summary>
        public static void InitializeTriggerSetPointValue(this IToolBase toolBase, ITriggerWithValue trigger, int digits = 3)
        {
            if (trigger?.TriggerValue == null)
            {
                return;
            }

            ISignalSource signalSource = (trigger as IChannelTrigger)?.TriggerChannel?.SignalSource ?? (trigger as ISignalSourceTrigger)?.SignalSource;
            INumber setPointValue = signalSource is IScaled scaled ? scaled.Scale(trigger.TriggerValue) : trigger.TriggerValue;
            trigger.TriggerSetPointValue = setPointValue.NumberSet.IsFloat ? Math.Round(setPointValue, digits) : setPointValue;
        }

        /// <summary>
        /// Checks a block whose last four bytes hold the CRC-32 (little-endian) of the bytes before them.
        /// </summary>
        public static bool ValidateCrc32(byte[] data)
        {
            if (data == null || data.Length < 4)
            {
                return false;
            }

            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < data.Length - 4; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            return ~crc == BitConverter.ToUInt32(data, data.Length - 4);
        }
    }
}
