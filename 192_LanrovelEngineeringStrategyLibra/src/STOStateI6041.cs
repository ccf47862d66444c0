/*
 * Reports the STO state of a single-axis device from parameter 0x6041, sub-index 0. A missing
 * parameter or a null read result gives Unknown. Otherwise GetSTOState maps bit 0x8000 of the
 * value, together with the verification flag, to Active or Inactive. Each call returns a new
 * dictionary holding only the SingleAxis entry.
 */
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections.Generic;
using System;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class STOStateI6041 : ISTOState
    {
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasSTOState
        {
            get { return true; }
        }

        public ISTOStateResult ReadSTOState()
        {
            // The manager returns null when the device has no such parameter, and that case is
            // reported as Unknown below.
            IParameter parameter = this.ParameterManager.GetParameter(this.Device, new IndexId((ushort)0x6041, (byte)(0)));
            Dictionary<AxisSpecifier, STOState> states = new Dictionary<AxisSpecifier, STOState>();
            if (parameter == null)
            {
                states.Add(AxisSpecifier.SingleAxis, STOState.Unknown);
                return new STOStateResult(states);
            }

            // This performs one read each time the state is requested; nothing is cached.
            IParameterResult parameterResult = this.ParameterManager.Read(parameter);
            if (parameterResult == null)
            {
                states.Add(AxisSpecifier.SingleAxis, STOState.Unknown);
                return new STOStateResult(states);
            }

            // Assumes ParameterValue is present on a non-null result.
            states.Add(AxisSpecifier.SingleAxis, GetSTOState(parameterResult.ParameterValue.DeviceValue, parameterResult.ParameterValue.IsVerified));
            return new STOStateResult(states);
        }

        private STOState GetSTOState(object value, bool isVerified)
        {
            // An unverified value always counts as Active. For verified values, bit 0x8000
            // decides: 0x8001 gives Active, while 0x0001 gives Inactive. Conversion uses
            // CultureSettings.RegionalSettings as the format provider.
            if ((Convert.ToUInt16(value, CultureSettings.RegionalSettings) & (0x8000)) != 0 || !isVerified)
                return STOState.Active;
            else
                return STOState.Inactive;
        }
    }
}
