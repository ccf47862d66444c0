using System;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Action that adds new placeholder libraries.
	/// </summary>
	internal class AddPlaceholderLibrariesAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// Placeholder names of the libraries to add.
		/// </summary>
		private readonly string[] _placeholderNames;

		/// <summary>
		/// Default resolutions of the libraries to add.
		/// </summary>
		private readonly string[] _defaultResolutions;

		/// <summary>
		/// Namespaces of the libraries to add.
		/// </summary>
		private readonly string[] _namespaces;

		/// <summary>
		/// Session-unique LibManItem ids of the added library items. -1 if the library was not added so far.
		/// Initialized in the first call of redo action.
		/// </summary>
		private long[] _itemIds;

		#endregion

		/// <summary>
		/// Initializes a new instance of the AddPlaceholderLibrariesAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data</param>
		/// <param name="placeholderNames">Names of the placeholders of the placeholder libraries to add.</param>
		public AddPlaceholderLibrariesAction(ILibManUndoRedoPerformer undoRedoPerformer, string[] placeholderNames, 
			string[] defaultResolutions, string[] namespaces)
			: base(undoRedoPerformer)
		{
			// The three arrays are index-paired: entry i of placeholderNames, defaultResolutions
			// and namespaces describes one placeholder library.
			if (placeholderNames == null)
				throw new ArgumentNullException("placeholderNames");
			if (defaultResolutions == null)
				throw new ArgumentNullException("defaultResolutions");
			if (placeholderNames.Length != defaultResolutions.Length)
				throw new ArgumentException("Both arrays 'placeholderNames' and 'defaultResolutions' must have the same length");
			if (placeholderNames.Length != namespaces.Length)
				throw new ArgumentException("Both arrays 'placeholderNames' and 'namespaces' must have the same length");
			_placeholderNames = placeholderNames;
			_defaultResolutions = defaultResolutions;
			_namespaces = namespaces;
		}

		/// <summary>
		/// Resolver guid passed to DoAddPlaceholderLibrary only for the placeholder named
		/// "3SLicense". Every other placeholder gets Guid.Empty.
		/// </summary>
		private static readonly Guid GUID_LICENSELIBPLACEHOLDERRESOLUTION =
			new Guid("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}");

		/// <summary>
		/// "Undo" an AddPlaceholderLibrariesAction, i.e. remove the added libraries.
		/// </summary>
		/// <returns>null.</returns>
		public override object Undo()
		{
			if (_itemIds == null)
				throw new InvalidOperationException("This action has never been redone.");

			// Remove the library
			foreach (long itemId in _itemIds.Where(i => i != -1))
				UndoRedoPerformer.DoDelete(itemId);
			return null;
		}

		/// <summary>
		/// "Redo" an AddPlaceholderLibrariesAction, i.e. (re-)add the added libraries.
		/// </summary>
		public override object Redo()
		{
			// On the first Redo every id is -1. Later Redos pass back the ids returned earlier, so
			// each placeholder keeps its id across undo/redo cycles.
			if (_itemIds == null)
			{
				_itemIds = new long[_placeholderNames.Length];
				for (int i = 0; i < _itemIds.Length; i++)
					_itemIds[i] = -1;
			}

			// (Re-)add the library
			for (int i = 0; i < _placeholderNames.Length; i++)
			{
				Guid gResolutionPlaceholder = Guid.Empty;
				// The comparison ignores case, so "3slicense" also receives the license resolver
				// guid.
				if (string.Equals(_placeholderNames[i], "3SLicense", StringComparison.OrdinalIgnoreCase))
					gResolutionPlaceholder = GUID_LICENSELIBPLACEHOLDERRESOLUTION;
				_itemIds[i] = UndoRedoPerformer.DoAddPlaceholderLibrary(_itemIds[i], _placeholderNames[i], _defaultResolutions[i], gResolutionPlaceholder, _namespaces[i], new ExtendedLibManItemAttributes());
			}

			// A copy is returned, so callers cannot alter the stored ids that later Undo and Redo
			// calls reuse.
			return _itemIds.ToArray();
		}
	}
}
