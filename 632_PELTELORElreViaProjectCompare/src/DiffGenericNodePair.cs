using System.Diagnostics;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Pair of <see cref="IDiffGenericNode"/> returned by
	/// <see cref="GenericDiffView.FindDiffsByNameAndType"/>
	/// </summary>
	internal class DiffGenericNodePair : IDiffGenericNodePair
	{
		private readonly IDiffGenericNode _left;
		private readonly IDiffGenericNode _right;

		/// <summary>
		/// Initializes a new instance of <see cref="DiffGenericNodePair"/>.
		/// </summary>
		/// <param name="node"><see cref="GenericDiffViewNode"/>, must not be <code>null</code>.</param>
		internal DiffGenericNodePair(GenericDiffViewNode node)
		{
			// The node is required; this check exists only in debug builds, so a null node fails
			// on the next line in release.
			Debug.Assert(node != null, "node != null");
			// Both sides are captured at construction, so later changes to the node's LeftNode or
			// RightNode are not seen by this pair.
			_left = node.LeftNode;
			_right = node.RightNode;
		}

		#region IDiffGenericNodePair Members
		/// <summary>
		/// The left node of the difference.
		/// </summary>
		public IDiffGenericNode Left
		{
			get { return _left; }
		}

		/// <summary>
		/// The right node of the difference.
		/// </summary>
		public IDiffGenericNode Right
		{
			get { return _right; }
		}
		#endregion
	}
}
