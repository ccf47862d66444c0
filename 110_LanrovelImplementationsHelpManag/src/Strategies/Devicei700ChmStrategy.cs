using System;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
	/// <summary>
	/// ChmStrategy for the i700 device family.
	/// </summary>
	public class Devicei700ChmStrategy : IDeviceChmStrategy
	{
		/// <summary>
		/// Every error code maps to this one topic; the error code is never inspected.
		/// </summary>
		private const int ErrorCodesTopicId = 904000;
		private string deviceEncodedType;
		private IParameter actualParameter;

		/// <summary>
		/// Check if the encodedType stands for i700 product line.
		/// </summary>
		/// <param name="encodedType"><see cref="string"/>.</param>
		/// <returns>true - if encodedType stand for i700 product line.</returns>
		public bool IsProductLineForStrategy(string encodedType)
		{
			// A null encodedType throws here, since there is no null check. The prefix must match
			// the one in DeviceI700HintsStrategy.GetProductLine.
			return encodedType.StartsWith("6907000", StringComparison.OrdinalIgnoreCase);
		}

		///<summary><inheritdoc/></summary>
		public bool IsModuleParameter(IDevice device, IParameter parameter)
		{
			return false;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
		{
			// The cached type is keyed on the parameter reference only, not on the device. A
			// repeated call with the same parameter skips the description lookup.
			if (actualParameter == null || actualParameter != parameter)
			{
				FindEncodedTypes(device);
				// This is set only after the lookup succeeds, so a throwing lookup leaves the
				// cache empty and the next call tries again.
				actualParameter = parameter;
			}

			return deviceEncodedType;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
		{
			return string.Empty;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
		{
			// This path always reads the description again. It refreshes deviceEncodedType and
			// clears actualParameter so the next parameter call looks the type up again.
			FindEncodedTypes(device);
			actualParameter = null;
			return deviceEncodedType;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
		{
			return string.Empty;
		}

		///<summary><inheritdoc/></summary>
		public int GetModuleOffset(IDevice device, IParameter parameter)
		{
			return 0;
		}

		///<summary><inheritdoc/></summary>
		public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
		{
			// for i700 return "error codes" chm page.
			return ErrorCodesTopicId;
		}

		/// <summary>
		/// This overwrites the shared deviceEncodedType field, which both GetEncodedTypeForDevice
		/// overloads read.
		/// </summary>
		private void FindEncodedTypes(IDevice device)
		{
			var descriptionManager = SystemManager.GetService<IDescriptionManager>();
			this.deviceEncodedType = descriptionManager.GetDescription(device).Identity.EncodedType;
		}
	}
}
