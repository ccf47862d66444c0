/*
 * Adds at most one extended driver info node to the owning builder and returns its builder; a
 * second call throws ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetDriverInfoHelper : HelperBase, IBuilderSetExtendedDriverInfo
	{
		private NodeBuilder _xmlDriverInfo;

		public SetDriverInfoHelper(BuilderBase builder, AddParameterHelper addParameterHelper)
			: base(builder)
		{
		}

		public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
		{
			// The stored node records that the info was already set on this helper instance.
			if (_xmlDriverInfo == null) {
				ExtendedDriverInfoBuilder exinfo = new ExtendedDriverInfoBuilder(_context, bNeedsBusCycle);
				_xmlDriverInfo = exinfo.Value;
				_builder.InsertChild(_xmlDriverInfo);
				return exinfo;
			}
			else
				throw new ArgumentException("Only one DriverInfo is allowed");
		}

	}
}
