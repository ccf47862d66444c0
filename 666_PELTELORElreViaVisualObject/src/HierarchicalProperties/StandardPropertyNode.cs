/*
 * Represents a standard property node of the hierarchical properties tree, built either empty or
 * from a name.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{B53945E6-BABC-4750-9A2D-8BB79E826E05}")]
	[StorageVersion("4.2.0.0")]
	public class StandardPropertyNode : HierarchicalPropertiesNodeBase, IHierarchicalStandardPropertyNode
	{
		public StandardPropertyNode()
			: base()
		{
		}

		public StandardPropertyNode(string name)
			: base(name)
		{
		}
	}

}
