/*
 * Builds a Fixed adapter from a module list: the list builder is locked, then a clone of each of
 * its modules is appended under the adapter.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class FixedAdapterBuilder : AdapterBuilder, 
		IBuilderFixedAdapter
	{
		#region IBuilderFixedAdapter Members

		public FixedAdapterBuilder(BuilderContext context, IBuilderModuleList modulList)
			: base(context, "Fixed")
		{
			ModuleListBuilder builder = (ModuleListBuilder)modulList;
			NodeBuilder xmlModuleList = builder.Value;
			builder.SetLock();
			foreach (NodeBuilder xmlModule in xmlModuleList)
			{
				_xmlElement.AppendChild(xmlModule.CloneNode());
			}

		}
		#endregion
	}
}
