/*
 * Pairs a left and a right diff node for the generic compare. Both are stored exactly as given,
 * with no null check, and cannot be changed afterwards.
 */
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
	internal class ConversionNodePair : IDiffGenericNodePair
	{
		internal ConversionNodePair(IDiffGenericNode Leftnode, IDiffGenericNode Rightnode)
		{
			_left = Leftnode;
			_right = Rightnode;
		}

		#region IDiffGenericEntryPair Members

		public IDiffGenericNode Left
		{
			get { return _left; }
		}
		public IDiffGenericNode Right
		{
			get { return _right; }
		}
		#endregion

		#region private fields
		private IDiffGenericNode _left;
		private IDiffGenericNode _right;
		#endregion //private fields
	}
	
}
