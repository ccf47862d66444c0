using System;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// Returns true when the recording must be rejected. The checks run in order, and only the
    /// first failing check shows its error.
    /// </summary>
    public class GlobalLosFileChannelValidation
    {
        /// <summary>
        /// Checks on a channel number limitation via NumberOfChannelsSupported, e.g. if file has been saved on device with more channels.
        /// </summary>
        /// <param name="ToolBase">ToolBase object.</param>
        /// <param name="newOscillogram">IArchivedOscillogram object.</param>
        public static bool IsOscillogramInvalid(IToolBase ToolBase, IArchivedOscillogram newOscillogram)
        {
            // When no online oscillogram exists, the recording counts as invalid and no error is
            // shown.
            IOnlineOscillogram onlineOscillogram = ToolBase.OscilloscopeControl.ToolBarView.Oscillograms.Find<IOnlineOscillogram>();

            // safeguard for possible race condition: function can be called by watcher events before device is initialized
            if (onlineOscillogram == null) { return true; }

            int devNumOfChannels = onlineOscillogram.Channels.Count();

            // check for number of channels greater device capacity
            if (newOscillogram.Channels.Count() > devNumOfChannels)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.InvalidOscilogram + Environment.NewLine + Resources.MoreChannelsThanDeviceCapacity);
                return true;
            }

            // check for trigger channel number greater device capacity
            long? triggerChNumber = (newOscillogram.Trigger as IChannelTrigger)?.TriggerChannel?.Number;
            // A missing trigger or trigger channel gives null, which compares false and passes.
            // Any number not above the device channel count is accepted.
            if (triggerChNumber > devNumOfChannels)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.InvalidOscilogram + Environment.NewLine + Resources.TriggerChannelNumberGreaterThanDeviceCapacity);
                return true;
            }

            // check for channel number greater device capacity
            foreach (var ch in newOscillogram.Channels)
            {
                // Null channel entries yield null and are skipped.
                long? chNumber = ch?.Number;
                if (chNumber > devNumOfChannels)
                {
                    ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.InvalidOscilogram + Environment.NewLine + Resources.OneChannelNumberGreaterThanDeviceCapacity);
                    return true;
                }
            }

            return false;
        }
    }
}
