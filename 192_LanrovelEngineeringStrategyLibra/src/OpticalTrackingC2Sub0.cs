using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using CodeId = Lanrovel.Engineering.Parameter.Contracts.Model.CodeId;
using IOpticalTracking = Lanrovel.Engineering.Device.Contracts.Strategies.IOpticalTracking;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implements the device specific code, which are necessary for "IOpticalTracking"
    /// </summary>
    [StrategyComponent()]
    [System.CLSCompliant(false)]
    public class OpticalTrackingC2Sub0 : IOpticalTracking, IDeviceStrategy
    {
        /// <summary>
        /// Gets the Device. Device refers to the drive's (DEV1) object
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the ParameterCommunication. Used to read and write parameter.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Gets or sets the LxdDescriptionManager. Used to get an LXD (XML) object
        /// Here is used to check, if Optical tracking feature is supported.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Checks if the device supports optical tracking.
        /// </summary>
        public bool HasOpticalTracking
        {
            // Supported only if select list value 27 is among code 2's select texts. The
            // comparison is against the text "27", ignoring case.
            get
            {
                bool oTracking = false;
                //check if code 2 exists in the LXD
                DorsaVo.LXDCode operationModeCode = LxdDescriptionManager.GetLxd(this.Device).CodeList.GetCode(2);
                // A missing code 2 or a code 2 without a select list means the feature is not
                // supported; no exception is raised.
                if (operationModeCode != null && operationModeCode.SelectList != null)
                {
                    foreach (var selectText in operationModeCode.SelectList.SelectTexts)
                    {
                        if (string.Compare(selectText.Value, "27", System.StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            //if value 27 exists, then optical tracking is supported.
                            oTracking = true;
                            break;
                        }
                    }
                }

                return oTracking;
            }
        }

        /// <summary>
        /// Start the optical tracking
        /// </summary>
        /// <param name="trackTime">the Track duration time in ms</param>
        /// <returns>whether there is an error during setting</returns>
        public object StartOpticalTracking(ushort trackTime)
        {
            // The duration goes to code 182 first, and code 2 is set to 27 only if that write
            // succeeds. This makes sure the blinking starts with the requested time.
            var resultsetT = ParameterCommunication.WriteUShort(this.Device, new CodeId(182), trackTime);
            if (!resultsetT.HasError)
            {
                resultsetT = ParameterCommunication.WriteUInt(this.Device, new CodeId(2), 27);
            }

            if (resultsetT.HasError)
            {
                return resultsetT.ErrorObject;
            }
            return null;
        }

        /// <summary>
        /// Stop the optical tracking
        /// </summary>
        /// <returns>whether there is an error during setting</returns>
        public object StopOpticalTracking()
        {
            // Writing 28 to code 2 stops the blinking. Only this one write is needed.
            var resultsetF = ParameterCommunication.WriteUInt(this.Device, new CodeId(2), 28);
            if (resultsetF.HasError)
            {
                return resultsetF.ErrorObject;
            }
            return null;
        }

        /// <summary>
        /// Gets the actual time Span Value
        /// </summary>
        /// <returns>the actual time Span Value</returns>
        public uint GetActualTimeSpanValue()
        {
            // If the read fails, 10 is returned as a fallback rather than an error.
            var resultsetT = ParameterCommunication.ReadUShort(this.Device, new CodeId(182));
            if (resultsetT.HasError)
            {
                return 10;
            }

            return resultsetT.ResultObject;
        }
    }
}
