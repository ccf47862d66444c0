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
}
