/*
 * Single-column tree model for the objects view. Refill rebuilds it from the top-level objects of
 * the rights management. Each object goes under one of two folder roots depending on whether its
 * name starts with a path separator. Both roots are added and sorted by label, and the view is
 * expanded when the runtime folder has children. The rebuild runs between BeginUpdate and
 * EndUpdate, with EndUpdate in a finally block so the view is released even if building fails.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region Class ObjectsTreeTableModel
	internal class ObjectsTreeTableModel : AbstractTreeTableModel
	{
		#region Private Methods
		private TreeTableView _view;
		private IDeviceRightsManagement _rightsMgmt;
		#endregion

		#region Private Methods
		/// <summary>Creates an object tree based on _rightsMgmt</summary>
		internal ObjectsTreeTableModel(TreeTableView view, IDeviceRightsManagement rightsMgmt)
		{
			if(view == null)
			{
				throw new ArgumentNullException("view");
			}
			if(rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}

			_view = view;
			_rightsMgmt = rightsMgmt;

			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false); 
		}
		#endregion

		#region Internal Methods
		internal void Refill()
		{
			try
			{
				_view.BeginUpdate();
				UnderlyingModel.ClearRootNodes();
				FolderTreeTableNode rootNode = new FolderTreeTableNode(Strings.RuntimeObjects);
				FolderTreeTableNode fileSysNode = new FolderTreeTableNode(Strings.FileSystemObjects);
				foreach (IDeviceRightsObject obj in _rightsMgmt.TopLevelObjects)
				{
					// A name beginning with a backslash or slash, such as "/data", goes under the
					// file-system folder; any other name, such as "Application", goes under the
					// runtime folder.
					if (obj.Name.StartsWith("\\") || obj.Name.StartsWith("/"))
					{
						ObjectTreeTableNode fsNode = new ObjectTreeTableNode(obj, fileSysNode);
						fileSysNode.AddChildNode(fsNode);
					}
					else
					{
						ObjectTreeTableNode node = new ObjectTreeTableNode(obj, rootNode);
						rootNode.AddChildNode(node);
					}
				}
				UnderlyingModel.AddRootNode(rootNode);
				UnderlyingModel.AddRootNode(fileSysNode);
				Sort(rootNode, true, NodeLabelComparer.SINGLETON);
                Sort(fileSysNode, true, NodeLabelComparer.SINGLETON);

                // Expansion depends only on the runtime folder; a tree whose objects all sit under
                // the file-system folder stays collapsed.
                if (rootNode.ChildCount > 0)
				{
					_view.ExpandAll();
				}
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		/// <summary>
		/// Clears only when the sentinel has children, that is when at least one root node exists.
		/// </summary>
		internal void Clear()
		{
			if(Sentinel.ChildCount > 0)
			{
				UnderlyingModel.ClearRootNodes();
			}
		}
		#endregion
	}
	#endregion
}
