/*
 * Two editors behind IScaleFactor: a simple one that offers only 1/1 through 1/1000000 in a
 * drop-down, and a detailed one with free text boxes for numerator and denominator. Each is filled
 * by Init, compares its current input with the values from Init for IsChanged, and raises
 * InputError on every change so the host can read HasError again. Neither uses SetLimitsEnabled or
 * its limitEnabled argument.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    /// <summary>
    /// The scale factor of a parameter as a fraction 1/10^n, picked from a list; the pragma dialog
    /// takes it for a numerator of 1 and a denominator it accepts.
    /// </summary>
    internal class ScaleFactorSimpleCtrl : UserControl, IScaleFactor
    {
        /// <summary>
        /// The list index is the exponent n: index 3 is "1000", shown as "1/1000".
        /// </summary>
        private static readonly string[] Denominators = { "1", "10", "100", "1000", "10000", "100000", "1000000" };
        private readonly ComboBox cbFactor = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private string initialDenominator;

        public ScaleFactorSimpleCtrl()
        {
            cbFactor.Items.AddRange(Denominators.Select(d => (object)("1/" + d)).ToArray());
            // Raised on every selection change, including the one Init causes; HasError is always
            // false here, so the event only signals a change.
            cbFactor.SelectedIndexChanged += (s, e) => InputError?.Invoke(this, EventArgs.Empty);
            Controls.Add(cbFactor);
        }

        /// <summary>Whether the denominator is one the list offers.</summary>
        public static bool IsDenominatorValid(string denominator) => Denominators.Contains(denominator?.Trim());

        public void Init(string numerator, string denominator, bool limitEnabled)
        {
            // " 100 " is trimmed to "100" and accepted; "250" is not in the list and falls back to
            // "1".
            initialDenominator = IsDenominatorValid(denominator) ? denominator.Trim() : "1";
            Denominator = initialDenominator;
        }

        public void SetLimitsEnabled(bool limitEnabled)
        {
        }

        public event EventHandler InputError;

        /// <summary>
        /// The numerator is always "1"; assigning it has no effect.
        /// </summary>
        public string Numerator { get => "1"; set { } }

        public string Denominator
        {
            // With no selection (index -1), index 0 is read, which gives "1".
            get => Denominators[Math.Max(cbFactor.SelectedIndex, 0)];
            // A value not in the list selects "1/1" rather than leaving the box empty.
            set => cbFactor.SelectedIndex = Math.Max(Array.IndexOf(Denominators, value?.Trim()), 0);
        }

        public bool HasError => false;

        public bool IsChanged => Denominator != initialDenominator;
    }

    /// <summary>
    /// The scale factor of a parameter as any fraction: numerator and denominator, each a whole
    /// number above zero.
    /// </summary>
    internal class ScaleFactorDetailsCtrl : UserControl, IScaleFactor
    {
        private readonly TextBox tbNumerator = new TextBox { Dock = DockStyle.Left, Width = 80 };
        private readonly Label lbSlash = new Label { Dock = DockStyle.Left, Text = "/", AutoSize = true };
        private readonly TextBox tbDenominator = new TextBox { Dock = DockStyle.Left, Width = 80 };
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private string initialNumerator, initialDenominator;

        public ScaleFactorDetailsCtrl()
        {
            tbNumerator.TextChanged += OnTextChanged;
            tbDenominator.TextChanged += OnTextChanged;
            // Added in reverse because WinForms docks the last-added control first, so the row
            // reads numerator, slash, denominator from left to right.
            Controls.Add(tbDenominator);
            Controls.Add(lbSlash);
            Controls.Add(tbNumerator);
        }

        public void Init(string numerator, string denominator, bool limitEnabled)
        {
            // A null is turned into an empty string, which HasError then reports as an error.
            initialNumerator = numerator ?? string.Empty;
            initialDenominator = denominator ?? string.Empty;
            tbNumerator.Text = initialNumerator;
            tbDenominator.Text = initialDenominator;
        }

        public void SetLimitsEnabled(bool limitEnabled)
        {
        }

        public event EventHandler InputError;

        public string Numerator { get => tbNumerator.Text.Trim(); set => tbNumerator.Text = value; }

        public string Denominator { get => tbDenominator.Text.Trim(); set => tbDenominator.Text = value; }

        public bool HasError => !IsPositive(Numerator) || !IsPositive(Denominator);

        /// <summary>
        /// Both sides are trimmed, so an initial " 2" and a current "2" count as unchanged.
        /// </summary>
        public bool IsChanged => Numerator != initialNumerator.Trim() || Denominator != initialDenominator.Trim();

        /// <summary>
        /// "0", "-3", "abc" and "4294967296" (too large for uint) all fail; "7" passes.
        /// </summary>
        private static bool IsPositive(string text) => uint.TryParse(text, out uint value) && value > 0;

        private void OnTextChanged(object sender, EventArgs e)
        {
            // An empty string clears the error icon of that box.
            errorProvider.SetError(tbNumerator, IsPositive(Numerator) ? string.Empty : ResourcesEditor.WrongValue);
            errorProvider.SetError(tbDenominator, IsPositive(Denominator) ? string.Empty : ResourcesEditor.WrongValue);
            InputError?.Invoke(this, EventArgs.Empty);
        }
    }
}
