using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Interface to a LibraryManager object. Allows access to items that are saved in this container object. These items are generally refered to as LibraryManagerItems.
    /// </summary>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.ILibManItem"/>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.IManagedLibrary"/>
    [ReleasedInterface]
    public interface ILibManObject : IObject, ILanguageModelProvider, IEnumerable
	{
		/// <summary>
		/// For internal use only. Should not happen that this method is called. 
		/// </summary>
		/// <param name="stPath">Path</param>
        [Obsolete("UnmanagedLibmanItems are no longer supported")]
        ILibManItem CreateUnmanagedLibManItem(String stPath);

		/// <summary>
        /// For internal use only. Creates a new ILibManItem instance pointing to the IManagedLibrary.
        /// </summary>
        /// <param name="managedLibrary">The managed library to which the new ILibManItem should point, or <see langword="null"/> to create a temporary ILibManItem.</param>
		ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary);

        /// <summary>
        /// For internal use only. Should not happen that this method is called. 
        /// </summary>
        /// <param name="stPath">Path</param>
        /// <param name="projectConverterFactoryGuid">Guid</param>
        [Obsolete("ConvertedLibManItems are no longer supported")]
        ILibManItem CreateConvertedLibManItem(String stPath, Guid projectConverterFactoryGuid);

		/// <summary>
		/// The number of items in this LibraryManager.
		/// </summary>
		Int32 Count { get; }

		/// <summary>
		/// An indexer of this LibraryManager.
		/// </summary>
		ILibManItem this[Int32 nIndex] { get; }

		/// <summary>
		/// Searches for an item in the LibraryManager in the root level
		/// </summary>
		/// <param name="nItemId">The id of the item to look for</param>
		/// <returns>The item if found, otherwise <c>null</c></returns>
		ILibManItem Find(Int64 nItemId);

		/// <summary>
		/// Searches for the provided object inside the LibraryManager.
		/// </summary>
		/// <param name="item"> The <see cref="T:LibManItem"/> to search for.</param>
		/// <returns> <c>True </c>if LibManItem is in LibraryManager, otherwise <c>False</c>.</returns>
		Boolean Contains(ILibManItem item);

		/// <summary>
		/// Searches for the provided item Id inside the LibraryManager.
		/// </summary>
		/// <param name="nItemId"> The provided item id to search for.</param>
		/// <returns> <c>True </c>If item with item id found, otherwise <c>False</c>.</returns>
		Boolean Contains(Int64 nItemId);

		/// <summary>
		/// Searches for the provided object inside the LibraryManager.
		/// </summary>
		/// <param name="item"> The <see cref="T:LibManItem"/> to search for.</param>
		/// <returns> Returns -1 if the object could not be found in the LibraryManager.</returns>
		Int32 IndexOf(ILibManItem item);

		/// <summary>
		/// Searches for an ILibManItem with the given item id
		/// </summary>
		/// <param name="nItemId"> The provided item id to search for.</param>
		/// <returns> Returns -1 if the object could not be found in the LibraryManager.</returns>
		Int32 IndexOf(Int64 nItemId);

		/// <summary>
		/// Adds an object to the LibraryManager.
		/// </summary>
		/// <param name="item">The object that should be added.</param>
		Int32 Add(ILibManItem item);

		/// <summary>
		/// Adds an <see cref="T:LibManItem"/> at the specified position to the LibraryManager.
		/// </summary>
		/// <param name="nIndex">The position the object should be added at.</param>
		/// <param name="item">The object to be added.</param>
		void Insert(Int32 nIndex, ILibManItem item);

		/// <summary>
		/// Removes the provided <see cref="T:LibManItem"/> of from the LibraryManager.
		/// </summary>
		/// <param name="item">The object that should be removed.</param>
		void Remove(ILibManItem item);

        /// <summary>
        /// Removes a <see cref="T:LibManItem"/> of from the LibraryManager.
        /// </summary>
        /// <param name="nItemId">The id of the LibManItem which should be removed</param>
        void Remove(Int64 nItemId);

		/// <summary>
		/// Removes the object at the provided position from the LibraryManager.
		/// </summary>
		/// <param name="nIndex">The position of the object that should be deleted.</param>
		void RemoveAt(Int32 nIndex);

		/// <summary>
		/// Removes all elements from the LibraryManager.
		/// </summary>
		void Clear();

		/// <summary>
		/// Returns an array of all ILibManItems in the whole hierarchy.
		/// </summary>
		/// <param name="bRecurse">Indicates wether only libs in this directory or also all sub dirs should be returned</param>
		ILibManItem[] GetAllLibraries(Boolean bRecurse);

		/// <summary>
		/// Occurs when a LibraryManagerItem is added to the LibraryManager.
		/// </summary>
		event LibManItemEventHandler ItemAdded;

		/// <summary>
		/// Occurs when a LibraryManagerItem is removed from the LibraryManager.
		/// </summary>
		event LibManItemEventHandler ItemRemoved;

        /// <summary>
        /// Occurs when a LibraryManagerItem has changed.
        /// </summary>
        event LibManItemEventHandler ItemChanged;

        /// <summary>
        /// Occurs when a LibraryManagerItem was changed.
        /// </summary>
        event LibManItemEventHandler ItemContentChanged;
	}

    /// <summary>
    /// Interface to a LibraryManager object which got a LanguageModelProvider and is able to return all deviceResolver libraries.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManObject10 : ILibManObject9
	{
		/// <summary>
		/// Returns an array of all ILibManItems depending on the device identification in the whole hierarchy
		/// </summary>
		/// <param name="ctx">The resolution context</param>
		/// <exception cref="LibraryResolutionException">There is no resolver for the current device identification.</exception>
		IEnumerable<ILibManItem> GetAllDeviceResolvedItems(ILibraryResolutionContext ctx);     
	}
	
	/// <summary>
	/// Interface to a LibraryManager object. 
	/// </summary>
	[ReleasedInterface]
    public interface ILibManObject11 : ILibManObject10
	{
        /// <summary>
		/// Returns the parameterValues for an special Include of this LibraryManager
        /// </summary>
		Dictionary<String, IExpression> GetParameterValues(string itemName);

        /// <summary>
        /// to identify a hidden enumeration attribute outside the SDK
        /// </summary>
		IEnumerable<String> GetAllLibrariesWithParameterValues();

        /// <summary>
        /// returns a flaten list of all libraries in the tree which are pool libraries
        /// </summary>
		/// <param name="recurse">still consider this to be flat, but look into inherited pools instead of current pools</param>
        IEnumerable<ILibManItem> GetAllInheritedPoolLibManItems(Boolean recurse);

	}

    /// <summary>
    /// Interface to a LibraryManager object. Allows access to items that are saved in this container object. These items are generally refered to as LibraryManagerItems.
    /// </summary>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.ILibManItem"/>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.IManagedLibrary"/>
    [ReleasedInterface]
    public interface ILibManObject2 : ILibManObject
	{
		/// <summary>
		/// For internal use only. Should not happen that this method is called. 
		/// </summary>
		/// <param name="stPath">For Internal use only</param>
		/// <param name="nItemId">Id of the new ILibManItem (0 if unknown)</param>
        [Obsolete("UnmanagedLibmanItems are no longer supported")]
        ILibManItem CreateUnmanagedLibManItem(String stPath, Int64 nItemId);
            
		/// <summary>
        /// For internal use only. Creates a new ILibManItem instance pointing to the IManagedLibrary.
        /// </summary>
		/// <param name="stName">The name of the library</param>
		/// <param name="nItemId">The id of the new ILibManItem (0 if unknown)</param>
		/// <exception cref="LibraryResolutionException">There is no version of this managed library in the repository</exception>
		ILibManItem CreateManagedLibManItem(String stName, Int64 nItemId);

        /// <summary>
        /// For internal use only. Should not happen that this method is called. 
        /// </summary>
        /// <param name="stPath"></param>
        /// <param name="projectConverterFactoryGuid"></param>
        /// <param name="nItemId">Id of the new LibmanItem (0 if unknown)</param>
        [Obsolete("ConvertedLibmanItems are no longer supported")]
        ILibManItem CreateConvertedLibManItem(String stPath, Guid projectConverterFactoryGuid, Int64 nItemId);	
	}

    /// <summary>
    /// Interface to a LibraryManager object. Allows access to items that are saved in this container object. These items are generally refered to as LibraryManagerItems.
    /// </summary>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.ILibManItem"/>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.IManagedLibrary"/>
    [ReleasedInterface]
    public interface ILibManObject3 : ILibManObject2
	{
        /// <summary>
        /// For internal use only. Creates a new ILibManItem instance pointing to a placeholder library.
        /// </summary>
        /// <param name="stPlaceholderName">The name of the placeholder library to which the new ILibManItem should point</param>
		/// <param name="stDefaultResolution">The identifier to look for in the link containers of this specific library manager</param>
		/// <param name="nItemId">The id of the new ILibManItem (0 if unknown)</param>
		ILibManItem CreatePlaceholderLibManItem(String stPlaceholderName, String stDefaultResolution, Int64 nItemId);
	}

    /// <summary>
    /// Interface to a LibraryManager object. Allows access to items that are saved in this container object. These items are generally refered to as LibraryManagerItems.
    /// </summary>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.ILibManItem"/>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.IManagedLibrary"/>
    [ReleasedInterface]
    public interface ILibManObject5 : ILibManObject4
	{
		/// <summary>
		/// Object containing the placeholder redirection information
		/// </summary>
		IPlaceholderRedirection PlaceholderRedirection { get; }
	}

    /// <summary>
    /// Interface to a LibraryManager object. Allows to query the library hierarchy as tree.
    /// </summary>
    [ReleasedInterface]
    public interface ILibManObject6 : ILibManObject5
    {
        /// <summary>
        /// Queries the library hierarchy as a tree.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ILibManNode> GetLibraryHierarchy();
    }

    /// <summary>
    /// Interface to a LibraryManager object. Allows access to items that are saved in this container object. These items are generally refered to as LibraryManagerItems.
    /// </summary>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.ILibManItem"/>
    /// <seealso cref="T:_3S.ElreVia.LibraryManagement.IManagedLibrary"/>
    [ReleasedInterface]
    public interface ILibManObject7 : ILibManObject6
	{
		/// <summary>
        /// Creates a new <see cref="T:ILibraryResolutionContext"/> object for resolving the libraries of this LibraryManager.
		/// </summary>
		/// <remarks>If the Iec language is not supported by the controller, in the resolution context occurs an warning.</remarks>
		ILibraryResolutionContext CreateResolutionContext();
	}

	/// <summary>
	/// Interface to a <see cref="T:ILibManObject"/> object. Allows access to items that are saved in this container object. These items 
	/// are generally refered to as LibraryManagerItems.
	/// </summary>
	[ReleasedInterface]
    public interface ILibManObject8 : ILibManObject7
	{
		/// <summary>
		/// Returns an array of all ILibManItems in the whole hierarchy of pool-libraries.
		/// </summary>
		/// <param name="recurse">The recurse flag</param>
		IEnumerable<ILibManItem> GetAllInheritedPoolLibraries(Boolean recurse);	
	}

	/// <summary>
	/// Interface to a <see cref="T:ILibManObject"/> object.
	/// </summary>
	[ReleasedInterface]
    public interface ILibManObject9 : ILibManObject8
	{
		/// <summary>
		/// Queries the library hierarchy as a tree.
		/// </summary>
		/// <returns>An <see cref="T:IEnumerable{T}"/> sequence of all <see cref="T:ILibManNode"/> objects.</returns>
		IEnumerable<ILibManNode> GetLibraryHierarchyCompact();
    }
}
