using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Optional diff viewer interface for Conflict resolving
	/// </summary>
	[ReleasedInterface]
	public interface IEmbeddedDiffViewerWithConflictResolution
	{
		/// <returns>Whether the GOTO action can be executed</returns>
		bool CanNextConflict { get; }
		/// <summary>
		/// GOTO the next mergeable-state conflict.
		/// </summary>
		void NextConflict();
		/// <returns>Whether the GOTO action can be executed</returns>
		bool CanPreviousConflict { get; }
		/// <summary>GOTO the previous mergeable-state conflict.</summary>
		void PreviousConflict();
		/// <returns>Whether the use action can be executed</returns>
		bool CanUseLeft { get; }
		/// <summary>
		/// Set the modeified-node as the content of the focused node if the focused node
		/// is a child node of a split pair.
		/// </summary>
		void UseLeft();
		/// <returns>Whether the use action can be executed</returns>
		bool CanUseLeftBlock { get; }
		/// <summary>
		/// Set the modeified-nodes as the contents of the focused conflict if the focused node
		/// is a child node of a split pair.
		/// </summary>
		void UseLeftBlock();

		/// <returns>Whether the use action with the Rmodified-node can be executed</returns>
		bool CanUseRight { get; }
		/// <summary>
		/// Same as UseLeft, using the right-side node.
		/// </summary>
		void UseRight();
		/// <returns>Whether the use action with the Rmodified-node can be executed</returns>
		bool CanUseRightBlock { get; }
		/// <summary>
		/// Same as UseLeftBlock, using the right-side nodes.
		/// </summary>
		void UseRightBlock();

		/// <returns>Whether the use-before action can be executed</returns>
		bool CanUseLeftBeforeRightBlock { get; }
		/// <summary>
		/// Keeps both sides of the block, with left content placed first.
		/// </summary>
		void UseLeftBeforeRightBlock();
		/// <returns>Whether the use-before action can be executed</returns>
		bool CanUseRightBeforeLeftBlock { get; }
		/// <summary>
		/// Keeps both sides of the block, with right content placed first.
		/// </summary>
		void UseRightBeforeLeftBlock();

		/// <summary>
		/// The viewer requests an x/n-way-merge of the displayed objects.
		/// <br/>This is needed if an object was merged externally.
		/// </summary>
		bool RequestsModification { get; }
	}
}
