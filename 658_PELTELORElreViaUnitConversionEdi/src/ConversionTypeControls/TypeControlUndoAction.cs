/*
 * Records one change of a conversion's type object so it can be undone and redone. Undo and Redo
 * look up the conversion by the node's conversion name in the editor's conversion object, put in
 * the old or new type object, rebuild the setting text from it and refresh the node. They reload
 * the type control's values only when that conversion matches the node selection, and Redo skips
 * this reload on its first call.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls {
	#region class TypeControlUndoAction
    /// <summary>
    /// Class TypeControlUndoAction to make one Undo
    /// </summary>
	public class TypeControlUndoAction : IUndoableAction {
	
		#region member varaibles
		global::PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode		_node;
		IConversionType													_OldTypeObject;
		IConversionType													_NewTypeObject;
		bool															_bFirstRedoDone;
		IConversionTypeControlHost _Hosteditor;
		#endregion
		
		#region ctor
		public TypeControlUndoAction(global::PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode node,
		                             IConversionType OldTypeObject, IConversionType NewTypeObject, IConversionTypeControlHost Hosteditor) {
			this._node = node;
			// Both objects are stored as clones rather than the caller's references; the cast
			// throws if either object isn't ICloneable.
			this._OldTypeObject = (IConversionType)((ICloneable)OldTypeObject).Clone();
			this._NewTypeObject = (IConversionType)((ICloneable)NewTypeObject).Clone();
			this._Hosteditor = Hosteditor;
		}
		#endregion

		#region IUndoableAction Members
		public string Description {
			get { return "TypeControlAction"; }
		}

		public object Undo() {
			UnitConversionEditor editor = _Hosteditor as UnitConversionEditor;
			IUnitConversionBase obj = editor.GetConversionObject(true).GetConversion(this._node.Conversion.ConversionName);
			obj.ConversionType = this._OldTypeObject;
			obj.ConversionSetting = obj.ConversionType.TypeSettingsInfo();
			editor.RefreshNode(obj);
			if(editor.ConversionEqualNodeSelection(obj)){
				editor.ReloadTypeControlValues(obj);
			}
			return null;
		}

		public object Redo() {
			UnitConversionEditor editor = _Hosteditor as UnitConversionEditor;
			IUnitConversionBase obj = editor.GetConversionObject(true).GetConversion(this._node.Conversion.ConversionName);
			obj.ConversionType = this._NewTypeObject;
			obj.ConversionSetting = obj.ConversionType.TypeSettingsInfo();
			editor.RefreshNode(obj);
			// The reload is skipped on the first Redo and is done on every later Redo of a
			// matching conversion.
			if(this._bFirstRedoDone && editor.ConversionEqualNodeSelection(obj)){
			    editor.ReloadTypeControlValues(obj);
			}
			this._bFirstRedoDone = true;
			return null;
		}

		/// <summary>
		/// Never merges, so each instance remains a separate action.
		/// </summary>
		public bool Merge(IUndoableAction action) {
			return false;
		}
		#endregion
	}
	#endregion
}
