/*
 * Serves as the base of every node in a hierarchical properties tree. Each node keeps a name, a
 * data entry, a numeric Id and its parent's Id, all marked for serialization and duplication. Leaf
 * behaviour is the default: there are no children, removal reports false, and a lookup matches
 * only the node's own Id. Subclasses that hold children override these members. IsEqual compares
 * two subtrees by Id, parent Id, runtime type and data entry, then recurses into children matched
 * by Id.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{1829FE2D-F941-439C-ABAB-EF25EABB46A7}")]
    [StorageVersion("4.2.0.0")]
	public abstract class HierarchicalPropertiesNodeBase : GenericObject2, IHierarchicalPropertiesNodeBase
	{
		[DefaultSerialization("HierarchicalPropertiesNodeBaseNodeName")]
		[DefaultDuplication(DuplicationMethod.Deep), StorageVersion("4.2.0.0")]
		protected string _nodeName;

		[DefaultSerialization("HierarchicalPropertiesNodeBaseDataEntry")]
		[DefaultDuplication(DuplicationMethod.Deep), StorageVersion("4.2.0.0")]
		protected HierarchicalPropertiesDataEntry _entry;

		[DefaultSerialization("HierarchicalPropertiesNodeBaseNodeId")]
		[DefaultDuplication(DuplicationMethod.Deep), StorageVersion("4.2.0.0")]
		public long Id { get; set; }

		[DefaultSerialization("HierarchicalPropertiesNodeBaseParent")]
		[DefaultDuplication(DuplicationMethod.Shallow), StorageVersion("4.2.0.0")]
		protected long _parentId = -1;

		protected HierarchicalPropertiesNodeBase()
		{
			Initialize();
		}

		protected HierarchicalPropertiesNodeBase(string nodeName)
		{
			Initialize();
			_nodeName = nodeName;
			// The name is copied into the data entry here only; the Name setter later changes the
			// node's field but leaves the entry's name as it was.
			_entry.Name = nodeName;
		}

		private void Initialize()
		{
			// Both constructors run this step, so DataEntry is non-null after construction until
			// the setter replaces it.
			_entry = new HierarchicalPropertiesDataEntry();
		}

		public string Name
		{
			get
			{
				return _nodeName;
			}
			set
			{
				_nodeName = value;
			}
		}

		public long ParentId
		{
			get
			{
				return _parentId;
			}
			set
			{
				_parentId = value;
			}
		}

		public virtual IEnumerable<IHierarchicalPropertiesNodeBase> Children
		{
			get
			{
				// A new empty array is returned on each call, so leaf nodes enumerate nothing.
				return new IHierarchicalPropertiesNodeBase[0];
			}
		}

		public IHierarchicalPropertiesDataEntry DataEntry
		{
			get
			{
				return _entry;
			}
			set
			{
				// The cast throws InvalidCastException when the value is any
				// IHierarchicalPropertiesDataEntry other than HierarchicalPropertiesDataEntry.
				_entry = (HierarchicalPropertiesDataEntry)value;
			}
		}

		public virtual bool RemoveChild(long lId)
		{
			return false;
		}
		
		public virtual HierarchicalPropertiesNodeBase GetEntry(long searchId)
		{
			if (Id == searchId)
			{
				return this;
			}
			return null;
		}		
	
		public bool IsEqual(IHierarchicalPropertiesNodeBase otherNode)
		{
			if (otherNode == null)
			{
				return false;
			}
			else if (otherNode.Id != Id || otherNode.ParentId != ParentId)
			{
				// The cheap Id and parent checks run before the type and data entry comparisons.
				return false;
			}
			else if (GetType() != otherNode.GetType())
			{
				return false;
			}
			else if (!DataEntry.IsEqual(otherNode.DataEntry))
			{
				return false;
			}
			// Only this node's children drive the loop; each one is looked up among otherNode's
			// children.
			foreach (IHierarchicalPropertiesNodeBase child in Children)
			{
				// Children are paired by Id, not by position; with no match equalNode is null, and
				// this class's IsEqual returns false for null.
				IHierarchicalPropertiesNodeBase equalNode = Fun.Find<IHierarchicalPropertiesNodeBase>(node => node.Id == child.Id, otherNode.Children);
				if (!child.IsEqual(equalNode))
				{
					return false;
				}
			}
			return true;
		}
	}

}
