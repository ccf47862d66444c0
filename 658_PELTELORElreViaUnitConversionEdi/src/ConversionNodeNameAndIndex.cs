namespace PELTELOR.ElreVia.UnitConversionEditor
{
	/// <summary>
	/// Snapshot of a conversion node's name and index, taken at construction; later changes to the
	/// node are not reflected.
	/// </summary>
	public class ConversionNodeNameAndIndex
	{
		public ConversionNodeNameAndIndex(ConversionTable.ConversionTableNode node)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}

			_stName = node.Conversion.ConversionName;
			_iIndex = node.GetIndex(node);
		}

		public string Name
		{ 
			get { return _stName; }
		}

		public int Index
		{	
			get { return _iIndex; }
		}

		private string _stName;
		private int _iIndex;
	}

	/// <summary>
	/// Snapshot of a switchable conversion entry's row: the entry's id and its row index, taken at construction
	/// (written from its callers, the switchable type's delete command and its undo).
	/// </summary>
	public class RefConversionNodeNameAndIndex
	{
		public RefConversionNodeNameAndIndex(ConversionTypeControls.TypeSwitchable.SwitchableConversionNode node)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}

			_iEntryId = node.GetCurrentIndex;
			_iIndex = node.GetIndex(node);
		}

		public int EntryId
		{
			get { return _iEntryId; }
		}

		public int Index
		{
			get { return _iIndex; }
		}

		private int _iEntryId;
		private int _iIndex;
	}
}
