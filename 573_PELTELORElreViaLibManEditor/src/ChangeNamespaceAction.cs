using System;

using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
/// <summary>
/// Action to change the namespace of a library manager item.
/// </summary>
	internal class ChangeNamespaceAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// LibManItem id of the library whose namespace has to be changed. Given in the constructor.
		/// </summary>
		private readonly long _nItemId;

		/// <summary>
		/// The namespace of the library before the change. Initialized in the first call of redo action.
		/// </summary>
		private string _stOldNamespace;

		/// <summary>
		/// The namespace of the library after the change. Given in the constructor.
		/// </summary>
		private readonly string _stNewNamespace;

		#endregion

		/// <summary>
		/// Initializes a new instance of the ChangeNamespaceAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="nItemId">ItemId of the managed library whose namespace has to be changed.</param>
		/// <param name="stNamespace">The new namespace.</param>
		public ChangeNamespaceAction(ILibManUndoRedoPerformer undoRedoPerformer, long nItemId, string stNamespace)
			: base(undoRedoPerformer)
		{
			_nItemId = nItemId;
			_stNewNamespace = stNamespace;
		}

		/// <summary>
		/// Undoes the ChangeNamespace operation. Restores the old version.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the namespace that was just changed</returns>
		public override object Undo()
		{
			// A null old namespace means Redo has not run yet. A null returned by
			// DoChangeNamespace is treated the same way.
			if (_stOldNamespace == null)
				throw new InvalidOperationException("This action has never been redone.");

			UndoRedoPerformer.DoChangeNamespace(_nItemId, _stOldNamespace);
			return new[] { _nItemId };
		}

		/// <summary>
		/// Redoes the ChangeNamespace operation. Sets the new namespace.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the namespace that was just changed</returns>
		public override object Redo()
		{
			// DoChangeNamespace returns the namespace it replaced. Capturing it on every Redo
			// makes Undo restore the value that was current just before.
			_stOldNamespace = UndoRedoPerformer.DoChangeNamespace(_nItemId, _stNewNamespace);
			return new[] { _nItemId };
		}
	}
}
