/*
 * Builds the symbol tree from a list of rights objects: Refill groups them by application name
 * into one folder root per application, each holding one leaf node per object. The list reference
 * is kept and read again on every Refill, so changes to it appear after the next call.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class SymbolsTreeTableModel : AbstractTreeTableModel
	{
		#region Constructor
		internal SymbolsTreeTableModel(TreeTableView view, List<SymbolDeviceRightsObject> rightsMgmt)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}
			if (rightsMgmt == null)
			{
				throw new ArgumentNullException("rightsMgmt");
			}
			_view = view;
			GetDeviceRightsObject3s = rightsMgmt;

			UnderlyingModel.AddColumn(String.Empty, 
				System.Windows.Forms.HorizontalAlignment.Left, 
				IconLabelTreeTableViewRenderer.NormalString, 
				TextBoxTreeTableViewEditor.TextBox, 
				false);
		}
		#endregion

		#region Properties

		public List<SymbolDeviceRightsObject> GetDeviceRightsObject3s { get; }

		#endregion

		#region Methods

		internal void Refill()
		{
			try
			{
				_view.BeginUpdate();

				UnderlyingModel.ClearRootNodes();
				// GroupBy keeps the order in which keys first appear; for example objects from
				// applications A, B, A give folder A with two nodes, then folder B.
				var folder = from u in GetDeviceRightsObject3s
						   group u by u.ApplicationName into grp
						   select grp.ToList();

				foreach (var grp in folder.ToList())
				{
					if (grp == null || !grp.Any())
					{
						continue;
					}

					// Every item in a group shares the key, so the first one supplies the folder
					// name.
					FolderTreeTableNode folderDev = new FolderTreeTableNode(grp.First().ApplicationName);

					foreach (var item in grp)
					{
						// Symbol nodes are flat leaves of their folder, which they report as their
						// parent.
						SymbolTreeTableNode objectNode = new SymbolTreeTableNode(item, folderDev);
						folderDev.AddChildNode(objectNode);
					}
					UnderlyingModel.AddRootNode(folderDev);
				}
			}
			finally
			{
				_view.EndUpdate();
			}
		}

		internal void Clear()
		{
			// Clears only when there are root rows.
			if (Sentinel.ChildCount > 0)
			{
				UnderlyingModel.ClearRootNodes();
			}
		}

		#endregion

		#region Fields

		readonly TreeTableView _view;

		#endregion
	}
}
