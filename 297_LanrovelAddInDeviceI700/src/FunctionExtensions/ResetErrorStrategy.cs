/*
 * Resets drive errors on an i700 by writing 0 and then 1 to subindex 0 of a per-axis object
 * through the parameter manager service. ResetError maps the axis argument to one or both objects.
 * WriteResetError performs the two writes and turns errors or exceptions into false, and
 * ResetError likewise traces any exception and returns false.
 */
using System;
using Lanrovel.AddIn.DeviceI700Base;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions
{
    class ResetErrorStrategy : IResetErrorFunctionStrategy
    {
        private readonly ITracing _tracing;
        public object Context { get; set; }

        private readonly I700EncodedTypeEquator _i700EncodedTypeEquator = new I700EncodedTypeEquator();

        public ResetErrorStrategy()
        {
            _tracing = SystemManager.GetTracing(this);
        }
        /// <summary>
        /// Reports the highest axis number: 2 for a double-axis device, 1 otherwise.
        /// </summary>
        public int GetAxis(IDevice device)
        {
            return _i700EncodedTypeEquator.IsDoubleAxis(device) ? 2 : 1;
        
        }

        public bool ResetError(IDevice device, int axis)
        {
            try
            {
                switch(axis)
                {
                    case 0:
                        // Axis 0 means all axes. Both writes run before their results are
                        // combined, so the second object is written even if the first fails. A
                        // single-axis device only gets the first-axis object.
                        if (_i700EncodedTypeEquator.IsDoubleAxis(device))
                        {
                            _tracing.Debug("Reset error at Axis A");
                            bool result = WriteResetError(device, 0x2841);

                            _tracing.Debug("Reset error at Axis B");
                            bool result1 = WriteResetError(device, 0x3041);

                            return result & result1;
                        }
                        _tracing.Debug("Reset error at Axis A");
                        return WriteResetError(device, 0x2841);
                    case 1:
                        _tracing.Debug("Reset error at Axis A");
                        return WriteResetError(device, 0x2841);
                    case 2:
                        _tracing.Debug("Reset error at Axis B");
                        return WriteResetError(device, 0x3041);
                    // Any other axis value writes nothing and returns false.
                    default:
                        return false;
                }
            }
            catch(Exception e)
            {
                _tracing.Exception("Reset error failed", e);
                return false;
            }

        }

        private bool WriteResetError(IDevice device, int index)
        {
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            try
            {
            // Einspeisen der Steuerwerte (index 0 = 0x00, index 1 = 0x01)
                IParameter parameter = parameterManager.GetParameter(device, new IndexId(index, 0));
                // A device without this object yields false without any write.
                if (parameter == null)
                    return false;

                // Start/Stopt Reset index 0 = 0x00
                IParameterValue resetIndexZeroParameterValue = parameterManager.CreateParameterValue(parameter, (byte)0, null);
                // The 1 is only sent after the 0 write succeeded, so the object always sees 0
                // before 1. An error on either write is traced and ends the reset with false.
                IParameterResult writeZeroResult = parameterManager.Write(resetIndexZeroParameterValue);
                if (writeZeroResult.HasError)
                {
                    _tracing.Error(writeZeroResult.Error.ToString());
                    return false;
                }

                // Start/Stopt Reset index 1 = 0x01
                var resetIndexOneParameterValue = parameterManager.CreateParameterValue(parameter, (byte)1, null);
                writeZeroResult = parameterManager.Write(resetIndexOneParameterValue);
                if (writeZeroResult.HasError)
                {
                    _tracing.Error(writeZeroResult.Error.ToString());
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                _tracing.Exception("Reset error failed", e);
                return false;
            }
        }
    }
}
