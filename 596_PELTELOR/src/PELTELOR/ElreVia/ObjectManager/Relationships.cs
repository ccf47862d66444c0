/*
 * Tracks the child GUIDs of each parent GUID in insertion or requested order, so a parent's
 * children can be listed without scanning every object. Add ignores a child already listed under
 * that parent. Remove looks up the object's current ParentObjectGuid, so it must run before that
 * parent changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class Relationships
	{
		private readonly Dictionary<Guid, List<Guid>> _children = new Dictionary<Guid, List<Guid>>();

		public void Add(IMetaObject metaObject)
		{
			Add(metaObject.ObjectGuid, metaObject.ParentObjectGuid, -1);
		}

		public void Add(Guid objectGuid, Guid newParentObjectGuid, int newIndex)
		{
			List<Guid> children;
			if (!_children.TryGetValue(newParentObjectGuid, out children))
			{
				children = new List<Guid>();
				_children[newParentObjectGuid] = children;
			}
			if (!children.Contains(objectGuid))
			{
				// An index outside 0..Count-1 appends. For example, with 3 children, index 1
				// inserts the new child second, while -1 or 3 adds it at the end.
				if (newIndex >= 0 && newIndex < children.Count)
					children.Insert(newIndex, objectGuid);
				else
					children.Add(objectGuid);
			}
		}

		public void Remove(IMetaObject metaObject)
		{
			List<Guid> children;
			if (_children.TryGetValue(metaObject.ParentObjectGuid, out children))
				children.Remove(metaObject.ObjectGuid);
		}

		public IEnumerable<Guid> GetChildren(Guid objectGuid)
		{
			List<Guid> children;
			// Returns the live list, so callers see later Add and Remove calls. An unknown parent
			// yields an empty sequence.
			return _children.TryGetValue(objectGuid, out children) ? children : Enumerable.Empty<Guid>();
		}
	}
}
