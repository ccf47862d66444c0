using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
/// <summary>
/// Action that adds new managed libraries.
/// </summary>
	internal class AddManagedLibrariesAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// Names of the libraries to add.
		/// </summary>
		private readonly string[] _libraries;

		/// <summary>
		/// Namespaces of the libraries to add.
		/// </summary>
		private readonly string[] _namespaces;

		/// <summary>
		/// Session-unique LibManItem ids of the added library items. -1 if the library was not added so far.
		/// Initialized in the first call of redo action.
		/// </summary>
		private long[] _itemIds;

		/// <summary>
		/// Whether to replace that library automatically by a placeholder library if the matching library
		/// can be resolved via given library, namespace and default resolution.
		/// </summary>
		private readonly bool _replaceByPlaceholdersIfPossible;

		#endregion

		/// <summary>
		/// Initializes a new instance of the AddManagedLibrariesAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="libraries">Names of the managed libraries to add.</param>
		/// <param name="namespaces">Namespaces of the managed libraries to add. Entries may be null or empty.</param>
		public AddManagedLibrariesAction(ILibManUndoRedoPerformer undoRedoPerformer, string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
			: base(undoRedoPerformer)
		{
			// Entry i of libraries belongs with entry i of namespaces, so both arrays must be
			// non-null and of equal length. Individual entries are passed on unchanged.
			if (libraries == null)
				throw new ArgumentNullException("libraries");
			if (namespaces == null)
				throw new ArgumentNullException("namespaces");
			if (libraries.Length != namespaces.Length)
				throw new ArgumentException("Both arrays 'libraries' and 'namespaces' must have the same length");

			_libraries = libraries;
			_namespaces = namespaces;
			_replaceByPlaceholdersIfPossible = replaceByPlaceholdersIfPossible;
		}

		/// <summary>
		/// "Undo" an AddManagedLibrariesAction, i.e. remove all added libraries.
		/// </summary>
		/// <returns>null.</returns>
		public override object Undo()
		{
			// Item ids exist only after the first Redo. Before that there is nothing to remove.
			if (_itemIds == null)
				throw new InvalidOperationException("This action has never been redone.");

			// Remove the library
			foreach (long itemId in _itemIds)
				UndoRedoPerformer.DoDelete(itemId);

			return null;
		}

		/// <summary>
		/// "Redo" an AddManagedLibrariesAction, i.e. (re-)add all added libraries.
		/// </summary>
		public override object Redo()
		{
			// On the first Redo every id is -1, meaning "not added so far". Storing the id that
			// DoAddManagedLibrary returns lets a later Redo hand that id back, so the library is
			// re-added under the same id.
			if (_itemIds == null)
			{
				_itemIds = new long[_libraries.Length];
				for (int i = 0; i < _itemIds.Length; i++)
					_itemIds[i] = -1;
			}

			// (Re-)add the libraries
			for (int i = 0; i < _libraries.Length; i++)
				_itemIds[i] = UndoRedoPerformer.DoAddManagedLibrary(_itemIds[i], _libraries[i], _namespaces[i],
																	new ExtendedLibManItemAttributes(), null, _replaceByPlaceholdersIfPossible);
			// The stored id array itself is returned, not a copy.
			return _itemIds;
		}
	}
}
