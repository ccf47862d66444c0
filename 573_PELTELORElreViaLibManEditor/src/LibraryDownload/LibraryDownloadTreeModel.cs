/*
 * Holds the download dialog's rows as flat root nodes under the sentinel and keeps them in step
 * with their library items. AddNode wraps an item in a LibraryDownloadNode and subscribes to its
 * DownloadStateChanged event. When that event fires, the matching row is found by item identity
 * and the view listener is told. A change event then repaints the row, and if a view has been set,
 * the row is scrolled into view. Dispose removes the subscriptions, and check state lives on the
 * nodes.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
	/// <summary>
	/// The LibraryDownloadTreeModel class provides and manages data for the <see cref="TreeTableView"/>.
    /// </summary>
    public class LibraryDownloadTreeModel : AbstractTreeTableModel, IDisposable
	{
        #region private fields

        TreeTableView               _ttv;
		ILibraryDownloadViewListener _libraryDownloadViewListener;
		
        #endregion
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryDownloadTreeModel"/> class.
        /// </summary>
		internal LibraryDownloadTreeModel(ILibraryDownloadViewListener libraryDownloadViewListener)
		{
            UnderlyingModel.AddColumn(Strings.Library, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false ); 
            UnderlyingModel.AddColumn(Strings.Status, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The URL column uses the custom renderer, which shows an italic placeholder when a
            // row has no URL.
            UnderlyingModel.AddColumn(Strings.DownloadUrls, HorizontalAlignment.Left, UrlsMultiLineTextTreeTableViewRenderer.UrlsMultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);

            _libraryDownloadViewListener = libraryDownloadViewListener;
        }
        /// <summary>
        /// Set by the dialog's SetTableModel. Until then, state changes still update rows but do
        /// not scroll them into view.
        /// </summary>
        internal TreeTableView TreeTableView
        {
            set { _ttv = value; }
        }
        #endregion
        #region IDisposable implementation
        public void Dispose()
        {
            // Unsubscribes every row so the library items' events no longer refer back to this
            // model.
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                LibraryDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as LibraryDownloadNode;
                if (node != null)
                {
                    node.Library.DownloadStateChanged -= OnDownloadStateChanged;
                }
            }
        }
        #endregion
        #region internal methods

        internal LibraryDownloadNode AddNode(ILibraryDownloadItem item)
		{
			LibraryDownloadNode node = new LibraryDownloadNode(this, item);
			UnderlyingModel.AddRootNode(node);
			node.Library.DownloadStateChanged += OnDownloadStateChanged;
			return node;
		}
        
        #endregion
        #region private methods

        private void OnDownloadStateChanged( object sender, EventArgs e )
		{
            // A linear scan that matches by reference to the sender. Only the first matching row
            // is updated, and then the method returns.
            for ( int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++ )
			{
				LibraryDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as LibraryDownloadNode;
                if (node.Library == sender)
				{
                    _libraryDownloadViewListener.DownloadStateChanged( node );
					// The sentinel plus index i tell the view which root row changed.
					RaiseChanged(new TreeTableModelEventArgs(Sentinel, i, node));

                    // EnsureVisible
                    var viewNode = _ttv?.GetViewNode(node);
                    if (viewNode == null)
                        return;

                    viewNode.EnsureVisible();
                    return;
				}
			}
        }
        #endregion
        #region used by view

        internal void SetCheck(ITreeTableNode node, bool bCheck)
		{
			// A null node or one that is not a LibraryDownloadNode is ignored; otherwise the flag
			// is set and a change event repaints that row's checkbox.
			if (node == null)
				return;

			if (node is LibraryDownloadNode)
			{
				LibraryDownloadNode ldn = (LibraryDownloadNode)node;
				ldn.Checked = bCheck;
				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(ldn), ldn));
			}
		}

		internal bool IsChecked(ITreeTableNode node)
		{
			return node != null && node is LibraryDownloadNode && ((LibraryDownloadNode)node).Checked;
		}

		/// <summary>
		/// Returns the checked rows in display order; if none are checked, the list is empty.
		/// </summary>
		internal LList<LibraryDownloadNode> GetCheckedItems()
		{
			LList<LibraryDownloadNode> children = new LList<LibraryDownloadNode>();
			for (int i = 0; i < Sentinel.ChildCount; ++i)
			{
				// Casts each root child directly, so every root node must be a
				// LibraryDownloadNode, as AddNode creates.
				LibraryDownloadNode child = (LibraryDownloadNode)Sentinel.GetChild(i);
				if (child.Checked)
					children.Add(child);
			}
			return children;
		}

		internal LList<LibraryDownloadNode> GetAllItems()
		{
			LList<LibraryDownloadNode> children = new LList<LibraryDownloadNode>();
			for (int i = 0; i < Sentinel.ChildCount; ++i)
			{
				LibraryDownloadNode child = (LibraryDownloadNode)Sentinel.GetChild(i);				
				children.Add(child);
			}
			return children;
		}
		#endregion
	}
}
