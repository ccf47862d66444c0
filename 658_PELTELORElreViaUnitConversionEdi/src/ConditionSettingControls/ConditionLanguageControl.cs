/*
 * Edits the language condition of the selected conversion-table row in a single-line text box and
 * turns each user edit into an undoable action run by the host editor. InitializeLanguageControl
 * must run before any typing, since it stores the host and attaches the text-changed handler.
 * ReloadValues fills the box under _bDuringLoad so that loading records no undo step.
 * ConditionSettingUndoAction keeps the old and new setting. On Undo and Redo it writes one of them
 * either through the conversion type's own panel or straight into the conversion's ConditionValue,
 * then refreshes the editor's views.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConditionSettingControls
{
    /// <summary>
    /// control for language conversion, to specify the language for current conversion table
    /// </summary>
    public partial class ConditionLanguageControl : UserControl
    {
        #region Members and Constructor
        /// <summary>
        /// Set by InitializeLanguageControl; the text-changed handler and the undo action cast it
        /// to UnitConversionEditor and use its selection and conversion object.
        /// </summary>
        IConversionTypeControlHost _Hosteditor = null;

        /// <summary>
        /// True only while ReloadValues writes the text, so the change event raised by that write
        /// is not recorded as a user edit.
        /// </summary>
        bool _bDuringLoad = false;
        #endregion

        #region constructor
            /// <summary>
            /// contructor
            /// </summary>
            public ConditionLanguageControl()
            {
                InitializeComponent();
            }

            #endregion

        #region Public functions

        /// <summary>
        /// init the condition language control
        /// </summary>
        /// <param name="Hosteditor">interface to the host editor</param>
        /// <param name="iProjectHandle">current project handle</param>
        /// <param name="applObjectGuid">current application guid</param>
        internal void InitializeLanguageControl(IConversionTypeControlHost Hosteditor, int iProjectHandle, Guid applObjectGuid)
        {
            _Hosteditor = Hosteditor;

            // No input-assistant categories are passed, only IntelliSense over the languages
            // available in the project and in libraries; Strings.Language_defaulttext is handed
            // over as the final argument.
            _textLanguage.InitializeIntellisense(iProjectHandle, applObjectGuid, null
                , Common.InputAssistantHelper.LanguagesExpressionIntelliSense, false, Strings.Language_defaulttext);

            // The handler is attached after IntelliSense setup, and from then on every text change
            // not made under _bDuringLoad creates an undo action.
            _textLanguage.AttachEventHandler(_textLanguage_TextChanged);
        }
               
    

        /// <summary>
        /// prepare selection of languages editor
        /// </summary>
        /// <param name="iPos">position to select</param>
        internal void Select(int iPos)
        {
            // Only focus is moved here; the caret and selection inside the box stay where they
            // were.
            _textLanguage.Focus();
        }
    

        /// <summary>
        /// get the selection of the language control
        /// </summary>
        /// <returns>1 if the language text is focused, -1 otherwise</returns>
        internal int GetSelection()
        {
            // 1 is the index of the single language box, following the same 1/2/-1 convention as
            // ConditionVariableControl.GetSelection.
            if (this._textLanguage.Focused)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// get the current selection of the language text
        /// </summary>
        /// <param name="nLength">returns the length</param>
        /// <param name="nOffset">returns the offset</param>
        public void GetLanguagePositionOffset(out int nLength, out int nOffset)
        {
            nLength = this._textLanguage.SelectionLength;
            nOffset = this._textLanguage.SelectionStart;
        }               

        /// <summary>
        /// reload all values, that are touched, when selection was changed
        /// </summary>
        /// <param name="conditionSetting">condition setting</param>
        internal void ReloadValues(string conditionSetting)
        {           
            // Raised before Text is assigned so that _textLanguage_TextChanged ignores the event
            // caused by the assignment.
            _bDuringLoad = true;
            // Any exception from setting the text or moving the cursor is discarded, and the
            // caller gets no sign of it.
            try
            {
                _textLanguage.Text = conditionSetting;
                _textLanguage.SetCursorToEnd();
            }
            catch {}
            finally
            {
                // Cleared in finally so that a failing write cannot leave later user edits
                // ignored.
                _bDuringLoad = false;
            }
        }

        /// <summary>
        /// gets the current condition setting
        /// </summary>
        /// <returns>current setting</returns>
        internal string GetCurrentSetting()
        {
            return this._textLanguage.Text;
        }
            #endregion

        #region private functions


        private void _textLanguage_TextChanged(object sender, EventArgs e)
        {
            // Only changes made outside ReloadValues get here, so every recorded action comes from
            // a user edit.
            if (_bDuringLoad == false)
            {
                ConversionTableNode SelectedNode = null;
                UnitConversionEditor uEditor = _Hosteditor as UnitConversionEditor;

                // Only the first selected node is edited, even when several rows are selected.
                ConversionTableNode[] nodes = uEditor.SelectedNodes;
                if (nodes != null && nodes.Length > 0)
                {
                    SelectedNode = nodes[0];

                    if (SelectedNode != null)
                    {
                        string OldConvSetting = string.Empty;

                        // For types implementing IConversionTypeUsesConditionSetting, the old
                        // value is read from the selection in the type's own panel instead of the
                        // conversion's ConditionValue, because such types keep the condition
                        // there.
                        if (SelectedNode.Conversion.ConversionType is IConversionTypeUsesConditionSetting)
                        {
                            IConversionTypeUsesConditionSetting IUsesSetting = SelectedNode.Conversion.ConversionType as IConversionTypeUsesConditionSetting;
                            Control Userpanel = uEditor.GetCurrentTypeControlControl();
                            OldConvSetting = IUsesSetting.GetOldConditionValueOfSelection(Userpanel);
                        }
                        else
                        {
                            OldConvSetting = SelectedNode.Conversion.ConditionValue;
                        }
                        // The whole box text becomes the new setting unchanged; unlike the
                        // variable control, no == pattern is built.
                        string NewConvSetting = this._textLanguage.Text;

                        IUnitConversionObject obj = uEditor.GetConversionObject(false);
                        if (obj != null)
                        {
                            // The conversion is looked up by name in the current conversion
                            // object, and an action is recorded only if it is found there.
                            if (obj.GetConversion(SelectedNode.Conversion.ConversionName) != null)
                            {
                                // The host runs the action; the action's first Redo applies the
                                // new value without reloading the setting controls, so this text
                                // box is left as typed.
                                IUndoableAction action = new ConditionSettingUndoAction(SelectedNode, OldConvSetting, NewConvSetting, _Hosteditor);
                                _Hosteditor.ExecuteUndoAction(action); 
                            }
                            else
                            {
                                // If the conversion is not found, nothing is recorded and the box
                                // is put back to the old value, so the text never shows a setting
                                // that was not stored.
                                this._textLanguage.Text = OldConvSetting;
                            }                            
                        }
                    }
                }
            }
        }
        #endregion

        #region Windows Standard Code
        /// <summary>
        /// Disposes the designer components container when disposing from code, then lets the base
        /// class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionLanguageControl));
            this.label1 = new System.Windows.Forms.Label();
            this._textLanguage = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _textLanguage
            // 
            resources.ApplyResources(this._textLanguage, "_textLanguage");
            this._textLanguage.Name = "_textLanguage";
            // 
            // ConditionLanguageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textLanguage);
            this.Controls.Add(this.label1);
            this.Name = "ConditionLanguageControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        #region children
        IContainer components = null;
        Label label1;
        private Common.SingleLineIECTextEditorControl _textLanguage;

        #endregion
    }



    /// <summary>
    /// UndoAction for conditionsetting edit
    /// </summary>
    class ConditionSettingUndoAction : IUndoableAction
    {
        #region Private members and constructor
        /// <summary>
        /// Only the conversion name of this node is used, and Undo and Redo look the conversion up
        /// again by that name on every call.
        /// </summary>
        private ConversionTableNode _node = null;
        private string _OldConvSetting = string.Empty;
        private string _NewConvSetting = string.Empty;
        private IConversionTypeControlHost _Hosteditor = null;

        /// <summary>
        /// Tells the first Redo, which applies the edit as it is made, apart from later Redos after
        /// an Undo.
        /// </summary>
        private bool _bFirstRedoDone = false;
        /// <summary>
        /// Element id returned by the type's UpdateObjectAndControl on the first Redo, passed back
        /// on later Undo and Redo calls; -1 until then.
        /// </summary>
        private int _iElemID = -1;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="node">selected ConversionTableNode</param>
        /// <param name="OldConvSetting">old condition value</param>
        /// <param name="NewConvSetting">new condition value</param>
        /// <param name="Hosteditor">interface to the host editor</param>
        public ConditionSettingUndoAction(ConversionTableNode node, string OldConvSetting, string NewConvSetting, IConversionTypeControlHost Hosteditor)
        {
            _node = node;
            _OldConvSetting = OldConvSetting;
            _NewConvSetting = NewConvSetting;
            _Hosteditor = Hosteditor;
        }

        #endregion Members


        #region IUndoableAction implementation

        /// <summary>
        /// Fixed text that is the same for every condition edit.
        /// </summary>
        public string Description
        {
            get { return "ConditionSetting"; }
        }

        public object Undo()
        {
            UnitConversionEditor uEditor = _Hosteditor as UnitConversionEditor;

            // The conversion is fetched again from GetConversionObject(true) by name rather than
            // taken from _node, so the change lands on the object current at undo time.
            IUnitConversionBase cUndo = uEditor.GetConversionObject(true).GetConversion(_node.Conversion.ConversionName);           

            if (cUndo.ConversionType is IConversionTypeUsesConditionSetting)
            {
                IConversionTypeUsesConditionSetting IUsesSetting = cUndo.ConversionType as IConversionTypeUsesConditionSetting;
                Control Userpanel = uEditor.GetCurrentTypeControlControl();
                // When the host has no current type panel, Undo changes nothing for these types.
                if (Userpanel != null)
                {
                    // The panel and object go back to the old value for the element stored as
                    // _iElemID, and the setting controls are then reloaded to show it.
                    IUsesSetting.UpdateObjectAndControl(Userpanel, _OldConvSetting, _iElemID);

                    uEditor.ReloadConversionSettingValues(cUndo.ConversionCondition, _OldConvSetting);
                }
               
            }
            else
            {
                // For plain types the old value is written into the conversion and its row is
                // redrawn. The setting controls are reloaded only if this conversion is the
                // selected node, so another row being viewed is not overwritten.
                cUndo.ConditionValue = _OldConvSetting;
                uEditor.RefreshNode(cUndo);
                if (uEditor.ConversionEqualNodeSelection(cUndo))
                {
                    uEditor.ReloadConversionSettingValues(cUndo.ConversionCondition, cUndo.ConditionValue);
                }
            }            
            return null;
          
        }

        /// <summary>
        /// Called once when the host executes the action, and again after each Undo;
        /// _bFirstRedoDone separates those cases.
        /// </summary>
        public object Redo()
        {
            UnitConversionEditor uEditor = _Hosteditor as UnitConversionEditor;

            IUnitConversionBase cRedo = uEditor.GetConversionObject(true).GetConversion(_node.Conversion.ConversionName);

            if (cRedo.ConversionType is IConversionTypeUsesConditionSetting)
            {
                IConversionTypeUsesConditionSetting IUsesSetting = cRedo.ConversionType as IConversionTypeUsesConditionSetting;
                Control Userpanel = uEditor.GetCurrentTypeControlControl();

                if (Userpanel != null)
                {
                    // Later Redos replay the new value for the stored element and reload the
                    // setting controls so they show it.
                    if (_bFirstRedoDone == true)
                    {
                        IUsesSetting.UpdateObjectAndControl(Userpanel, _NewConvSetting, _iElemID);
                        uEditor.ReloadConversionSettingValues(cRedo.ConversionCondition, _NewConvSetting);                        
                    }
                    else
                    {
                        // The first call passes -1 as the element id and keeps the id the type
                        // returns, so that Undo and later Redos address the same element.
                        _iElemID = IUsesSetting.UpdateObjectAndControl(Userpanel, _NewConvSetting, -1);
                        _bFirstRedoDone = true;
                    }
                }
            }
            else
            {
                cRedo.ConditionValue = _NewConvSetting;
                uEditor.RefreshNode(cRedo);
                // On the first call the setting controls are not reloaded, which leaves the box
                // the user is typing in untouched.
                if (_bFirstRedoDone == true)
                {
                    if (uEditor.ConversionEqualNodeSelection(cRedo))
                    {
                        uEditor.ReloadConversionSettingValues(cRedo.ConversionCondition, cRedo.ConditionValue);
                    }
                }
                // Set on both the first and later calls; the reload check above has already read
                // the earlier value.
                _bFirstRedoDone = true;
            }

            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            // Always false, so each text change stays its own undo step and is never merged with
            // the previous one.
            return false;
        }

        #endregion IUndoableAction implementation
    }
}
