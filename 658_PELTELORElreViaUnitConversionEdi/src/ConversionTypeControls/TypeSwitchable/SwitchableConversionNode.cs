/*
 * One row of the switchable table, holding a reference conversion name, a condition value and an
 * entry id. The name column reads and writes the position in the model's name list, and the
 * condition column is read-only text. Choosing a name in a row with no name reports an added entry
 * to the model, while choosing one in a named row reports a change. Conditions are kept with "=="
 * and shown with "=".
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UnitConversionObject;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    public class SwitchableConversionNode : ITreeTableNode
    {
        SwitchableConversionModel _model;
        string _name;
        const int COLIDX_NAME = 0;
        const int COLIDX_CONDITION_VALUE = 1;
        /// <summary>
        /// Position of the name in the model's name list, where -1 means no selection.
        /// </summary>
        private int _indexName = -1;
        private string _condValue = string.Empty;
        /// <summary>
        /// Entry id of the row, which stays -1 for an edit row until an id is set.
        /// </summary>
        private int _nodeindex = -1;

        /// <summary>
        /// Constructor for an existing entry
        /// </summary>
        public SwitchableConversionNode(string Name, string stCondValue, int entryId, SwitchableConversionModel model)
        {
            this._name = Name;
            // Every comparison is normalized to "==" by parking existing "==" as a tab first. For
            // example, "a=1" becomes "a==1" and "a==1" stays "a==1"; a tab already present in the
            // text would also turn into "==".
            this._condValue = stCondValue.Replace("==", "\t").Replace("=", "==").Replace("\t", "==");
            this._model = model;
            this._nodeindex = entryId; //Entrys id is acsending type in the table, don't change this
            _indexName = model.GetComboBoxIndexByRefConvName(Name);
        }

        /// <summary>
        /// Constructor for the empty edit row
        /// </summary>
        public SwitchableConversionNode(SwitchableConversionModel model)
        {
            this._model = model;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            // Rows are flat: each one reports the model's sentinel as its parent and has no
            // children.
            get { return _model.Sentinel; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return (_model.Sentinel).GetIndex(node);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    if (string.IsNullOrEmpty(this._name))//bug 11730 - if no name is set , return no selection instead of index 0.
                        return -1;
                    return _indexName;
                case COLIDX_CONDITION_VALUE:
                    if (string.IsNullOrEmpty(this._condValue))//bug 11730 - if no condition is set , return nothing
                        return string.Empty;
                    // For display only; the stored text keeps "==". For example, "x==1" is shown
                    // as "x=1".
                    return _condValue.Replace("==", "=");
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME: return true;
                case COLIDX_CONDITION_VALUE: return false;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    if (value == null)
                        throw new ArgumentNullException("value");
                    // The value must be a boxed int; -1 clears the selection and returns without
                    // changing the name or raising events.
                    _indexName = (int)value;

                    if (_indexName == -1)
                        return;

                    {
                        string convName = _model.GetConversionNameByComboIndex(_indexName);
                        // A row that had no name becomes a new entry and triggers a new edit row,
                        // while a named row reports a rename with its id.
                        if (string.IsNullOrEmpty(this._name))
                        {
                            this._name = convName;
                            _model.RaiseSwitchableEntryAdded(this);
                        }
                        else
                        {
                            this._name = convName;
                            _model.RaiseSwitchableEntryChanged(this, this._nodeindex);
                        }
                    }
                    return;
                case COLIDX_CONDITION_VALUE:
                    if (value == null)
                        throw new ArgumentNullException("value");
                    // Stored as given, without the "=" to "==" conversion the constructor applies.
                    this._condValue = (string)value;
                    _model.RaiseChangedForView(this);
                    return;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public void SwapChildren(int nIndex1, int nIndex2) { }

        #endregion ITreeTableNode Members
        /// <summary>
        /// Returns true if the node has an empty label (name).
        /// </summary>
        public bool IsEmpty { get { return (string.IsNullOrEmpty(this._name)); } }

        internal string GetCurrentName { get { return this._name; } set { this._name = value; } }

        internal string GetCurrentCondSetting { get { return this._condValue; } }

        internal int GetCurrentIndex { get { return _nodeindex; } }

        internal void Update(ISwitchableTypeEntry Refconversion, int iConvIndex)
        {
            // The fields are taken from a clone, and the condition is stored exactly as the entry
            // holds it.
            ISwitchableTypeEntry tempConversion = (ISwitchableTypeEntry)Refconversion.Clone();
            //Strings stored in the Conversion uses == for comparison
            _name = tempConversion.RefConversionName;
            _condValue = tempConversion.SwitchConditionValue;
            _indexName = iConvIndex;
            _nodeindex = tempConversion.EntryId;
            _model.RaiseChangedForView(this);
        }

        internal void SetNodeNodeIndex(ISwitchableTypeEntry Refconversion)
        {
            ISwitchableTypeEntry tempConversion = (ISwitchableTypeEntry)Refconversion.Clone();
            _nodeindex = tempConversion.EntryId;
        }

        internal void UpdateRefConversionName(string ConvName, int iConvIndex)
        {
            _name = ConvName;
            _indexName = iConvIndex;
            _model.RaiseChangedForView(this);
        }
    }
}
