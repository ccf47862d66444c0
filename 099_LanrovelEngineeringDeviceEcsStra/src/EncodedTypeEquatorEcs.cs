/*
 * Decides whether a context object is a device whose description has an encoded type starting with
 * "93C", ignoring case. A non-device context, a missing description or an empty encoded type gives
 * false.
 */
using System;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceEcs.Strategies
{
	public static class EncodedTypeEquatorEcs
	{
		private static IDescriptionManager descriptionManager;
		public static bool IsDeviceECS(object context)
		{
			var dev = context as IDevice;
			if (dev == null)
				return false;

			var deviceDescription = DescriptionManager.GetDescription(dev);
			if (deviceDescription == null)
				return false;

			var encodedType = deviceDescription.Identity.EncodedType;
			if (string.IsNullOrEmpty(encodedType))
				return false;

			return encodedType.StartsWith("93C", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Fetched from SystemManager on first use and kept in the static field, so later calls
		/// reuse that instance.
		/// </summary>
		public static IDescriptionManager DescriptionManager => descriptionManager ?? (descriptionManager= SystemManager.GetService<IDescriptionManager>());
	}
}
