/*
 * Provides a Windows Forms editor for a unit-conversion object. A tree-table lists the
 * conversions, and for a single selected row a settings group box shows a control created by that
 * conversion's type, plus one of three condition panels. One meta object is cached:
 * GetObjectToRead loads a read-only copy, GetObjectToModify swaps in a modifiable copy, and Save
 * writes it back and empties the cache. Table edits reach the editor as model events and are
 * turned into undoable actions recorded in one undo manager. Find/replace positions are long
 * values that PositionHelper splits into a conversion position and a short field offset, which
 * Select, GetSelection and UndoableReplace decode and rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.UnitConversionEditor.ConditionSettingControls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    /// <summary>
    /// Two help topics are attached to the editor, one per attribute instance.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_unit_conversion.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/core_unitconversion_editor_home.htm")]
    public class UnitConversionEditor : UserControl, IEditorView, IEditor, IConversionTypeControlHost, IEditorBasedFindReplace, IRefactoringCommandContext
    {
        /// <summary>
        /// Stays -1 until SetObject runs. Together with _objectGuid it is the identity used by
        /// Equals, GetHashCode and every object-manager lookup.
        /// </summary>
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Cached meta object. Null means nothing has been fetched yet or the last Save consumed
        /// it. It holds either a read-only or a modifiable copy, and IsObjectToModify tells them
        /// apart.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// One undo manager per editor instance, created together with the field.
        /// ExecuteUndoAction, PerformUndoAction and the compound actions of Replace and Paste all
        /// record into it, and CanExecuteStandardCommand reads its CanUndo and CanRedo.
        /// </summary>
        private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();
        /// <summary>
        /// Maps a factory Index to its factory. AllConversionTypeFactories fills it, and only the
        /// first factory seen for an index is kept.
        /// </summary>
        private Hashtable _htConversionTypeFactories = new Hashtable();
        /// <summary>
        /// Caches one conversion-type instance per factory index. GetIndexByConversionType searches
        /// it backwards, matching by runtime type.
        /// </summary>
        private Hashtable _htConversionTypes = new Hashtable();
        /// <summary>
        /// Null until the first DoReloadTable. Each reload creates a new model and replaces this
        /// one.
        /// </summary>
        private ConversionTableModel _model = null;
        /// <summary>
        /// Updated by the tree-table's GotFocus and LostFocus handlers. It decides whether delete,
        /// copy and cut act on whole table rows or go to the current type control.
        /// </summary>
        private bool _bFocusInMainTTV = false;
        /// <summary>
        /// Row chosen by the last Select call. Select resets it to null first, and while it is null
        /// GetSelection reports position -1 with length 0.
        /// </summary>
        private ConversionTableNode _Selectednode;

        private System.ComponentModel.IContainer components = null;
        private TreeTableView _ttvConversions;
        private GroupBox _grSetting;
        private GroupBox _grCondValue;
        private ConditionVariableControl _pCondVariable;
        private ConditionLanguageControl _pCondLanguage;
        private Label _labCondTrue;
        private SplitContainerDpiAware _splitContainerConversion;

        public UnitConversionEditor()
        {
            InitializeComponent();
        }
        #region IEditorView Members

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Only stores the two identifiers. The cached _metaObject is not cleared and the table is
        /// not rebuilt here; the view changes only when Reload runs.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Fills the cache with a read-only copy if it is empty, then rebuilds the table model. If
        /// the cache already holds a modifiable copy, that copy is kept and shown.
        /// </summary>
        public void Reload()
        {
            GetObjectToRead();
            DoReloadTable();
        }

        /// <summary>
        /// Writes back only when the cached object is a modifiable copy; a read-only cache stays
        /// untouched. After a successful SetObject the cache is set to null so the next access
        /// fetches again. If SetObject throws, the cache keeps the copy.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);                
                _metaObject = null;
            }
        }

        /// <summary>
        /// Fetches lazily. It returns whatever is cached, which can be a modifiable copy left by an
        /// earlier GetObjectToModify.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            
            return _metaObject;
        }

        /// <summary>
        /// Returns the cached object when it is already modifiable. Otherwise it replaces the
        /// cache, even a read-only copy, with a new modifiable copy. Any exception from the object
        /// manager is swallowed and null is returned. GetConversionObject(true) and the model event
        /// handlers treat null as "cannot modify" and fall back to a reload.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                {
                    return _metaObject;
                }
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                return _metaObject;
            }
            catch
            {
                //nothing to do;
            }

            // Reached only after the object manager threw while fetching a modifiable copy.
            return null;
        }
        
        public ConversionTableModel Model
        {
            get { return _model; }
        }

        #endregion



        #region IEditor Members

        public IEditor Editor
        {
            get { return this; }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Moves focus to the field described by a find position. The long is split into a base
        /// position and a short offset. The base is given to a conversion-position helper, which
        /// exposes the conversion id and flags naming the part: type setting, type-used condition
        /// value, condition value, or conversion name. That part is then selected in the matching
        /// control.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            // Nothing can be selected while the object cannot be read.
            if (GetConversionObject(false) == null)
            {
                return;
            }

            try
            {
                // Paired with EndUpdate in the finally block, so each early return below still
                // ends the update.
                _ttvConversions.BeginUpdate();
                // Cleared before any check, so a position that fails to resolve leaves
                // GetSelection reporting no selection.
                _Selectednode = null;

                // A non-positive position or a zero length only clears the selection.
                if (nPosition <= 0 || nLength == 0)
                {
                    return;
                }

                long splitPos;
                short nRelPos;
                // Splits the combined value into the base position of the conversion part and a
                // short relative offset inside that field's text.
                PositionHelper.SplitPosition(nPosition, out splitPos, out nRelPos);
                IUnitConversionSourcePosition2 convPos = APEnvironment.CreateUnitConversionPosition();
                // Setting Position makes the helper decode the conversion id and the part flags
                // read below.
                convPos.Position = splitPos;

                if (convPos.ConversionId < 0)
                {
                    //wrong conversion id
                    return;
                }

                // If the id matches no row, the empty row is selected instead.
                _Selectednode = _model.GetNodeByConversionId(convPos.ConversionId);
                if (_Selectednode == null)
                {
                    _Selectednode = _model.GetEmptyNode();
                }
                if (_Selectednode != null)
                {
                    TreeTableViewNode ttvNode = _ttvConversions.GetViewNode(_Selectednode);

                    if (ttvNode != null)
                    {
                        _ttvConversions.Focus();
                        // Clears the old selection and empties the type and condition areas before
                        // the target row is selected and focused.
                        _ttvConversions.DeselectAll();
                        HideAllConditionSettings();
                        ClearConversionTypeControlGroupBox();

                        ttvNode.Selected = true;
                        ttvNode.Focus(0);

                        // The type-setting part goes to the conversion type, together with the
                        // current type control, the entry, the offset and the length. Nothing
                        // happens when no type control is shown.
                        if (convPos.ConversionType)
                        {
                            if (_Selectednode.Conversion.ConversionType is IConversionTypeUsesErrorPosition2)
                            {
                                Control senderControl = GetCurrentTypeControlControl();
                                IConversionTypeUsesErrorPosition2 typeUsesError = _Selectednode.Conversion.ConversionType as IConversionTypeUsesErrorPosition2;
                                if (senderControl != null)
                                {
                                    typeUsesError.Select2(senderControl,convPos.InfoEntry, nRelPos, nLength);                            
                                }
                            }
                        }
                        else if (convPos.TypeUsesConditionSetting)
                        {
                            if (_Selectednode.Conversion.ConversionType is IConversionTypeUsesConditionSetting2)
                            {
                                Control senderControl = GetCurrentTypeControlControl();
                                IConversionTypeUsesConditionSetting2 typeUsesCond = _Selectednode.Conversion.ConversionType as IConversionTypeUsesConditionSetting2;
                                // For a type that uses condition settings, the position names
                                // either a referenced conversion name or one side of a condition
                                // value.
                                if (convPos.SwitchableTypeRefConversionName)
                                {
                                    if (senderControl != null)
                                    {
                                        typeUsesCond.SelectRefConversion(senderControl, convPos.InfoEntry,nRelPos, nLength);                            
                                    }
                                }
                                else
                                {
                                    if (senderControl != null)
                                    {
                                        typeUsesCond.SelectValue(senderControl, convPos.InfoEntry);                            
                                    }
                                   
                                    // The left condition value maps to sub-index 1 and the right
                                    // one to sub-index 2, as SelectConditionValue expects.
                                    if (convPos.ConditionSettingValueLeft)
                                    {
                                        SelectConditionValue(_Selectednode.Conversion.ConversionCondition, 1, nRelPos, nLength);
                                    }
                                    else
                                    {
                                        SelectConditionValue(_Selectednode.Conversion.ConversionCondition, 2, nRelPos, nLength);
                                    }

                                }
                            }
                        }
                        else
                        {
                            if (convPos.ConditionSetting)
                            {
                                // For a plain condition setting, InfoEntry already holds the
                                // sub-index (1 for language or left variable, 2 for right
                                // variable).
                                SelectConditionValue(_Selectednode.Conversion.ConversionCondition, convPos.InfoEntry, nRelPos, nLength);
                            }
                            else if (convPos.ConversionName)
                            {
                                // The name sits in column 0. ControlPositionHelper packs the
                                // offset and length into the single value the tree-table expects.
                                _ttvConversions.SetEditPositionOffset(ttvNode, 0, ControlPositionHelper.CombinePosition(nRelPos, nLength), false);
                            }
                        }
                    }
                }
            }
            finally
            {
                _ttvConversions.EndUpdate();
            }               
        }

        /// <summary>
        /// Rebuilds a find position for the current selection by trying, in order: the type's
        /// error-position selection, the type's condition-setting selection, the plain condition
        /// panels, and finally the name cell. Position -1 means no part was found. Example: the
        /// caret at offset 3 with 4 characters selected in the name cell gives iPos 3 and nLength
        /// 4, combined with a conversion position whose ConversionName flag is set.
        /// </summary>
        public void GetSelection(out long lPosition, out int nLength)
        {
            if (_Selectednode != null)
            {
                lPosition = -1;
                nLength = 0;
                if (_Selectednode != null)
                {
                    IUnitConversionSourcePosition2 convPos = APEnvironment.CreateUnitConversionPosition();
                    // Starts from the row's conversion id, and each branch below adds its part
                    // flags to the same position object.
                    convPos.ConversionId = _Selectednode.Conversion.ConversionId;

                    nLength = 0;
                    // Types that report error positions give the position through GetSelection2,
                    // which fills convPos with their part details.
                    if (_Selectednode.Conversion.ConversionType is IConversionTypeUsesErrorPosition2)
                    {
                        IConversionTypeUsesErrorPosition2 usesError = _Selectednode.Conversion.ConversionType as IConversionTypeUsesErrorPosition2;

                        Control senderControl = GetCurrentTypeControlControl();
                        if (senderControl != null)
                        {
                            lPosition = usesError.GetSelection2(senderControl, out nLength, convPos);
                        }
                    }

                    if (_Selectednode.Conversion.ConversionType is IConversionTypeUsesConditionSetting2)
                    {
                        IConversionTypeUsesConditionSetting2 usesCond = _Selectednode.Conversion.ConversionType as IConversionTypeUsesConditionSetting2;
                        Control senderControl = GetCurrentTypeControlControl();
                        if (senderControl != null)
                        {
                            lPosition = usesCond.GetSelection(senderControl, out nLength);
                        }
                        // At this point nLength holds the row returned by the type's GetSelection,
                        // or, when no type control is shown, whatever the previous branch left. -1
                        // skips the condition-value lookup.
                        int iRow = nLength;
                        if (iRow != -1)
                        {
                            lPosition = GetSelectionConditionValueUsedByType(_Selectednode.Conversion.ConversionCondition, out nLength, convPos, iRow);
                        }
                    }
                    // Falls back to the language or variable panels when no type part was
                    // selected.
                    if (lPosition == -1)
                    {
                        lPosition = GetSelectionConditionValue(_Selectednode.Conversion.ConversionCondition, out nLength, convPos);
                    }
                    
                    // The name cell is used only when exactly one row is selected.
                    if (lPosition == -1 && _ttvConversions.SelectedNodes.Count == 1)
                    {
                        TreeTableViewNode[] selNodes = new TreeTableViewNode[_ttvConversions.SelectedNodes.Count];
                        int iColumn = 0;
                        // The focused row, not the first selected one, supplies the name-cell
                        // offset.
                        TreeTableViewNode selNode = _ttvConversions.GetFocusedNode(out iColumn);
                        convPos.ConversionName = true;
                        convPos.InfoEntry = 0;
                        long position = _ttvConversions.GetEditPositionOffset(selNode, 0);
                        int iPos = 0;
                        nLength = 0;
                        // Unpacks the column-0 edit offset into a character position and a length.
                        // The position is narrowed to short to fit PositionHelper.CombinePosition.
                        ControlPositionHelper.SplitPosition(position, out iPos, out nLength);
                        lPosition = PositionHelper.CombinePosition(convPos.Position, (short)iPos);
                    }
                }
            }
            else
            {
                lPosition = -1;
                nLength = 0;                
            }
        }

        /// <summary>
        /// Every pair of positions is reported as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        /// <summary>
        /// Decodes the position the same way Select does and applies the replacement to a clone of
        /// the row's conversion inside a compound undo step named "Replace". The finally block
        /// always saves with commit and reloads, even if a branch throws. Returns false only for a
        /// negative conversion id or an unknown row; otherwise it returns true, even when no branch
        /// matched the position flags.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            long splitPos;
            short nRelPos;
            PositionHelper.SplitPosition(nPosition, out splitPos, out nRelPos);           

            IUnitConversionSourcePosition2 convPos = APEnvironment.CreateUnitConversionPosition();
            convPos.Position = splitPos;

            if(convPos.ConversionId < 0)
            {
                //wrong conversion id
                return false;
            }

            ConversionTableNode selNode = _model.GetNodeByConversionId(convPos.ConversionId);
            string oldName = string.Empty;

            if (selNode == null)
            {
                return false;
            }

            // The row's conversion is cloned so the node stays unchanged until an undo action or
            // the name branch applies the result. The conversion must implement ICloneable, or
            // this cast throws.
            IUnitConversionBase oldConversion = (IUnitConversionBase)((ICloneable)selNode.Conversion).Clone();
            
            if (selNode != null)
            {
                try
                {
                    _ttvConversions.BeginUpdate();
                    _undoMgr.BeginCompoundAction("Replace");

                    if (oldConversion != null)
                    {
                        if (convPos.ConversionType)
                        {
                            if (oldConversion.ConversionType is IConversionTypeUsesErrorPosition2)
                            {
                                IConversionType oldType = oldConversion.ConversionType;
                                // The type is cloned and Replace runs on the clone. The undo
                                // action holds both the old and the new type, so undo can restore
                                // the old one.
                                IConversionType newType = (IConversionType)((System.ICloneable)oldType).Clone();
                                newType = ((IConversionTypeUsesErrorPosition2)newType).Replace(convPos.InfoEntry, nRelPos, nLength, stReplacement);
                                IUndoableAction act = new TypeControlUndoAction(selNode, oldType, newType, this);
                                ExecuteUndoAction(act);
                            }
                            // The clone's ConversionSetting is refreshed from its type's settings
                            // info for every type-setting position, whether or not the type
                            // supports error positions.
                            oldConversion.ConversionSetting = oldConversion.ConversionType.TypeSettingsInfo();
                        }
                        else if (convPos.TypeUsesConditionSetting)
                        {
                            if (oldConversion.ConversionType is IConversionTypeUsesConditionSetting2)
                            {
                                string oldValue = string.Empty;
                                string newValue = string.Empty;
                                // The text at the entry is captured before the replace, but only
                                // when the type can report position text. Otherwise both texts
                                // stay empty.
                                if(oldConversion.ConversionType is IConversionTypeUsesErrorPosition)
                                {
                                    oldValue = (oldConversion.ConversionType as IConversionTypeUsesErrorPosition).GetPositionText(convPos.InfoEntry);
                                }

                                IConversionTypeUsesConditionSetting2 usesCond = (IConversionTypeUsesConditionSetting2)oldConversion.ConversionType;
                                if (!convPos.SwitchableTypeRefConversionName)
                                {
                                    // For a condition value, the replaced type is stored in the
                                    // clone, and the before and after texts become a
                                    // condition-setting undo action.
                                    oldConversion.ConversionType = usesCond.Replace(convPos.InfoEntry, convPos.ConditionSettingValueLeft, true, nRelPos, nLength, stReplacement,false,null,0);
                                    if (oldConversion.ConversionType is IConversionTypeUsesErrorPosition)
                                    {
                                        newValue = (oldConversion.ConversionType as IConversionTypeUsesErrorPosition).GetPositionText(convPos.InfoEntry);
                                    }
                                    IUndoableAction act = new ConditionSettingUndoAction(selNode, oldValue, newValue, this);
                                    ExecuteUndoAction(act);
                                }
                                else
                                {
                                    // For a referenced conversion name, the row's type control is
                                    // shown first so Replace receives a live control and the
                                    // conversion id. No undo action is recorded on this path.
                                    ShowNewTypeControlByNode(selNode);
                                    Control senderControl = GetCurrentTypeControlControl();
                                    oldConversion.ConversionType = usesCond.Replace(convPos.InfoEntry, convPos.ConditionSettingValueLeft, false, nRelPos, nLength, stReplacement, true,senderControl,convPos.ConversionId);
                                }
                            }
                        }
                        else if (convPos.ConditionSetting)
                        {
                            // Only ExpectedValue conditions are edited in place. Other condition
                            // kinds are left unchanged.
                            if (oldConversion.ConversionCondition == ConversionCondition.ExpectedValue)
                            {
                                string oldValue = oldConversion.ConditionValue;

                                oldConversion = ReplaceInConditionValue(oldConversion, convPos.InfoEntry, nRelPos, nLength, stReplacement);

                                IUndoableAction act = new ConditionSettingUndoAction(selNode, oldValue, oldConversion.ConditionValue, this);
                                ExecuteUndoAction(act);
                            }
                        }
                        else if (convPos.ConversionName)
                        {
                            // The name is edited with Remove then Insert at the relative offset.
                            // Example: "Temp_C" with offset 5, length 1 and replacement "F"
                            // becomes "Temp_" and then "Temp_F". The clone is then put on the
                            // node, and OnConversionChanged records an edit action carrying the
                            // old name.
                            oldName = selNode.Conversion.ConversionName;
                            string newName = oldConversion.ConversionName;
                            newName = newName.Remove(nRelPos, nLength);
                            newName = newName.Insert(nRelPos, stReplacement);
                            oldConversion.ConversionName = newName;
                            selNode.Conversion = oldConversion;
                            OnConversionChanged(selNode, oldName);
                        }
                    }
                }
                finally
                {
                    // The order is: close the compound step, end the table update, commit the
                    // modifiable copy (which clears the cache), then Reload, which fetches a
                    // read-only copy and rebuilds the model.
                    _undoMgr.EndCompoundAction();
                    _ttvConversions.EndUpdate();

                    Save(true);
                    Reload();
                }
            }
            return true;
        }

        /// <summary>
        /// Condition values have the form "left==right". The first '=' is removed and the rest is
        /// split at '=', so "x==5" gives idx 1, then "x=5", then ["x","5"]. InfoEntry 1 edits the
        /// left part and 2 the right, and the result is rebuilt with "==". A null or empty value is
        /// returned unchanged.
        /// </summary>
        private IUnitConversionBase ReplaceInConditionValue(IUnitConversionBase conversion, int InfoEntry, short nPosOffset, int nLength, string stReplacement)
        {
            if (!string.IsNullOrEmpty(conversion.ConditionValue))
            {
                string conVal = conversion.ConditionValue;
                int idx = conVal.IndexOf('=');
                string[] splitted = conVal.Remove(idx, 1).Split('=');
               
                if (splitted != null)
                {
                    string value1 = string.Empty;
                    string value2 = string.Empty;
                    if (splitted.Length >= 1)
                    {
                        value1 = splitted[0];
                    }
                    if (splitted.Length >= 2)
                    {
                        value2 = splitted[1];
                    }
                    if (InfoEntry == 1)
                    {
                        if (splitted.Length >= 1)
                        {
                            value1 = ReplaceString(value1, nPosOffset, nLength, stReplacement);
                        }
                    }
                    else if (InfoEntry == 2)
                    {
                        if (splitted.Length >= 2)
                        {
                            value2 = ReplaceString(value2, nPosOffset, nLength, stReplacement);
                        }
                    }
                    // The string is rebuilt even when InfoEntry is neither 1 nor 2, so such a call
                    // only normalises the value to "left==right".
                    conversion.ConditionValue = string.Format("{0}=={1}", value1, value2);
                }
            }
            return conversion;
        }

        /// <summary>
        /// Remove and then Insert at the same offset. The offset and length must lie inside value,
        /// or String.Remove throws ArgumentOutOfRangeException.
        /// </summary>
        private string ReplaceString(string value, short nPosOffset, int nLength, string stReplacement)
        {
            return value.Remove(nPosOffset, nLength).Insert(nPosOffset, stReplacement);
        }

        #endregion

        #region IEditorBasedFindReplace Members

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IView Members

        /// <summary>
        /// The editor has no extra panes.
        /// </summary>
        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Caption and Description query the object manager on each read, so a rename shows up
        /// without reloading.
        /// </summary>
        public string Caption
        {
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
        }
              
        public string Description
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
        }
        
        /// <summary>
        /// Both icons are loaded by resource name from this assembly on every read.
        /// </summary>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.UnitConversion_Editor.ico"); }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.UnitConversion_EditorLarge.ico"); }
        }
        
        /// <summary>
        /// Undo and redo follow the undo manager. Delete, copy and cut are enabled for selected
        /// rows while the table has focus; otherwise they are asked of the current type, if it
        /// implements IConversionTypeStandardCommand, using the first control in the settings box.
        /// Paste is enabled whenever the clipboard holds conversion data, whatever has focus. All
        /// other commands return false.
        /// </summary>
        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            if (commandGuid == Guids.EditUndo)
            {
                return _undoMgr.CanUndo;
            }
            else if (commandGuid == Guids.EditRedo)
            {
                return _undoMgr.CanRedo;
            }
            else if (commandGuid == Guids.EditDelete)
            {                
                // SelectedNodes drops the empty row and child rows, so selecting only the empty
                // row disables the command.
                if(SelectedNodes.Length > 0 && _bFocusInMainTTV)
                {
                    return true;
                }
                else if(_grSetting.Controls.Count > 0 && !_bFocusInMainTTV )
                {
                    IConversionType currentType = GetCurrentTypeControlType();
                    if(currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        return (currentType as IConversionTypeStandardCommand).CanExecuteStandardCommand(commandGuid, currentControl);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (commandGuid == Guids.EditCopy)
            {
                if(SelectedNodes.Length > 0 && _bFocusInMainTTV)
                {
                    return true;
                }
                else if(_grSetting.Controls.Count > 0 && !_bFocusInMainTTV )
                {
                    IConversionType currentType = GetCurrentTypeControlType();
                    if(currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];                        
                        return (currentType as IConversionTypeStandardCommand).CanExecuteStandardCommand(commandGuid, currentControl);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (commandGuid == Guids.EditCut)
            {
                if (SelectedNodes.Length > 0 && _bFocusInMainTTV)
                {
                    return true;
                }
                else if (_grSetting.Controls.Count > 0 && !_bFocusInMainTTV)
                {
                    IConversionType currentType = GetCurrentTypeControlType();
                    if (currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        return (currentType as IConversionTypeStandardCommand).CanExecuteStandardCommand(commandGuid, currentControl);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (commandGuid == Guids.EditPaste)
            {
                // Clipboard access in Windows Forms has to run on an STA thread.
                IDataObject data = Clipboard.GetDataObject();
                if (data == null)
                    return false;
                else if (data.GetData("ConversionValues") is byte[])
                {
                    return true;                    
                }
                else if (_grSetting.Controls.Count > 0)
                {
                    IConversionType currentType = GetCurrentTypeControlType();
                    if (currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        return (currentType as IConversionTypeStandardCommand).CanExecuteStandardCommand(Guids.EditPaste, currentControl);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }            
            return false; 
        }


        /// <summary>
        /// Dispatches without checking CanExecuteStandardCommand; each helper does its own checks.
        /// </summary>
        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
            {
                DeleteConversions();
            }
            else if (commandGuid == Guids.EditUndo)
            {
                UndoConversions();
            }
            else if (commandGuid == Guids.EditRedo)
            {
                RedoConversions();                
            }
            else if (commandGuid == Guids.EditCopy)
            {
                CopyToClipboard();
            }
            else if (commandGuid == Guids.EditCut)
            {
                CutToClipboard();
            }
            else if (commandGuid == Guids.EditPaste)
            {
                PasteFromClipboard();                                
            }
        }

        /// <summary>
        /// The editor can only be shown as a document.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        #endregion

        #region EditorCommands
        /// <summary>
        /// Redo applies the action at once, then it is recorded. Its own compound step makes it one
        /// undo entry. A null action is ignored.
        /// </summary>
        public void ExecuteUndoAction(IUndoableAction action)
        {
            if (action != null)
            {
                try
                {
                    _undoMgr.BeginCompoundAction(string.Empty);
                    action.Redo();
                    _undoMgr.AddAction(action);
                }
                finally
                {
                    _undoMgr.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Runs the actions in array order as one undo entry. If one throws, the finally block
        /// still closes the compound, and the actions already run stay recorded.
        /// </summary>
        public void ExecuteCompoundUndoAction(IUndoableAction[] actions)
        {
            if (actions != null)
            {
                try
                {
                    _undoMgr.BeginCompoundAction(string.Empty);

                    foreach (IUndoableAction action in actions)
                    {
                        action.Redo();
                        _undoMgr.AddAction(action);
                    }
                }
                finally
                {
                    _undoMgr.EndCompoundAction();
                }
            }
        }
        #endregion

        #region IRefactoringCommandContext Members

        /// <summary>
        /// A focused row offers a rename refactoring, using the row's conversion name and this
        /// object's guid. Without a focused row no refactoring is offered. The cast assumes each
        /// model node is a ConversionTableNode.
        /// </summary>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            int iColumn = 0;
            TreeTableViewNode selNode = _ttvConversions.GetFocusedNode(out iColumn);
            if (selNode != null)
            {
                ConversionTableNode conversion = (ConversionTableNode)_ttvConversions.GetModelNode(selNode);
                stDescription = conversion.Conversion.ConversionName;
                signatureGuid = this.ObjectGuid;
                return RefactoringContextType.RenameSignature;
            }
            else
            {
                stDescription = string.Empty;
                signatureGuid = Guid.Empty;
                return RefactoringContextType.Nothing;
            }
        }

        #endregion

        /// <summary>
        /// Two editors are equal when they show the same object in the same project. GetHashCode
        /// XORs the same two values, so equal editors hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            UnitConversionEditor other = obj as UnitConversionEditor;
            return other != null && _nProjectHandle == other._nProjectHandle && _objectGuid == other._objectGuid;
        }

        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        #region private method

        /// <summary>
        /// Rebuilds the table model. The old model's handlers are detached before it is dropped.
        /// The new model is created with this editor, initialized, attached and assigned to the
        /// view. Condition panels are hidden and re-initialized and the type box is emptied.
        /// Exceptions are swallowed, and EndUpdate has its own try so the finally block cannot
        /// throw.
        /// </summary>
        private void DoReloadTable()
        {
            try
            {
                _ttvConversions.BeginUpdate();
                if (_model != null)
                {
                    DetachFromModel();
                    _model = null;
                    _ttvConversions.Model = null;
                }

                _model = new ConversionTableModel(this);
                // Handlers are attached after Initialize, so model events raised during Initialize
                // would not reach them.
                _model.Initialize();
                AttachToModel();
                _ttvConversions.Model = _model;

                HideAllConditionSettings();
                InitializeConditionSettingControls(_nProjectHandle, _objectGuid);
                ClearConversionTypeControlGroupBox();               
            }
            catch
            {
            }
            finally
            {
                try
                {
                    _ttvConversions.EndUpdate();
                }
                catch { }
            }
        }

        /// <summary>
        /// With true, the cache is replaced by a modifiable copy; with false, the current cache is
        /// used. Returns null when no meta object is available. Throws ArgumentException when the
        /// object is not a unit-conversion object.
        /// </summary>
        internal IUnitConversionObject GetConversionObject(bool bToModify)
        {
            IMetaObject pMetaObject = null;

            if (bToModify)
            {
                pMetaObject = GetObjectToModify();
            }
            else
            {
                pMetaObject = GetObjectToRead();
            }
            
            if (pMetaObject != null)
            {
                IUnitConversionObject pConversionObject = pMetaObject.Object as IUnitConversionObject;                

                if (pConversionObject == null)
                {
                    throw new ArgumentException("Wrong object type for UnitConversionObject");
                }
                return pConversionObject;
            }
            return null;
        }

        /// <summary>
        /// A modifiable copy is requested before undoing, so the undone actions change that copy.
        /// Without one, nothing is undone.
        /// </summary>
        private void UndoConversions()
        {
            string next = _undoMgr.NextUndoAction;

            if (GetConversionObject(true) != null)
            {
                try
                {
                    _ttvConversions.BeginUpdate();
                    _undoMgr.Undo();
                }
                finally
                {
                    _ttvConversions.EndUpdate();                    
                }
            }                   
        }


        /// <summary>
        /// Same flow as undo: redo runs only when a modifiable copy can be obtained.
        /// </summary>
        private void RedoConversions()
        {
            string next = _undoMgr.NextRedoAction;

            if (GetConversionObject(true) != null)
            {
                try
                {

                    _ttvConversions.BeginUpdate();
                    _undoMgr.Redo();
                }
                finally
                {
                    _ttvConversions.EndUpdate();
                }
            }                  

        }

        /// <summary>
        /// With table focus, the selected rows are removed through one RemoveConversionUndoAction,
        /// recorded directly and not wrapped in a compound step. Without table focus, delete goes
        /// to the current type control when its type implements IConversionTypeStandardCommand.
        /// </summary>
        private void DeleteConversions()
        {
            IUnitConversionObject convObject = GetConversionObject(true);           

            if(convObject == null)
            {
                return;
            }

            if (_bFocusInMainTTV)
            {
                ConversionNodeNameAndIndex[] selConversions = SelectedConversions;

                if (selConversions.Length == 0)
                {
                    return;
                }
                else
                {
                    try
                    {
                        _ttvConversions.BeginUpdate();
                        PerformUndoAction(new RemoveConversionUndoAction(this, selConversions));
                    }
                    finally
                    {
                        _ttvConversions.EndUpdate();
                    }
                }
            }
            else
            {
                IConversionType currentType = GetCurrentTypeControlType();
                if(currentType is IConversionTypeStandardCommand)
                {
                    Control currentControl = _grSetting.Controls[0];
                    (currentType as IConversionTypeStandardCommand).ExecuteEditDelete(currentControl);
                }                                
            }
        }

        /// <summary>
        /// With table focus, cut is a copy followed by Delete, which records the removal as an undo
        /// action. Otherwise it goes to the type control, and any exception is shown through the
        /// message service.
        /// </summary>
        void CutToClipboard()
        {
            if (_bFocusInMainTTV)
            {
                CopyToClipboard();
                Delete();
            }
            else
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    IConversionType currentType = GetCurrentTypeControlType();
                    if (currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        (currentType as IConversionTypeStandardCommand).ExecuteCutToClipboard(currentControl);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }                                                                                                                            
            }
        }

        /// <summary>
        /// Removes the selected rows through an undo action. Only a readable object is required
        /// here.
        /// </summary>
        void Delete()
        {
            if (GetConversionObject(false) == null)
                return;

            try
            {
                _ttvConversions.BeginUpdate();
                ConversionNodeNameAndIndex[] selConversions = SelectedConversions;
                PerformUndoAction(new RemoveConversionUndoAction(this, selConversions));
            }
            finally
            {
                _ttvConversions.EndUpdate();
            }
        }

        /// <summary>
        /// With table focus, each selected conversion is looked up by name (names not found are
        /// skipped), wrapped in a ClipboardDataConversionTable and serialized by the binary archive
        /// writer with Unicode encoding. The bytes are stored under the "ConversionValues" format.
        /// The true argument to SetDataObject keeps the data on the clipboard after the application
        /// exits. Errors are shown through the message service, and the cursor is reset in finally.
        /// </summary>
        private void CopyToClipboard()
        {
            IUnitConversionObject convObject = GetConversionObject(false);           

            if (convObject == null)
            {
                return;
            }

            if (_bFocusInMainTTV)
            {
                try
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    List<IUnitConversionBase> selectedConversions = new List<IUnitConversionBase>();
                    ConversionNodeNameAndIndex[] selNames = SelectedConversions;
                    foreach (ConversionNodeNameAndIndex name in selNames)
                    {                        
                        IUnitConversionBase clonedConversion = convObject.GetConversion(name.Name);

                        if (clonedConversion != null)
                        {
                            selectedConversions.Add(clonedConversion);
                        }
                    }
                    ClipboardDataConversionTable clip = new ClipboardDataConversionTable(selectedConversions.ToArray());

                    IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                    ChunkedMemoryStream mStream = new ChunkedMemoryStream();
                    writer.Initialize(mStream, System.Text.Encoding.Unicode);
                    writer.Save(clip);
                    mStream.Close();
                    byte[] bytes = mStream.ToArray();

                    Clipboard.SetDataObject(new DataObject("ConversionValues", bytes), true);
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                try
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    IConversionType currentType = GetCurrentTypeControlType();
                    if (currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        (currentType as IConversionTypeStandardCommand).ExecuteCopyToClipboard(currentControl);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Reads conversion bytes from the clipboard and deserializes them. Each conversion is
        /// added through an AddConversionUndoAction at the focused row's index, or -1 when no row
        /// is focused, inside one "Paste" compound step. Without conversion data, or when the
        /// clipboard is empty, paste goes to the type control.
        /// </summary>
        private void PasteFromClipboard()
        {
            IUnitConversionObject convObject = GetConversionObject(true);           

            if (convObject == null)
            {
                return;
            }

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                IDataObject data = Clipboard.GetDataObject();

                byte[] bytes = data == null ? null : data.GetData("ConversionValues") as byte[];

                if (bytes != null)
                {
                    if (convObject != null)
                    {
                        ChunkedMemoryStream mStream = new ChunkedMemoryStream(bytes);
                        IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                        reader.Initialize(mStream);

                        ClipboardDataConversionTable clip = reader.Load() as ClipboardDataConversionTable;
                        if (clip != null && clip.Conversions != null)
                        {
                            try
                            {
                                _undoMgr.BeginCompoundAction("Paste");
                                _ttvConversions.BeginUpdate();
                                int index = -1;
                                int iColumn = 0;

                                TreeTableViewNode selNode = _ttvConversions.GetFocusedNode(out iColumn);
                                if (selNode != null)
                                {
                                    index = selNode.Index;
                                }

                                IUnitConversionBase[] convs = clip.Conversions;
                                // The array is reversed and every item is added at the same index.
                                // If the action inserts before the row at that index, this keeps
                                // the clipboard's order.
                                Array.Reverse(convs);

                                bool bNameAlreadyExisted = false;

                                foreach (IUnitConversionBase conv in convs)
                                {
                                    // The pasted conversion starts without the three guids carried
                                    // over from its source.
                                    conv.ConversionFBGuid = Guid.Empty;
                                    conv.MethodConvertGuid = Guid.Empty;
                                    conv.MethodReverseGuid = Guid.Empty;

                                    // On a name clash, "_1" is appended until the name is free:
                                    // with "Speed" and "Speed_1" both taken, the result is
                                    // "Speed_1_1". Both branches record the same action, and the
                                    // flag is reset for the next item.
                                    if (convObject.GetConversion(conv.ConversionName) != null)
                                    {
                                        bNameAlreadyExisted = true;
                                    }

                                    if (bNameAlreadyExisted)
                                    {
                                        bool bFoundUniqueName = true;
                                        while (bFoundUniqueName)
                                        {
                                            conv.ConversionName += "_1";
                                            if (convObject.GetConversion(conv.ConversionName) == null)
                                            {
                                                bFoundUniqueName = false;
                                            }
                                        }
                                        PerformUndoAction(new AddConversionUndoAction(this, true, conv, index));
                                        bNameAlreadyExisted = false;
                                    }
                                    else
                                    {
                                        PerformUndoAction(new AddConversionUndoAction(this, true, conv, index));
                                    }
                                }
                            }
                            finally
                            {
                                // The table update ends before the compound step closes, so the
                                // whole paste undoes as one "Paste" entry.
                                _ttvConversions.EndUpdate();
                                _undoMgr.EndCompoundAction();
                            }
                        }
                    }
                }
                else
                {
                    IConversionType currentType = GetCurrentTypeControlType();
                    if (currentType is IConversionTypeStandardCommand)
                    {
                        Control currentControl = _grSetting.Controls[0];
                        (currentType as IConversionTypeStandardCommand).ExecutePasteFromClipboard(currentControl);
                    }
                }
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Keeps only top-level rows (Parent null) that are not the empty row and records each
        /// one's name and index. Delete and copy use these records.
        /// </summary>
        ConversionNodeNameAndIndex[] SelectedConversions
        {
            get
            {
                TreeTableViewNode[] treeNodes = new TreeTableViewNode[_ttvConversions.SelectedNodes.Count];
                _ttvConversions.SelectedNodes.CopyTo(treeNodes, 0);

                List<ConversionNodeNameAndIndex> retVal = new List<ConversionNodeNameAndIndex>(); 

                foreach (TreeTableViewNode n in treeNodes)
                {
                    if (n.Parent == null)
                    {
                        ConversionTableNode convNode = (ConversionTableNode)_ttvConversions.GetModelNode(n);
                        if (!convNode.IsEmpty)
                        {
                            retVal.Add(new ConversionNodeNameAndIndex(convNode));
                        }
                    }
                }
                return retVal.ToArray();
            }
        }

        /// <summary>
        /// Same filter as SelectedConversions, but it returns the model nodes.
        /// CanExecuteStandardCommand uses it.
        /// </summary>
        public ConversionTableNode[] SelectedNodes
        {
            get
            {
                TreeTableViewNode[] treeNodes = new TreeTableViewNode[_ttvConversions.SelectedNodes.Count];
                _ttvConversions.SelectedNodes.CopyTo(treeNodes, 0);

                List<ConversionTableNode> retVal = new List<ConversionTableNode>();

                foreach (TreeTableViewNode n in treeNodes)
                {
                    if (n.Parent == null)
                    {
                        ConversionTableNode convNode = (ConversionTableNode)_ttvConversions.GetModelNode(n);
                        if (!convNode.IsEmpty)
                        {
                            retVal.Add(convNode);
                        }
                    }
                }
                return retVal.ToArray();
            }
        }

        /// <summary>
        /// Applies the action with Redo and records it without opening a compound step, so the
        /// grouping comes from the caller, as in Paste. Returns what Redo returned.
        /// </summary>
        private object PerformUndoAction(AbstractUndoAction action)
        {
            object retval = action.Redo();
            _undoMgr.AddAction(action);
            return retval;
        }

        /// <summary>
        /// Delegate shape that InvokeInPrimaryThread uses to call SmartReload.
        /// </summary>
        private delegate void VoidDelegate();

        private void SmartReload()
        {
            DoReloadTable();
        }

        /// <summary>
        /// Subscribes the four model events that turn table edits into undo actions.
        /// </summary>
        private void AttachToModel()
        {
            _model.ConversionAdded += new ConversionEventHandler(OnConversionAdded);
            _model.ConversionChanged += new ConversionNameEventHandler(OnConversionChanged);
            _model.ConversionEmptyChanged += new ConversionEventHandler(OnEmptyConversionChanged);
            _model.ConversionDeleted += new ConversionEventHandler(OnConversionDeleted);
        }

        /// <summary>
        /// Removal works with new delegate instances because delegates compare equal by target and
        /// method.
        /// </summary>
        private void DetachFromModel()
        {
            _model.ConversionAdded -= new ConversionEventHandler(OnConversionAdded);
            _model.ConversionChanged -= new ConversionNameEventHandler(OnConversionChanged);
            _model.ConversionEmptyChanged -= new ConversionEventHandler(OnEmptyConversionChanged);
            _model.ConversionDeleted -= new ConversionEventHandler(OnConversionDeleted);
        }

        /// <summary>
        /// With a modifiable copy, the deleted row becomes a RemoveConversionUndoAction. Otherwise
        /// the table is rebuilt on the primary thread from the stored object, which drops the edit
        /// from the view.
        /// </summary>
        private void OnConversionDeleted(ConversionTableNode node)
        {
            IUnitConversionObject convObject = GetConversionObject(true);           

            if (convObject != null)
            {
                ConversionNodeNameAndIndex[] selConversions = { new ConversionNodeNameAndIndex(node) };
                PerformUndoAction(new RemoveConversionUndoAction(this, selConversions));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        /// <summary>
        /// Edits to the empty row record no action. The table is reloaded only when no modifiable
        /// copy can be obtained.
        /// </summary>
        private void OnEmptyConversionChanged(ConversionTableNode node)
        {
            if (GetConversionObject(true) == null)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        /// <summary>
        /// With a modifiable copy, the change becomes an EditConversionUndoAction that keeps the
        /// old name. Otherwise the table is rebuilt on the primary thread. UndoableReplace also
        /// calls this for name replacements.
        /// </summary>
        private void OnConversionChanged(ConversionTableNode node, string OldName)
        {
            IUnitConversionObject convObject =GetConversionObject(true);           

            if (convObject != null)
            {                
                PerformUndoAction(new EditConversionUndoAction(this, node, OldName));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }            
        }

        /// <summary>
        /// With a modifiable copy, the new row becomes an AddConversionUndoAction. Otherwise the
        /// table is rebuilt on the primary thread.
        /// </summary>
        private void OnConversionAdded(ConversionTableNode node)
        {
            IUnitConversionObject convObject = GetConversionObject(true);            

            if (convObject != null)
            {
                PerformUndoAction(new AddConversionUndoAction(this, node));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        public void AddConversionNodeToView(IUnitConversionBase newConversion, int iInsertIndex)
        {
            _model.AddConversion(newConversion, iInsertIndex);
        }

        public void RemoveConversionNodeFromView(string name)
        {
            _model.RemoveConversion(name);
        }        


        #endregion
        public void RefreshNode(IUnitConversionBase changedConversion)
        {
            _model.RefreshConversion(changedConversion);
        }

        /// <summary>
        /// This overload finds the row by its current name and passes the new name to the model.
        /// </summary>
        public void RefreshNode(string conversionName,string newName)
        {
            _model.RefreshConversion(conversionName,newName);
        }
      
        /// <summary>
        /// Compares only the first selected row with the changed conversion, by name. Returns false
        /// when nothing is selected. The node is assumed to be a ConversionTableNode.
        /// </summary>
        internal bool ConversionEqualNodeSelection(IUnitConversionBase changedConversion)
        {
            TreeTableViewNode selNode = null;
            if (_ttvConversions.SelectedNodes.Count > 0)
            {
                selNode = _ttvConversions.SelectedNodes[0];
                ConversionTableNode node = _ttvConversions.GetModelNode(selNode) as ConversionTableNode;
                if (node.Conversion.ConversionName == changedConversion.ConversionName)
                {
                    return true;
                }
            }
            return false;
        }
        #region EventHandlers

        /// <summary>
        /// The outgoing type control is saved before anything is replaced. A single non-empty row
        /// shows its type control. A type that uses condition settings hides the condition panels;
        /// otherwise the panel for the row's condition is shown and filled. The empty row, no
        /// selection or several selected rows leave both areas cleared.
        /// </summary>
        private void _ttvConversions_SelectionChanged(object sender, EventArgs e)
        {
            TreeTableViewNode selNode = null;

            if (_ttvConversions.SelectedNodes.Count == 1)
            {
                selNode = _ttvConversions.SelectedNodes[0];
                ConversionTableNode node = _ttvConversions.GetModelNode(selNode) as ConversionTableNode;
                SaveCurrentTypeControlValues();

                if (node.IsEmpty)
                {                    
                    ClearConversionTypeControlGroupBox();
                    HideAllConditionSettings();
                }
                else
                {
                    ShowNewTypeControlByNode(node);

                    if (node.Conversion.ConversionType is IConversionTypeUsesConditionSetting)
                    {
                        HideAllConditionSettings();
                    }
                    else
                    {
                        ShowNewConditionControlByNode(node);
                        
                        ReloadConversionSettingValues(node.Conversion.ConversionCondition, node.Conversion.ConditionValue);
                    }
                }
            }
            else
            {
                SaveCurrentTypeControlValues();                
                ClearConversionTypeControlGroupBox();
                HideAllConditionSettings();
            }            
        }

        /// <summary>
        /// True only when exactly one non-empty row is selected.
        /// </summary>
        internal bool GuiltyLineSelectedToUpdateTheSubControls()
        {
            TreeTableViewNode selNode = null;
            if (_ttvConversions.SelectedNodes.Count == 1)
            {
                selNode = _ttvConversions.SelectedNodes[0];
                ConversionTableNode node = _ttvConversions.GetModelNode(selNode) as ConversionTableNode;
                if (!(node.IsEmpty))
                {
                    return true;
                }
            }
            return false;
        }    

   
        private void _ttvConversions_LostFocus(object sender, EventArgs e)
        {
            _bFocusInMainTTV = false;
        }

        private void _ttvConversions_GotFocus(object sender, EventArgs e)
        {
            _bFocusInMainTTV = true;
        }

        private void _ttvConversions_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Shows the frame's context menu at the mouse point, given in tree-table
                // coordinates, with an empty guid and no extra arguments.
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _ttvConversions, new Point(e.X, e.Y));
            }
        }
        #endregion
        #region ConversionTypeControl(Group)
        /// <summary>
        /// Called back by type controls when the type changes. The current control is saved before
        /// the new one replaces it.
        /// </summary>
        public void ConversionTypeChanged(IUnitConversionBase NewType, int NewIndex)
        {
            SaveCurrentTypeControlValues();
            ShowNewTypeControl(NewType, NewIndex);
        }

        public void ClearConversionTypeControlGroupBox()
        {
            // Clearing the controls also resets the box title to the default text.
            _grSetting.Controls.Clear();
            _grSetting.Text = Strings.TypeGroupBox;
        }


        /// <summary>
        /// LoadControl stores the conversion type in the control's Tag, and Save writes the
        /// control's values back through that type. Nothing happens while the box is empty.
        /// </summary>
        private void SaveCurrentTypeControlValues()
        {
            if (_grSetting.Controls.Count > 0)
            {
                Control controlInGr = _grSetting.Controls[0];
                if (controlInGr != null)
                {
                    if (controlInGr.Tag is IConversionType)
                    {
                        ((IConversionType)(controlInGr.Tag)).Save(controlInGr);
                    }
                }
            }
        }

        /// <summary>
        /// The box holds at most one control, because each ShowNew method clears it before
        /// LoadControl adds one. Index 0 is therefore the current type control.
        /// </summary>
        internal IConversionType GetCurrentTypeControlType()
        {
            if (_grSetting.Controls.Count > 0)
            {
                Control controlInGr = _grSetting.Controls[0];
                if (controlInGr != null)
                {
                    if (controlInGr.Tag is IConversionType)
                    {
                        return ((IConversionType)(controlInGr.Tag));
                    }
                }
            }
            return null;
        }

        internal Control GetCurrentTypeControlControl()
        {
            if (_grSetting.Controls.Count > 0)
            {
                return _grSetting.Controls[0];
            }
            return null;
        }

        /// <summary>
        /// An index of -1 is resolved from the type cache by runtime type. When CreateControl
        /// returns null, the box stays empty but keeps its old title. A null conversion clears the
        /// box and resets the title.
        /// </summary>
        private void ShowNewTypeControl(IUnitConversionBase NewType, int NewIndex)
        {
            _grSetting.Controls.Clear();
            if (NewType != null)
            {
                Control NextControl = NewType.ConversionType.CreateControl(this);
                if (NextControl != null)
                {
                    if (NewIndex == -1)
                    {
                        NewIndex = GetIndexByConversionType(NewType.ConversionType);
                    }
                    LoadControl(NextControl, NewType, NewIndex);                   
                }
            }
            else
            {
                ClearConversionTypeControlGroupBox();
            }
        }

      /// <summary>
      /// Uses the row's type index; -1 clears the box. When the object can be read, the conversion
      /// is loaded by name from it rather than taken from the view's node, so the control shows
      /// stored values.
      /// </summary>
      private void ShowNewTypeControlByNode(ConversionTableNode node)
      {
            _grSetting.Controls.Clear();

            int Index = node.IndexType;
            if (Index != -1)
            {
                Control NextControl = node.Conversion.ConversionType.CreateControl(this);
                if (NextControl != null)
                {
                    IUnitConversionObject pConversionObject = GetConversionObject(false);                    

                    if (pConversionObject != null)
                    {
                        IUnitConversionBase NewType = pConversionObject.GetConversion(node.Conversion.ConversionName);
                        LoadControl(NextControl, NewType, Index);
                    }
                    else
                    {
                        LoadControl(NextControl, node.Conversion, Index);
                    }
                }
            }
            else
            {
                ClearConversionTypeControlGroupBox();
            }
        }

        /// <summary>
        /// The box title comes from the factory name for the index. The Tag is set to the
        /// conversion type so the save and command paths can find it. The control is moved 5 pixels
        /// right and 15 down from its own location, so a control at (0,0) ends at (5,15). The type
        /// fills the control before it is added to the box.
        /// </summary>
        private void LoadControl(Control NextControl, IUnitConversionBase conversion, int index)
        {
            _grSetting.Text = GetTypeNameByIndex(index);
            NextControl.Tag = conversion.ConversionType;
            Point point = NextControl.Bounds.Location;
            point.X = point.X + 5;
            point.Y = point.Y + 15;
            Rectangle rec = NextControl.Bounds;
            rec.Location = point;
            NextControl.Bounds = rec;
            conversion.ConversionType.Load(NextControl, _nProjectHandle, _objectGuid, conversion);
            _grSetting.Controls.Add(NextControl);
        }
        
        /// <summary>
        /// Does nothing while no type control is shown. A conversion without a type clears the box;
        /// otherwise the type updates the existing control in place.
        /// </summary>
        public void ReloadTypeControlValues(IUnitConversionBase conv)
        {
            if (_grSetting.Controls.Count > 0)
            {
                if (conv.ConversionType == null)
                {
                    ClearConversionTypeControlGroupBox();
                }
                else
                {
                    Control currentControl = _grSetting.Controls[0];
                    conv.ConversionType.Update(currentControl, conv.ConversionType);
                }
                _grSetting.Update();
            }
        }

        /// <summary>
        /// When the runtime type of the current control's Tag differs from NewType's runtime type,
        /// the control is saved and rebuilt, with its index looked up in the type cache.
        /// </summary>
        public void LoadConversionTypeIfChanged(IUnitConversionBase NewType)
        {
            if (_grSetting.Controls.Count > 0)
            {
                if (_grSetting.Controls[0].Tag.GetType() != NewType.GetType())
                {
                    SaveCurrentTypeControlValues();
                    ShowNewTypeControl(NewType, -1);
                }
            }
        }

        #region Type factories

        class ConversionTypeFactoryEqualityComparer : IEqualityComparer<IConversionTypeFactory>
        {
            #region IEqualityComparer<IConversionTypeFactory> Members

            /// <summary>
            /// Two factories count as duplicates when their Index values match. Distinct uses this
            /// comparer to drop duplicates.
            /// </summary>
            public bool Equals(IConversionTypeFactory x, IConversionTypeFactory y)
            {
                return x.Index == y.Index;
            }

            public int GetHashCode(IConversionTypeFactory obj)
            {
                return obj.GetHashCode();
            }

            #endregion
        }

        /// <summary>
        /// Creates all factories, drops duplicates by index, orders them by Index and registers the
        /// first factory per index. CreateEntryForConversionType then runs for each one, so the
        /// type cache is filled. Returns the ordered factories.
        /// </summary>
        internal IConversionTypeFactory[] AllConversionTypeFactories()
        {
            ConversionTypeFactoryEqualityComparer comp = new ConversionTypeFactoryEqualityComparer();
            IEnumerable<IConversionTypeFactory> enumFactories = from f in
                                                                    APEnvironment.CreateConversionTypeFactories().Distinct<IConversionTypeFactory>(comp)
                                                                orderby f.Index
                                                                select f;
            var allFactories = enumFactories.ToArray();

            foreach (IConversionTypeFactory typeFactory in allFactories)
            {
                if (!(_htConversionTypeFactories.ContainsKey(typeFactory.Index)))
                {
                    _htConversionTypeFactories.Add(typeFactory.Index, typeFactory);
                }
                CreateEntryForConversionType(typeFactory.Index);
            }
            return allFactories;
        }

        /// <summary>
        /// Returns the cached type for the index, or creates one. The result is null when no
        /// factory is registered for the index.
        /// </summary>
        internal IConversionType GetConversionTypeByIndex(int Index)
        {
            if (_htConversionTypes.ContainsKey(Index))
            {
                return (IConversionType)_htConversionTypes[Index];
            }
            else
            {
                return CreateEntryForConversionType(Index);
            }
        }

        /// <summary>
        /// Each call creates a new instance, but it is cached only when the index has no entry yet,
        /// so callers can receive an instance that is not the cached one. Factories must be
        /// registered through AllConversionTypeFactories first, or null is returned.
        /// </summary>
        internal IConversionType CreateEntryForConversionType(int Index)
        {
            if (_htConversionTypeFactories.ContainsKey(Index))
            {
                IConversionTypeFactory currentFactory = (IConversionTypeFactory)_htConversionTypeFactories[Index];
                IConversionType typeToCreate = currentFactory.CreateConversionType();

                if (!(_htConversionTypes.Contains(Index)))
                {
                    _htConversionTypes[Index] = typeToCreate;
                }
                return typeToCreate;
            }
            return null;
        }

        /// <summary>
        /// Both -1 and an unregistered index give an empty name.
        /// </summary>
        internal string GetTypeNameByIndex(int Index)
        {
            if (Index == -1)
            {
                return string.Empty;
            }
            if (_htConversionTypeFactories.ContainsKey(Index))
            {
                return ((IConversionTypeFactory)_htConversionTypeFactories[Index]).Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Matches by exact runtime type, so subclasses do not match. Returns the first match in
        /// hashtable enumeration order, or -1 for a null type or no match.
        /// </summary>
        internal int GetIndexByConversionType(IConversionType convType)
        {
            if (convType == null)
            {
                return -1;
            }

            if (_htConversionTypes != null)
            {
                foreach (DictionaryEntry item in _htConversionTypes)
                {
                    if (item.Value.GetType() == convType.GetType())
                    {
                        return (int)item.Key;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Both -1 and an unregistered index give no icon.
        /// </summary>
        internal Icon GetIconByIndex(int Index)
        {
            if (Index == -1)
            {
                return null;
            }
            if (_htConversionTypeFactories.ContainsKey(Index))
            {
                return ((IConversionTypeFactory)_htConversionTypeFactories[Index]).SmallIcon;
            }
            return null;
        }

        #endregion

        private void ShowNewConditionControlByNode(ConversionTableNode node)
        {
            ConditionTypeChanged(node.Conversion.ConversionCondition);
        }

        /// <summary>
        /// Re-applies panel visibility for a single selected row. Any other selection count leaves
        /// the panels unchanged.
        /// </summary>
        internal void LoadConditionControlIfNeeded()
        {
            TreeTableViewNode selNode = null;
            if (_ttvConversions.SelectedNodes.Count == 1)
            {
                selNode = _ttvConversions.SelectedNodes[0];
                ConversionTableNode node = _ttvConversions.GetModelNode(selNode) as ConversionTableNode;
                ConditionTypeChanged(node.Conversion.ConversionCondition);                
            }
        }

        #endregion        

        #region ConditionControl

        /// <summary>
        /// hides all ConditionSetting controls
        /// </summary>
        public void HideAllConditionSettings()
        {
            _pCondLanguage.Hide();
            _pCondVariable.Hide();
            _labCondTrue.Hide();
        }
        
        /// <summary>
        /// Each known condition shows exactly one of the three condition elements. An unknown value
        /// leaves visibility unchanged, but the box is still refreshed.
        /// </summary>
        internal void ConditionTypeChanged(ConversionCondition condType)
        {
            
            if (condType == ConversionCondition.AlwaysValid)
            {            
                _pCondLanguage.Hide();
                _pCondVariable.Hide();
                _labCondTrue.Show();
            }
            else if (condType == ConversionCondition.LanguageSetting)
            {
                _pCondLanguage.Show();
                _pCondVariable.Hide();
                _labCondTrue.Hide();
            }
            else if (condType == ConversionCondition.ExpectedValue)
            {
                _pCondLanguage.Hide();
                _pCondVariable.Show();
                _labCondTrue.Hide();
            }
            _grCondValue.Update();
        }

        /// <summary>
        /// The language panel knows only sub-index 1. ExpectedValue selects the left variable text
        /// for 1 and the right for 2. Other combinations do nothing. The offset is narrowed to int
        /// for the panels.
        /// </summary>
        internal void SelectConditionValue(ConversionCondition condType, int iSubIndex, long nPositionOffset, int nLength)
        {
            if (condType == ConversionCondition.LanguageSetting)
            {
                if(iSubIndex == 1)
                {
                    _pCondLanguage.Select(iSubIndex);
                }                
            }
            else if (condType == ConversionCondition.ExpectedValue)
            {
                if(iSubIndex == 1)
                {
                    _pCondVariable.SelectVar1((int)nPositionOffset, nLength);
                }
                else if (iSubIndex == 2)
                {
                    _pCondVariable.SelectVar2((int)nPositionOffset, nLength);
                }
            }
        }

        /// <summary>
        /// Marks convPos as a condition-setting part and asks the visible panel for its caret
        /// offset. InfoEntry becomes 1 for language, or 1 or 2 for the left or right variable. The
        /// right variable is checked only when the left has no selection. An offset of -1, or any
        /// other condition kind, returns -1, but the flag set on convPos stays.
        /// </summary>
        internal long GetSelectionConditionValue(ConversionCondition condType, out int nLength, IUnitConversionSourcePosition convPos)
        {
            nLength = -1;
            if (condType == ConversionCondition.LanguageSetting)
            {
                int iPosOffset = 0;
                convPos.ConditionSetting = true;
                _pCondLanguage.GetLanguagePositionOffset(out nLength, out iPosOffset);
                convPos.InfoEntry = 1;//InfoEntry LANGUAGE
                if (iPosOffset == -1)
                {
                    return -1;
                }
                return PositionHelper.CombinePosition(convPos.Position, (short)iPosOffset);
            }
            else if (condType == ConversionCondition.ExpectedValue)
            {
                int iPosOffset = 0;
                convPos.ConditionSetting = true;
                _pCondVariable.GetValue1PositionOffset(out nLength, out iPosOffset);
                if (iPosOffset != -1)
                {
                    convPos.InfoEntry = 1;//InfoEntry VAR1
                }
                if (iPosOffset == -1)
                {
                    _pCondVariable.GetValue2PositionOffset(out nLength, out iPosOffset);
                    if (iPosOffset != -1)
                    {
                        convPos.InfoEntry = 2;//InfoEntry VAR2
                    }
                }
                if (iPosOffset == -1)
                {
                    return -1;
                }
                return PositionHelper.CombinePosition(convPos.Position, (short)iPosOffset);
            }
            return -1;
        }

        /// <summary>
        /// Like GetSelectionConditionValue, but marks the type-used part and stores the type's row
        /// as InfoEntry. ConditionSettingValueLeft starts true and becomes false when the right
        /// variable is checked. Conditions other than ExpectedValue return -1 with length 0.
        /// </summary>
        internal long GetSelectionConditionValueUsedByType(ConversionCondition condType, out int nLength, IUnitConversionSourcePosition2 convPos, int iRow)
        {
            nLength = 0;
            if (condType == ConversionCondition.ExpectedValue)
            {
                int iPosOffset = 0;
                convPos.TypeUsesConditionSetting = true;
                _pCondVariable.GetValue1PositionOffset(out nLength, out iPosOffset);
                convPos.ConditionSettingValueLeft = true;
                convPos.InfoEntry = iRow;
                if (iPosOffset == -1)
                {
                    _pCondVariable.GetValue2PositionOffset(out nLength, out iPosOffset);
                    convPos.ConditionSettingValueLeft = false;
                }
                if (iPosOffset == -1)
                {
                    return -1;
                }
                return PositionHelper.CombinePosition(convPos.Position, (short)iPosOffset);
            }
            return -1;
        }

        /// <summary>
        /// Both condition panels get the project, the object and this editor. DoReloadTable calls
        /// this after each model rebuild.
        /// </summary>
        internal void InitializeConditionSettingControls(int iProjectHandle, Guid applObjectGuid)
        {
            _pCondVariable.InitializeIntellisenseForConditionVariables(iProjectHandle, applObjectGuid, this);
            _pCondLanguage.InitializeLanguageControl(this, iProjectHandle, applObjectGuid);
        }
        
        public void ReloadConditionSettingControlValues(IUnitConversionBase conv)
        {
            // AlwaysValid hides both panels and shows only the label. Other conditions reload
            // their values but do not change visibility.
            if (conv.ConversionCondition == ConversionCondition.AlwaysValid)
            {
                HideAllConditionSettings();
                _labCondTrue.Show();
            }
            else
            {
                ReloadConversionSettingValues(conv.ConversionCondition, conv.ConditionValue);
            }
            _grCondValue.Update();            
        }

        /// <summary>
        /// Only language and expected-value conditions have values to load. Other conditions only
        /// refresh the box.
        /// </summary>
        public void ReloadConversionSettingValues(ConversionCondition condition, string conValue)
        {
            if (condition == ConversionCondition.LanguageSetting)
            {
                _pCondLanguage.ReloadValues(conValue);
            }
            else if (condition == ConversionCondition.ExpectedValue)
            {
                _pCondVariable.ReloadValues(conValue);
            }

            _grCondValue.Update();
        }

        /// <summary>
        /// Fills whichever panel is visible, checking the language panel first. With neither
        /// visible, only the box is refreshed.
        /// </summary>
        public void ReloadConversionSettingValues(string conValue)
        {
            if (_pCondLanguage.Visible)
            {
                _pCondLanguage.ReloadValues(conValue);                
            }
            else if (_pCondVariable.Visible)
            {
                _pCondVariable.ReloadValues(conValue);
            }

            _grCondValue.Update();
        }

        #endregion        

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer component container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a split container with the conversion table in the left panel, and the type
        /// settings box and condition box in the right panel, which is fixed so that resizing
        /// changes only the table's width. Layout values come from the resources, and the four
        /// tree-table handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnitConversionEditor));
            this._ttvConversions = new TreeTableView();
            this._grSetting = new GroupBox();
            this._grCondValue = new GroupBox();
            this._pCondVariable = new ConditionVariableControl();
            this._pCondLanguage = new ConditionLanguageControl();
            this._labCondTrue = new Label();
            this._splitContainerConversion = new SplitContainerDpiAware();
            this._grCondValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerConversion)).BeginInit();
            this._splitContainerConversion.Panel1.SuspendLayout();
            this._splitContainerConversion.Panel2.SuspendLayout();
            this._splitContainerConversion.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvConversions
            // 
            this._ttvConversions.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvConversions, "_ttvConversions");
            this._ttvConversions.AutoRestoreSelection = false;
            this._ttvConversions.BackColor = System.Drawing.SystemColors.Window;
            this._ttvConversions.BorderStyle = BorderStyle.Fixed3D;
            this._ttvConversions.DoNotShrinkColumnsAutomatically = true;
            this._ttvConversions.ForceFocusOnClick = true;
            this._ttvConversions.GridLines = true;
            this._ttvConversions.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvConversions.HideSelection = false;
            this._ttvConversions.ImmediateEdit = true;
            this._ttvConversions.Indent = 20;
            this._ttvConversions.KeepColumnWidthsAdjusted = true;
            this._ttvConversions.Model = null;
            this._ttvConversions.MultiSelect = true;
            this._ttvConversions.Name = "_ttvConversions";
            this._ttvConversions.NoSearchStrings = false;
            this._ttvConversions.OnlyWhenFocused = false;
            this._ttvConversions.OpenEditOnDblClk = true;
            this._ttvConversions.ReadOnly = false;
            this._ttvConversions.Scrollable = true;
            this._ttvConversions.ShowLines = false;
            this._ttvConversions.ShowPlusMinus = false;
            this._ttvConversions.ShowRootLines = false;
            this._ttvConversions.ToggleOnDblClk = false;
            this._ttvConversions.SelectionChanged += new System.EventHandler(this._ttvConversions_SelectionChanged);
            this._ttvConversions.GotFocus += new System.EventHandler(this._ttvConversions_GotFocus);
            this._ttvConversions.LostFocus += new System.EventHandler(this._ttvConversions_LostFocus);
            this._ttvConversions.MouseUp += new MouseEventHandler(this._ttvConversions_MouseUp);
            // 
            // _grSetting
            // 
            resources.ApplyResources(this._grSetting, "_grSetting");
            this._grSetting.Name = "_grSetting";
            this._grSetting.TabStop = false;
            // 
            // _grCondValue
            // 
            this._grCondValue.Controls.Add(this._pCondVariable);
            this._grCondValue.Controls.Add(this._pCondLanguage);
            this._grCondValue.Controls.Add(this._labCondTrue);
            resources.ApplyResources(this._grCondValue, "_grCondValue");
            this._grCondValue.Name = "_grCondValue";
            this._grCondValue.TabStop = false;
            // 
            // _pCondVariable
            // 
            resources.ApplyResources(this._pCondVariable, "_pCondVariable");
            this._pCondVariable.Name = "_pCondVariable";
            this._pCondVariable.Variable1 = "";
            this._pCondVariable.Variable2 = "";
            // 
            // _pCondLanguage
            // 
            resources.ApplyResources(this._pCondLanguage, "_pCondLanguage");
            this._pCondLanguage.Name = "_pCondLanguage";
            // 
            // _labCondTrue
            // 
            resources.ApplyResources(this._labCondTrue, "_labCondTrue");
            this._labCondTrue.Name = "_labCondTrue";
            // 
            // _splitContainerConversion
            // 
            resources.ApplyResources(this._splitContainerConversion, "_splitContainerConversion");
            this._splitContainerConversion.FixedPanel = FixedPanel.Panel2;
            this._splitContainerConversion.Name = "_splitContainerConversion";
            this._splitContainerConversion.Panel1.Controls.Add(this._ttvConversions);
            this._splitContainerConversion.Panel2.Controls.Add(this._grSetting);
            this._splitContainerConversion.Panel2.Controls.Add(this._grCondValue);
            // 
            // UnitConversionEditor
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._splitContainerConversion);
            this.Name = "UnitConversionEditor";
            this._grCondValue.ResumeLayout(false);
            this._grCondValue.PerformLayout();
            this._splitContainerConversion.Panel1.ResumeLayout(false);
            this._splitContainerConversion.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerConversion)).EndInit();
            this._splitContainerConversion.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
