/*
 * Resolves help-lookup data for devices whose encoded type starts with "E94": the encoded types of
 * a device and of the module a parameter belongs to, a module slot offset, and topic ids from
 * error codes. The parameter-based methods share one cache. It is filled by FindEncodedTypes and
 * keyed only on the last parameter reference, so calls for the same parameter reuse the stored
 * values. The error-code methods query the parameter, module and description services directly and
 * keep no state.
 */
using System;
using System.Linq;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager.Utilities.Strategies;
using Lanrovel.Services.Parameter;
using Lanrovel.Engineering;
namespace Lanrovel.Implementations.HelpManager.Strategies
{
	public class Device9400ChmStrategy : IDeviceChmStrategy
	{
		/// <summary>
		/// The next four fields are the cache written together by FindEncodedTypes; they hold
		/// values for the parameter stored in actualParameter.
		/// </summary>
		private string deviceEncodedType;

		private string deviceModuleEncodedType;

		private IParameter actualParameter;

		private bool isModule;

		public bool IsProductLineForStrategy(string encodedType)
		{
			return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
		}

		public bool IsModuleParameter(IDevice device, IParameter parameter)
		{
			// The lookup runs again only when the parameter reference differs from the cached one;
			// a different device with the same parameter reuses the cached results.
			if (actualParameter == null || actualParameter != parameter)
			{
				FindEncodedTypes(device, parameter);
				actualParameter = parameter;
			}
			return isModule;
		}

		public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
		{
			if (actualParameter == null || actualParameter != parameter)
			{
				FindEncodedTypes(device, parameter);
				actualParameter = parameter;
			}
			return deviceEncodedType;
		}

		public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
		{
			try
			{
				// Keeps bits 0 to 25 (0x3FFFFFF); bits 16 to 25 of that form the error type.
				uint code = errorCode & 67108863u;
				uint errorType = (code >> 16) & 0x3FF;
				string empty = string.Empty;
				switch (errorType)
				{
				case 0u:
				case 200u:
				{
					// The module index comes from bits 26 to 28 of the unmasked code. For example
					// 0x04C80005 gives error type 0xC8 = 200 and index 1, so CodeId(203, 4) is
					// read.
					uint moduleIndex = (errorCode >> 26) & 7;
					IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
					IParameter parameter = null;
					// Indexes above 1 leave parameter null, and the method falls through to return
					// an empty string.
					if (moduleIndex == 0)
					{
						parameter = parameterManager.GetParameter(device, new CodeId(203, 3));
					}
					else if (moduleIndex == 1)
					{
						parameter = parameterManager.GetParameter(device, new CodeId(203, 4));
					}
					if (parameter != null)
					{
						IParameterResult parameterResult = parameterManager.Read(parameter);
						if (!parameterResult.HasError && parameterResult.ParameterValue != null)
						{
							return parameterResult.ParameterValue.ValueText;
						}
					}
					break;
				}
				default:
					// Unsigned subtraction wraps for types below 300, so this matches only 300 to
					// 303.
					if (errorType - 300u <= 3u)
					{
						IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
						// Takes the module in the first slot whose type is exactly "MSI9400"; when
						// no slot matches, the result is null and an empty string is returned.
						IDeviceModule deviceModule = deviceModuleManager.GetSlots(device).ToList().Where((ISlot foundSlot) => foundSlot.Type.Equals("MSI9400", StringComparison.Ordinal)).Select(delegate(ISlot foundSlot)
						{
							return deviceModuleManager.GetDeviceModule(foundSlot);
						}).FirstOrDefault();
						if (deviceModule != null)
						{
							IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
							return descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
						}
					}
					break;
				}
				return empty;
			}
			catch (Exception exception)
			{
				// Any service or read failure is logged, and the caller gets an empty string.
				SystemManager.GetTracing(typeof(IDeviceChmStrategy)).Error(exception.Message, exception);
			}
			return string.Empty;
		}

		public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
		{
			if (device == null)
			{
				return string.Empty;
			}
			IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
			return descriptionManager.GetDescription(device).Identity.EncodedType;
		}

		public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
		{
			if (actualParameter == null || actualParameter != parameter)
			{
				FindEncodedTypes(device, parameter);
				actualParameter = parameter;
			}
			return deviceModuleEncodedType;
		}

		/// <summary>
		/// Returns 0 when the parameter is not on a module or the module has no slot.
		/// </summary>
		public int GetModuleOffset(IDevice device, IParameter parameter)
		{
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
			IDeviceModule deviceModule = parameterManager.GetDeviceModule(parameter);
			if (deviceModule != null)
			{
				IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
				ISlot slot = deviceModuleManager.GetSlot(deviceModule);
				if (slot != null)
				{
					return slot.Offset;
				}
			}
			return 0;
		}

		public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
		{
			if (device == null)
			{
				return null;
			}
			try
			{
				// The two masks together keep only the low 16 bits, for example 0x0123ABCD gives
				// topic 0xABCD.
				return (int)errorCode & 0x3FFFFFF & 0xFFFF;
			}
			catch (Exception exception)
			{
				SystemManager.GetTracing(typeof(IDeviceChmStrategy)).Error(exception.Message, exception);
			}
			return null;
		}

		private void FindEncodedTypes(IDevice device, IParameter parameter)
		{
			IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
			IDeviceModule deviceModule = parameterManager.GetDeviceModule(parameter);
			// The device type is always refreshed; the module fields are set in both branches, so
			// no value remains from an earlier parameter.
			deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;
			if (deviceModule != null)
			{
				isModule = true;
				deviceModuleEncodedType = descriptionManager.GetDescription(deviceModule).Identity.EncodedType;
			}
			else
			{
				isModule = false;
				deviceModuleEncodedType = string.Empty;
			}
		}
	}
}
