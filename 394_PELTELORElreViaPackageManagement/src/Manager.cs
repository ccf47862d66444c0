namespace PELTELOR.ElreVia.PackageManagement
{
	using System.Windows.Forms;

	internal static class Manager
	{
		/// <summary>
		/// determines a Tag of the a node contains out of a TreeNode Array
		/// nodes which contain a default-Tag aren't taken in consideration
		/// </summary>
		/// <param name="objectToCheck">Tag of node which is searched</param>
		/// <param name="nodes">Array of TreeNodes in which the search is done</param>
		/// <returns>the TreeNode which contains the Tag of TreeNode which is being looked for</returns>
		internal static TreeNode GetNodeByTag(object objectToCheck, TreeNodeCollection nodes)
		{
			TreeNode NodeByTag = null;

			// nodes are TreeNodeCollections
			foreach (TreeNode tn in nodes)
			{
				if (tn != null && tn.Tag != null && tn.Tag == objectToCheck)
				{
					return tn;
				}

				// A null entry in the collection passes the first check and then throws here.
				if (tn.Nodes != null && tn.Nodes.Count > 0)
				{
					NodeByTag = GetNodeByTag(objectToCheck, tn.Nodes);
					if (NodeByTag != null)
					{
						return NodeByTag;
					}
				}
			}

			return NodeByTag;
		}

		/// <summary>
		/// Shared across the whole process; LocalizedFilesPath falls back to a relative path while
		/// this is null.
		/// </summary>
		internal static Package Package
		{
			get
			{
				return s_package;
			}
			set
			{
				s_package = value;
			}
		}

		private static Package s_package = null;
	}
}
