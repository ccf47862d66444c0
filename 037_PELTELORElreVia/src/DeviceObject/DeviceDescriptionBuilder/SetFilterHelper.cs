/*
 * Adds a single FilterFlags child holding the given filter list text to the owning builder;
 * calling SetFilter again on the same helper throws ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetFilterHelper : HelperBase, IBuilderSetFilter
	{
		private NodeBuilder _xmlFilter;

		public SetFilterHelper(BuilderBase builder)
			: base(builder)
		{
		}

		public void SetFilter(string stFilterList)
		{
			if (_xmlFilter == null) {
				_xmlFilter = new NodeBuilder("FilterFlags", stFilterList);
				_builder.InsertChild(_xmlFilter);
			}
			else
				throw new ArgumentException("Only one Filter is allowed");
		}

	}
}
