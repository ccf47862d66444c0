using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Finish(true) commits accepted changes and Finish(false) discards them.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericContentProvider : IDiffGenericContentProviderBase
	{
		IDiffGenericViewer ParentViewer { get; set; }
		void Finish(bool commit);
		IDiffGenericNode GetLeftTree();
		IDiffGenericNode GetRightTree();
	}

	/// <summary>
	/// Optional; returns both trees in one call as Key = left, Value = right.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericContentProviderCombinedTreeCall
	{
		System.Collections.Generic.KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees();
	}

	/// <summary>
	/// Works on one object at a time, with a context for each side.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericSnippetProvider : IDiffGenericContentProviderBase
	{
		IDiffGenericContentProviderBase Parent { get; set; }
		IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);
		void Finish(IObject obj, bool commit);
	}

	[ReleasedInterface]
	public interface IDiffGenericSnippetProviderCombinedTreeCall
	{
		/// <summary>
		/// Key holds the left tree and Value the right tree.
		/// </summary>
		System.Collections.Generic.KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees(IObject objLeft, IDiffGenericSnippetContext ctxLeft, IObject objRight, IDiffGenericSnippetContext ctxRight);
	}

	/// <summary>
	/// A content provider whose differences are only shown: the generic diff view (632) accepts nothing from it.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericReadOnlyContentProvider : IDiffGenericContentProvider
	{
	}

	[ReleasedInterface]
	public interface IDiffGenericContentProvider2 : IDiffGenericContentProvider, IDiffGenericContentProviderBase
	{
		/// <summary>
		/// Clears accepted modifications so IsDirty can report no change again.
		/// </summary>
		void ResetModifications();
	}

	[ReleasedInterface]
	public interface IDiffGenericContentProviderBase
	{
		/// <summary>
		/// Check this before AcceptSingle on the same selection.
		/// </summary>
		bool CanAcceptSingle(IDiffGenericNodePair selection);
		/// <returns>True is returned, iff content has potentially changed.</returns>
		bool AcceptSingle(IDiffGenericNodePair selection);
		/// <remarks>
		/// Expressed the implementation's stateful assumption about 
		/// whether the objects at left and right are different.
		/// If left and right nodes were modified so that they become equal,
		/// this method should return false.
		/// </remarks>
		bool IsDirty();
	}

	/// <summary>
	/// AcceptBlock yields each affected pair with a flag telling whether it changed.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericContentProviderBlockAccept
	{
		bool CanAcceptBlock(IDiffGenericNodePair selection);
		System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection);
	}
}
