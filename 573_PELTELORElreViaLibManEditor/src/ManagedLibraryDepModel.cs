/*
 * Presents a managed library's dependency list as a three-column tree table (title, version,
 * company), with editing turned off on every column. The constructor adds one root node per
 * dependency string, each with no parent, and then sorts the roots by display name through the
 * shared comparer below, ignoring case.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// The model containing some information of the library, i.e. title, version, company.
	/// </summary>
	internal class ManagedLibraryDepModel : AbstractTreeTableModel
	{
		public ManagedLibraryDepModel(IManagedLibrary managedLibrary)
		{
			if (managedLibrary == null) throw new ArgumentNullException("managedLibrary");
			
			UnderlyingModel.AddColumn("Title", HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn("Version", HorizontalAlignment.Left,
			                          LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,
			                          false);
			UnderlyingModel.AddColumn("Company", HorizontalAlignment.Left,
			                           LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox,
			                           false);
		    // Dependencies is asserted non-null only in debug builds. An empty array leaves the
		    // table with its columns but no rows.
		    string[] deps = managedLibrary.Dependencies;
            Debug.Assert(deps != null);
            foreach (string dep in deps)
            {
                ManagedLibraryDepNode node = new ManagedLibraryDepNode(null, dep);
                UnderlyingModel.AddRootNode(node);
            }
            // Sorts from the root level with the comparer, so rows appear in alphabetical order
            // whatever order the library lists its dependencies in.
            Sort(null, true, ManagedLibraryDepNodeComparer.Singleton);
		}

        

	}

    internal class ManagedLibraryDepNodeComparer : IComparer
    {
        public static readonly IComparer Singleton = new ManagedLibraryDepNodeComparer();

        #region IComparer Members

        public int Compare(object x, object y)
        {
            ManagedLibraryDepNode node1 = (ManagedLibraryDepNode)x;
            ManagedLibraryDepNode node2 = (ManagedLibraryDepNode)y;
            // Both arguments must be ManagedLibraryDepNode or the casts throw. With ordinal
            // ignore-case, "abc" and "ABC" compare as 0; other names are ordered by character
            // code.
            return String.Compare(node1.DisplayName, node2.DisplayName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }

}
