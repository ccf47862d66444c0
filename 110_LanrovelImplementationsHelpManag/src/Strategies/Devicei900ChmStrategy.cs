using System;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using DorsaVo;
using Microsoft.Practices.Unity;
using CultureInfo = System.Globalization.CultureInfo;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
	/// <summary>
	/// ChmStrategy for the i900 device family.
	/// </summary>
	public class DeviceI900ChmStrategy : IDeviceChmStrategy
	{
		/// <summary>
		/// Shared with DeviceI900HintsStrategy; both constants must stay equal.
		/// </summary>
		private const string EncodedTypePrefixFori900 = "190";

		/// <summary>
		/// Check if the encodedType stands for i900 product line.
		/// </summary>
		/// <param name="encodedType"><see cref="string"/>.</param>
		/// <returns>true - if encodedType stand for i900 product line.</returns>
		public bool IsProductLineForStrategy(string encodedType)
		{
			// Unlike the i700 check, this accepts null and empty input and returns false for them.
			return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith(EncodedTypePrefixFori900, StringComparison.OrdinalIgnoreCase);
		}

		///<summary><inheritdoc/></summary>
		public bool IsModuleParameter(IDevice device, IParameter parameter)
		{
			return false;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
		{
			// use the default 190#TC#Neutral
			return FindEncodedTypes(device);
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
		{
			return string.Empty;
		}

		///<summary><inheritdoc/></summary>
		public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
		{
			// A null device gives an empty type here, whereas the parameter overload passes the
			// device straight to the description manager.
			if (device == null)
			{
				return string.Empty;
			}

			var descritionManager = SystemManager.GetService<IDescriptionManager>();
			return descritionManager.GetDescription(device).Identity.EncodedType;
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

		/// <inheritdoc/>
		public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
		{
			var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

			// get ErrorMessage from the device's lxd file which have the specific ID 
			var lxdDevice = lxdDescriptionManager.GetLxd(device);

			// A missing lxd or error list means no topic, which the caller sees as null.
			if (lxdDevice?.ErrorList == null)
			{
				return null;
			}

			foreach (var error in lxdDevice.ErrorList.Errors)
			{
				// get TID with errorCode from lxd 
				if (error == null || error.Number != (int)errorCode || string.IsNullOrEmpty(error.TID))
				{
					continue;
				}

				// change to int 
				if (int.TryParse(error.TID, out int topicId))
				{
					return topicId;
				}

				// The first matching entry decides. If its TID is not an integer, the search ends
				// with null and later entries with the same number are not checked.
				return null;
			}

			return null;
		}

		/// <summary>
		/// Examples: "190#TC#5" stays, "190#TC#100" and "190#TC#0" become "190#TC#Neutral", and
		/// "190#TC" or "190#TC#x" stay unchanged through the catch.
		/// </summary>
		private static string FindEncodedTypes(IDevice device)
		{
			var descritionManager = SystemManager.GetService<IDescriptionManager>();
			var encodedType = descritionManager.GetDescription(device).Identity.EncodedType;

			try
			{
				// Checking for Device type 100
				var encodedTypeParts = encodedType.Split('#');
				// This comparison is case-sensitive, so "neutral" goes on to int.Parse, throws,
				// and is returned as is.
				if (encodedTypeParts[2].Equals("Neutral"))
				{
					return encodedType;
				}

				var deviceType = int.Parse(encodedTypeParts[2], CultureInfo.InvariantCulture);
				// Only types 1 to 99 keep their own help pages. Zero, negatives and 100 and above
				// fold to Neutral.
				if (0 < deviceType && deviceType < 100)
				{
					return encodedType;
				}

				return encodedTypeParts[0] + "#" + encodedTypeParts[1] + "#Neutral";
			}
			catch
			{
				return encodedType;
			}
		}
	}
}
