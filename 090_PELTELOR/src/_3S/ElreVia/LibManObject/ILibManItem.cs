using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface for a library manager item, to get information about the Id, the reference path or the name of the library
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItem : IGenericObject
    {
        /// <summary>
        /// A copy of the item (574's library manager clones its items when it merges or adds them).
        /// </summary>
        Object Clone();

        /// <summary>
        /// The Id of the item.
        /// </summary>
        Int64 Id { get; }

        /// <summary>
        /// The FileReference to which the item points.
        /// It is somehow wrong to use this method, because there is for example no layer management and it will not work correctly in external projects.
        /// </summary>
        IFileReference FileReference { get; }

        /// <summary>
        /// The name of the library. Should not change over time. Also
        /// specifically it's not necessarily the same as the title or as
        /// the name of the managed library it points to.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// The namespace of the library.
        /// </summary>
        String Namespace { get; set; }

        /// <summary>
        /// Whether the library is a SystemLibrary
        /// </summary>
        Boolean SystemLibrary { get; }

        /// <summary>
        /// Fired when the ILibManItem has chganged
        /// </summary>
        event EventHandler Changed;

        /// <summary>
        /// Fired when the content of the ILibManItem has changed
        /// </summary>
        event EventHandler ContentChanged;

        /// <summary>
        /// Returns the current dependencies
        /// </summary>
        ILibManItem[] GetDependencies();

        /// <summary>
        /// load the content of the LibraryManagerItem, so that all informations should be available
        /// </summary>
        void Load();

        /// <summary>
        /// Releases the content of the ILibManItem
        /// </summary>
        void Release();
    }

    /// <summary>
    /// Interface for a library manager item, to get information about the Id, the reference path or the name of the library
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItem2 : ILibManItem
    {
        /// <summary>
        /// loads the content of the LibManItem and returns a exception in case it can't be resolved.
        /// </summary>
        Exception TryLoad();
    }

    /// <summary>
    /// Interface for a library manager item, to get information about the Id, the reference path or the name of the library
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItem3 : ILibManItem2
	{
        ///<summary>
        /// Returns the current parameter values
        /// </summary>
		[Obsolete("This function might return wrong values for sub libmanitems or libmanitems that don't belong to a libman. Use ILibManObject11.GetParameterValues instead.")]
		Dictionary<string, IExpression> GetParameterValues();
	}

    /// <summary>
    /// Interface for a library manager item, to get information about the Id, the reference path or the name of the library
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItem4 : ILibManItem3
	{

        /// <summary>
        /// Returns the current parameter values
        /// </summary>
        /// <param name="ctx"></param>
        [Obsolete("This function might return wrong values for sub libmanitems or libmanitems that don't belong to a libman. Use ILibManObject11.GetParameterValues instead.")]
        Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx);

        /// <summary>
        /// loads the content of the LibManItem and returns a exception in case it can't be resolved.
        /// </summary>
        /// <param name="ctx"></param>
        Exception TryLoad(ILibraryResolutionContext ctx);
        
        /// <summary>
        /// load the content of the LibraryManagerItem, so that all informations should be available
        /// </summary>
        /// <param name="ctx"></param>
        void Load(ILibraryResolutionContext ctx);
    }

    /// <summary>
    /// Adds context-aware Clone and GetDependencies; prefer the overloads that take
    /// ILibraryResolutionContext when a context is available, as ILibManItem4 already does for Load
    /// and TryLoad.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItem5 : ILibManItem4
    {
        /// <summary>
        /// clones the current LibraryManagerItem
        /// </summary>
        Object Clone(ILibraryResolutionContext ctx);

        /// <summary>
        /// Returns the current dependencies
        /// </summary>
        /// <param name="ctx"></param>
        ILibManItem[] GetDependencies(ILibraryResolutionContext ctx);
    }

    /// <summary>
    /// Interface for the StaticId of a special ILibManItem. To be combined with ILibManItem5 
    /// </summary>
    [ReleasedInterface]
    public interface ILibManItemWithStaticId
    {
        /// <summary>
        /// For managed libraries, the StaticId is always the id
        /// For all other items it can differ from the Id
        /// </summary>
        Int64 StaticId { get; }
    }

    /// <summary>
    /// Interface for a library manager node.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManNode
    {
        /// <summary>
        /// Return the parent node in the tree.
        /// </summary>
        ILibManNode ParentNode { get; }

        /// <summary>
        /// Iterate over children.
        /// </summary>
        IEnumerable<ILibManNode> ChildNodes { get; }

        /// <summary>
        /// If this is a recursion node: where did the recursion start?
        /// </summary>
        ILibManNode RecursionNode { get; }

        /// <summary>
        /// The Id of the library manager item for the node.
        /// </summary>
        Int64 Id { get; }

        /// <summary>
        /// The managed library the node refers to (if there is one). Might be null!
        /// </summary>
        /// <remarks>
        /// The project manager interface version represented by the managed
        /// library may be lower than that of the LibraryManager.
        /// Therefore: be wary using this object if you interact with other parts
        /// of the library manager (eg for future config access etc).
        /// </remarks>
        IManagedLibrary ManagedLibrary { get; }
    }

    /// <summary>
    /// Interface for a library manager node.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManNode2 : ILibManNode
    {
        /// <summary>
        /// The StaticId of the library manager item for the node. Usually the same as the Id, but does return the temporary library if the node contains a replacement. Needed during change sets
        /// </summary>
        Int64 StaticId { get; }
    }


    /// <summary>
    /// Interface for a library manager node.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManNode3 : ILibManNode2
    {
        /// <summary>
        /// Reference to the LibManItem that is hosting this node
        /// </summary>
        ILibManItem Item { get; }
    }
}
