#region Using directives

using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	internal class LibraryTreeNodeFinder
	{
		#region ILibManNode findings

		internal ILibManNode FindLibManNode(long nLibraryId, ILibManObject9 libman)
		{
			Debug.Assert(libman != null);

			// Searches each top-level entry depth first and returns the first node with a matching
			// id.
			foreach (ILibManNode node in libman.GetLibraryHierarchyCompact())
			{
				var foundNode = FindLibManNode(nLibraryId, node);
				if (foundNode != null)
				{
					return foundNode;
				}
			}
			return null;
		}

		private ILibManNode FindLibManNode(long nLibraryId, ILibManNode parentNode)
		{
			Debug.Assert(parentNode != null);

			if (parentNode.Id == nLibraryId)
			{
				return parentNode;
			}

			foreach (ILibManNode node in parentNode.ChildNodes)
			{
				// Returns null as soon as any child is a recursion marker, which also ends the
				// search of the remaining siblings.
				if (node.RecursionNode != null)
				{
					return null;
				}

				var foundNode = FindLibManNode(nLibraryId, node);
				if (foundNode != null)
				{
					return foundNode;
				}
			}

			return null;
		}

		internal ILibManNode FindLibManNode(string displayName, ILibManObject9 libman)
		{
			Debug.Assert(libman != null);

			var libraryHierarchy = libman.GetLibraryHierarchyCompact();
			// Top-level nodes are checked first, without regard to case, so a direct reference
			// wins over a deeper match with the same name.
			foreach (ILibManNode node in libraryHierarchy)
			{
				string queryKeyString = displayName.ToLowerInvariant();
				// Lowercasing is invariant, so matching does not depend on the current culture.
				if (node.ManagedLibrary?.DisplayName.ToLowerInvariant() == queryKeyString)
				{
					return node;
				}
			}

			foreach (ILibManNode node in libraryHierarchy)
			{
				ILibManNode foundNode = FindLibManNode(displayName, node);
				if (foundNode != null)
				{
					// Nested matches under a hidden dependency are skipped and the search
					// continues with the next top-level entry.
					if (foundNode.ParentNode != null && foundNode is ILibManNode3 lmn3 && IsHiddenLibrary(lmn3))
					{
						continue;
					}

					return foundNode;
				}
			}

			return null;
		}

		internal ILibManNode FindLibManNode(string displayName, ILibManNode parentNode)
		{
			Debug.Assert(parentNode != null);

			string queryKeyString = displayName.ToLowerInvariant();
			if (parentNode.ManagedLibrary?.DisplayName.ToLowerInvariant() == queryKeyString)
			{
				return parentNode;
			}

			foreach (ILibManNode node in parentNode.ChildNodes)
			{
				if (node.RecursionNode != null)
				{
					return null;
				}

				ILibManNode foundNode = FindLibManNode(displayName, node);
				if (foundNode != null)
				{
					return foundNode;
				}
			}

			return null;
		}

		#endregion

		#region Helper methods
		/// <summary>
		/// Executes a recursive search up the lib man hierarchy for the parent lib man node to see if this item is a hidden library
		/// </summary>
		/// <param name="lmn">the initial lib man node representing the original lib man item</param>
		/// <returns>true if the lib man node represents a hidden library</returns>
		private bool IsHiddenLibrary(ILibManNode3 lmn)
		{
			// a top-level node is never hidden
			if (lmn.ParentNode == null)
			{
				return false;
			}
			
			// follow up with testing the current node
			if (lmn.Item is IExtendedLibManItemAttributes attribs && attribs.HideWhenReferencedAsDependency)
			{
				// this node represents a lib to hide when referenced as dependency
				return true;
			}

			// continue with the parent node
			return IsHiddenLibrary(lmn.ParentNode as ILibManNode3);
		}
		#endregion
	}
}
