/*
 * Builds the attribute form of DeviceIdentification used for device references, as opposed to the
 * child-element form built by DeviceIdentificationBuilder.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class DeviceRefIdentificationBuilder : BuilderBase, 
		IBuilderDeviceIdentification
	{
		#region IBuilderDeviceIdentification
		public DeviceRefIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion)
			: base(context)
		{
			_xmlElement = new NodeBuilder("DeviceIdentification");
			_xmlElement.AddStringAttribute("deviceType", nType.ToString());
			_xmlElement.AddStringAttribute("deviceId", stId);
			// A null or empty version produces no version attribute at all.
			if (!String.IsNullOrEmpty(stVersion))
				_xmlElement.AddStringAttribute("version", stVersion);
		}

		#endregion
	}
}
