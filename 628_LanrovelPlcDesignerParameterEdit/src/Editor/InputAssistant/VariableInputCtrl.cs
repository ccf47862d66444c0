using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    /// <summary>
    /// Provides a TextEditor with validation for variable inputs
    /// </summary>
    public partial class VariableInputCtrl : UserControl
    {
        public VariableInputCtrl()
        {
            InitializeComponent();
        }

        #region Members

        private ISingleLineIECTextEditor6 iecEditor;
        private Guid dutFbGuid;
        private Dictionary<string, string> existingVariableNames = new Dictionary<string, string>();
        private int defaultWidthPnVariable;
        private bool ignoreDataChanged;
        private IInputAssistantCategory[] categories;

        #endregion //Members
        #region Methods
        /// <summary>
        /// Initialize the context control with settings for a special dut/fb
        /// </summary>
        /// <param name="moDutFb">Dut or fb containing the variable</param>
        /// <param name="variableNames">Collection of existing variable names which should be preset to check if the variable name already exists.</param>
        /// <param name="variableName">current variable name.</param>
        public void Init(IMetaObject moDutFb, List<string> variableNames, string variableName)
        {
            // Without a dut/fb no editor is created, and Variable then returns an empty string.
            if (moDutFb is null)
                return;

            // The flag stops the preset name assigned below from going through
            // Variable_TextChanged, so it is not checked against the existing names, IsChanged
            // stays false and no events are raised. It must be cleared again at the end of Init.
            ignoreDataChanged = true;
            // The panel width is read before any error can shrink it; SetError and ResetError both
            // size the panel from this value.
            defaultWidthPnVariable = pnVariable.Width;

            dutFbGuid = moDutFb.ObjectGuid;
            if (variableNames != null)
            {
                foreach (string var in variableNames)
                {
                    // Dictionary.Add throws on a duplicate key, so repeated names are skipped.
                    // Lookups are case-sensitive.
                    if (!existingVariableNames.ContainsKey(var))
                        existingVariableNames.Add(var, var);
                }
            }

            //Each editor instance needs its own collection of categories, because those categories may be enriched by specific ones.
            categories = moDutFb.Object is PELTELOR.ElreVia.DUTObject.IDUTObject ? InputAssistentHelper.InputDutVariableCategoryProvider() : InputAssistentHelper.InputBaseVariableCategoryProvider();

            this.iecEditor = InputAssistentHelper.CreateIECEditor(moDutFb, pnVariable, Variable_TextChanged, true, categories);

            if (variableName != null)
                this.iecEditor.Text = variableName;

            this.ignoreDataChanged = false;
        }

        /// <summary>
        /// Variable name.
        /// </summary>
        public string Variable
        {
            get
            {
                if (this.iecEditor?.Text is null)
                    return "";

                //Remove var access symbol.
                if (this.iecEditor.Text.StartsWith("."))
                {
                    return this.iecEditor.Text.Substring(1);
                }
                else
                {
                    return this.iecEditor.Text;
                }
            }
        }

        /// <summary>
        /// Returns true if current variable name is misssing or already in use.
        /// </summary>
        internal bool HasError { get; private set; }

        /// <summary>
        /// Returns true if the current variable name is changed.
        /// </summary>
        public bool IsChanged { get; private set; }

        #endregion // Methods
        #region Events

        /// <summary>
        /// Occur is occurring a name input error.
        /// </summary>
        public event EventHandler InputError;

        /// <summary>
        /// Raised if variable name changed.
        /// </summary>
        public event EventHandler VariableInputChanged;

        #endregion // Events
        #region EventsHandler

        private void Variable_TextChanged(object sender, EventArgs e)
        {
            if (this.ignoreDataChanged)
                return;

            // Once set, IsChanged is never reset to false.
            this.IsChanged = true;

            //Remove var access symbol to check if it is in use currently.
            bool isVariableInUse = this.iecEditor.Text.StartsWith(".") ? this.existingVariableNames.ContainsKey(this.iecEditor.Text.Substring(1)) : this.existingVariableNames.ContainsKey(this.iecEditor.Text);

            if (isVariableInUse)
                this.SetError(ResourcesEditor.ErrVarSelVariableInUse);
            else
                this.ResetError();

            // This is raised after HasError is updated, so handlers see the current error state.
            this.OnVariableInputChanged(new EventArgs());
        }

        /// <summary>
        /// OnClick Variable Input Assistent
        /// </summary>
        private void btInputAssisstant_Click(object sender, EventArgs e)
        {
            string input = InputAssistentHelper.CallElreviaBaseVariableInputAssistant(this.dutFbGuid, this.categories);
            // Only a non-null result replaces the text, and it is then checked like a typed name.
            if (input != null)
                this.iecEditor.Text = input;
        }

        #endregion EventsHandler
        #region EventHandlerEx

        /// <summary>
        /// reports a error .
        /// </summary>
        /// <param name="errorMessage"></param>
        private void SetError(string errorMessage)
        {
            this.HasError = true;
            // The panel is narrowed to make room for the error icon plus a 3-pixel gap. For
            // example, a width of 341 with a 16-pixel icon gives 322.
            this.pnVariable.Width = this.defaultWidthPnVariable - this.errorProvider.Icon.Width - 3;
            this.errorProvider.SetError(this.pnVariable, errorMessage);
            OnInputError(new EventArgs());
        }

        /// <summary>
        /// Reset Error.
        /// </summary>
        private void ResetError()
        {
            this.HasError = false;
            this.pnVariable.Width = this.defaultWidthPnVariable;
            this.errorProvider.Clear();
            // InputError is raised both when an error is set and when it is cleared, so handlers
            // must read HasError.
            OnInputError(new EventArgs());
        }

        #endregion EventHandlerEx
        #region OnEventInvoker

        /// <summary>
        /// Raise InputError event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnInputError(EventArgs e)
        {
            this.InputError?.Invoke(this, e);
        }

        /// <summary>
        /// Raize VariableInputChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnVariableInputChanged(EventArgs e)
        {
            this.VariableInputChanged?.Invoke(this, e);
        }

        #endregion //OnEventInvoker
    }
}
