/*
 * Shows a polynomial's coefficients as a column of rows, one per power stepping down by two from
 * Degree, with matching formula labels in a flow panel beside them. Setting Degree rebuilds both
 * panels, resets every cached value to "0" and resizes the control and its parent. Edits go out
 * through PropertyChanged with a row index, and the handler reports back through HasError and
 * ErrorMessage. Those two values decide whether the cached value in _coeffValues advances or is
 * restored. SetCoefficientValue writes values in without raising the event.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public partial class CoeffPolynomialProperty : UserControl, IPropertyControl
    {
        /// <summary>
        /// Each edit sets this to true first, so a PropertyChanged handler must set it to false for
        /// the edit to be accepted into the cache.
        /// </summary>
        private bool _hasError;
        public bool HasError
        {
            get { return _hasError; }
            set { _hasError = value; }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public CoeffPolynomialProperty()
        {
            InitializeComponent();
            // _degree starts at 0, so this assignment always passes the change check and builds
            // the first single row.
            Degree = Convert.ToInt32(1);
        }

        /// <summary>
        /// An empty message clears the icon. A non-empty one also moves focus back to the box and
        /// selects its text so the user can retype.
        /// </summary>
        private void SetCoeffTextErrorMessage(SimpleCoeff simpleCoeffTxt, string message)
        {
            errorProvider.SetError(simpleCoeffTxt, message);
            if (!string.IsNullOrEmpty(message))
            {
                simpleCoeffTxt.Focus();
                simpleCoeffTxt.SelectAll();
            }
        }

        private int _degree;
        public int Degree
        {
            get { return _degree; }
            set
            {
                // Assigning the same value skips the rebuild, so existing coefficient values
                // survive.
                if (_degree != value)
                {
                    _degree = value;
                    UpdateLayout();
                    Control_ResizeRequested(this, null);
                }
            }
        }

        /// <summary>
        /// True only inside SetCoefficientValue, so values loaded by code are not sent back out as
        /// user edits.
        /// </summary>
        private bool _isLoaded;

        private void UpdatePropertyValue(int index, string value)
        {
            if (PropertyChanged != null && !_isLoaded)
            {
                PropertyChanged(this, new CustomPropertyChangedEventArgs("CoeffPolynomial", new CoeffPolynominalPropertyEventArgs() { Index = index, Value = value }));
            }
        }

        private void UpdateLayout()
        {
            panel3.Controls.Clear();
            topPanel.Controls.Clear();
            _coeffValues = new List<string>();
            _coeffValues.Clear();
            // Powers step down by two: Degree 5 gives rows for 5, 3 and 1, and Degree 2 gives a
            // single row for 2. Row index 0 is always the highest power, in both topPanel and
            // _coeffValues.
            for (int i = Degree; i >= 1; i = i - 2)
            {
                CoefficientControl control = new CoefficientControl()
                {
                    ReadOnly = (2 == 2),
                    NumberAlignment = _numberAlignment,
                    CoefficientName = string.Format(CultureInfo.CurrentCulture,Lanrovel.Motion.Gui.Properties.Resources.TextResource06+ " {0}", i),
                    Padding = new Padding(3, 3, 1, 1),
                    TabIndex = i
                };
                _coeffValues.Add("0");
                control.CoefficientValue = string.Format(CultureInfo.CurrentCulture, "{0}", "0");
                control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                topPanel.Controls.Add(control);

                control.Dock = DockStyle.Top;
                ScriptLabel textBox = new ScriptLabel()
                {
                    ScriptScale = 8F,
                    ScriptKind = ScriptType.Variable,
                    AutoSize = true,
                    Padding = new Padding(1, 3, 3, 1),
                    TextAlign = ContentAlignment.BottomRight,
                    Margin = new Padding(1, 4, 1, 4),
                    Text = i == Degree ? "x^{" : "{"
                };
                textBox.Text += string.Format(CultureInfo.CurrentCulture, "i}*{0}", i);
                // Every label except the one for power 1 gets a trailing plus, and only powers
                // above 2 get a superscript number.
                if (i > 1)
                {
                    textBox.Text += "+";
                }
                if (i > 2)
                {
                    textBox.ScriptText = i.ToString(CultureInfo.CurrentCulture);
                }
                panel3.Controls.Add(textBox);
            }
        }

        private void Control_TextChangeRequested(object sender, SimpleCoefficientEventArgs e)
        {
            SimpleCoeff simpleCoeffTxt = sender as SimpleCoeff;
            string newValue = e.TextValue;
            HasError = true;
            ErrorMessage = String.Empty;
            // An unchanged value raises nothing, but the error text is still refreshed below.
            if (!simpleCoeffTxt.CoeValueX.Equals(_coeffValues[simpleCoeffTxt.TextBoxIndex]))
            {
                UpdatePropertyValue(simpleCoeffTxt.TextBoxIndex, newValue);
                // HasError was set to true just above, so this branch runs only when a handler set
                // it to false.
                if (!HasError)
                {
                    _coeffValues[simpleCoeffTxt.TextBoxIndex] = simpleCoeffTxt.CoeValueX;
                }
                else if (e.IsGetLastValue)
                {
                    // A rejected edit puts the last accepted value back in the box only when the
                    // event asks for it. Otherwise the rejected text stays for correction.
                    simpleCoeffTxt.CoeValueX = _coeffValues[simpleCoeffTxt.TextBoxIndex];
                }
            }
            SetCoeffTextErrorMessage(simpleCoeffTxt, ErrorMessage);
        }

        public void SetCoefficientValue(int coefficientIndex, string coefficientValue)
        {
            // The finally block clears the flag even when the index is out of range or the cast
            // fails.
            _isLoaded = true;
            try
            {
                ((topPanel.Controls[coefficientIndex]) as CoefficientControl).CoefficientValue = coefficientValue;
                _coeffValues[coefficientIndex] = coefficientValue;
            }
            finally
            {
                _isLoaded = false;
            }
        }

        public string GetCoefficientValue(int coefficientIndex)
        {
            return _coeffValues[coefficientIndex];
        }
        
        private void CustomPropertyControl_Resize(object sender, EventArgs e)
        {
            Control_ResizeRequested(this, null);
        }

        private void Control_ResizeRequested(object sender, EventArgs e)
        {
            // The body reads Controls.Count - 2 and Controls[1], so it needs at least two rows.
            // The row count check guards it.
            if (topPanel.Controls.Count > 1)
            {
                topPanel.SuspendLayout();
                panel3.SuspendLayout();
                int x3Y = panel3.Controls[panel3.Controls.Count - 2].Location.Y;
                // For example, if the second-to-last label sits at Y 20, panel1 becomes 74 high
                // and the control's height becomes the second row's Y plus 124.
                panel1.Height = x3Y + 54;
                Height = topPanel.Controls[1].Location.Y + panel1.Height + 50;
                // The second-to-last row's height becomes the shared height for every row after
                // the relayout.
                int childOwnHeight = topPanel.Controls[topPanel.Controls.Count - 2].Height;
                // This writes into the parent's height, so a parent must exist once there are
                // two or more rows.
                Parent.Height = Height + 8;
                topPanel.ResumeLayout(true);
                foreach (var item in topPanel.Controls)
                {
                    (item as CoefficientControl).Size = new Size(topPanel.Width, childOwnHeight);
                }
                topPanel.ResumeLayout();
                panel3.ResumeLayout();
            }
        }
        #region IPropertyControl Members

        List<string> _coeffValues;

        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged;

        private HorizontalAlignment _numberAlignment;

        /// <summary>
        /// Only the number alignment is kept, and textAlignment is not used. The stored alignment
        /// reaches only rows built by a later Degree change, because the constructor has already
        /// built its row.
        /// </summary>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            _numberAlignment = numberAlignment;
        }

        #endregion
    }

    /// <summary>
    /// Index counts rows from the highest power down, the same way GetCoefficientValue does. Value
    /// is the raw typed text.
    /// </summary>
    public class CoeffPolynominalPropertyEventArgs : EventArgs
    {
        private int _Index;

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }
        private string _Value;

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }
}
