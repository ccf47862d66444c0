/*
 * Supplies numeric parameter values to the safety tests, first from a caller-supplied table keyed
 * by address value and otherwise from the connected device through the tool base's device adapter.
 * Read methods come in three forms: table then device, device only, and decoding a parameter
 * result already received. The bit variants use the same sources and then extract one bit.
 * Failures in the address-based read methods surface as ParameterReadException carrying the
 * failing address.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections;


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
	public class ParameterValueStorage : ISafetyParameterValueStorage
	{
		/// <summary>
		/// May be null; every lookup checks for null first and then treats the table as empty.
		/// </summary>
		private Hashtable parameterValues;
		private IToolBase toolBase;

		public ParameterValueStorage(IToolBase toolBase, Hashtable parameterValues)
		{
			this.parameterValues = parameterValues;
			this.toolBase = toolBase;
		}

		public INumber GetNumericValue(IAddress parameterAddress)
		{
			// Returns zero when the table is null or lacks the address, but null when a stored
			// value exists and cannot be converted, so callers can tell a missing entry from an
			// unreadable one.
			INumber result;
			
			if (parameterValues != null && parameterValues.ContainsKey(parameterAddress.Value))
			{
				try
				{
					result = toolBase.CreateNumber(parameterValues[parameterAddress.Value]);
					
				}
				catch (Exception)
				{
					result = null;
				}
			}
			else
				return toolBase.CreateNumber(0);
			
			return result;
		}
		public INumber ReadParameterNumericValue(IAddress parameterAddress)
		{
			try
			{
				if (parameterValues != null && parameterValues.ContainsKey(parameterAddress.Value))
				{
					return toolBase.CreateNumber(parameterValues[parameterAddress.Value]);
				}
				return toolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(parameterAddress);
			}
			catch (System.Exception ex)
			{
				// Rewraps the failure with its message and inner exception, and attaches the
				// address so the caller knows which read failed.
				throw new ParameterReadException(ex.Message, ex.InnerException, parameterAddress);
			}
		}

		public INumber ReadParameterNumericValueFromDevice(IAddress parameterAddress)
		{
			try
			{
				return toolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(parameterAddress);
			}
			catch (System.Exception ex)
			{
				throw new ParameterReadException(ex.Message, ex.InnerException, parameterAddress);
			}
		}

		public INumber ReadParameterNumericValueFromParameterResult(object parameterResult)
		{            
			return toolBase.DeviceFacade.DeviceAdapter.GetParameterValueFromParameterResult(parameterResult);
		}

		public INumber ReadBitValue(IAddress parameterAddress, int bitIndex)
		{
			try
			{
				if (parameterValues != null && parameterValues.ContainsKey(parameterAddress.Value))
				{
					var value = toolBase.CreateNumber(parameterValues[parameterAddress.Value]);
					return GetBitValue(value, bitIndex);
				}
				INumber value2 = toolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(parameterAddress);
				return GetBitValue(value2, bitIndex);
			}
			catch (System.Exception ex)
			{
				throw new ParameterReadException(ex.Message, ex.InnerException, parameterAddress);
			}
		}

		public INumber ReadBitValueFromDevice(IAddress parameterAddress, int bitIndex)
		{
			try
			{
				INumber value = toolBase.DeviceFacade.DeviceAdapter.ReadParameterValue(parameterAddress);
				return GetBitValue(value, bitIndex);
			}
			catch (System.Exception ex)
			{
				throw new ParameterReadException(ex.Message, ex.InnerException, parameterAddress);
			}
		}
		
		public INumber ReadBitValueFromParameterResult(object parameterResult, int bitIndex)
		{
			INumber value = toolBase.DeviceFacade.DeviceAdapter.GetParameterValueFromParameterResult(parameterResult);
			return GetBitValue(value, bitIndex);
		}

		public object GetParameterValueAsObject(IAddress parameterAddress)
		{
			if (parameterValues != null && parameterValues.ContainsKey(parameterAddress.Value))
			{
				return parameterValues[parameterAddress.Value];
			}
			return null;
		}

		/// <summary>
		/// Shifts the value right and masks the lowest bit, so the result is always 0 or 1; for
		/// example, 10 (binary 1010) gives 1 for bit index 3 and 0 for bit index 0.
		/// </summary>
		private INumber GetBitValue(INumber value, int bitIndex)
		{
			var bitVal = (value.ToInt64() >> bitIndex) & 1;
			return toolBase.CreateNumber(bitVal);
		}
	}
	}
