/*
 * Hosts the one text field in which a factor-only conversion's factor expression is edited.
 * TypeOnlyFactorObject creates the control and calls InitializeIntellisense before it fills the
 * field. It also wraps its writes to Factor in DuringLoad, so those writes are not treated as
 * edits. When the user types, the new text is put into a clone of the selected table node's
 * conversion type and passed through the host's undo mechanism. If the conversion is not found by
 * name, the old text is written back instead.
 */
using System;
using System.Windows.Forms;
using ObjectLocalizer = System.Resources.ResourceManager;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "DisposeOnClose is used for disposing")]
    public partial class TypeOnlyFactorControl : UserControl
    {
        private PELTELOR.ElreVia.UnitConversionObject.IConversionTypeControlHost _Hosteditor;
        /// <summary>
        /// True while code, not the user, is setting the text; the TextChanged handler does nothing
        /// while it is set.
        /// </summary>
        private bool _bDuringLoad = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeOnlyFactorControl"/> class.
        /// </summary>
        /// <param name="Hosteditor"></param>
        public TypeOnlyFactorControl(PELTELOR.ElreVia.UnitConversionObject.IConversionTypeControlHost Hosteditor)
        {
            InitializeComponent();
            _Hosteditor = Hosteditor;
        }

        internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid)
        {
            _factorVar.InitializeIntellisense(iProjectHandle, applObjectGuid, 
                Common.InputAssistantHelper.NumericLimitExpressionInputAssistant,
                Common.InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);
            // The handler is attached only here, so text set before this call is never turned into
            // an edit.
            _factorVar.AttachEventHandler(_factorVar_TextChanged);
        }

        /// <summary>
        /// Sets the focus to position.
        /// </summary>
        /// <param name="iPos">The i pos.</param>
        internal void SetFocusToPosition(int iPos)
        {
            // iPos is not used: the control has a single field, so any position focuses it.
            _factorVar.Focus();
        }

        /// <summary>
        /// Selects the factor.
        /// </summary>
        /// <param name="nPositionOffset">The position offset.</param>
        /// <param name="nLength">Length of the n.</param>
        internal void SelectFactor(int nPositionOffset, int nLength)
        {
            _factorVar.Select(nPositionOffset, nLength);
        }

        /// <summary>
        /// Gets the selection.
        /// </summary>
        /// <returns></returns>
        internal int GetSelection()
        {
            // 1 is the factor position number TypeOnlyFactorObject uses for its error and replace
            // positions; -1 means the field has no focus.
            if (_factorVar.Focused)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Gets the factor position offset.
        /// </summary>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="nOffset">The n offset.</param>
        public void GetFactorPositionOffset(out int nLength, out int nOffset)
        {
            nLength = _factorVar.SelectionLength;
            // TypeOnlyFactorObject.GetSelection2 treats an offset of -1 as no selection; any other
            // offset is combined with the conversion's source position.
            nOffset = _factorVar.SelectionStart;
        }
        #region eventhandler
        private void _factorVar_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringLoad)
            {
                PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode tableNode = null;
                UnitConversionEditor editor = _Hosteditor as UnitConversionEditor;
                PELTELOR.ElreVia.UnitConversionEditor.ConversionTable.ConversionTableNode[] selectedNodes = editor.SelectedNodes;
                if (selectedNodes != null && selectedNodes.Length > 0)
                {
                    tableNode = selectedNodes[0];
                    if (tableNode != null)
                    {
                        // The node's type is cloned and the clone is changed, so the undo action
                        // holds both the old and the new state.
                        TypeOnlyFactorObject oldStorage = (TypeOnlyFactorObject)tableNode.Conversion.ConversionType;
                        TypeOnlyFactorObject newStorage = (TypeOnlyFactorObject)oldStorage.Clone();

                        newStorage.Factor = _factorVar.Text;

                        PELTELOR.ElreVia.UnitConversionObject.IUnitConversionObject conversionObject = editor.GetConversionObject(false);

                        if (null != conversionObject)
                        {
                            // The edit is applied only if the conversion can still be found by
                            // name; otherwise the field is reset to the stored factor.
                            if (conversionObject.GetConversion(tableNode.Conversion.ConversionName) != null)
                            {
                                //Handle Undo functionality
                                IUndoableAction undo = new TypeControlUndoAction(tableNode, oldStorage, newStorage, _Hosteditor);
                                _Hosteditor.ExecuteUndoAction(undo);
                            }
                            else
                            {
                                FactorValExpressionChanged(oldStorage.Factor);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region public accessor functions
        /// <summary>
        /// Gets or sets the factor.
        /// </summary>
        /// <value>The factor.</value>
        public string Factor
        {
            get 
            {
                if (null != _factorVar)
                {
                    return _factorVar.Text;
                }
                return null;
            }
            set 
            {
                // A null value is turned into an empty string before it reaches the text field.
                string sFactor = (null == value) ? string.Empty : value;

                if (null != _factorVar)
                {
                    _factorVar.Text = sFactor;
                }
            }
        }

        /// <summary>
        /// Sets the during load flag.
        /// </summary>
        /// <value><c>true</c> if during load; otherwise, <c>false</c>.</value>
        public bool DuringLoad
        {
            set
            {
                _bDuringLoad = value;
            }
        }
        #endregion
        
        internal void FactorValExpressionChanged(string stExpression)
        {
            // The flag keeps the TextChanged handler from treating this restore as a new edit; the
            // finally block clears it even if the write throws.
            _bDuringLoad = true;
            try
            {
                _factorVar.Text = stExpression;
            }
            finally
            {
                _bDuringLoad = false;
            }

        }


    }
}
