/*
 * Undoable removal of a set of library manager items. Redo deletes each item through the undo/redo
 * performer and records what is needed to restore it in AbstractRemovedLibrary snapshots: id,
 * name, namespace, extended attributes and parameter values, plus resolution data for
 * placeholders. Undo replays those snapshots through ReAdd. The action switches between two
 * states: after Redo only _removedLibraries is set, and after Undo only _itemIds is set. Calls
 * must therefore alternate, starting with Redo.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.LibManEditor
{
	internal class RemoveLibrariesAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// LibManItem ids of the managed library that has to be removed. Given in the constructor.
		/// </summary>
		private long[] _itemIds;

		/// <summary>
		/// The removed libraries. Initialized once the action is redone.
		/// </summary>
		private AbstractRemovedLibrary[] _removedLibraries;

		#endregion

		/// <summary>
		/// Initializes a new instance of the RemoveLibrariesAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="itemIds">ItemIds of the managed libraries that have to be removed.</param>
		public RemoveLibrariesAction(ILibManUndoRedoPerformer undoRedoPerformer, long[] itemIds)
			: base(undoRedoPerformer)
		{
			if (itemIds == null)
				throw new ArgumentNullException("itemIds");
			_itemIds = itemIds;
		}

		/// <summary>
		/// Undoes the RemoveLibrary operation. Restores old version of the removed library.
		/// </summary>
		/// <returns>The ItemIds of the removed libraries</returns>
		public override object Undo()
		{
			if (_removedLibraries == null)
				throw new InvalidOperationException("This action has never been redone.");

			// The new ids follow the order of the snapshots. Keeping the ids returned by ReAdd
			// makes the next Redo delete the items as they exist now.
			_itemIds = new long[_removedLibraries.Length];

			for (int i = 0; i < _removedLibraries.Length; i++)
				_itemIds[i] = _removedLibraries[i].ReAdd(UndoRedoPerformer);

			// Clearing the snapshots keeps the alternation, so a second Undo without a Redo in
			// between throws.
			_removedLibraries = null;
			return _itemIds;
		}

		/// <summary>
		/// Redoes the RemoveLibrary operation. Removes the library.
		/// </summary>
		public override object Redo()
		{
			if (_itemIds == null)
				throw new InvalidOperationException("This action has never been undone.");

			// Removing the library, remembering it for undo.
			LList<AbstractRemovedLibrary> removedLibraryList = new LList<AbstractRemovedLibrary>();

			// An item that DoDelete cannot return adds no snapshot. For example, ids {5, 9} with 9
			// missing leave one snapshot, so a later Undo re-adds only one library.
			for (int i = 0; i < _itemIds.Length; i++)
				RemoveLibManItem(removedLibraryList, _itemIds[i]);

			// Nulling the ids makes a second Redo without an Undo throw; unlike Undo, Redo returns
			// null instead of ids.
			_itemIds = null;
			_removedLibraries = removedLibraryList.ToArray();
			return null;
		}

		private void RemoveLibManItem(LList<AbstractRemovedLibrary> removedLibraryList, long lItemId)
		{
			ILibManItem itemToRemove = this.UndoRedoPerformer.DoDelete(lItemId);
			if (itemToRemove == null)
				return;

			// Snapshot data is read from the item that DoDelete returned, after its removal.
			var attributes = ExtendedLibManItemAttributes.CreateFromItem(itemToRemove);
			var libraryManager = this.UndoRedoPerformer.ViewListener.GetLibManObject(true);
			// Parameter values are captured only when the library manager implements
			// ILibManObject11; otherwise null is stored and passed back on re-add.
			var parameterValues = ((libraryManager as ILibManObject11)?.GetParameterValues(itemToRemove.Name));
			if (itemToRemove is IManagedLibManItem)
				removedLibraryList.Add(
					new RemovedManagedLibrary(itemToRemove.Id, itemToRemove.Name, itemToRemove.Namespace, attributes, parameterValues));
			else if (itemToRemove is IPlaceholderLibManItem)
			{
				string stRemovedPlaceholderRedirection = null;
				IPlaceholderRedirection redirection = libraryManager?.PlaceholderRedirection;
				string stPlaceholderName = ((IPlaceholderLibManItem)itemToRemove).PlaceholderName;
				// A redirection for this placeholder name is taken away only when no remaining
				// placeholder library uses that name. The query runs after DoDelete, so it sees
				// the libraries as the deletion left them. The removed redirection is stored so
				// ReAdd can put it back.
				if (redirection != null && redirection.GetRedirectedPlaceholderResolution(stPlaceholderName) != null)
				{
					bool bOtherLibraryWithSamePlaceholderExists =
						((ILibManObject)libraryManager).GetAllLibraries(true)
							.OfType<IPlaceholderLibManItem>()
							.Any(plmi => plmi.PlaceholderName == stPlaceholderName);
					if (!bOtherLibraryWithSamePlaceholderExists)
					{
						stRemovedPlaceholderRedirection = redirection.GetRedirectedPlaceholderResolution(stPlaceholderName);
						redirection.SetRedirectedPlaceholderResolution(stPlaceholderName, null);
					}
				}
				// Items that are not IPlaceholderLibManItem2 record Guid.Empty as their resolver
				// guid.
				removedLibraryList.Add(
					new RemovedPlaceholderLibrary(itemToRemove.Id, itemToRemove.Name,
						((IPlaceholderLibManItem) itemToRemove).DefaultResolution,
						(itemToRemove as IPlaceholderLibManItem2)?.ResolverGuid ?? Guid.Empty, stRemovedPlaceholderRedirection,
						itemToRemove.Namespace, attributes, parameterValues)
					);
			}
			else
				throw new InvalidOperationException("Unknown library type.");
		}

		#region remember actions

		/// <summary>
		/// Encapsulates all information necessary to re-add a removed library.
		/// </summary>
		private abstract class AbstractRemovedLibrary
		{
			/// <summary>
			/// Id the item had before removal; it is handed back to the performer on re-add.
			/// </summary>
			protected long _nItemId;
			protected string _stNamespace;
			protected ExtendedLibManItemAttributes _attributes;
			/// <summary>
			/// May be null when the library manager supplied no parameter values.
			/// </summary>
			protected IDictionary<string, IExpression> _parameterValues;

			/// <summary>
			/// Re-adds the library through the performer and returns the id it has afterwards.
			/// </summary>
			internal abstract long ReAdd(ILibManUndoRedoPerformer undoRedoPerformer);

			protected AbstractRemovedLibrary(long nItemId, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
			{
				_nItemId = nItemId;
				_stNamespace = stNamespace;
				_attributes = attributes;
				_parameterValues = parameterValues;
			}
		}

		/// <summary>
		/// Encapsulates all information necessary to re-add a removed managed library.
		/// </summary>
		private class RemovedManagedLibrary : AbstractRemovedLibrary
		{
			private readonly string _stLibrary;

			public RemovedManagedLibrary(long nItemId, string stLibrary, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
				: base(nItemId, stNamespace, attributes, parameterValues)
			{
				_stLibrary = stLibrary;
			}

			internal override long ReAdd(ILibManUndoRedoPerformer undoRedoPerformer)
			{
				if (undoRedoPerformer == null)
					throw new ArgumentNullException("undoRedoPerformer");
				// Passing false keeps the performer from swapping the restored library for a
				// placeholder library.
				return undoRedoPerformer.DoAddManagedLibrary(_nItemId, _stLibrary, _stNamespace, _attributes, _parameterValues, false);
			}
		}

		/// <summary>
		/// Encapsulates all information necessary to re-add a removed placeholder library.
		/// </summary>
		private class RemovedPlaceholderLibrary : AbstractRemovedLibrary
		{
			private readonly string _stPlaceholderName;
			private readonly string _stDefaultResolution;
			private Guid _resolverGuid;
			private readonly string _removedPlaceholderRedirection;

			public RemovedPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution,
				Guid resolverGuid, string removedPlaceholderRedirection, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
				: base(nItemId, stNamespace, attributes, parameterValues)
			{
				// Leading '#' characters are stripped, so "#Lib" becomes "Lib". This trimmed name
				// is used both to re-add the library and to restore its redirection.
				_stPlaceholderName = stPlaceholderName.TrimStart('#');
				_stDefaultResolution = stDefaultResolution;
				_resolverGuid = resolverGuid;
				_removedPlaceholderRedirection = removedPlaceholderRedirection;
			}

			internal override long ReAdd(ILibManUndoRedoPerformer undoRedoPerformer)
			{
				if (undoRedoPerformer == null)
					throw new ArgumentNullException("undoRedoPerformer");

				var result = undoRedoPerformer.DoAddPlaceholderLibrary(_nItemId, _stPlaceholderName, _stDefaultResolution, _resolverGuid, _stNamespace, _attributes);
				// The redirection is restored only after the library has been re-added, and it is
				// skipped when the library manager or its redirection is unavailable.
				if (_removedPlaceholderRedirection != null)
				{
					var redirection = undoRedoPerformer.ViewListener.GetLibManObject(true)?.PlaceholderRedirection;
					if (redirection != null)
						redirection.SetRedirectedPlaceholderResolution(_stPlaceholderName, _removedPlaceholderRedirection);
				}
				return result;
			}
		}
		#endregion
	}
}
