using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
/// <summary>
/// Action to change the extended attributes of a library manager item.
/// </summary>
	internal class ChangeExtendedAttributesAction : AbstractLibManAction
	{
		#region private fields

		/// <summary>
		/// LibManItem id of the managed library that has to be changed.
		/// </summary>
		private readonly long _nItemId;

		/// <summary>
		/// The extended attributes of this library manager item before the change.
		/// </summary>
		private ExtendedLibManItemAttributes _oldAttributes;

		/// <summary>
		/// The extended attributes of this library manager item after the change.
		/// </summary>
		private ExtendedLibManItemAttributes _newAttributes;

		#endregion

		/// <summary>
		/// Initializes a new instance of the ChangeExtendedAttributesAction class.
		/// </summary>
		/// <param name="undoRedoPerformer">ILibManUndoRedoPerformer used to change the library manager's underlying data.</param>
		/// <param name="nItemId">ItemId of the managed library whose attributes have to be changed.</param>
		/// <param name="attributes">The new attributes.</param>
		public ChangeExtendedAttributesAction(ILibManUndoRedoPerformer undoRedoPerformer, long nItemId, ExtendedLibManItemAttributes attributes)
			: base(undoRedoPerformer)
		{
			// Only the new attributes are known up front. The old ones are captured from the item
			// by the first Redo.
			_nItemId = nItemId;
			_newAttributes = attributes;
		}

		/// <summary>
		/// Undoes the ChangeExtendedAttributes operation. Restores the old version.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the attributes that were just changed</returns>
		public override object Undo()
		{
			// Each call hands back the attributes it replaced through the out parameter. Undo
			// refreshes _newAttributes and Redo refreshes _oldAttributes, so the pair keeps
			// swapping and both stay current.
			UndoRedoPerformer.DoChangeExtendedAttributes(_nItemId, _oldAttributes, out _newAttributes);
			return new[] { _nItemId };
		}

		/// <summary>
		/// Redoes the ChangeExtendedAttributes operation. Sets the new attributes.
		/// </summary>
		/// <returns>Array containing the ItemId of the item with the attributes that were just changes.</returns>
		public override object Redo()
		{
			UndoRedoPerformer.DoChangeExtendedAttributes(_nItemId, _newAttributes, out _oldAttributes);
			return new[] { _nItemId };
		}
	}
}
