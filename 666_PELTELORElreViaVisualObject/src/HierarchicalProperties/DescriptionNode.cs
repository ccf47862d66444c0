/*
 * Represents a description node in the hierarchical properties tree; its name-taking constructor
 * also makes the node's value edit as text.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{8D3F9973-E6A4-4C7D-AB88-C23139152C2E}")]
	[StorageVersion("4.2.0.0")]
	public class DescriptionNode : HierarchicalPropertiesNodeBase, IHierarchicalDescriptionNode
	{
		public DescriptionNode()
			: base()
		{
		}
		public DescriptionNode(string stName)
			: base(stName)
		{
			// The parameterless constructor skips this step, so a node built without a name keeps
			// the base entry's default editor type.
			base.DataEntry.GenericValue.EditorType = EditorType.Text;
		}
	}

}
