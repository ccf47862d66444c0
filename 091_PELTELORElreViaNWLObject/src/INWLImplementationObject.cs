using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface provides methods of implementation specific to CFC
	/// and geometric objects that do not need time synchronization. Both
	/// object are acquired by querying an <see cref="IObjectManager"/>.
	///
	/// </summary>
	[ReleasedInterface]
	public interface INWLImplementationObject : IImplementationObject, ILanguageModelSnippetProvider
	{
		/// <summary>
		/// Both getter and setter are given, so the comment can be edited through this interface.
		/// </summary>
		string NWLComment	{ get; set; }						// Returns a string of introductory comments
		string DefaultViewMode { get; set; }					// Returns graphics or text view
		INetwork[] NetworkList { get; }							// Returns networks of object
		INetwork GetNetwork(int i);								// Returns i-th network
		void AppendNetwork(INetwork inw);						// Appends network inw
		void InsertNetwork(int i, INetwork inw);				// Insert network at position i
		void RemoveNetwork(int i);								// Removes network at position i
		void ReplaceNetwork(int i, INetwork inw);				// Replaces network at position i
		/// <summary>
		/// Returns -1 when inw is not in the list, so check for it before using the result as an
		/// index.
		/// </summary>
		int IndexOf(INetwork inw);								// Returns index of network inw (or -1)
		/// <summary>
		/// Each call returns a new counter value, so do not call it only to read the value.
		/// </summary>
		int GetNextBranchCounter();								// Returns next counter for backward branches
		/// <summary>
		/// Raised with NetworkEventArgs, or NetworkEventArgs2 when a network is replaced.
		/// </summary>
		event NetworkEventHandler Changed;						// Event that reports changes
	}


	/// <summary>
	/// Adds visitor traversal over all networks of the object.
	/// </summary>
	[ReleasedInterface]
	public interface INWLImplementationObject2 : INWLImplementationObject
	{
		/// <summary>Calls the visitor for the objects contained in this object tree.</summary>
		void Accept(INWLItemVisitor visitor);
	}
}
