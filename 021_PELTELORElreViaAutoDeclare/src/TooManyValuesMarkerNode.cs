using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The last row below an array whose elements are more than the init value table shows: it tells how many
	/// more there are, of which type and default value. Not editable; the renderer shows it in italics.
	/// </summary>
	internal sealed class TooManyValuesMarkerNode : ITreeTableNode
	{
		private readonly InitValueNode _parentNode;
		private readonly int _nMoreValues;
		private readonly string _stChildType;
		private readonly string _stDefaultInitValue;

		internal TooManyValuesMarkerNode(InitValueNode parentNode, int nMoreValues, string stChildType, string stDefaultInitValue)
		{
			_parentNode = parentNode;
			_nMoreValues = nMoreValues;
			_stChildType = stChildType;
			_stDefaultInitValue = stDefaultInitValue;
		}

		public int ChildCount => 0;

		public bool HasChildren => false;

		public ITreeTableNode Parent => _parentNode;

		public ITreeTableNode GetChild(int nIndex) => null;

		public int GetIndex(ITreeTableNode node) => -1;

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case InitValueNode.COLIDX_INITVALUE:
					return new EditableComboBoxValue(_stDefaultInitValue, true);
				case InitValueNode.COLIDX_DATATYPE:
					return _stChildType;
				case InitValueNode.COLIDX_COMMENT:
					return string.Empty;
				default:
					return string.Format("... (+{0})", _nMoreValues);
			}
		}

		public bool IsEditable(int nColumnIndex) => false;

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}
}
