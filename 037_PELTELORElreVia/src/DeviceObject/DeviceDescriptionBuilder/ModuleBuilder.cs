/*
 * Builds a Module reference, either by device type, id and version through
 * DeviceRefIdentificationBuilder or by a local module id, with an optional basename attribute.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ModuleBuilder : BuilderBase, 
		IBuilderModule2
    {
        #region IBuilderModule
        public ModuleBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion) : base(context)
        {
            _xmlElement = new NodeBuilder("Module");
            DeviceRefIdentificationBuilder identification = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
            _xmlElement.AppendChild(identification.Value);
        }

        public ModuleBuilder(BuilderContext context, string stModuleId) : base(context)
        {
            _xmlElement = new NodeBuilder("Module");
            _xmlElement.AppendChild("LocalModuleId", stModuleId);
        }

        public void SetBasename(string stBasename)
        {
			// The attribute is written only once and only for a non-empty name; a null or empty
			// name throws the same ArgumentException.
			if (_xmlElement.GetAttribute("basename") == null && stBasename != null && stBasename != "")
				_xmlElement.AddStringAttribute("basename", stBasename);
			else
				throw new ArgumentException("Only one basename Attribute per Module is allowed");
        }

        #endregion
    }
}
