/*
 * Makes a tree node that owns an ordered list of child nodes. Lookups and removals search depth
 * first in list order, and each child added or inserted gets this node's Id as its parent Id.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
{
	[TypeGuid("{B57C9AEB-85B7-4036-8619-1833751648FC}")]
	[StorageVersion("4.2.0.0")]
	public class HierarchicalRootNode : HierarchicalPropertiesNodeBase, IHierarchicalRootNode
	{
		[DefaultSerialization("HierarchicalRootNodeChildren")]
		[StorageVersion("4.2.0.0")]
		[StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
		private readonly List<HierarchicalPropertiesNodeBase> _children;

		/// <summary>
		/// This constructor leaves _children null, so Children, GetEntry, AddChild, InsertChildAt
		/// and RemoveChild throw NullReferenceException unless the field is filled another way.
		/// </summary>
		public HierarchicalRootNode()
			: base()
		{
		}

		public HierarchicalRootNode(string name)
			: base(name)
		{
			_children = new List<HierarchicalPropertiesNodeBase>();
		}

		public override IEnumerable<IHierarchicalPropertiesNodeBase> Children
		{
			get
			{
				return _children.AsEnumerable();
			}
		}

		public override HierarchicalPropertiesNodeBase GetEntry(long searchId)
		{
			if (Id == searchId)
			{
				return this;
			}
			// Each child is checked directly before its own subtree is searched, and the first
			// match returned ends the search.
			foreach (HierarchicalPropertiesNodeBase child in _children)
			{
				if (child.Id == searchId)
				{
					return child;
				}
				HierarchicalPropertiesNodeBase temp = child.GetEntry(searchId);
				if (temp != null)
				{
					return temp;
				}
			}
			return null;
		}

		public void AddChild(HierarchicalPropertiesNodeBase newNode)
		{
			this._children.Add(newNode);
			// The child's ParentId copies this node's current Id, so changing Id afterwards leaves
			// existing children pointing at the old value.
			newNode.ParentId = Id;
		}

		public void InsertChildAt(HierarchicalPropertiesNodeBase newEntry, int index)
		{
			// List.Insert throws ArgumentOutOfRangeException when index is negative or greater
			// than the child count.
			_children.Insert(index, newEntry);
			newEntry.ParentId = Id;
		}

		public override bool RemoveChild(long lId)
		{
			foreach (HierarchicalPropertiesNodeBase entry in _children)
			{
				if (entry.Id == lId)
				{
					// Returning right after Remove stops the foreach from moving on over the
					// changed list, which would throw InvalidOperationException.
					_children.Remove(entry);
					return true;
				}
				// The removal recurses into the child's subtree, so a match at any depth counts
				// and only the first one found is removed.
				if (entry.RemoveChild(lId))
				{
					return true;
				}
			}
			return false;
		}
	}
}
