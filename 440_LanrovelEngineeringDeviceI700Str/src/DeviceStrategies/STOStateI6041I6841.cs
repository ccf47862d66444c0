/*
 * Reports the STO state of two axes by reading parameter 0x6041 for axis 1 and 0x6841 for axis 2
 * through the parameter manager. ReadSTOState stops at the first parameter that is unknown or
 * cannot be read, and returns a result holding only that axis, marked NotVerified. When both reads
 * succeed, GetSTOState maps each value and its verified flag to active or inactive.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies
{
    [StrategyComponent]
    public class STOStateI6041I6841 : ISTOState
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
            var stoStateDictionary = new Dictionary<AxisSpecifier, STOState>();

            // When axis 1 fails, axis 2 is never read.
            var stoParameter1 = this.ParameterManager.GetParameter(this.Device, new IndexId(0x6041, 0));
            if (stoParameter1 == null)
            {
                stoStateDictionary.Add(AxisSpecifier.Axis1, STOState.NotVerified);
                return new STOStateResult(stoStateDictionary, null);
            }

            var result1 = this.ParameterManager.Read(stoParameter1);
            if (result1 == null)
            {
                stoStateDictionary.Add(AxisSpecifier.Axis1, STOState.NotVerified);
                return new STOStateResult(stoStateDictionary, null);
            }

            // A failure from here on returns only Axis2 as NotVerified, and the axis 1 value
            // already read is dropped.
            var stoParameter2 = this.ParameterManager.GetParameter(this.Device, new IndexId(0x6841, 0));
            if (stoParameter2 == null)
            {
                stoStateDictionary.Add(AxisSpecifier.Axis2, STOState.NotVerified);
                return new STOStateResult(stoStateDictionary, null);
            }

            var result2 = this.ParameterManager.Read(stoParameter2);
            if (result2 == null)
            {
                stoStateDictionary.Add(AxisSpecifier.Axis2, STOState.NotVerified);
                return new STOStateResult(stoStateDictionary, null);
            }

            stoStateDictionary = new Dictionary<AxisSpecifier, STOState>();
            stoStateDictionary.Add(AxisSpecifier.Axis1, GetSTOState(result1.ParameterValue.DeviceValue, result1.ParameterValue.IsVerified));
            stoStateDictionary.Add(AxisSpecifier.Axis2, GetSTOState(result2.ParameterValue.DeviceValue, result2.ParameterValue.IsVerified));
            return new STOStateResult(stoStateDictionary, null);
        }

        /// <summary>
        /// Treats the value as a 16-bit word in which a set bit 15 means STO active; an unverified
        /// value also counts as active. For example, 0x8004 gives STOActive, and 0x0004 that is
        /// verified gives STOInactive.
        /// </summary>
        private STOState GetSTOState(object value, bool isVerified)
        {
            var stoValue = Convert.ToUInt16(value, CultureSettings.RegionalSettings);
            return (((stoValue & 0x8000) != 0) || !isVerified) ? STOState.STOActive : STOState.STOInactive;
        }

    }
}
