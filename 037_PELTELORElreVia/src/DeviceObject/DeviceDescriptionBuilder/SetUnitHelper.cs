/*
 * Adds one Unit string reference to the owning builder through AddStringRef and InsertChild; a
 * second SetUnit call on the same helper throws.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetUnitHelper : HelperBase, IBuilderSetUnit
	{
		private NodeBuilder _xmlUnit;

		public SetUnitHelper(BuilderBase builder)
			: base(builder)
		{
		}

		public void SetUnit(IBuilderStringRef unit)
		{
			if (_xmlUnit == null) {
				_xmlUnit = _builder.AddStringRef(null, "Unit", unit);
				_builder.InsertChild(_xmlUnit);
			}
			else
				throw new ArgumentException("Only one Unit is allowed");
		}

	}
}
