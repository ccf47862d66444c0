/*
 * A read-only grouping row that shows its name in column 0 and an empty string in every other
 * column. It holds child nodes that are added through AddChild. Parent is always null, and
 * SetValue and SwapChildren do nothing, so group rows cannot be edited or reordered.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.NonDeviceReferenceManager;
using PELTELOR.ElreVia.Core.MultiLanguage;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	class UsrPrmGroupNode : ITreeTableNode
	{
		#region fields

		/// <summary>
		/// Kept equal to _children.Count only because AddChild updates both; HasChildren and
		/// ChildCount read it.
		/// </summary>
		protected int _childCount;

		#endregion

		#region properties

		public string Name
		{
			get;
			private set;
		}

		#endregion

		#region ctors

		public UsrPrmGroupNode(string name)
		{
			Name = name;
		}
		#endregion

		#region members

		protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

		public void AddChild(ITreeTableNode node)
		{
			_children.Add(node);
			++_childCount;
		}

		public int ChildCount
		{
			get { return _childCount; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// An index outside 0..ChildCount-1 throws ArgumentOutOfRangeException from the list.
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 for every node, so a child's position is never found through the group.
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return Name;
			// Any column other than 0 shows an empty string.
			return String.Empty;
		}

		public bool HasChildren
		{
			get { return _childCount > 0; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}

		#endregion
	}
}
