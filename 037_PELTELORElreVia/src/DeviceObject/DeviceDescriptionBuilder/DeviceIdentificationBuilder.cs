/*
 * Builds a DeviceIdentification element that holds Type, Id and Version as child elements, in that
 * order.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class DeviceIdentificationBuilder : BuilderBase, 
		IBuilderDeviceIdentification
	{
		#region IBuilderDeviceIdentification
		public DeviceIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion)
            : base(context)
        {
            _xmlElement = new NodeBuilder("DeviceIdentification");
            // The type number is written as decimal text; Id and Version are written as passed,
            // with no check.
            _xmlElement.AppendChild("Type", nType.ToString());
            _xmlElement.AppendChild("Id", stId);
            _xmlElement.AppendChild("Version", stVersion);
        }

		#endregion
	}
}
