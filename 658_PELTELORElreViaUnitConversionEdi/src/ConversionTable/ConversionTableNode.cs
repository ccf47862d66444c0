/*
 * Represents one row of the conversion table and wraps an IUnitConversionBase. GetValue maps the
 * conversion's fields to the five columns. SetValue writes edits back and, depending on what
 * changed, calls the owning model's Raise methods so the view is redrawn and listeners are told. A
 * row with no name is the edit row: naming it adds a conversion, clearing a name deletes it, and a
 * rename must pass ValidName and the optional automatic refactoring, which runs on the primary
 * thread when enabled. Two fields remember the last language and variable condition values, so
 * switching the condition base back restores them.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UnitConversionEditor.UnitConversionRefactoring;
using PELTELOR.ElreVia.UnitConversionObject;
using System;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
        
    public class ConversionTableNode : ITreeTableNode
    {
        #region variables

        private ConversionTableModel _model;
        /// <summary>
        /// Default object for the edit-row constructor, which does not assign _conversion itself.
        /// </summary>
        private IUnitConversionBase _conversion = APEnvironment.CreateUnitConversionBaseObjects();
        
        /// <summary>
        /// -1 means no type has been chosen; GetValue uses it to look up the type's icon and name.
        /// </summary>
        private int _IndexType = -1;
        /// <summary>
        /// Remembered condition values for the Language and Variable conditions, read back by
        /// GetCurrentConditionSettingValue when the condition base changes.
        /// </summary>
        private string _CondLanguage = string.Empty;
        private string _CondVariable = string.Empty;

        #endregion

        #region constructor        

        public ConversionTableNode( ConversionTableModel model, IUnitConversionBase Conversion)
        {
            Initialize(model, Conversion, -1);
        }

        public ConversionTableNode(ConversionTableModel model, IUnitConversionBase Conversion, int TypeIndex)
        {
            Initialize(model, Conversion, TypeIndex);            
        }

        /// <summary>
        /// Seeds the remembered condition value that matches the conversion's current condition;
        /// the other one stays empty.
        /// </summary>
        private ConversionTableNode Initialize(ConversionTableModel model, IUnitConversionBase Conversion, int TypeIndex)
        {
            _model = model;
            _conversion = Conversion;
            _IndexType = TypeIndex;
            
            if (_conversion.ConversionCondition == ConversionCondition.Language)
            {
                _CondLanguage = _conversion.ConditionValue;
            }
            else if (_conversion.ConversionCondition == ConversionCondition.Variable)
            {
                _CondVariable = _conversion.ConditionValue;
            }
            return this;
        }

        #endregion

        #region constructor for edit row

        /// <summary>
        /// Edit-row constructor: _conversion keeps its field default and _IndexType stays -1.
        /// </summary>
        public ConversionTableNode(ConversionTableModel model)
        {
            _model = model;
        }

        #endregion        

        #region properties

        public IUnitConversionBase Conversion
        {
            // Every get calls Clone(), so callers receive what Clone returns and not the node's
            // own field. The setter stores the reference it is given.
            get { return (IUnitConversionBase)_conversion.Clone(); }
            set { _conversion  = value; }
        }

        public int IndexType
        {
            get { return _IndexType; }
            set { _IndexType = value; }
        }        

        #endregion

        #region interface

        #region childcount

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        #endregion

        #region parent:

        public ITreeTableNode Parent
        {
            // Every row's parent is the model's sentinel, so the table is a flat list.
            get { return _model.Sentinel; }
        }
                      
        #endregion

        #region child

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        #region index

        /// <summary>
        /// Gets the index of a child node.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>Gets the index of a child node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Asking the sentinel gives this row's own position among the root rows.
            return _model.Sentinel.GetIndex(node);
        }

        #endregion

        #region value

        /// <summary>
        /// Gets the value of a specified column in this object.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column in this object.</param>
        /// <returns>Returns the value of a specified column in this object or null, if there is no object.</returns>
        public object GetValue(int nColumnIndex)
        {                           
            switch (nColumnIndex)
            {
                case (int)ConversionColumns.IdntColumns.ConversionName:
                    if (string.IsNullOrEmpty(_conversion.ConversionName))
                        return string.Empty;
                    else
                        return _conversion.ConversionName;

                case (int)ConversionColumns.IdntColumns.ConversionType:
                    // The edit row and untyped conversions get an IconComboBoxItem with null text,
                    // which the type renderer draws as the "empty" placeholder.
                    if (string.IsNullOrEmpty(_conversion.ConversionName) || _conversion.ConversionType == null)
                        return new IconComboBoxItem(null, null, null);
                    System.Drawing.Icon icon = _model.ParentEditor.GetIconByIndex(_IndexType);
                    return new IconComboBoxItem(_model.ParentEditor.GetTypeNameByIndex(_IndexType), icon, _IndexType);
                
                case (int)ConversionColumns.IdntColumns.ConversionSetting:
                    if (string.IsNullOrEmpty(_conversion.ConversionSetting))
                        return string.Empty;
                    else
                        return _conversion.ConversionSetting;

                case (int)ConversionColumns.IdntColumns.ConversionCondition:
                    // -1 marks the edit row; the condition renderer draws its default text for
                    // negative values.
                    if (string.IsNullOrEmpty(_conversion.ConversionName))
                        return -1;
                    else
                        return (int)_conversion.ConversionCondition;

                case (int)ConversionColumns.IdntColumns.ConditionValue:
                    if (string.IsNullOrEmpty(_conversion.ConditionValue))
                        return string.Empty;
                    else
                        return _conversion.ConditionValue.Replace("==", "=");

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        #endregion

        #region is edit

        /// <summary>
        /// Determines if the value of a specified row/column is editable.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column in this object.</param>
        /// <returns>Returns true, if the value of the specified row/column can be edited; otherwise false.</returns>
        public bool IsEditable(int nColumnIndex)
        {            
            // The setting and condition-value cells are read-only in the grid; code changes them
            // through SetValue or UpdateConversionSetting.
            switch (nColumnIndex)
            {
                case (int)ConversionColumns.IdntColumns.ConversionName:
                case (int)ConversionColumns.IdntColumns.ConversionType: 
                case (int)ConversionColumns.IdntColumns.ConversionCondition:
                    return true;

                case (int)ConversionColumns.IdntColumns.ConversionSetting:
                case (int)ConversionColumns.IdntColumns.ConditionValue:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        #endregion

        #region set value

        private delegate void DoSetValueDelegate(int nColumnIndex, object value);

        /// <summary>
        /// Sets the value of a specified column in this object.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column in this object.</param>
        /// <param name="value">The new value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // invoke into primary-thread because of possible automatic refactoring
            if (AutoRefactoringHelper.AutoRenameUnitConversionEnabled)
            {
                // With auto-rename on, the edit runs on the primary thread through
                // DoSetValueWithTryCatch, so any exception is shown as an error message instead of
                // reaching the caller.
                APEnvironment.Engine.InvokeInPrimaryThread(new DoSetValueDelegate(DoSetValueWithTryCatch), new object[] { nColumnIndex, value }, true);
            }
            else
            {
                // Without auto-rename, DoSetValue runs directly and its exceptions reach the
                // caller.
                DoSetValue(nColumnIndex, value);
            }
        }

        /// <summary>
        /// wraps DoSetValue in a try-catch-block and displays messages. Necessary because delegates can't throw exceptions. Executed in primary thread.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        private void DoSetValueWithTryCatch(int nColumnIndex, object value)
        {
            try
            {
                DoSetValue(nColumnIndex, value);
            }
            catch (Exception e)//if something happens while executing, show the messsage, executed in main thread
            {
                APEnvironment.MessageService.Error(e.Message, "Error_DoSetValue");
            }
        }

        /// <summary>
        /// Does the actual set-value-work.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column in this object.</param>
        /// <param name="value">The new value.</param>
        private void DoSetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case (int)ConversionColumns.IdntColumns.ConversionName:                
                    if (value == null)
                        throw new ArgumentNullException("value");

                    // A value that is not a string throws InvalidCastException here.
                    string sText = (string)value;

                    // IsEmpty reads the name, so it has to be captured before the name is
                    // overwritten below.
                    bool WasEmpty = this.IsEmpty;
                                        
                    // If ValidName rejects the text, nothing changes and no event is raised.
                    if (ValidName(sText))
                    {
                        // Naming the edit row adds a conversion. For a named row, empty text
                        // raises a delete event without changing the name, and any other text is a
                        // rename.
                        if (WasEmpty)
                        {                                            
                            _conversion.ConversionName = sText;
                            this._model.RaiseConversionAdded(this);
                        }
                        else
                        {
                             //if we delete to empty, delete conversion
                            if (string.IsNullOrEmpty(sText))
                                _model.RaiseConversionDeleted(this);
                            else
                            {
                                //check whether there is an object to refactor at all
                                if (CheckRefactoring(sText) == Refactoring.AutomaticRefactoringQueryResult.Done)
                                {                                            
                                    // store old name
                                    string oldname = _conversion.ConversionName;

                                    //set new name
                                    _conversion.ConversionName = sText;

                                    // The rename happens only when CheckRefactoring returns Done.
                                    // The old name is passed so handlers can find the previous
                                    // entry.
                                    _model.RaiseConversionChanged(this, oldname);
                                }                                
                            }
                        }
                    }
                    break;
                                                        
                case (int)ConversionColumns.IdntColumns.ConversionType:
                    // set new type and setting and than raise changed event                    
                    if (value != null)
                    {
                        // The value is the factory Index taken from the chosen IconComboBoxItem.
                        _IndexType = (int)value;
                        IConversionType OldType = _conversion.ConversionType;
                        _conversion.ConversionType = _model.ParentEditor.GetConversionTypeByIndex(_IndexType);                        

                        // Reference comparison: choosing the same type again keeps the current
                        // setting and raises nothing.
                        if (OldType != _conversion.ConversionType )
                        {
                            if (_conversion.ConversionType is IConversionTypeUsesConditionSetting)
                            {
                                // For types that use a condition setting, the condition value is
                                // cleared when the type changes.
                                _conversion.ConditionValue = string.Empty;
                            }
                            // The setting is reset to what the new type's TypeSettingsInfo
                            // returns.
                            _conversion.ConversionSetting = _conversion.ConversionType.TypeSettingsInfo();
                            _model.RaiseConversionChanged(this, string.Empty);
                        }
                    }
                    break;
                
                case (int)ConversionColumns.IdntColumns.ConversionSetting:
                    // The setting and condition-value cells only trigger a redraw, not
                    // ConversionChanged.
                    _conversion.ConversionSetting = (string)value;
                    _model.RaiseChangedForView(this);
                    break;
                
                case (int)ConversionColumns.IdntColumns.ConversionCondition:
                    if (value == null)
                        throw new ArgumentNullException("value");

                    ConversionCondition OldCondition = _conversion.ConversionCondition;
                    
                    int val = (int)value;
                    // The int goes through ushort before the enum cast; for example 2 becomes
                    // (ushort)2 and then the ConversionCondition with value 2.
                    _conversion.ConversionCondition = (ConversionCondition)(ushort)val;

                    if (OldCondition != _conversion.ConversionCondition)
                    {
                        // Restores the remembered value for the new condition; any other
                        // condition, such as TRUE, gets an empty string.
                        _conversion.ConditionValue = GetCurrentConditionSettingValue(_conversion.ConversionCondition);
                        _model.RaiseConversionChanged(this, string.Empty);
                    }
                    break;

                case (int)ConversionColumns.IdntColumns.ConditionValue:
                    // This does not update _CondLanguage or _CondVariable; only Initialize and
                    // SetCurrentConditionSettingValue do.
                    _conversion.ConditionValue = (string)value;
                    _model.RaiseChangedForView(this);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        #endregion

        #region swap

        /// <summary>
        /// Swaps the children at the specified indices
        /// </summary>
        /// <param name="nIndex1">Index of the first child</param>
        /// <param name="nIndex2">Index of the second child</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        #endregion

        #endregion        
                
        #region implementation

        /// <summary>
        /// The model uses this to tell the edit row and emptied rows apart from real conversions.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(_conversion.ConversionName);
            }
        }

        /// <summary>
        /// Queries and performs the automatic rename; returns Done if refactoring is disabled or no editor is available.
        /// </summary>
        /// <param name="stNewName"></param>
        /// <returns></returns>
        private Refactoring.AutomaticRefactoringQueryResult CheckRefactoring(string stNewName)
        {
            // check whether refactoring is enabled
            if (AutoRefactoringHelper.AutoRenameUnitConversionEnabled)
            {
                UnitConversionEditor parentEditor = _model.ParentEditor;

                if (parentEditor != null)
                {
                    // check whether there is a document to refactor in
                    global::PELTELOR.ElreVia.Core.Objects.IEditor editor = parentEditor.Editor;

                    if (editor != null)
                    {
                        // Conversion still returns the old name here, because the caller writes
                        // the new name only after this returns Done.
                        return AutoRefactoringHelper.TryQueryAndPerformRenameOfVariable(Conversion.ConversionName, stNewName, editor);
                    }
                }
            }
            
            // Done is returned when auto-rename is off or there is no parent editor or editor, so
            // the rename goes ahead without refactoring.
            return Refactoring.AutomaticRefactoringQueryResult.Done;
        }

        /// <summary>
        /// Rules, checked in order: a null old name with empty new text is rejected; identical text
        /// is rejected; a case-only change such as "Speed" to "speed" is accepted without the
        /// duplicate check. Otherwise the name is rejected if any conversion in the editor's list
        /// matches it ignoring case. Empty text for a named row passes unless some listed name is
        /// empty, which is how deletion gets through.
        /// </summary>
        private bool ValidName(string NewName)
        {            
            string OldName = _conversion.ConversionName;

            if (OldName == null && string.IsNullOrEmpty(NewName))
                return false;

            // nothing changed
            if (OldName != null && OldName.Equals(NewName))
                return false;

            // if only the case has changed - OK
            if (OldName != null && OldName.Equals(NewName, StringComparison.OrdinalIgnoreCase))
                return true;
            
            IUnitConversionObject oConvObject = _model.ParentEditor.GetConversionObject(false);
            
            if (oConvObject.ConversionList != null)
            {
                foreach (IUnitConversionBase oConv in oConvObject.ConversionList)
                {
                    if (oConv.ConversionName.Equals(NewName, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        return false;
                    }
                }
            }            
            return true;
        }

        internal void Update( IUnitConversionBase conversion, int iTypeIndex )
        {
            // Stores a clone of the given conversion, refreshes the remembered condition value,
            // and only redraws the row.
            _conversion = (IUnitConversionBase)conversion.Clone();
            _IndexType = iTypeIndex;
            SetCurrentConditionSettingValue(conversion);
            _model.RaiseChangedForView(this);
        }

        internal void UpdateConversionName( string ConvName )
        {
            // Renames the row with no validation and no change event, only a redraw.
            _conversion.ConversionName = ConvName;
            _model.RaiseChangedForView(this);
        }

        internal void UpdateConversionSetting(string setting)
        {
            // Sets the setting with no validation and no change event, only a redraw.
            _conversion.ConversionSetting = setting;
            _model.RaiseChangedForView(this);
        }
        
        internal string GetCurrentConditionSettingValue(ConversionCondition condition)
        {
            // Language and Variable return their remembered values; every other condition returns
            // string.Empty.
            if (condition == ConversionCondition.Language)
            {
                return _CondLanguage;
            }
            else if (condition == ConversionCondition.Variable)
            {
                return _CondVariable;
            }

            return string.Empty;
        }

        internal void SetCurrentConditionSettingValue(IUnitConversionBase condition)
        {
            // Updates only the remembered value that matches the conversion's current condition.
            if (condition.ConversionCondition == ConversionCondition.Language)
            {
                _CondLanguage = condition.ConditionValue;
            }
            else if (condition.ConversionCondition == ConversionCondition.Variable)
            {
                _CondVariable = condition.ConditionValue;
            }
        }        
        #endregion
    }
}
