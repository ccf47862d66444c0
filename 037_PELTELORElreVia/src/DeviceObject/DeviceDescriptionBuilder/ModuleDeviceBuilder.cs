/*
 * Adds a module definition to the shared description: a Module element holding ModuleId and the
 * DeviceInfo node, placed under a Modules node that all module devices of the context share.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
		internal class ModuleDeviceBuilder : DeviceBuilderBase,
			IBuilderModuleDevice3
		{
			#region IBuilderModuleDevice
			public ModuleDeviceBuilder(BuilderContext context, string stModuleId, IBuilderDeviceInfo deviceInfo)
				: base(context)
			{
				NodeBuilder xmlModules = _context.Modules;
				// The first module device creates Modules right after the Device node and stores
				// it in the context, so later ones reuse it.
				if (xmlModules == null)
				{
					xmlModules = new NodeBuilder("Modules");
					_context.DeviceDescription.InsertAfter(xmlModules, _context.Device);
					_context.Modules = xmlModules;
				}
				_xmlElement = new NodeBuilder("Module");
				xmlModules.AppendChild(_xmlElement);
				_xmlElement.AppendChild("ModuleId", stModuleId);
				_xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
			}

			#endregion

			#region IBuilderModuleDevice3 Members

			public void SetShowParamsInDevDescOrder(bool bEnable)
			{
				_xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
			}

			#endregion
		}
}
