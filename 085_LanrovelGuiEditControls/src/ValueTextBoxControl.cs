/*
 * A WinForms text box that shows a parameter value as text, lets the user edit it and reports the
 * edit state through the IEditControl events. Initialize stores the parameter and starting value,
 * and Notify feeds in later results; ShowValue renders a value into Text while the
 * programmaticChange flag stops OnTextChanged from treating that as user input. When the user
 * types, IsValueChanged is set, the text is reparsed through the parse delegate or the parameter
 * manager, and the text colour and font are updated to show validity and change. Return confirms a
 * valid value or cancels an invalid one, Escape cancels, and focus, mouse and navigation keys mark
 * the control as being edited. The background colour follows the last accepted parameter result:
 * error, offline or device, each split by editability.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using DF = Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat;

namespace Lanrovel.Gui.EditControls
{
    public class ValueTextBoxControl : TextBox, IEditControl
    {
        /// <summary>
        /// Signature of a custom parser; once set through SetParseDelegate, it replaces
        /// parameterManager.Parse in ParameterValue and ValidateInput.
        /// </summary>
        public delegate IParseResult Parse(IParameterManager parameterManager, IParameter parameter, string text, CultureInfo cultureInfo);
        /// <summary>
        /// Stays null when SystemManager is not initialized at construction, so the members that
        /// call into it need an initialized system.
        /// </summary>
        private readonly IParameterManager parameterManager;
        /// <summary>
        /// Changed only in Initialize when the options request the parameter model extension;
        /// ShowValue then uses the manager's replacement text for parameters whose option is an
        /// allowed-value list.
        /// </summary>
        private bool useValueTextReplacement;
        private bool isValueChanged;
        private EditMode editMode;
        private ValueStyle valueStyle;
        /// <summary>
        /// Color.Empty means "not captured yet"; SetForeColor records the first ForeColor it sees
        /// and restores it for unchanged, valid input. ValueTextBoxControlExtension reads this
        /// field by name, as it does defaultFont, editFont and lastParameterResult.
        /// </summary>
        private Color defaultForeColor = Color.Empty;
        private Font defaultFont;
        /// <summary>
        /// Italic variant created once from the font current at first use; Dispose releases it.
        /// </summary>
        private Font editFont;
        /// <summary>
        /// Last result that Notify accepted outside an active edit; SetBackColor and ShowLastValue
        /// work from it.
        /// </summary>
        protected IParameterResult lastParameterResult;
        /// <summary>
        /// Holds ReadOnly as it was before a read error forced read-only mode; null means no forced
        /// state is active.
        /// </summary>
        protected bool? lastReadOnlyState;
        protected bool isEditable = true;

        private IParameter editedParameter;

        /// <summary>
        /// True only while the control itself assigns Text, so OnTextChanged can ignore those
        /// assignments.
        /// </summary>
        private bool programmaticChange;
        private bool isBeingEdited;

        /// <summary>
        /// When set, its text takes precedence over every other rendering rule in ShowValue.
        /// </summary>
        private GetValueText getValueText;
        private Parse parse;

        private IContainer components;

        public ValueTextBoxControl()
        {
            InitializeComponent();
            programmaticChange = false;
            if (SystemManager.IsInitialized)
            {
                parameterManager = SystemManager.GetService<IParameterManager>();
            }
        }

        [Browsable(false)]
        public Control Control
        {
            get
            {
                return this;
            }
        }

        public void Initialize(IParameter parameter, IParameterValue initialValue)
        {
            Initialize(parameter, initialValue, null);
        }

        /// <summary>
        /// Order matters: editedParameter must be set before ApplyEditMode, which derives ReadOnly
        /// from it, and Options must be set before ShowValue, which reads Options.ShowBitTexts.
        /// </summary>
        public void Initialize(IParameter parameter, IParameterValue initialValue, EditControlOptions options)
        {
            if (options != null && options.UseParameterModelExtension)
            {
                // When the options do not enable the extension, useValueTextReplacement keeps
                // whatever value it already had.
                useValueTextReplacement = parameterManager.ValueTextReplacementAvailable(parameter);
            }

            editedParameter = parameter;

            ApplyEditMode();

            if (initialValue != null)
            {
                InitialValue = initialValue;
            }
            else
            {
                // Clearing under the flag keeps an empty start from counting as a user edit.
                programmaticChange = true;
                Text = string.Empty;
                programmaticChange = false;
            }

            // Assigning the field directly resets the change state without raising ValueChanged.
            isValueChanged = false;
            IsValueValid = true;
            Options = options ?? new EditControlOptions();

            if (initialValue != null)
            {
                ShowValue(initialValue);
            }
        }

        public void Initialize(IParameter parameter)
        {
            Initialize(parameter, null, null);
        }

        /// <summary>
        /// ShowValue runs under programmaticChange, so restoring the text raises no ValueChanged;
        /// the state is then reset, colour and font are restored, edit mode ends, and EditCanceled
        /// fires last.
        /// </summary>
        public void CancelEdit()
        {
            // we might not know any value yet
            if (InitialValue != null)
            {
                ShowValue(InitialValue);
            }

            isValueChanged = false;
            IsValueValid = true;
            SetForeColor();
            SetFont();

            IsBeingEdited = false;

            if (EditCanceled != null)
            {
                EditCanceled(this, EventArgs.Empty);
            }
        }

        [Browsable(false)]
        public bool IsValueChanged
        {
            get
            {
                return isValueChanged;
            }
            // Raises ValueChanged only when set to true; code that clears the state writes the
            // field instead and raises nothing.
            private set
            {
                isValueChanged = value;
                if (isValueChanged && ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private EditControlOptions Options { get; set; }

        [Browsable(false)]
        public bool IsValueValid
        {
            get;
            private set;
        }

        private void SetForeColor()
        {
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = ForeColor;
            }

            // Priority is invalid, then changed, then default: a changed but unparsable entry
            // shows EditInvalid, not EditChanged.
            if (!IsValueValid)
            {
                ForeColor = Colors.EditInvalid;
            }
            else if (IsValueChanged)
            {
                ForeColor = Colors.EditChanged;
            }
            else
            {
                ForeColor = defaultForeColor;
            }
        }

        private void SetFont()
        {
            if (defaultFont == null)
            {
                defaultFont = Font;
            }

            if (editFont == null)
            {
                editFont = new Font(Font.FontFamily, Font.Size, FontStyle.Italic);
            }

            // The text is italic while an unconfirmed change exists and returns to the captured
            // default font afterwards.
            Font = IsValueChanged ? editFont : defaultFont;
        }

        [Category("Behavior")]
        [DefaultValue(EditMode.FreeValueEdit)]
        public EditMode EditMode
        {
            get
            {
                return editMode;
            }
            // Recomputes ReadOnly from the new mode and repaints the background from the last
            // result.
            set
            {
                editMode = value;
                ApplyEditMode();
                SetBackColor();
            }
        }

        [Category("Appearance")]
        [DefaultValue(ValueStyle.LongDisplayText)]
        public ValueStyle ValueStyle
        {
            get
            {
                return valueStyle;
            }
            // Storing the style does not re-render; it takes effect at the next ShowValue, parse
            // or validation.
            set
            {
                valueStyle = value;
            }
        }

        private void ApplyEditMode()
        {
            isEditable = ValueEditControl.IsEditable(EditMode, editedParameter);

            ReadOnly = !isEditable;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterValue ParameterValue
        {
            // Parses the current text on each read. In LongHexText style a missing prefix is
            // added, so "1F" is parsed as "0x1F". The result's Value is returned whether or not
            // the parse reported success.
            get
            {
                string textToParse;
                if (valueStyle == ValueStyle.LongHexText && !Text.StartsWith("0x"))
                {
                    textToParse = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "0x", Text);
                }
                else
                {
                    textToParse = Text;
                }

                IParseResult result = parse != null ?
                    parse(parameterManager, editedParameter, textToParse, CultureSettings.RegionalSettings) :
                    parameterManager.Parse(editedParameter, textToParse, CultureSettings.RegionalSettings);
                return result.Value;
            }

            // The setter marks the value as changed, which raises ValueChanged, shows the value,
            // then revalidates so colour and font reflect it.
            set
            {
                IsValueChanged = true;
                ShowValue(value);
                ValidateInput();
            }
        }

        [Browsable(false)]
        public IParameterValue InitialValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Ignores null results and results for other parameters. During an active edit of an
        /// editable control only the background changes, so typed text is not overwritten. Error
        /// results update the background but keep the text and InitialValue. Otherwise InitialValue
        /// is replaced even when a change is pending, so a later CancelEdit restores the newest
        /// value, but the text is redrawn only when there is no pending change.
        /// </summary>
        public void Notify(IParameterResult parameterResult)
        {
            if (parameterResult == null)
            {
                return;
            }

            if (editedParameter != parameterResult.Parameter)
            {
                return;
            }

            if (isEditable && IsBeingEdited)
            {
                SetBackColor(parameterResult);
                return;
            }

            lastParameterResult = parameterResult;

            SetBackColor();

            if (parameterResult.HasError)
            {
                return;
            }

            InitialValue = parameterResult.ParameterValue;
            if (isValueChanged)
            {
                return;
            }

            ShowValue(parameterResult.ParameterValue);
        }

        /// <summary>
        /// Unlike the other overload, this one does not check the result's parameter, and it shows
        /// the supplied value rather than the result's own value.
        /// </summary>
        public void Notify(IParameterResult baseParameterResult, IParameterValue parameterValue)
        {
            if (baseParameterResult == null || parameterValue == null)
            {
                return;
            }

            lastParameterResult = baseParameterResult;

            SetBackColor();

            if (baseParameterResult.HasError)
            {
                return;
            }

            InitialValue = parameterValue;
            if (isValueChanged)
            {
                return;
            }

            ShowValue(parameterValue);
        }

        /// <summary>
        /// Redraws the background and text from the stored result; does nothing if no result has
        /// arrived yet or if the stored result is an error.
        /// </summary>
        public void ShowLastValue()
        {
            if (lastParameterResult == null)
            {
                return;
            }

            if (lastParameterResult.HasError)
            {
                return;
            }

            SetBackColor();
            ShowValue(lastParameterResult.ParameterValue);
        }

        public event EventHandler<EventArgs> ValueChanged;

        public event EventHandler<EventArgs> ValueConfirmed;

        public event EventHandler<EventArgs> EditCanceled;

        public event EventHandler<EventArgs> EditStarted;

        protected virtual void SetBackColor()
        {
            SetBackColor(lastParameterResult);
        }

        /// <summary>
        /// On error the background becomes ReadError and ReadOnly is forced on, saving the prior
        /// state only once. The next non-error result restores it. Example: an editable box gets an
        /// error, so lastReadOnlyState becomes false and ReadOnly true; a later good result sets
        /// ReadOnly back to false and clears the saved state.
        /// </summary>
        protected virtual void SetBackColor(IParameterResult lParameterResult)
        {
            if (lParameterResult == null)
            {
                return;
            }

            // error?
            if (lParameterResult.HasError)
            {
                BackColor = Colors.ReadError;

                if (!lastReadOnlyState.HasValue)
                {
                    // keep information of readOnlyState, as on read error going into readonly mode helps...
                    lastReadOnlyState = ReadOnly;
                    ReadOnly = true;
                }
            }
            else
            {
                if (lastReadOnlyState.HasValue)
                {
                    ReadOnly = lastReadOnlyState.Value;
                    lastReadOnlyState = null;
                }
                // The colour choice uses isEditable, not the current ReadOnly flag, so two colour
                // pairs split offline from device data.
                if (isEditable)
                {
                    BackColor = lParameterResult.DataSource == ParameterValueDataSource.Offline ? Colors.OfflineValue : Colors.DeviceValue;
                }
                else
                {
                    BackColor = lParameterResult.DataSource == ParameterValueDataSource.Offline ? Colors.OfflineReadOnlyValue : Colors.DeviceReadOnlyValue;
                }
            }
        }

        /// <summary>
        /// ValueConfirmed fires before the change state is cleared, so handlers still see
        /// IsValueChanged as true and can read ParameterValue.
        /// </summary>
        protected void ConfirmEdit()
        {
            if (ValueConfirmed != null)
            {
                ValueConfirmed(this, EventArgs.Empty);
            }

            isValueChanged = false;
            SetForeColor();
            SetFont();

            IsBeingEdited = false;
        }

        /// <summary>
        /// Uses the same hex-prefix and parser choice as the ParameterValue getter; input is valid
        /// only when the parse succeeds, yields a non-null value and that value reports IsValid.
        /// </summary>
        private void ValidateInput()
        {
            string textToParse;
            if (valueStyle == ValueStyle.LongHexText && !Text.StartsWith("0x"))
            {
                textToParse = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "0x", Text);
            }
            else
            {
                textToParse = Text;
            }

            IParseResult result = parse != null ?
                    parse(parameterManager, editedParameter, textToParse, CultureSettings.RegionalSettings) :
                    parameterManager.Parse(editedParameter, textToParse, CultureSettings.RegionalSettings);

            if (result.Successful && result.Value != null)
            {
                IsValueValid = result.Value.IsValid;
            }
            else
            {
                IsValueValid = false;
            }

            SetFont();
            SetForeColor();
        }

        /// <summary>
        /// Rendering precedence: custom delegate, then bit texts for a verified value of a
        /// bit-field parameter when ShowBitTexts is set, then replacement text for allowed-value
        /// lists, then decimal or hex formatting by style, else the plain ValueText. Null values
        /// leave the text unchanged.
        /// </summary>
        private void ShowValue(IParameterValue parameterValue)
        {
            if (parameterValue == null)
            {
                return;
            }

            programmaticChange = true;

            if (getValueText != null)
            {
                Text = getValueText(parameterValue);
            }
            else if (Options.ShowBitTexts
                && editedParameter.Option is IBitField option
                && parameterValue.IsVerified)
            {
                Text = option.GetBitTextString(parameterValue.Value);
            }
            else if (parameterValue.Parameter.Option is IAllowedValueList && useValueTextReplacement)
            {
                Text = parameterManager.GetValueTextReplacement(parameterValue);
            }
            else if (ValueStyle == ValueStyle.LongDecimalText)
            {
                Text = parameterValue.GetFormattedValueText(DF.Decimal);
            }
            else if (ValueStyle == ValueStyle.LongHexText)
            {
                Text = parameterValue.GetFormattedValueText(DF.Hex);
            }
            else
            {
                Text = parameterValue.ValueText;
            }

            programmaticChange = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Returning before the base call also suppresses the TextChanged event, so subscribers
            // see only user edits.
            if (programmaticChange)
            {
                return;
            }

            IsValueChanged = true;
            ValidateInput();

            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape cancels even when the control is read-only, because this handler does not
            // check isEditable.
            if (e.KeyCode == Keys.Escape)
            {
                CancelEdit();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // in case of read only no need to handle edit start and edit cancleling (by pressing ESC key), as this is enough
            if (isEditable)
            {
                // Return confirms valid input and cancels invalid input, so Return never leaves a
                // changed but invalid value pending.
                if (e.KeyCode == Keys.Return)
                {
                    if (IsValueValid)
                    {
                        ConfirmEdit();
                    }
                    else
                    {
                        CancelEdit();
                    }
                }
                else if (IsAnyNavigationKeyPressed(e.KeyCode))
                {
                    IsBeingEdited = true;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        protected bool IsAnyNavigationKeyPressed(Keys key)
        {
            return key == Keys.Left
                || key == Keys.Right
                || key == Keys.Up
                || key == Keys.Down
                || key == Keys.Home
                || key == Keys.End;
        }

        protected bool IsBeingEdited
        {
            get
            {
                return isBeingEdited;
            }

            // EditStarted fires only on a false-to-true transition, so repeated clicks or key
            // presses raise it once per edit.
            set
            {
                bool previouslyEdited = isBeingEdited;
                isBeingEdited = value;

                if (EditStarted != null && previouslyEdited != isBeingEdited && isBeingEdited == true)
                {
                    EditStarted(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void ValueTextBoxControl_MouseDown(object sender, MouseEventArgs e)
        {
            IsBeingEdited = true;
        }

        protected virtual void ValueTextBoxControl_Enter(object sender, EventArgs e)
        {
            IsBeingEdited = true;
        }

        /// <summary>
        /// Losing focus ends the edit state without confirming or cancelling, so a pending change
        /// and its styling remain.
        /// </summary>
        protected virtual void ValueTextBoxControl_Leave(object sender, EventArgs e)
        {
            IsBeingEdited = false;
        }

        /// <summary>
        /// Re-renders the stored result at once so the new text rule shows immediately.
        /// </summary>
        public void SetGetValueTextDelegate(GetValueText getValueTextDelegate)
        {
            getValueText = getValueTextDelegate;
            ShowLastValue();
        }

        /// <summary>
        /// Takes effect at the next parse; the current text is not revalidated.
        /// </summary>
        public void SetParseDelegate(Parse parseDelegate)
        {
            parse = parseDelegate;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                if (editFont != null)
                {
                    editFont.Dispose();
                    editFont = null;
                }

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Connects the focus and mouse handlers that drive IsBeingEdited; AcceptsReturn keeps the
        /// Return key with the text box for OnPreviewKeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            // ValueTextBoxControl
            AcceptsReturn = true;
            Enter += new EventHandler(ValueTextBoxControl_Enter);
            Leave += new EventHandler(ValueTextBoxControl_Leave);
            MouseDown += new MouseEventHandler(ValueTextBoxControl_MouseDown);

            ResumeLayout(false);
        }
    }
}
