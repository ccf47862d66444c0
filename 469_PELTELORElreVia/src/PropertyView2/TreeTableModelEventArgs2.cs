namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Event args for TreeTableModelEvents with more information for optimizing property view.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class TreeTableModelEventArgs2 : TreeTableModelEventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public TreeTableModelEventArgs2(ITreeTableNode parent, int nChildIndex, ITreeTableNode child, int iIndexStart, int iIndexEnd) : base(parent, nChildIndex, child)
		{
			// Passes only parent, index and child to the base, so DontCreateViewNode is always
			// false for this type.
			this.IndexStart = iIndexStart;
			this.IndexEnd = iIndexEnd;
		}

		/// <summary>
		/// Gets the IndexStart.
		/// </summary>
		public int IndexStart
		{
			// The private setter means the range cannot change after the constructor runs.
			get;private set;
		}
		
		/// <summary>
		/// Gets the IndexEnd.
		/// </summary>
		public int IndexEnd
		{
			get;private set;
		}
	}
}
