using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Class is used to add matching logical device in a XML Device Description.
	/// </summary>
	internal class MatchingLogicalDeviceBuilder : BuilderBase
	{
		/// <summary>
		/// Creates an object of MatchingLogicalDevice.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="nDeviceType">Type of the device.</param>
		/// <param name="stDeviceId">Logical device ID.</param>
		/// <param name="stVersion">Version of the device.</param>
		public MatchingLogicalDeviceBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion)
			: base(context)
		{
			_xmlElement = new NodeBuilder("MatchingLogicalDevice");
			
			// The device identification is built by its own builder and attached as the only
			// child.
			var deviceRefIdentificationBuilder = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
			_xmlElement.AppendChild(deviceRefIdentificationBuilder.Value);
		}

		/// <summary>
		/// Creates an object of MatchingLogicalDevice with a local logical device.
		/// </summary>
		/// <param name="context">Builder context object.</param>
		/// <param name="stModuleId">Logical device ID.</param>
		public MatchingLogicalDeviceBuilder(BuilderContext context,string stModuleId)
			: base(context)
		{
			_xmlElement = new NodeBuilder("MatchingLogicalDevice");
			// The only child is a LocalModuleId element whose text is the module ID.
			_xmlElement.AppendChild("LocalModuleId", stModuleId);

		}
	}
}
