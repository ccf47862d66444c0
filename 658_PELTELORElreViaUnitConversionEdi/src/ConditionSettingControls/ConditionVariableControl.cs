/*
 * Edits a condition of the form var1==var2 for the selected conversion-table row, using two
 * single-line text boxes with variable IntelliSense. ReloadValues splits a stored condition string
 * into the two boxes. A user edit in either box rebuilds the combined string and records a
 * ConditionSettingUndoAction through the host. Writes made in code go through
 * Variable1ExpressionChanged and Variable2ExpressionChanged, which raise _bDuringLoad so
 * HandleTextChanged does not record them. InitializeIntellisenseForConditionVariables must run
 * first, because it stores the host and attaches the change handlers.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionEditor.Common;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConditionSettingControls
{
    /// <summary>
    /// specifies the 2 variables for the condition. Condition is the pattern idVar1==idVar2
    /// </summary>
    public partial class ConditionVariableControl : UserControl
    {
        #region Members and Constructor

        /// <summary>
        /// While true, HandleTextChanged records nothing. It can also be set from outside through
        /// DuringLoad.
        /// </summary>
        bool _bDuringLoad = false;
        /// <summary>
        /// Stored by InitializeIntellisenseForConditionVariables; HandleTextChanged casts it to
        /// UnitConversionEditor and uses it to run undo actions.
        /// </summary>
        IConversionTypeControlHost _Hosteditor = null;
        #endregion      //Members

        #region constructor
        
        /// <summary>
        /// contructor
        /// </summary>
        public ConditionVariableControl()
        {
            InitializeComponent();
        }
	    #endregion      //constructor


        #region Public functions

        /// <summary>
        /// InitializeIntelliSense for variable1 and variable 2 control
        /// </summary>
        /// <param name="iProjectHandle">current project handle</param>
        /// <param name="applObjectGuid">current application guid</param>
        /// <param name="Hosteditor">interface to the host editor</param>
        internal void InitializeIntellisenseForConditionVariables(int iProjectHandle, Guid applObjectGuid, IConversionTypeControlHost Hosteditor)
        {
            _Hosteditor = Hosteditor;
            // Both boxes get the filtered variable input assistant and the unfiltered variable
            // IntelliSense, and each getter call builds separate category objects for each box.
            this._Variable1.InitializeIntellisense(iProjectHandle, applObjectGuid, InputAssistantHelper.NumericLimitExpressionInputAssistant
                , InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);

            this._Variable2.InitializeIntellisense(iProjectHandle, applObjectGuid, InputAssistantHelper.NumericLimitExpressionInputAssistant
                , InputAssistantHelper.NumericLimitExpressionIntelliSense, true, string.Empty);

            // The handlers are attached only after IntelliSense setup, so text set during setup is
            // not turned into an undo action.
            _Variable1.AttachEventHandler(_Variable1_TextChanged);
            _Variable2.AttachEventHandler(_Variable2_TextChanged);            
        }

        /// <summary>
        /// prepare for selection of variable1 text box
        /// </summary>
        /// <param name="nPositionOffset">position to select</param>
        /// <param name="nLength">length of text to select in text box</param>
        internal void SelectVar1(int nPositionOffset, int nLength)
        {
            // Focus comes first so that the selection is applied to the box that now receives
            // input.
            this._Variable1.Focus();
            this._Variable1.Select(nPositionOffset, nLength);
        }

        /// <summary>
        /// prepare for selection of variable2 text box
        /// </summary>
        /// <param name="nPositionOffset">position to select</param>
        /// <param name="nLength">length of text to select in text box</param>
        internal void SelectVar2(int nPositionOffset, int nLength)
        {
            this._Variable2.Focus();
            this._Variable2.Select(nPositionOffset, nLength);
        }

        /// <summary>
        /// get the selection of the token control
        /// </summary>
        /// <returns>1 for LeftText, 2 for RightText, -1 if none of them</returns>
        internal int GetSelection()
        {
            // _Variable1 is checked first, so if both boxes somehow report focus the result is 1.
            if (this._Variable1.Focused)
            {
                return 1;
            }
            else if (this._Variable2.Focused)
            {
                return 2;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// get the current selection of variable 1
        /// </summary>
        /// <param name="nLength">returns the length</param>
        /// <param name="nOffset">returns the offset</param>
        public void GetValue1PositionOffset(out int nLength, out int nOffset)
        {
            nLength = this._Variable1.SelectionLength;
            nOffset = this._Variable1.SelectionStart;
        }

        /// <summary>
        /// get the current selection of variable 2
        /// </summary>
        /// <param name="nLength">returns the length</param>
        /// <param name="nOffset">returns the offset</param>
        public void GetValue2PositionOffset(out int nLength, out int nOffset)
        {
            nLength = this._Variable2.SelectionLength;
            nOffset = this._Variable2.SelectionStart;
        }
        

        /// <summary>
        /// reloads the displayed values. called when another conversion node is selected
        /// </summary>
        /// <param name="conditionSetting">current condition condition</param>
        internal void ReloadValues(string conditionSetting)
        {
            
            // Both boxes are cleared first, so a null, empty or one-sided setting leaves no text
            // from the previously shown node.
            Variable1ExpressionChanged(string.Empty);
            Variable2ExpressionChanged(string.Empty);
            if (string.IsNullOrEmpty(conditionSetting) == false)
            {
                // The first '=' is removed and the rest is split on '='. For example, "a==b"
                // becomes "a=b" and then ["a","b"]. For "a==b==c" the result is ["a","b","","c"],
                // and only "a" and "b" are shown.
                int iIdx = conditionSetting.IndexOf('=');
                if (iIdx >= 0)
                {
                    conditionSetting = conditionSetting.Remove(iIdx, 1);
                    string[] conditionArr = conditionSetting.Split('=');
                    if (conditionArr != null)
                    {
                        if (conditionArr.Length >= 1)
                        {
                            Variable1ExpressionChanged(conditionArr[0]);
                        }

                        if (conditionArr.Length >= 2)
                        {
                            Variable2ExpressionChanged(conditionArr[1]);
                        }
                    }
                }
                else
                {
                    // A setting without any '=' goes entirely into the first box, and the second
                    // box stays empty.
                    Variable1ExpressionChanged(conditionSetting);
                }
            }

        }

        /// <summary>
        /// gets the current condition setting
        /// </summary>
        /// <returns>current setting</returns>
        internal string GetCurrentSetting()
        {
            // Built from the current box text, so with both boxes empty the result is "==".
            return string.Format("{0}=={1}", this._Variable1.Text, this._Variable2.Text);
        }
        #endregion

        #region private functions


        private void _Variable1_TextChanged(object sender, EventArgs e)
        {
           // Both boxes share one handler because an edit in either one changes the same combined
           // condition.
           HandleTextChanged();
        }

        private void _Variable2_TextChanged(object sender, EventArgs e)
        {
            HandleTextChanged();
        }

        private void HandleTextChanged()
        {
            if (_bDuringLoad == false)
            {
                ConversionTableNode SelectedNode = null;
                UnitConversionEditor uEditor = _Hosteditor as UnitConversionEditor;

                ConversionTableNode[] nodes = uEditor.SelectedNodes;
                if (nodes != null && nodes.Length > 0)
                {
                    SelectedNode = nodes[0];

                    if (SelectedNode != null)
                    {
                        string OldConvSetting = string.Empty;

                        // For types implementing IConversionTypeUsesConditionSetting, the old
                        // value comes from the selection in the type's panel rather than from the
                        // conversion's ConditionValue.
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
                        // The new value always has the var1==var2 form, even when one or both
                        // boxes are empty.
                        string NewConvSetting = string.Format("{0}=={1}", this._Variable1.Text, this._Variable2.Text);

                        IUnitConversionObject obj = uEditor.GetConversionObject(false);
                        if (obj != null)
                        {
                            // An action is recorded only if the conversion name still resolves in
                            // the current conversion object.
                            if (obj.GetConversion(SelectedNode.Conversion.ConversionName) != null)
                            {
                                IUndoableAction action = new ConditionSettingUndoAction(SelectedNode, OldConvSetting, NewConvSetting, _Hosteditor);
                                _Hosteditor.ExecuteUndoAction(action);
                            }
                            else
                            {
                                string[] conditionArr;
                                // The boxes are restored from the old setting, and empty pieces
                                // are dropped here, so "a==b" yields ["a","b"]. The restore goes
                                // through the ExpressionChanged methods so it does not re-enter
                                // this handler.
                                conditionArr = OldConvSetting.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                                if (conditionArr != null)
                                {
                                    if (conditionArr.Length >= 1)
                                    {
                                        Variable1ExpressionChanged(conditionArr[0]);
                                    }

                                    if (conditionArr.Length >= 2)
                                    {
                                        Variable2ExpressionChanged(conditionArr[1]);
                                    }
                                }
                            }
                        }
                    }                   
                }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// gets / sets the value of variable 1
        /// </summary>
        public string Variable1
        {
            // The getter gives null when the box does not exist. The setter stores null as an
            // empty string and does not touch _bDuringLoad, so a write through it counts as an
            // edit unless DuringLoad was set to true first.
            get { return (_Variable1 != null) ? _Variable1.Text : null; }
            set 
            {
                string stNewValue = (value == null) ? string.Empty : value;
                if (_Variable1 != null)
                {
                    _Variable1.Text = stNewValue;
                }
            }
        }

        /// <summary>
        /// gets / sets the value of variable 2
        /// </summary>
        public string Variable2
        {
            // Same rules as Variable1: null in the setter becomes an empty string, and
            // _bDuringLoad is left unchanged.
            get { return (_Variable2 != null) ? _Variable2.Text : null; }
            set
            {
                string stNewValue = (value == null) ? string.Empty : value;
                if (_Variable2 != null)
                {
                    _Variable2.Text = stNewValue;
                }
            }
        }

        /// <summary>
        /// sets, if the control has loaded all values
        /// </summary>
        public bool DuringLoad
        {
            // Write-only. Variable1ExpressionChanged and Variable2ExpressionChanged set the flag
            // to false when they finish, so a true value set here ends at their next call.
            set { _bDuringLoad = value; }
        }
        #endregion Public Properties

        #region Expression box logic

        internal void Variable1ExpressionChanged(string stExpression)
        {
            // The flag is raised for the assignment and then always set to false, not put back to
            // its earlier value.
            _bDuringLoad = true;
            try
            {
                this._Variable1.Text = stExpression;
                this._Variable1.SetCursorToEnd();
            }
            finally
            {
                _bDuringLoad = false;
            }
        }

        internal void Variable2ExpressionChanged(string stExpression)
        {
            // Same pattern as for the first box: the flag guards the write and is cleared in
            // finally even when the assignment throws.
            _bDuringLoad = true;
            try
            {
                this._Variable2.Text = stExpression;
                this._Variable2.SetCursorToEnd();
            }
            finally
            {
                _bDuringLoad = false;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionVariableControl));
            this.label1 = new System.Windows.Forms.Label();
            this._Variable2 = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this._Variable1 = new PELTELOR.ElreVia.UnitConversionEditor.Common.SingleLineIECTextEditorControl();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _Variable2
            // 
            resources.ApplyResources(this._Variable2, "_Variable2");
            this._Variable2.Name = "_Variable2";
            // 
            // _Variable1
            // 
            resources.ApplyResources(this._Variable1, "_Variable1");
            this._Variable1.Name = "_Variable1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ConditionVariableControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._Variable2);
            this.Controls.Add(this._Variable1);
            this.Name = "ConditionVariableControl";
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }
        #endregion
        #endregion

        #region children

        IContainer components = null;
        Label label1;
        Common.SingleLineIECTextEditorControl _Variable2;
        private Common.SingleLineIECTextEditorControl _Variable1;
        private Label label2;
        #endregion
    }

}
