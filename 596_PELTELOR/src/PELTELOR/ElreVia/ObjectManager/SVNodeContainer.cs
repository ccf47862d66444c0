/*
 * Keeps an ordered list of child object GUIDs for a structured-view node and turns them into node
 * objects on demand through the view's GetOrCreateNode. Adding or removing a child updates both
 * the list and that child's parent link. The view must be assigned through SV before any member
 * that touches it. The class also finds an existing folder child of the same type and name for a
 * pasted object, and builds an unused folder name with a numeric suffix.
 */
namespace PELTELOR.ElreVia.ObjectManager
{
	public abstract class SVNodeContainer
	{
		private readonly PELTELOR.ElreVia.Utilities.LList<System.Guid> _children = new PELTELOR.ElreVia.Utilities.LList<System.Guid>();
		private StructuredView _structuredView;

		protected StructuredView SV
		{
			get
			{
				// Reading before assignment throws instead of returning null, so Children,
				// GetChild, AddNode and RemoveNode all need SV set first.
				if (_structuredView == null)
				{
					throw new System.InvalidOperationException("The structured view has not been set yet.");
				}
				else
				{
					return _structuredView;
				}
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				else
				{
					_structuredView = value;
				}
			}
		}

		public PELTELOR.ElreVia.Core.Objects.ISVNode[] Children
		{
			get
			{
				PELTELOR.ElreVia.Core.Objects.ISVNode[] array = new PELTELOR.ElreVia.Core.Objects.ISVNode[_children.Count];
				for (int i = 0; i < _children.Count; i++)
				{
					array[i] = SV.GetOrCreateNode(_children[i]);
				}
				return array;
			}
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public PELTELOR.ElreVia.Core.Objects.ISVNode GetChild(int nIndex)
		{
			return SV.GetOrCreateNode(_children[nIndex]);
		}

		internal void AddNode(System.Guid objectGuid)
		{
			_children.Add(objectGuid);
			var svNode = SV.GetOrCreateNode(objectGuid) as SVNode;
			System.Diagnostics.Debug.Assert(svNode != null);
			// If this container is not itself an SVNode, the cast gives null and the child is left
			// without a parent.
			svNode.SetParent(this as SVNode);
		}

		internal void RemoveNode(System.Guid objectGuid)
		{
			_children.Remove(objectGuid);
			var svNode = SV.GetOrCreateNode(objectGuid) as SVNode;
			System.Diagnostics.Debug.Assert(svNode != null);
			svNode.SetParent(null);
		}

		internal void ClearNodes()
		{
			// Unlike RemoveNode, this leaves the former children's parent links unchanged.
			_children.Clear();
		}

		internal bool IsFolderExisting(PELTELOR.ElreVia.Core.Objects.IPastedObject pastedObject, out System.Guid existingObjectGuid)
		{
			if (pastedObject != null)
			{
				for (int i = 0; i < ChildCount; i++)
				{
					var child = GetChild(i);
					if (child.IsFolder && child.ObjectType == pastedObject.Object.GetType() && child.Name == pastedObject.Name)
					{
						existingObjectGuid = child.ObjectGuid;
						return true;
					}
				}
			}
			existingObjectGuid = System.Guid.Empty;
			return false;
		}

		internal string FindFreeFolderName(string existingName)
		{
			// Each child can take at most one candidate name, so one of the ChildCount + 1
			// candidates is free. For example, with folders x_1 and x_2 as the only children, x_3
			// is returned.
			for (int i = 1; i <= ChildCount + 1; i++)
			{
				string result = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", existingName, i);
				bool foundName = false;
				for (int j = 0; j < ChildCount; j++)
				{
					var child = GetChild(j);
					if (child.IsFolder && child.Name == result)
					{
						foundName = true;
						break;
					}
				}
				if (!foundName)
				{
					return result;
				}
			}
			System.Diagnostics.Trace.Fail("FindFreeFolderName Collision");
			return existingName + "_" + System.Guid.NewGuid().ToString();
		}
	}
}
