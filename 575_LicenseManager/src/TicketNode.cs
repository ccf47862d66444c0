/*
 * Leaf row that holds a single ticket ID string shown in column 0. It has no parent or children,
 * reports -1 as the index of any node, and throws InvalidOperationException on every attempt to
 * set a value.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace LicenseManager
{
	class TicketNode : ITreeTableNode
	{
		private string _stTicketId;

		internal TicketNode(string stTicketId)
		{
			_stTicketId = stTicketId;
		}

		internal string TicketId
		{
			get { return _stTicketId; }
		}

		#region ITreeTableNode interface
		public object GetValue(int nColumnIndex)
		{
			// Only column 0 exists, matching the one column TicketModel defines; any other index
			// throws.
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			return _stTicketId;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nChildIndex1, int nChildIndex2)
		{
			throw new ArgumentOutOfRangeException("nChildIndex1");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		#endregion
	}
}
