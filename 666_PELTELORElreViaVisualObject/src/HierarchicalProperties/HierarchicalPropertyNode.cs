/*
 * Represents a plain property node that can be built empty, from a name, or around an existing
 * data entry.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{1626D958-CC88-4833-AD94-2FE3D1CA1A4A}")]
	[StorageVersion("4.2.0.0")]
	public class HierarchicalPropertyNode : HierarchicalPropertiesNodeBase, IHierarchicalPropertyNode
	{
		public HierarchicalPropertyNode()
			: base()
		{
		}
		public HierarchicalPropertyNode(string stName)
			: base(stName)
		{
		}

		public HierarchicalPropertyNode(HierarchicalPropertiesDataEntry entry)
			: base(entry.Name)
		{
			// The base constructor first creates a new entry named entry.Name; the passed entry
			// then replaces it, so the node holds that same object.
			_entry = entry;
		}        
	}
}
