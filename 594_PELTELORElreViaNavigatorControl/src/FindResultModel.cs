/*
 * Flattens the project tree into a list of result nodes once, in the constructor, and then serves
 * each search by filtering that list instead of walking the tree again. Find matches names
 * case-insensitively and places names that start with the text before names that only contain it.
 * Each group is sorted alphabetically. The Name column renderer reads the current search text
 * through a closure over _findWhat, so it always sees the latest query. Hover tracking is switched
 * off.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
	class FindResultModel : AbstractTreeTableModel, IHoveredNodeTracker
	{
		private string _findWhat;
		private LList<FindResultObjectNode> _allResultNodes = new LList<FindResultObjectNode>();
		
		internal FindResultModel(TreeTableModel projectModel)
		{
			if (projectModel == null)
			{
				throw new ArgumentNullException("projectModel");
			}

			// Each child of the sentinel is a top-level node; the sentinel itself is not
			// collected.
			for (int i = 0; i < projectModel.Sentinel.ChildCount; i++)
			{
				ITreeTableNode categoryNode = projectModel.Sentinel.GetChild(i);
				CollectObjectNodes(categoryNode);
			}

			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name"), System.Windows.Forms.HorizontalAlignment.Left, new ObjectNodeRenderer(() => _findWhat, this), new ObjectNodeEditor(), false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Path"), System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal int Find(string findWhat)
		{
			_findWhat = findWhat;
			_findWhat = _findWhat.ToLowerInvariant();

			UnderlyingModel.ClearRootNodes();

			// Roots are cleared before this check, so a blank or whitespace-only query leaves an
			// empty view and returns 0. The stored text is not trimmed, so leading spaces take
			// part in matching.
			if (_findWhat.Trim().Length == 0)
			{
				return 0;
			}

			LList<FindResultObjectNode> newDirectResultNodes = new LList<FindResultObjectNode>();
			LList<FindResultObjectNode> newResultNodes = new LList<FindResultObjectNode>();

			for (int i = 0; i < _allResultNodes.Count; i++)
			{
				FindResultObjectNode findResultObjectNode = _allResultNodes[i];

				string orgName = findResultObjectNode.ObjectNode.OrgName.ToLowerInvariant();

				// Example: the query "mo" over Motor, PumpMode and Main puts Motor in the first
				// group and PumpMode (match at index 4) in the second, drops Main, and Find
				// returns 2.
				if (orgName.StartsWith(_findWhat))
				{
					newDirectResultNodes.Add(findResultObjectNode);
				}
				else if (orgName.IndexOf(_findWhat) >= 0)
				{
					newResultNodes.Add(findResultObjectNode);
				}
			}

			newDirectResultNodes.Sort((on1, on2) => on1.ObjectNode.OrgName.ToLowerInvariant().CompareTo(on2.ObjectNode.OrgName.ToLowerInvariant()));
			newResultNodes.Sort((on1, on2) => on1.ObjectNode.OrgName.ToLowerInvariant().CompareTo(on2.ObjectNode.OrgName.ToLowerInvariant()));

			foreach (FindResultObjectNode newDirectResultNode in newDirectResultNodes)
			{
				UnderlyingModel.AddRootNode(newDirectResultNode);
			}

			foreach (FindResultObjectNode newResultNode in newResultNodes)
			{
				UnderlyingModel.AddRootNode(newResultNode);
			}

			return newDirectResultNodes.Count + newResultNodes.Count;
		}

		private void CollectObjectNodes(ITreeTableNode node)
		{
			if (node is ObjectNode)
			{
				// Object nodes are collected and still descended into, so objects nested under
				// other objects are searchable too.
				_allResultNodes.Add(new FindResultObjectNode((ObjectNode)node));
			}

			if (node != null)
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					ITreeTableNode childNode = node.GetChild(i);
					CollectObjectNodes(childNode);
				}
			}
		}

		#region IHoveredNodeTracker Members

		public ITreeTableNode HoveredNode
		{
			// Reports no hovered node, and SetHoveredNode records none and returns false.
			get { return null; }
		}

		public bool SetHoveredNode(ITreeTableNode hoveredNode)
		{
			return false;
		}

		#endregion
	}
}
