using System;
using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
/// <summary>
/// Action to replace an existing managed library item by another managed library.
/// </summary>
	internal class ReplaceManagedLibraryAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// LibManItem id of the managed library that has to be removed.
		/// </summary>
		private long _nOldItemId;

		/// <summary>
		/// Old library name. Initialized in the first call of redo action.
		/// </summary>
		private string _stOldName;

		/// <summary>
		/// New library name. Given in the constructor.
		/// </summary>
		private readonly string _stNewName;

		/// <summary>
		/// The namespace of the old library. Initialized in the first call of redo action.
		/// </summary>
		private string _stNamespace;

		/// <summary>
		/// The extended attributes of the old library. Initialized in the first call of redo action.
		/// </summary>
		private ExtendedLibManItemAttributes _attributes;

		/// <summary>
		/// The parameter values of the old library. Initialized in the first call of redo action.
		/// </summary>
		private Dictionary<string, IExpression> _parameterValues;

		/// <summary>
		/// Session-unique LibManItem id of the new library item. -1 if the library was not
		/// created so far.
		/// </summary>
		private long _nNewItemId = -1;

		#endregion

		/// <summary>
		/// Initializes a new instance of the ReplaceManagedLibraryAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="nItemId">ItemId of the managed library that has to be removed.</param>
		/// <param name="stNewName">Name of the new replacing managed library.</param>
		public ReplaceManagedLibraryAction(ILibManUndoRedoPerformer undoRedoPerformer, long nItemId, string stNewName)
			: base(undoRedoPerformer)
		{
			_nOldItemId = nItemId;
			_stNewName = stNewName;
		}

		/// <summary>
		/// Undoes the DoReplaceManagedLibrary operation. Restores old managed library, removes new library.
		/// </summary>
		/// <returns>Array containing the ItemId of the restored library</returns>
		public override object Undo()
		{
			// Reverses Redo: the new library is deleted first, then the old one is re-added with
			// its saved name, namespace, attributes and parameter values. The returned id replaces
			// _nOldItemId so the next Redo finds it.
			UndoRedoPerformer.DoDelete(_nNewItemId);
			_nOldItemId = UndoRedoPerformer.DoAddManagedLibrary(_nOldItemId, _stOldName, _stNamespace, _attributes, _parameterValues, false);
			return new[] { _nOldItemId };
		}

		/// <summary>
		/// Redoes the DoReplaceManagedLibrary operation. Replaces the library with new version.
		/// </summary>
		/// <returns>Array containing the ItemId of the new library</returns>
		public override object Redo()
		{

			// Name, namespace and attributes are read fresh on every Redo, because Undo may have
			// re-added the old library under the id now held in _nOldItemId.
			ILibManObject9 lmo = this.UndoRedoPerformer.ViewListener.GetLibManObject(false);
			Debug.Assert(lmo != null);
			ILibManItem existingItem = lmo.Find(_nOldItemId);
			Debug.Assert(existingItem != null);
			_stOldName = existingItem.Name;
			_stNamespace = existingItem.Namespace;
			_attributes = ExtendedLibManItemAttributes.CreateFromItem(existingItem);
			ILibManObject11 lmo11 = lmo as ILibManObject11;
			// Parameter values are captured only on the first Redo against an ILibManObject11 and
			// reused afterwards. The new library inherits them.
			if (lmo11 != null && _parameterValues == null)
				_parameterValues = lmo11.GetParameterValues(existingItem.Name);


			// Exchanging the library... 
			UndoRedoPerformer.DoDelete(_nOldItemId);
			// The old item is already deleted at this point. The new library takes over its
			// namespace and attributes. _nNewItemId starts at -1, and passing back the returned id
			// keeps the same id on later Redos.
			_nNewItemId = UndoRedoPerformer.DoAddManagedLibrary(_nNewItemId, _stNewName, _stNamespace, _attributes, _parameterValues, false);
			return new[] { _nNewItemId };
		}
	}
}
