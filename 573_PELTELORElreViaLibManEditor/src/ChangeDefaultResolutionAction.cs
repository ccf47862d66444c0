using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
/// <summary>
/// Action to change the default resolution of a placeholder library item.
/// </summary>
	internal class ChangeDefaultResolutionAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// LibManItem id of the placeholder library whose default resolution has to be changed.
		/// Given in the constructor.
		/// </summary>
		private readonly long _nItemId;

		/// <summary>
		/// The old default resolution of the library. Initialized in the first call of redo action.
		/// </summary>
		private string _stOldDefaultResolution;

		/// <summary>
		/// The new default resolution of the library.
		/// </summary>
		private string _stNewDefaultResolution;

		#endregion

		/// <summary>
		/// Initializes a new instance of the ChangeDefaultResolutionAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="nItemId">ItemId of the placeholder library whose default resolution has to be changed.</param>
		/// <param name="stDefaultResolution">The new default resolution.</param>
		public ChangeDefaultResolutionAction(ILibManUndoRedoPerformer undoRedoPerformer, long nItemId, string stDefaultResolution)
			: base(undoRedoPerformer)
		{
			_nItemId = nItemId;
			_stNewDefaultResolution = stDefaultResolution;
		}

		/// <summary>
		/// Undoes the ChangeDefaultResolution operation. Restores the old version.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the default resolution that was just changed</returns>
		public override object Undo()
		{
			// Each call returns the resolution it replaced. Undo refreshes the new value and Redo
			// refreshes the old one, so repeated swapping keeps both current.
			_stNewDefaultResolution = UndoRedoPerformer.DoChangeDefaultResolution(_nItemId, _stOldDefaultResolution);
			return new[] { _nItemId };
		}

		/// <summary>
		/// Redoes the ChangeDefaultResolution operation. Sets the new default resolution.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the default resolution that was just changed</returns>
		public override object Redo()
		{
			// The value captured here is what Undo will restore.
			_stOldDefaultResolution = UndoRedoPerformer.DoChangeDefaultResolution(_nItemId, _stNewDefaultResolution);
			return new[] { _nItemId };
		}
	}
}
