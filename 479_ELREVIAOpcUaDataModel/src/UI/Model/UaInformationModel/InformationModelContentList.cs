/*
 * Supplies a list box item that wraps an information model identification, shows its display name
 * and is equal to another item with the same identification. Also supplies a comparer that sorts
 * address space tree nodes by name, type or modelling rule in either direction, breaking ties by
 * ascending name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.UI.Model.UaInformationModel
{
	/// <summary>
	/// A list box item for a <see cref="IOpcUaInformationModelIdentification"/>.
	/// </summary>
	public class InformationModelIdListBoxItem
	{
		internal readonly IOpcUaInformationModelIdentification ModelId;

		public InformationModelIdListBoxItem(IOpcUaInformationModelIdentification id) {
			ModelId = id;
		}

		/// <summary>
		/// Two items are equal when their identifications are equal under the default comparer, and
		/// GetHashCode hashes only ModelId, so equal items share a hash.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is InformationModelIdListBoxItem item &&
				EqualityComparer<IOpcUaInformationModelIdentification>.Default.Equals(ModelId, item.ModelId);
		}

		public override int GetHashCode()
		{
			return 1152744431 + EqualityComparer<IOpcUaInformationModelIdentification>.Default.GetHashCode(ModelId);
		}

		public override string ToString() => ModelId.DisplayName;
	}

	/// <summary>
	/// Comparer class
	/// </summary>
	public class InformationModelComparer : IComparer
	{
		private readonly int _nColumn;
		private readonly bool _bAscending;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="nColumn"></param>
		/// <param name="bAscending"></param>
		internal InformationModelComparer(int nColumn, bool bAscending)
		{
			_nColumn = nColumn;
			_bAscending = bAscending;
		}

		/// <summary>
		/// Compare method. Implementation of IComparer interface.
		/// </summary>
		/// <param name="x">First node</param>
		/// <param name="y">Second node</param>
		/// <returns></returns>
		public int Compare(object x, object y)
		{
			// Stays 0 when either argument is not an AdressSpaceNode, so such pairs count as
			// equal.
			int nCompareResult = 0;
			if (x is AdressSpaceNode node && y is AdressSpaceNode node1)
			{
				// Index 2 and any other column match no case and leave 0, so those sorts order by
				// the name tie-break alone.
				switch (_nColumn)
				{
					case 0:
						nCompareResult = node.Name.CompareTo(node1.Name);
						break;
					case 1:
						nCompareResult = node.Type.CompareTo(node1.Type);
						break;
					case 3:
						nCompareResult = node.ModellingRule.CompareTo(node1.ModellingRule);
						break;
				}

				// Negation comes before the tie-break, so equal keys still sort by ascending name:
				// with descending Type and two "Int32" nodes named "b" and "a", "a" comes first.
				if (!_bAscending)
				{
					nCompareResult = -nCompareResult;
				}

				if (nCompareResult == 0)
				{
					var strValue1 = node.Name;
					var strValue2 = node1.Name;
					nCompareResult = strValue1.CompareTo(strValue2);
				}
			}

			return nCompareResult;
		}
	}
}
