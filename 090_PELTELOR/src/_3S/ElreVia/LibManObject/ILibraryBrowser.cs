using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides access to all libraries and library nodes in the global standard library repository (not just the visible ones).
	/// </summary>
	[ReleasedInterface]
    public interface ILibraryBrowser
	{
		/// <summary>
		/// Retrieves all libraries in the global standard library repository, regardless of whether they are visible or not.<br/>
		/// The Libraries are returned in declaration order in the list of managed libraries.
		/// </summary>
		ILibraryBrowserLibrary[] Libraries
		{
			// The result holds all libraries, hidden ones included, so callers should filter for
			// visibility themselves.
			get;
		}
	}

	/// <summary>
	/// Represents a library in the global standard library repository.
	/// </summary>
	[ReleasedInterface]
    public interface ILibraryBrowserLibrary
	{
		/// <summary>
		/// The unique name of the library under which it is referred to by other libraries.
		/// </summary>
		String Name 
		{ 
			// This is the reference name used between libraries; it can differ from the display
			// title.
			get;
		}

		/// <summary>
		/// The top-level library nodes of a library.<br/>
		/// The nodes are returned in declaration order as present in the project file.
		/// </summary>
		ILibraryBrowserNode[] Nodes
		{
			// Only the top level; walk each node's Nodes to reach deeper ones.
			get;
		}
	}

	/// <summary>
	/// Represents a node in a library's node hierarchy.
	/// </summary>
	[ReleasedInterface]
    public interface ILibraryBrowserNode
	{
		/// <summary>
		/// The display name of the node.
		/// </summary>
		String Name { get; }

		/// <summary>
		/// The main type GUID of the library node.
		/// </summary>
		Guid TypeGuid { get; }

		/// <summary>
		/// Zero or more embedded node types.
		/// </summary>
		Guid[] EmbeddedTypeGuids { get; }

		/// <summary>
		/// An optional string comment.
		/// </summary>
		String Comment { get; }

		/// <summary>
		/// Indicates whether or not the node provides a language model.
		/// </summary>
		Boolean ProvidesLanguageModel { get; }

        /// <summary>
        /// Indicates whether or not the node is hidden.
        /// </summary>
        Boolean IsHidden { get; }

		/// <summary>
		/// The GUID of the library node provided in the language model of the library.<br/>
		/// <em>Not</em> to be confused with !<see cref="E:TypeGuid"/>.<br/>
		/// <see cref="P:ObjectGuid"/> may be empty, even if <see cref="P:ProvidesLanguageModel"/> is <see langword="true"/>, eg for unnamed objects.
		/// </summary>
		Guid ObjectGuid
		{
			// Guid.Empty is a valid value here, so compare against it instead of treating it as an
			// error.
			get;
		}

		/// <summary>
		/// The parent node of the node.
		/// May be <see langword="null"/> if the node is a top-level node, ie there is no parent node.
		/// </summary>
		ILibraryBrowserNode Parent
		{
			// Null marks a top-level node, which is the condition that ends an upward walk.
			get;
		}

		/// <summary>
		/// Child nodes of the node.<br/>
		/// The nodes are returned in declaration order as present in the project file.
		/// </summary>
		ILibraryBrowserNode[] Nodes
		{
			// Declaration order is kept, so positions match the order in the project file.
			get;
		}

	}

    /// <summary>
    /// Represents a node in a library's node hierarchy.
    /// </summary>
    [ReleasedInterface]
    public interface ILibraryBrowserNode2 : ILibraryBrowserNode
    {
      
        /// <summary>
        /// Indicates whether or not the node should be excluded from build.
        /// </summary>
        Boolean IsExcludedFromBuild { get; }
    }
}
