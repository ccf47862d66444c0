using System.Windows.Forms;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    /// <summary>
    /// Undo restores a snapshot taken during the first redo; redo applies the edited conversion's
    /// fields to the stored entry.
    /// </summary>
    public class EditConversionUndoAction : SingleConversionUndoAction
    {
        private IUnitConversionBase _storedOldInput;
        private string stOldName;
        private string stNewName;
        private bool _bFirstRedoDone;

        public EditConversionUndoAction(
            UnitConversionEditor editor,
            ConversionTableNode node, 
            string OldName
        ) : base(editor, node)
        {
            stOldName = OldName;
            // The node already holds the edited values, so its current name is the new name.
            stNewName = node.Conversion.ConversionName;
        }

        public override string Description
        {
            get
            {
                return "EditConversion";
            }
        }

        protected override object DoUndo()
        {
            // Looked up by the stored conversion's name; this assumes redo has already run,
            // because the snapshot is set there.
            IUnitConversionBase restoredConversion = Editor.GetConversionObject(true).GetConversion(Conversion.ConversionName);

            // ------------------------------------------------------------
            // -> first check if some textbox re-fill is needed

            bool blRefillCondControls = false;
            // A change of conversion type class means the type specific controls must be rebuilt,
            // not only refilled.
            if (_storedOldInput.ConversionType != null)
            {
                if (restoredConversion.ConversionType == null)
                {
                    blRefillCondControls = true;
                }
                // check whether the type of the conversion type differs
                else if(restoredConversion.ConversionType.GetType()!=_storedOldInput.ConversionType.GetType())
                {
                    blRefillCondControls = true;
                }
            }

            bool blRefillCondSettings = false;
            if (_storedOldInput.ConversionCondition != restoredConversion.ConversionCondition)
            {
                blRefillCondSettings = true;
            }

            // ------------------------------------------------------------
            // -> restore

            restoredConversion.ConversionName = _storedOldInput.ConversionName;

            // Checked before the old type is restored, so leaving a type that uses condition
            // settings also forces a refresh of those settings.
            if(restoredConversion.ConversionType is IConversionTypeUsesConditionSetting)
            {
                blRefillCondSettings = true;
            }

            restoredConversion.ConversionType = _storedOldInput.ConversionType;
            restoredConversion.ConversionSetting = _storedOldInput.ConversionSetting;
            restoredConversion.ConversionCondition = _storedOldInput.ConversionCondition;

            // Types that use condition settings keep their values in the type itself, so the plain
            // condition value is cleared.
            if (restoredConversion.ConversionType is IConversionTypeUsesConditionSetting)
            {
                restoredConversion.ConditionValue = string.Empty;
            }
            else
            {
                restoredConversion.ConditionValue = _storedOldInput.ConditionValue;
            }

            // ConversionName might changed
            if (!string.IsNullOrEmpty(stNewName) && !string.IsNullOrEmpty(stOldName))
            {
                Editor.RefreshNode(stNewName, restoredConversion.ConversionName);
            }
            else
            {
                Editor.RefreshNode(restoredConversion);
            }

            // ------------------------------------------------------------
            // -> makesure conversion type settingcontrols being adapted visually

            if (blRefillCondControls)
            {
                // Controls are only rebuilt while the edited row is the one shown in the editor.
                if (Editor.GuiltyLineSelectedToUpdateTheSubControls())
                {
                    Editor.ConversionTypeChanged(restoredConversion, -1);
                    Editor.ReloadTypeControlValues(restoredConversion);
                }
            }

            if (blRefillCondSettings)
            {
                if (restoredConversion.ConversionType is IConversionTypeUsesConditionSetting)
                {
                    IConversionTypeUsesConditionSetting iCondSetting = restoredConversion.ConversionType as IConversionTypeUsesConditionSetting;

                    Control usedTypeControl = Editor.GetCurrentTypeControlControl();
                    if (usedTypeControl != null)
                    {
                        // Passes the snapshot type so the control shows the restored condition
                        // values.
                        iCondSetting.ResetConditionValuesInObjectAndControl(usedTypeControl, _storedOldInput.ConversionType);
                    }
                }
                else
                {
                    if (Editor.GuiltyLineSelectedToUpdateTheSubControls())
                    {
                        Editor.ConditionTypeChanged(restoredConversion.ConversionCondition);
                        Editor.ReloadConversionSettingValues(restoredConversion.ConversionCondition, restoredConversion.ConditionValue);
                    }
                }
            }
            else
            {
                // ConversionSettings can be changed by both Condition and Conversiontype, so there
                // is the need to fill the condition settings. If -e.g.- the conversion type has the 
                // reverse method disabled, the Condition true textbox should be empty since no settings
                // are valid or can be defined in this case. The Conditionsetting control will only
                // be filled with valid values depending on the conversion.IsBiDirectional()-Result
                Editor.ReloadConversionSettingValues(restoredConversion.ConversionCondition, restoredConversion.ConditionValue);
            }
            return null;
        }

        protected override object DoRedo()
        {
            IUnitConversionObject iConvObj = Editor.GetConversionObject(true);

            IUnitConversionBase convToEdit;
            if (!string.IsNullOrEmpty(stOldName))
            {
                // The entry still has its old name before the edit is applied, so look it up by
                // that name when it is known.
                convToEdit = iConvObj.GetConversion(stOldName);
            }
            else
            {
                convToEdit = iConvObj.GetConversion(Conversion.ConversionName);
            }

            // Backup old input in case the undoManager wants to undo this action
            _storedOldInput = (IUnitConversionBase)convToEdit.Clone();
            if (convToEdit.ConversionType != null)
            {
                _storedOldInput.ConversionType = (IConversionType)convToEdit.ConversionType.Clone();
            }

            // ------------------------------------------------------------
            // -> first check if some textbox re-fill is needed

            bool blRefillCondControls = false;
            if (Conversion.ConversionType != null)
            {
                if (convToEdit.ConversionType == null)
                {
                    blRefillCondControls = true;
                }
                // check whether the type of the conversion type differs
                else if(convToEdit.ConversionType.GetType()!=Conversion.ConversionType.GetType())
                {
                    blRefillCondControls = true;
                }
            }

            bool blRefillCondSettings = false;
            if (Conversion.ConversionCondition != convToEdit.ConversionCondition)
            {
                blRefillCondSettings = true;
            }

            // ------------------------------------------------------------
            // -> change conversion

            convToEdit.ConversionName = Conversion.ConversionName;
            // The live entry takes the edited type instance by reference, not a copy.
            convToEdit.ConversionType = Conversion.ConversionType;
            convToEdit.ConversionSetting = Conversion.ConversionSetting;
            convToEdit.ConversionCondition = Conversion.ConversionCondition;

            if (convToEdit.ConversionType is IConversionTypeUsesConditionSetting)
            {
                convToEdit.ConditionValue = string.Empty;
            }
            else
            {
                convToEdit.ConditionValue = Conversion.ConditionValue;
            }

            // ConversionName might changed
            if (_bFirstRedoDone)
            {
                if (!string.IsNullOrEmpty(stOldName))
                {
                    Editor.RefreshNode(stOldName, convToEdit.ConversionName);
                }
                else
                {
                    Editor.RefreshNode(convToEdit);
                }
            }

            // ------------------------------------------------------------
            // -> makesure conversion type settingcontrols being adapted visually

            if (blRefillCondControls)
            {
                if (Editor.GuiltyLineSelectedToUpdateTheSubControls())
                {
                    Editor.ConversionTypeChanged(convToEdit, -1);
                    Editor.ReloadTypeControlValues(convToEdit);
                }
            }

            if (blRefillCondSettings)
            {
                if (convToEdit.ConversionType is IConversionTypeUsesConditionSetting)
                {
                    IConversionTypeUsesConditionSetting iCondSetting = convToEdit.ConversionType as IConversionTypeUsesConditionSetting;

                    Control usedTypeControl = Editor.GetCurrentTypeControlControl();
                    if (usedTypeControl != null)
                    {
                        // On the first redo the control already holds the user's values, so no
                        // previous type is passed; later redos reapply the edited type.
                        if (_bFirstRedoDone)
                        {
                            iCondSetting.ResetConditionValuesInObjectAndControl(usedTypeControl, convToEdit.ConversionType);
                        }
                        else
                        {
                            iCondSetting.ResetConditionValuesInObjectAndControl(usedTypeControl, null);
                        }
                    }
                }
                else
                {
                    if (Editor.GuiltyLineSelectedToUpdateTheSubControls())
                    {
                        Editor.ConditionTypeChanged(convToEdit.ConversionCondition);
                        Editor.ReloadConversionSettingValues(convToEdit.ConversionCondition, convToEdit.ConditionValue);
                    }
                }
            }
            else
            {
                // ConversionSettings can be changed by both Condition and Conversiontype, so there
                // is the need to fill the condition settings. If -e.g.- the conversion type has the 
                // reverse method disabled, the Condition true textbox should be empty since no settings
                // are valid or can be defined in this case. The Conditionsetting control will only
                // be filled with valid values depending on the conversion.IsBiDirectional()-Result
                Editor.ReloadConversionSettingValues(convToEdit.ConversionCondition, convToEdit.ConditionValue);
            }

            // Marks that every later redo is a replay, not the initial execution.
            _bFirstRedoDone = true;
            return null;
        }
    }
}
