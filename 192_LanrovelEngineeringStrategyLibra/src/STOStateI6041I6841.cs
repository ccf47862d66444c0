/*
 * Reads the safe torque off state of two axes from parameters 0x6041 and 0x6841, both at subindex
 * 0, and returns one entry per axis. Axis 1 is looked up and read first. If its parameter is
 * missing or its read returns null, the result holds only Axis1, marked NoConnection. A failure on
 * axis 2 likewise returns only Axis2, marked NoConnection. When both reads succeed, each axis is
 * classified from bit 15 of its value and whether the value is verified.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Managers;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Strategy for reading STO State.
    /// </summary>
    [StrategyComponent]
    public class STOStateI6041I6841 : ISTOState
    {
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

		#region ISTOState Members

	    /// <summary>
	    /// Device whose parameters are looked up; it must be set before ReadSTOState is called.
	    /// </summary>
	    public IDevice Device { get; set; }

        public bool HasSTOState
        {
            get { return true; }
        }

        #region Methods

        /// <summary>
        /// Reads the STO state.
        /// </summary>
        /// <returns></returns>
        public Model.Device.ISTOStateResult ReadSTOState()
        {
			var result = new Dictionary<AxisSpecifier, STOState>();
			IParameter stoParameter1 = ParameterManager.GetParameter(Device, new IndexId(0x6041, 0x00));

			if (stoParameter1 == null)
            {
				result.Add(AxisSpecifier.Axis1, STOState.NoConnection);
                return new Model.Device.STOStateResult(result, null);
            }

			IParameterResult stoParameterResult1 = ParameterManager.Read(stoParameter1);
            if (stoParameterResult1 == null)
            {
				result.Add(AxisSpecifier.Axis1, STOState.NoConnection);
                return new Model.Device.STOStateResult(result, null);
            }

		    IParameter stoParameter2 = ParameterManager.GetParameter(Device, new IndexId(0x6841, 0x00));

			if (stoParameter2 == null)
			{
				result.Add(AxisSpecifier.Axis2, STOState.NoConnection);
				return new Model.Device.STOStateResult(result, null);
			}

		    IParameterResult stoParameterResult2 = ParameterManager.Read(stoParameter2);
		    if (stoParameterResult2 == null)
		    {
			    result.Add(AxisSpecifier.Axis2, STOState.NoConnection);
			    return new Model.Device.STOStateResult(result, null);
		    }

		    result = new Dictionary<AxisSpecifier, STOState>();
			result.Add(AxisSpecifier.Axis1, GetSTOState(stoParameterResult1.ParameterValue.DeviceValue, stoParameterResult1.ParameterValue.IsVerified));
			result.Add(AxisSpecifier.Axis2, GetSTOState(stoParameterResult2.ParameterValue.DeviceValue, stoParameterResult2.ParameterValue.IsVerified));

		    return new Model.Device.STOStateResult(result, null);
        }

        /// <summary>
        /// If bit 15 is set, or the value is not verified, the result is SafeTorqueOff. For
        /// example, a verified 0x8237 gives SafeTorqueOff and a verified 0x0237 gives
        /// SafeTorqueOffOk. Convert.ToUInt16 throws for values outside 0–65535, and that exception
        /// leaves ReadSTOState.
        /// </summary>
        private STOState GetSTOState(object value, bool isVerified)
        {
            if ((Convert.ToUInt16(value, CultureSettings.RegionalSettings) & 0x8000) != 0 || !isVerified)
            {
                return STOState.SafeTorqueOff;
            }

            return STOState.SafeTorqueOffOk;
        }

        #endregion

        #endregion
    }
}
