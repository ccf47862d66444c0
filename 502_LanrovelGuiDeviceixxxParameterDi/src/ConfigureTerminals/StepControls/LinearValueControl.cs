/*
 * A WinForms user control that shows one linear configuration value as a label, an editable text
 * box and a unit, and keeps the box in step with a ConfigurationSettingLinearValue. Initialize
 * must run first: it stores the setting and parameter, copies the limits and decimal digits, shows
 * the starting value and subscribes to the setting's ValueChanged event, then trims the layout
 * from ShowLabel, ShowIcon and Small. Typing re-validates the text against the device-value limits
 * and sets the text color and italic font. Return or leaving the box commits a valid value back to
 * the setting through SetAndShowNewInitialValue, while Escape or invalid text restores the last
 * committed value. The programmaticChange flag keeps the control's own writes to the text box and
 * setting from being handled as user edits. A tooltip on the label and icon summarises value, raw
 * hex, factory setting, range and data type, and F1 opens either CHM help or a parameter hint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.HandleInt32AsFloat;
using static Lanrovel.Engineering.CultureSettings;
using ConfigurationSettingLinearValue = Iodd.ApplicationConfiguration.ConfigurationSettingLinearValue;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    [CLSCompliant(false)]
    public class LinearValueControl : UserControl
    {
        /// <summary>
        /// Captured from the text box on the first SetFont call and shown again whenever the text
        /// matches the committed value.
        /// </summary>
        private Font defaultFont; // default font of the parameter control
        /// <summary>
        /// Color.Empty means not captured yet; SetForeColor takes the text box's color on its first
        /// call, before applying any highlight color.
        /// </summary>
        private Color defaultForeColor = Color.Empty; // default text color of the parameter control
        /// <summary>
        /// Created lazily by SetFont from the text box font and disposed in Dispose.
        /// </summary>
        private Font editFont; // "italic" edit font for edited values
        private string toolTipText; // the tooltip for this onscreen component
        /// <summary>
        /// Stays 0 unless the parameter's option is an ILinearValue; with 0, GetValueText shows no
        /// decimal part and rounding drops all fractions.
        /// </summary>
        private int afterCommaDigits; // decimal digits after comma

        /// <summary>
        /// Both limits start at the full long range and are replaced in Initialize; CheckText
        /// compares parsed input against them in device units, not display units.
        /// </summary>
        private long lowLimitDeviceValue = Int64.MinValue; // the lower limit as 64 Bit value
        private long highLimitDeviceValue = Int64.MaxValue; // the higher limit as 64 Bit value

        /// <summary>
        /// The last committed device value; CancelEdit restores it, and it is refreshed whenever a
        /// value is committed or the setting changes.
        /// </summary>
        private long initialDeviceValue; // the value as it was displayed initially
        /// <summary>
        /// Compared with the box's current text in CheckText to decide whether the text is shown as
        /// edited.
        /// </summary>
        private string initialText; // the text as it was displayed initially

        /// <summary>
        /// False makes SetForeColor use the invalid color, which takes precedence over the edited
        /// color.
        /// </summary>
        private bool textIsValidValue; // flag indication if the given values are within the acceptable range
        private bool textIsChanged; // flag indication the edit text is changed in general

        /// <summary>
        /// Set around every internal write so that both TextChanged and the setting's ValueChanged
        /// handler return early instead of treating the write as input.
        /// </summary>
        private bool programmaticChange; // flag indicating the programmatic set of the Text property -> prevents the execution of the TextChanged event

        private bool allowEdit = true;
        /// <summary>
        /// When true, text is converted to and from the int device value by the ParseFunctions and
        /// GetValueTextFunctions helpers rather than by the setting's scaling and afterCommaDigits
        /// rounding.
        /// </summary>
        private bool handleIntAsFloat;

        private IContainer components;
        private Label labelName;
        private TextBox textBox;
        private Label labelUnit;
        private ToolTip toolTip;
        private PictureBox pbIcon;

        #region Properties

        /// <summary>
        /// Set only by Initialize; the edit, display and tooltip methods dereference it, which is
        /// why the HandleIntAsFloat setter checks it before re-rendering.
        /// </summary>
        public ConfigurationSettingLinearValue ConfigurationSettingLinearValue { get; private set; }
        /// <summary>
        /// May be null; then the label keeps its text, the tooltip title falls back to
        /// LabelNameText and no decimal digit count is read.
        /// </summary>
        public IParameter Parameter { get; private set; }

        [Category("Behavior")]
        [DefaultValue(true)]
        public bool AllowEdit
        {
            get => allowEdit;
            // Only the text box's ReadOnly flag and background change; the Return, Escape and
            // Leave handlers still run, and with unchanged text a Leave re-commits the same value.
            set
            {
                allowEdit = value;
                if (allowEdit)
                {
                    textBox.BackColor = SystemColors.ControlLightLight;
                    textBox.ReadOnly = false;
                }
                else
                {
                    textBox.BackColor = SystemColors.Control;
                    textBox.ReadOnly = true;
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue("$labelName$")]
        public string LabelNameText
        {
            get => labelName.Text;
            set => labelName.Text = value;
        }

        [Category("Appearance")]
        [DefaultValue(true)]
        public bool ShowLabel { get; set; } = true;

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool ShowIcon { get; set; }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool Small { get; set; }

        /// <summary>
        /// Resolved from SystemManager on each access; the help handler checks this service and
        /// HelpChmFiles for null before using them.
        /// </summary>
        private static IHelpManagerParameterHints HelpManagerParameterHints
        {
            get { return SystemManager.GetService<IHelpManagerParameterHints>(); }
        }

        /// <summary>
        /// Used directly in the help handler; any exception from resolving or calling it is traced
        /// by that handler's catch.
        /// </summary>
        private static IHelpProviderFactory HelpProviderFactory
        {
            get { return SystemManager.GetService<IHelpProviderFactory>(); }
        }

        private static IHelpChmFiles HelpChmFiles
        {
            get { return SystemManager.GetService<IHelpChmFiles>(); }
        }

        public bool HandleIntAsFloat
        {
            get => handleIntAsFloat;
            set
            {
                // Re-setting the same value returns early so an edit in progress is not discarded.
                if (value == handleIntAsFloat)
                {
                    return;
                }

                handleIntAsFloat = value;
                // Before Initialize there is no setting to render, so only the flag is stored;
                // afterwards CancelEdit redraws the committed value in the new format, discarding
                // any uncommitted text.
                if (ConfigurationSettingLinearValue != null)
                {
                    CancelEdit();
                }
            }
        }

        #endregion Properties

        public LinearValueControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The layout changes below shift child controls relative to their current positions, so
        /// each call applies them again.
        /// </summary>
        public void Initialize(ConfigurationSettingLinearValue configurationSettingLinearValue, IParameter parameter)
        {
            if (configurationSettingLinearValue == null)
            {
                throw new ArgumentNullException("configurationSettingLinearValue");
            }

            ConfigurationSettingLinearValue = configurationSettingLinearValue;
            Parameter = parameter;

            if (String.Compare(LabelNameText, "$labelName$", StringComparison.OrdinalIgnoreCase) == 0 && parameter != null)
            {
                LabelNameText = GetShortDisplayName(parameter);
            }

            if (String.IsNullOrEmpty(configurationSettingLinearValue.Unit))
            {
                labelUnit.Text = String.Empty;
            }
            else
            {
                labelUnit.Text = configurationSettingLinearValue.Unit;
            }

            // Limits are copied here once; CheckText uses these copies, not the setting's current
            // limits.
            lowLimitDeviceValue = configurationSettingLinearValue.LowLimitDeviceValue;
            highLimitDeviceValue = configurationSettingLinearValue.HighLimitDeviceValue;

            // Must precede SetAndShowNewInitialValue, which rounds and formats with
            // afterCommaDigits; if the option is not an ILinearValue the digit count keeps its
            // previous value, 0 for a new control.
            if (parameter?.Option is ILinearValue iLinearValue)
            {
                afterCommaDigits = iLinearValue.AfterCommaDigits;
            }

            // Writes the starting device value back to the setting and shows it; subscribing only
            // afterwards, plus the programmaticChange guard, keeps that write from reaching
            // ConfigurationSettingValueChanged.
            SetAndShowNewInitialValue(configurationSettingLinearValue.DeviceValue);
            configurationSettingLinearValue.ValueChanged += ConfigurationSettingValueChanged;

            pbIcon.Image = Resource.info;
            // With the icon but no label, xOff is the icon's X offset: children move left by xOff
            // while the control moves right and narrows by it, so everything keeps its screen
            // position. With the icon at X 120 and text box at X 140, the text box ends at X 20
            // inside a control shifted 120 right.
            if (!ShowLabel && ShowIcon)
            {
                int xOff = pbIcon.Location.X;
                pbIcon.Location = new Point(0, pbIcon.Location.Y);
                textBox.Location = new Point(textBox.Location.X - xOff, textBox.Location.Y);
                labelUnit.Location = new Point(labelUnit.Location.X - xOff, labelUnit.Location.Y);
                Controls.Remove(labelName);
                Location = new Point(Location.X + xOff, Location.Y);
                Size = new Size(Size.Width - xOff, Size.Height);
            }
            else if (ShowLabel && !ShowIcon)
            {
                // The label is widened to the icon's right edge so it takes over the removed
                // icon's space.
                Controls.Remove(pbIcon);
                labelName.Size = new Size(pbIcon.Location.X + pbIcon.Width, labelName.Size.Height);
            }
            else if (!ShowLabel && !ShowIcon)
            {
                // Neither label nor icon: the text box moves to X 0 and the control shifts and
                // shrinks by the box's old X, keeping box and unit in place on screen.
                int xOff = textBox.Location.X;
                textBox.Location = new Point(0, textBox.Location.Y);
                labelUnit.Location = new Point(labelUnit.Location.X - xOff, labelUnit.Location.Y);
                Controls.Remove(labelName);
                Controls.Remove(pbIcon);
                Location = new Point(Location.X + xOff, Location.Y);
                Size = new Size(Size.Width - xOff, Size.Height);
            }

            if (Small)
            {
                // Narrows the text box to a fixed 40 pixels and pulls the unit label and control
                // width in by the same 40, whatever the box's previous width was.
                textBox.Size = new Size(40, textBox.Size.Height);
                labelUnit.Location = new Point(labelUnit.Location.X - 40, labelUnit.Location.Y);
                Size = new Size(Size.Width - 40, Size.Height);
            }
        }

        /// <summary>
        /// Handles changes made to the setting from elsewhere: the new device value becomes the
        /// committed value and replaces any uncommitted text. Unlike SetAndShowNewInitialValue it
        /// reads DeviceValue instead of writing it.
        /// </summary>
        private void ConfigurationSettingValueChanged(object sender, EventArgs e)
        {
            // Returns when the change comes from this control's own write in
            // SetAndShowNewInitialValue, which is already displaying that value.
            if (programmaticChange)
            {
                return;
            }

            programmaticChange = true;

            initialDeviceValue = ConfigurationSettingLinearValue.DeviceValue;
            var valueText = String.Empty;
            try
            {
                if (HandleIntAsFloat)
                {
                    // Convert.ToInt32 throws when the device value is outside the int range; the
                    // catch then leaves valueText empty, because the fallback below sits in the
                    // same try.
                    valueText = GetValueTextFunctions.GetFloatValueTextOfInt(Convert.ToInt32(initialDeviceValue));
                }

                // An empty float-helper result, or normal mode, falls back to the scaled Value
                // rounded to afterCommaDigits; for example 12.3456 with 2 digits shows as 12.35.
                if (String.IsNullOrEmpty(valueText))
                {
                    valueText = GetValueText(Math.Round(ConfigurationSettingLinearValue.Value, afterCommaDigits));
                }
            }
            catch
            {
                //ignore
            }

            initialText = valueText;
            textBox.Text = initialText;
            textIsChanged = false;
            // Text that equals the committed value is unchanged and valid by definition, so color,
            // font and tooltip return to their default state.
            textIsValidValue = true;

            SetFont();
            SetForeColor();
            SetToolTip();

            programmaticChange = false;
        }

        /// <summary>
        /// Central commit path used by Initialize, CancelEdit and ConfirmEdit: stores the device
        /// value as committed, writes it to the setting, then reformats from the setting so the box
        /// shows the setting's rounded value rather than the typed text.
        /// </summary>
        private void SetAndShowNewInitialValue(long deviceValue)
        {
            programmaticChange = true;

            initialDeviceValue = deviceValue;
            // The setting is written before Value is read below, so the displayed text comes from
            // the newly stored device value; programmaticChange is already set in case the setting
            // raises ValueChanged.
            ConfigurationSettingLinearValue.DeviceValue = initialDeviceValue;
            var valueText = String.Empty;
            try
            {
                if (HandleIntAsFloat)
                {
                    valueText = GetValueTextFunctions.GetFloatValueTextOfInt(Convert.ToInt32(deviceValue));
                }

                if (String.IsNullOrEmpty(valueText))
                {
                    valueText = GetValueText(Math.Round(ConfigurationSettingLinearValue.Value, afterCommaDigits));
                }
            }
            catch
            {
                //ignore
            }

            initialText = valueText;
            textBox.Text = initialText;
            textIsChanged = false;
            textIsValidValue = true;

            SetFont();
            SetForeColor();
            SetToolTip();

            programmaticChange = false;
        }

        /// <summary>
        /// Typing only updates validation and highlighting; nothing is written to the setting until
        /// Return or Leave.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (programmaticChange)
            {
                return;
            }

            CheckText();
            SetForeColor();
            SetFont();
        }

        /// <summary>
        /// Validates the current text without committing it, setting textIsChanged and
        /// textIsValidValue for the color, font and commit decisions.
        /// </summary>
        private void CheckText()
        {
            try
            {
                // Computed before parsing so that unparsable text still shows as edited.
                textIsChanged = !initialText.Equals(textBox.Text);
                long? deviceValue = null;

                if (HandleIntAsFloat)
                {
                    int? intValue = ParseFunctions.ParseFloatToInt(textBox.Text, RegionalSettings, out _);
                    if (intValue.HasValue)
                    {
                        deviceValue = intValue.Value;
                    }
                }
                else
                {
                    // Parses with the culture from RegionalSettings, then converts the display
                    // value to device units through the setting before the limit checks.
                    if (Double.TryParse(textBox.Text, NumberStyles.Float, RegionalSettings, out var valueOfText))
                    {
                        deviceValue = ConfigurationSettingLinearValue.CalculateDeviceValue(valueOfText);
                    }
                }

                // Unparsable text, a failed float conversion or a device value outside the
                // inclusive limits marks the text invalid; with limits 0 to 100, 100 is valid and
                // 101 is not.
                if (deviceValue == null)
                {
                    textIsValidValue = false;
                    return;
                }

                if (deviceValue < lowLimitDeviceValue)
                {
                    textIsValidValue = false;
                    return;
                }

                if (deviceValue > highLimitDeviceValue)
                {
                    textIsValidValue = false;
                    return;
                }

                textIsValidValue = true;
            }
            catch
            {
                //ignore
                textIsValidValue = false;
            }
        }

        /// <summary>
        /// Escape always reverts; Return re-validates, committing valid text and reverting anything
        /// else.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CancelEdit();
            }
            else if (e.KeyCode == Keys.Return)
            {
                CheckText();
                if (textIsValidValue)
                {
                    ConfirmEdit();
                }
                else
                {
                    CancelEdit();
                }
            }
        }

        /// <summary>
        /// Reverts by re-committing initialDeviceValue, which also rewrites that value to the
        /// setting and redraws text, color, font and tooltip.
        /// </summary>
        private void CancelEdit()
        {
            SetAndShowNewInitialValue(initialDeviceValue);
        }

        /// <summary>
        /// Does not check the limits itself; both callers run CheckText first and call it only when
        /// the text was valid.
        /// </summary>
        private void ConfirmEdit()
        {
            long? deviceValue = null;

            try
            {
                if (HandleIntAsFloat)
                {
                    int? intValue = ParseFunctions.ParseFloatToInt(textBox.Text, RegionalSettings, out _);
                    if (intValue.HasValue)
                    {
                        deviceValue = intValue.Value;
                    }
                }
                else
                {
                    // Double.Parse throws on text it cannot read; the catch leaves deviceValue
                    // null, which reverts below.
                    var valueOfText = Double.Parse(textBox.Text, NumberStyles.Float, RegionalSettings);
                    // Rounding happens before conversion so the committed value matches the
                    // displayed precision; with 1 digit, typed 2.46 is stored as the device value
                    // for 2.5.
                    valueOfText = Math.Round(valueOfText, afterCommaDigits);
                    deviceValue = ConfigurationSettingLinearValue.CalculateDeviceValue(valueOfText);
                }
            }
            catch
            {
                //ignore
            }

            if (deviceValue == null)
            {
                CancelEdit();
                return;
            }

            SetAndShowNewInitialValue(deviceValue.Value);
        }

        /// <summary>
        /// Losing focus commits or reverts exactly as Return does, so a valid edit is kept when the
        /// user tabs away.
        /// </summary>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            CheckText();
            if (textIsValidValue)
            {
                ConfirmEdit();
            }
            else
            {
                CancelEdit();
            }
        }

        // Cuts the text after the last ": ", so that the area ot the parameter isn't displayed
        private static string GetShortDisplayName(IParameter parameter)
        {
            // For example "Channel 1: Speed" gives "Speed"; text without ": " or ending in ": " is
            // returned whole.
            var tempDisplayName = parameter.DisplayName;
            var indexOfEndArea = tempDisplayName.LastIndexOf(": ", StringComparison.OrdinalIgnoreCase);
            if (indexOfEndArea < 0 || indexOfEndArea + 2 >= tempDisplayName.Length)
            {
                return tempDisplayName;
            }

            return tempDisplayName.Substring(indexOfEndArea + 2);
        }

        /// <summary>
        /// Rebuilt after every commit as lines for display name, current text with unit, raw hex
        /// value, factory setting, range and data type. It is attached to the label and icon, not
        /// the text box, and these calls still run when Initialize removed those controls.
        /// </summary>
        private void SetToolTip()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(Parameter != null ? Parameter.DisplayName : LabelNameText);
            stringBuilder.AppendLine(Resource.Value + textBox.Text + " " + labelUnit.Text);
            TryAppendRawValue(stringBuilder);
            TryAppendParameterDefaultValue(stringBuilder, ConfigurationSettingLinearValue);
            TryAppendParameterLimits(stringBuilder, ConfigurationSettingLinearValue);

            // In int-as-float mode an int device type is described as float, matching how the text
            // is shown.
            if (HandleIntAsFloat && typeof(int) == ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter)
            {
                TryAppendDataTypeInformation(stringBuilder, typeof(float));
            }
            else
            {
                TryAppendDataTypeInformation(stringBuilder, ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter);
            }

            toolTipText = stringBuilder.ToString();
            toolTip.SetToolTip(labelName, toolTipText);
            toolTip.SetToolTip(pbIcon, toolTipText);
        }

        /// <summary>
        /// Shows the device value in hex padded to the type's width, e.g. a byte 200 gives 0xC8 and
        /// an Int16 -1 gives 0xFFFF. At most one branch matches; a value that does not fit the type
        /// makes Convert throw, and the catch then omits the line.
        /// </summary>
        private void TryAppendRawValue(StringBuilder stringBuilder)
        {
            if (ConfigurationSettingLinearValue == null)
            {
                return;
            }

            try
            {
                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(byte))
                {
                    var byteValue = Convert.ToByte(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{byteValue.ToString("X2", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(sbyte))
                {
                    var sbyteValue = Convert.ToSByte(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{sbyteValue.ToString("X2", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(UInt16))
                {
                    var ushortValue = Convert.ToUInt16(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{ushortValue.ToString("X4", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(Int16))
                {
                    var sbyteValue = Convert.ToInt16(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{sbyteValue.ToString("X4", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(UInt32))
                {
                    var uintValue = Convert.ToUInt32(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{uintValue.ToString("X8", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(Int32))
                {
                    var intValue = Convert.ToInt32(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{intValue.ToString("X8", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(UInt64))
                {
                    var ulongValue = Convert.ToUInt64(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{ulongValue.ToString("X16", RegionalSettings)}");
                }

                if (ConfigurationSettingLinearValue.DeviceDataTypeOfRelatedParameter == typeof(Int64))
                {
                    var longValue = Convert.ToInt64(ConfigurationSettingLinearValue.DeviceValue);
                    stringBuilder.AppendLine($"{Resource.RawValue}0x{longValue.ToString("X16", RegionalSettings)}");
                }
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Appends DefaultDeviceValue as stored, without scaling or rounding, followed by the unit
        /// when it is not null; a missing default shows as "?". string.Format here uses the current
        /// culture, not RegionalSettings.
        /// </summary>
        private void TryAppendParameterDefaultValue(StringBuilder stringBuilder, ConfigurationSettingLinearValue configurationSettingLinearValue)
        {
            if (HandleIntAsFloat)
            {
                // don't show defaultDeviceValue, because not handled for 4C-Floats
                return;
            }

            stringBuilder.Append(Resource.FactorySetting + " ");
            if (configurationSettingLinearValue.DefaultDeviceValue != null)
            {
                stringBuilder.Append(configurationSettingLinearValue.Unit != null ?
                    string.Format("{0} {1}", configurationSettingLinearValue.DefaultDeviceValue.Value, configurationSettingLinearValue.Unit) :
                    string.Format("{0}", configurationSettingLinearValue.DefaultDeviceValue.Value));
            }
            else
            {
                stringBuilder.Append("?");
            }

            stringBuilder.AppendLine();
        }

        /// <summary>
        /// In int-as-float mode the range is the full float range; otherwise the setting's LowLimit
        /// and HighLimit rounded to afterCommaDigits. If formatting throws, the line is still
        /// written with empty ends around " ... ".
        /// </summary>
        private void TryAppendParameterLimits(StringBuilder stringBuilder, ConfigurationSettingLinearValue configurationSettingLinearValue)
        {
            var lowestValue = String.Empty;
            var higestValue = String.Empty;

            try
            {
                if (HandleIntAsFloat)
                {
                    lowestValue = GetValueTextFunctions.GetFloatValueText(Single.MinValue);
                    higestValue = GetValueTextFunctions.GetFloatValueText(Single.MaxValue);
                }
                else
                {
                    lowestValue = GetValueText(Math.Round(configurationSettingLinearValue.LowLimit, afterCommaDigits));
                    higestValue = GetValueText(Math.Round(configurationSettingLinearValue.HighLimit, afterCommaDigits));
                }
            }
            catch
            {
                //ignore
            }

            stringBuilder.Append(Resource.Range + " ");
            stringBuilder.Append(configurationSettingLinearValue.Unit != null ? (lowestValue + " ... " + higestValue + " " + configurationSettingLinearValue.Unit) : (lowestValue + " ... " + higestValue));
            stringBuilder.AppendLine();
        }

        /// <summary>
        /// Static, so it needs no instance state; null arguments and types outside the listed
        /// integer and floating-point types add nothing.
        /// </summary>
        internal static void TryAppendDataTypeInformation(StringBuilder stringBuilder, Type deviceDataTypeOfRelatedParameter)
        {
            if (stringBuilder == null || deviceDataTypeOfRelatedParameter == null)
            {
                return;
            }

            var text = String.Empty;
            if (deviceDataTypeOfRelatedParameter == typeof(byte))
            {
                text = "USINT - Unsigned short integer (1 byte)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(sbyte))
            {
                text = "SINT - Signed short integer (1 byte)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(ushort))
            {
                text = "UINT - Unsigned integer (2 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(short))
            {
                text = "INT - Signed integer (2 byte)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(uint))
            {
                text = "UDINT - Unsigned double integer (4 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(int))
            {
                text = "DINT - Signed double integer (4 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(ulong))
            {
                text = "ULINT - Unsigned long Integer  (8 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(long))
            {
                text = "LINT - Signed long integer (8 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(float))
            {
                // also ident for Int32AsFloat - depends on used configuration
                text = "REAL - IEEE 754 Real (4 bytes)";
            }
            else if (deviceDataTypeOfRelatedParameter == typeof(double))
            {
                text = "LREAL - IEEE 754 Long Real (8 bytes)";
            }

            if (!String.IsNullOrEmpty(text))
            {
                stringBuilder.AppendLine(Resource.DataTypeWithColon + text);
            }
        }

        // Show HelpManagerParameterHint when F1 is pressed when the cursor is over the LinearControl
        private void LinearValueControl_HelpRequested(object sender, HelpEventArgs hlpEventArgs)
        {
            // Any held modifier key, such as Shift with F1, leaves the request unhandled here.
            if (ModifierKeys != Keys.None)
            {
                return; // Only evaluate the key F1
            }

            try
            {
                // CHM help is chosen when the product does not use parameter hints or a help file
                // for this parameter exists at moderate precision; without a HelpChmFiles service
                // the hint window is used instead.
                var useChmHelp = false;
                var helpProvider = HelpProviderFactory.GetParameterHelpProvider(Parameter);

                if (HelpChmFiles != null)
                {
                    useChmHelp = !HelpChmFiles.GetProductUsesParameterHintFeature() ||
                        HelpChmFiles.HelpFileExists(helpProvider, HelpFileSearchPrecision.Moderate);
                }

                if (HelpManagerParameterHints != null)
                {
                    // Choosing CHM help first closes any open hint window before the CHM help is
                    // shown below.
                    if (useChmHelp)
                    {
                        HelpManagerParameterHints.CloseParameterHintHelp();
                    }
                    else
                    {
                        HelpManagerParameterHints.ShowParameterHintHelp(Parameter);
                    }
                }

                if (HelpChmFiles != null && useChmHelp)
                {
                    HelpChmFiles.ShowHelp(helpProvider);
                }
            }
            catch (Exception ex)
            {
                // Any exception during help lookup is traced and the key press otherwise ignored.
                SystemManager.GetTracing(this).Exception(ex.Message, ex);
            }
        }

        private void SetForeColor()
        {
            // Priority is invalid color, then edited color, then the captured default, so edited
            // text that is also invalid shows as invalid.
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = textBox.ForeColor;
            }

            if (!textIsValidValue)
            {
                textBox.ForeColor = Colors.EditInvalid;
            }
            else if (textIsChanged)
            {
                textBox.ForeColor = Colors.EditChanged;
            }
            else
            {
                textBox.ForeColor = defaultForeColor;
            }
        }

        private void SetFont()
        {
            // The italic font copies family and size from the current font on first use; later
            // font changes to the text box reach neither cached font.
            if (defaultFont == null)
            {
                defaultFont = textBox.Font;
            }

            if (editFont == null)
            {
                editFont = new Font(textBox.Font.FontFamily, textBox.Font.Size, FontStyle.Italic);
            }

            textBox.Font = textIsChanged ? editFont : defaultFont;
        }

        // Gives out the displayed text format for the value.
        // If a value has FractionDigits (not 0), that amount is added after a comma.
        // Otherwise, no decimal point is displayed
        private string GetValueText(double numericValue)
        {
            // For afterCommaDigits 3 the format becomes {0:0.000}, so 2.5 shows as 2.500 with the
            // RegionalSettings decimal separator; with 0 digits, {0} uses the double's default
            // formatting.
            var format = "{0}";
            if (afterCommaDigits > 0)
            {
                format = "{0:0.";
                for (var i = 0; i < afterCommaDigits; i++)
                {
                    format += "0";
                }

                format += "}";
            }

            return string.Format(RegionalSettings, format, numericValue);
        }

        #region Dispose

        /// <summary>
        /// editFont was created by this control and is disposed here; defaultFont refers to the
        /// text box's own font and is left alone. Disposal runs only when components exists, which
        /// InitializeComponent always creates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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

        #endregion Dispose

        #region Component Designer generated code

        /// <summary>
        /// Positions and texts come from the resource file; the text box's TextChanged, KeyDown and
        /// Leave events and the control's HelpRequested event are wired to the handlers above, and
        /// the tooltip stays visible for up to 32 seconds.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(LinearValueControl));
            labelName = new Label();
            textBox = new TextBox();
            labelUnit = new Label();
            toolTip = new ToolTip(components);
            pbIcon = new PictureBox();
            ((ISupportInitialize)pbIcon).BeginInit();
            SuspendLayout();
            //
            // labelName
            //
            labelName.AutoEllipsis = true;
            resources.ApplyResources(labelName, "labelName");
            labelName.Name = "labelName";
            //
            // textBox
            //
            resources.ApplyResources(textBox, "textBox");
            textBox.Name = "textBox";
            textBox.TextChanged += TextBox_TextChanged;
            textBox.KeyDown += TextBox_KeyDown;
            textBox.Leave += TextBox_Leave;
            //
            // labelUnit
            //
            labelUnit.AutoEllipsis = true;
            resources.ApplyResources(labelUnit, "labelUnit");
            labelUnit.Name = "labelUnit";
            //
            // toolTip
            //
            toolTip.AutoPopDelay = 32000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            //
            // pbIcon
            //
            resources.ApplyResources(pbIcon, "pbIcon");
            pbIcon.Name = "pbIcon";
            pbIcon.TabStop = false;
            //
            // LinearValueControl
            //
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = SystemColors.Control;
            Controls.Add(pbIcon);
            Controls.Add(labelUnit);
            Controls.Add(textBox);
            Controls.Add(labelName);
            resources.ApplyResources(this, "$this");
            Name = "LinearValueControl";
            HelpRequested += LinearValueControl_HelpRequested;
            ((ISupportInitialize)pbIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
