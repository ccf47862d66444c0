/*
 * Pairs a property-view node description with a column index; both are set once in the constructor
 * and only read afterwards.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System.Diagnostics.CodeAnalysis;
	using PELTELOR.ElreVia.PropertyView;

	public class NodeDescriptionIndexData
	{
		private IPropertyViewNodeDescription _nodeDescription;
		private int _nColumnIndex;

		public NodeDescriptionIndexData(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			_nodeDescription = nodeDescription;
			_nColumnIndex = nColumnIndex;
		}

		public IPropertyViewNodeDescription NodeDescription
		{
			get { return _nodeDescription; }
		}

		public int ColumnIndex
		{
			get { return _nColumnIndex; }
		}
	}
}
