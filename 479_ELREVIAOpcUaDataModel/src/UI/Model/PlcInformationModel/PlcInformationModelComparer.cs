/*
 * Sorts PlcInformationModelTypeNode rows by one column in either direction, breaking ties with an
 * ascending name comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Windows.Forms;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	/// <summary>
	/// Implements the System.Collections.IComparer interface to provide the sorting  behavior for a <see cref="PlcInformationModelTreeTableModel"/>
	/// </summary>
	public class PlcInformationModelComparer : IComparer
	{
		private readonly int _nColumn;
		private readonly bool _bAscending;

		internal PlcInformationModelComparer(int nColumn, bool bAscending)
		{
			_nColumn = nColumn;
			_bAscending = bAscending;
		}

		public int Compare(object x, object y)
		{
			// Stays 0 when either object is not a PlcInformationModelTypeNode, so such pairs
			// compare as equal.
			int compareResult = 0;

			if(x is PlcInformationModelTypeNode xNode && y is PlcInformationModelTypeNode yNode)
			{
				switch(_nColumn)
				{
					case 0:
						compareResult = xNode.Name.CompareTo(yNode.Name);
						break;
					// Column 1 compares the ToString text of each node's GetValue result, so combo
					// box values compare by their displayed text.
					case 1:
						object xValue = xNode.GetValue(_nColumn);
						string xString = xValue.ToString();
						object yValue = yNode.GetValue(_nColumn);
						string yString = yValue.ToString();
						compareResult = xString.CompareTo(yString);
						break;
					case 2:
						compareResult = xNode.UaType.CompareTo(yNode.UaType);
						break;
					// Column 3, like any index not listed, leaves the result at 0, so only the
					// name tiebreak orders the rows.
					case 3:
						break;
				}
				if(!_bAscending)
				{
					compareResult = -compareResult;
				}
				// The tiebreak runs after negation, so names stay ascending even in a descending
				// sort: two rows with equal UaType still list "A" before "B".
				if(compareResult == 0)
				{
					string xText = xNode.Name;
					string yText = yNode.Name;
					compareResult = xText.CompareTo(yText);
				}	
			}
			return compareResult;
		}
	}
}
