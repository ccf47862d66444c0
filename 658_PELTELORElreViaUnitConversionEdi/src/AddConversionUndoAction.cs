/*
 * Makes adding one conversion to the editor's unit conversion object undoable. Redo rebuilds the
 * conversion from the captured Conversion and either appends it or inserts it at a given index.
 * Undo removes it by name, both from the model and from the view. Two flags decide whether Redo
 * also touches the view and how the conversion's ID is handled, so the conversion keeps the same
 * ID across repeated undo and redo. The first Redo records the ID the object assigns, and every
 * later Redo writes that recorded ID back.
 */
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    public class AddConversionUndoAction : SingleConversionUndoAction
    {
        /// <summary>
        /// This node-based constructor leaves _bInsertToView false and _iInsertIndex at -1. Its
        /// first Redo therefore appends the conversion to the model without adding a node to the
        /// view.
        /// </summary>
        public AddConversionUndoAction(
            UnitConversionEditor editor,
            ConversionTableNode node
        ) : base(editor, node)
        {
        }

        //Added for the copy and paste process of the conversion nodes.
        public AddConversionUndoAction (
            UnitConversionEditor editor,
            bool bInsertToView,
            IUnitConversionBase conversion,
            int InsertIndex
        ) : base(editor, conversion)
        {
            // The paste path can ask for a view node even on the first Redo. It can also give a
            // fixed position, which any later Redo reuses.
            _bInsertToView = bInsertToView;
            _iInsertIndex = InsertIndex;
        }

        public override string Description
        {
            get
            {
                return "AddConversion";
            }
        }

        protected override object DoUndo()
        {
            // The conversion is found by its name in both places, so Conversion.ConversionName has
            // to match the name it was added under. The model entry is removed before the view
            // node.
            Editor.GetConversionObject(true).RemoveConversion(Conversion.ConversionName);

            // remove node from UI
            Editor.RemoveConversionNodeFromView(Conversion.ConversionName);

            // deselect row in UI
            // - UndoActions.RemoveLast() causes an indirect call to UI.SelectionChanged()
            //   that accesses the [already deleted] explorer node to get the conversion object
            // - deselect the row soon after to prevent access to [deleted] data of undone e.g. described above
            Editor.ClearConversionTypeControlGroupBox();
            Editor.HideAllConditionSettings();
            
            return null;
        }

        protected override object DoRedo()
        {
            // When the object also implements IUnitConversionObject2, the richer CreateConversion
            // is used, so the FB GUID and the convert and reverse method GUIDs are carried over as
            // well. Otherwise only the name, type, setting, condition and condition value are
            // kept.
            IUnitConversionObject iConvObj = Editor.GetConversionObject(true);
            IUnitConversionObject2 iConvObj2 = null;
            if (iConvObj is IUnitConversionObject2)
            {
                iConvObj2 = iConvObj as IUnitConversionObject2;
            }

            IUnitConversionBase newConversion;

            // add the object itself again
            if (_iInsertIndex < 0)
            {
                // A negative index means append. For example, -1 from the node constructor goes to
                // AddConversion, while a pasted index of 2 goes to InsertConversionAt(2, ...).
                if (iConvObj2 == null)
                {
                    newConversion = iConvObj.AddConversion(
                        iConvObj.CreateConversion(Conversion.ConversionName,
                                                  Conversion.ConversionType,
                                                  Conversion.ConversionSetting,
                                                  Conversion.ConversionCondition,
                                                  Conversion.ConditionValue)
                                                  );

                }
                else
                {
                    newConversion = iConvObj2.AddConversion(
                        iConvObj2.CreateConversion(Conversion.ConversionName,
                                                   Conversion.ConversionType,
                                                   Conversion.ConversionSetting,
                                                   Conversion.ConversionCondition,
                                                   Conversion.ConditionValue,
                                                   Conversion.ConversionFBGuid,
                                                   Conversion.MethodConvertGuid,
                                                   Conversion.MethodReverseGuid)
                                                   );
                }
            }
            else
            {
                if (iConvObj2 == null)
                {
                    newConversion = iConvObj.InsertConversionAt(_iInsertIndex,
                        iConvObj.CreateConversion(Conversion.ConversionName,
                                                  Conversion.ConversionType,
                                                  Conversion.ConversionSetting,
                                                  Conversion.ConversionCondition,
                                                  Conversion.ConditionValue)
                                                  );

                }
                else
                {
                    newConversion = iConvObj2.InsertConversionAt
                    (
                         _iInsertIndex, iConvObj2.CreateConversion(Conversion.ConversionName,
                                                   Conversion.ConversionType,
                                                   Conversion.ConversionSetting,
                                                   Conversion.ConversionCondition,
                                                   Conversion.ConditionValue,
                                                   Conversion.ConversionFBGuid,
                                                   Conversion.MethodConvertGuid,
                                                   Conversion.MethodReverseGuid)
                    );
                }
            }

            // add node to UI
            if (_bFirstRedoDone || _bInsertToView)
            {
                // The same _iInsertIndex goes to the view, so the node lands where the model entry
                // was placed. A negative index is passed through as well.
                Editor.AddConversionNodeToView(newConversion, _iInsertIndex);
            }

            // set the ID of the newly added conversion back to the assigned value
            if (_bFirstRedoDone)
            {
                // On every later Redo the conversion is created again, and its ID is set back to
                // the one recorded the first time. This keeps the restored conversion under the
                // same ID it had before the undo.
                iConvObj.SetConversionId(newConversion, ConversionId);
            }
            else
            {
                // The first Redo keeps the ID the conversion object assigned, and SetConversionId
                // reuses it on later redos.
                ConversionId = newConversion.ConversionId;
            }

            Editor.RefreshNode(newConversion);
            Editor.ClearConversionTypeControlGroupBox();
            Editor.HideAllConditionSettings();
            
            // Set last, so the checks above still see the first-call state during the first Redo.
            _bFirstRedoDone = true;
            return null;
        }
       
        /// <summary>
        /// _bFirstRedoDone is false only until the first Redo ends. _iInsertIndex keeps -1, meaning
        /// append, unless the paste constructor sets it.
        /// </summary>
        private bool _bFirstRedoDone = false;
        private bool _bInsertToView = false;
        private int _iInsertIndex = -1;
    }
}
