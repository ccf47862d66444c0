using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using IOpticalTracking = Lanrovel.Engineering.Device.Contracts.Strategies.IOpticalTracking;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Implements the device specific code, which are necessary for "IOpticalTracking"
    /// </summary>
    [StrategyComponent()]
    [System.CLSCompliant(false)]
    public class OpticalTrackingC2Sub27 : IOpticalTracking, IDeviceStrategy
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
            // Needs both sub-code 27 of array code 2 and array code 181. Sub-code 27 without code
            // 181 still gives false.
            get
            {
                bool oTracking = false;
                //check if code 2 exists and is array code in the LXD
                var operationModeCode = this.LxdDescriptionManager.GetLxd(this.Device).CodeList.GetCode(2);
                if (operationModeCode != null && operationModeCode.IsArrayCode)
                {
                    foreach (var code in operationModeCode.SubCodeArray.SubCodes)
                    {
                        if (code.Number == 27)
                        {
                            //if code 2/27 exists, check if code 181 exists
                            var blinkingCmd = this.LxdDescriptionManager.GetLxd(this.Device).CodeList.GetCode(181);
                            if (blinkingCmd != null && blinkingCmd.IsArrayCode)
                            {
                                //if code 181 exists then optical tracking is supported.
                                oTracking = true;
                            }

                            // The search stops at the first sub-code 27, whatever the result of
                            // the code 181 check.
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
            // The result of the duration write is overwritten by the next line, so only an error
            // from the start write is reported.
            var resultsetT = ParameterCommunication.WriteUShort(this.Device, new CodeId(181, 1), trackTime);
            // Writing 1 to sub-code 2/27 starts the blinking, and writing 0 stops it.
            resultsetT = ParameterCommunication.WriteByte(this.Device, new CodeId(2, 27), 1);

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
            var resultsetF = ParameterCommunication.WriteByte(this.Device, new CodeId(2, 27), 0);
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
            // The duration is read back from 181/1. If the read fails, 10 is returned as a
            // fallback.
            var resultsetT = ParameterCommunication.ReadUShort(this.Device, new CodeId(181, 1));
            if (resultsetT.HasError)
            {
                return 10;
            }

            return resultsetT.ResultObject;
        }
    }
}
