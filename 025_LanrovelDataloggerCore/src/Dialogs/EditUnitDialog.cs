/*
 * Lets the user edit the display scaling of one variable: its user lower and upper limits and
 * unit, checked against the range of the variable's data type. The constructor loads the data type
 * range into read-only fields and sign boxes, and loads the current user limits as absolute
 * values. The text-change handlers check each edit at once and roll back to the last accepted text
 * on failure. The OK handler re-checks everything and writes the result back to the variable
 * through SetUserMinMaxValues. The Default button refills the fields from the data type range.
 */
#nullable disable
namespace Lanrovel.Datalogger.Core.Dialogs
{
	using System;
	using System.Globalization;
	using System.Windows.Forms;

	using HelperClasses;

	using Lanrovel.Engineering;
	using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

	internal partial class EditUnitDialog : Form
	{
		private readonly IVariable currentVariable;

		/// <summary>
		/// Upper end of the data type range; every user limit must fall within this range and the
		/// one below.
		/// </summary>
		private double mdInternUpperLimit;

		private double mdInternLowerLimit;

		/// <summary>
		/// Last upper-limit text that passed the change handler's checks; restored when a later
		/// edit is rejected.
		/// </summary>
		private string lastHighLimit;

		private string lastLowLimit;

		public EditUnitDialog(IVariable variable)
		{
			//Required for Windows Form Designer support
			this.InitializeComponent();

			// InitializeComponent has already run, so the controls exist even when this throws.
			if (variable == null)
			{
				throw new DataloggerException(Strings.VariableNull);
			}

			this.currentVariable = variable;

			this.SetInternLowerLimit = Convert.ToDouble(
				Convert.ToString(
					variable.DataTypeMinValue,
					CultureSettings.RegionalSettings));

			this.SetInternUpperLimit = Convert.ToDouble(
				Convert.ToString(
					variable.DataTypeMaxValue,
					CultureSettings.RegionalSettings));

			// The sign boxes follow the sign of the data type range, not the sign of the user
			// values. UserLowerLimit and UserUpperLimit apply them to the unsigned text boxes.
			if (variable.DataTypeMinValue >= 0)
			{
				this.txtSignLowLimit.Text = "+";
			}
			else
			{
				this.txtSignLowLimit.Text = "-";
			}

			if (variable.DataTypeMaxValue >= 0)
			{
				this.txtSignHighLimit.Text = "+";
			}
			else
			{
				this.txtSignHighLimit.Text = "-";
			}

			this.SetUserUnit = variable.UserUnit;

			// Only the magnitude is shown. For example, a user minimum of -100 shows as "100", and
			// with a "-" sign box UserLowerLimit reads it back as -100.
			this.txtLowerLimit.Text = Convert.ToString(
				Math.Abs(variable.UserMinValue),
				CultureSettings.RegionalSettings);

			this.txtUpperLimit.Text = Convert.ToString(
				Math.Abs(variable.UserMaxValue),
				CultureSettings.RegionalSettings);

			// An empty unit, or one equal to the default unit (trimmed, case-insensitive), is
			// shown as "-". This replaces the value set just above.
			if (string.IsNullOrEmpty(variable.UserUnit)
				|| variable.UserUnit.Trim().Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase))
			{
				this.txtUnit.Text = "-";
			}
			else
			{
				this.txtUnit.Text = variable.UserUnit.Trim();
			}

			if (string.IsNullOrEmpty(variable.InternalUnit)
				|| variable.InternalUnit.Trim().Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase))
			{
				this.txtInternUnit.Text = "-";
			}
			else
			{
				this.txtInternUnit.Text = variable.InternalUnit.Trim();
			}
		}

		private double SetInternLowerLimit
		{
			set
			{
				this.mdInternLowerLimit = value;
				this.txtInternLowerLimit.Text = Convert.ToString(value, CultureSettings.RegionalSettings);
			}
		}

		private double SetInternUpperLimit
		{
			set
			{
				this.mdInternUpperLimit = value;
				this.txtInternUpperLimit.Text = Convert.ToString(value, CultureSettings.RegionalSettings);
			}
		}

		private double GetInternLowerLimit => this.mdInternLowerLimit;

		private double GetInternUpperLimit => this.mdInternUpperLimit;

		private string SetUserUnit
		{
			set => this.txtUnit.Text = value;
		}

		public string UserUnit => this.txtUnit.Text;

		public double UserUpperLimit
		{
			get
			{
				// Parses the text with the regional culture and negates it when the sign box holds
				// "-". Text that does not parse throws, so callers check Utility.IsDouble first.
				return this.txtSignHighLimit.Text == "-"
						? -1 * Convert.ToDouble(this.txtUpperLimit.Text, CultureSettings.RegionalSettings)
						: Convert.ToDouble(this.txtUpperLimit.Text, CultureSettings.RegionalSettings);
			}
		}

		public double UserLowerLimit
		{
			get
			{
				return this.txtSignLowLimit.Text == "-"
						? -1 * Convert.ToDouble(this.txtLowerLimit.Text, CultureSettings.RegionalSettings)
						: Convert.ToDouble(this.txtLowerLimit.Text, CultureSettings.RegionalSettings);
			}
		}

		/// <summary>
		/// Sets fixed English captions on Load, replacing the texts applied from resources in
		/// InitializeComponent.
		/// </summary>
		private void SetLanguage()
		{
			this.Text = "Scaling";
			this.lblIntLim.Text = "Limits";
			this.lblUsrLim.Text = "Display";
			this.lblIntLow.Text = "Lower limit";
			this.lblIntHigh.Text = "Upper limit";
			this.lblIntUnitName.Text = "Unit";
			this.lblUsrLow.Text = "Lower limit";
			this.lblUsrHigh.Text = "Upper limit";
			this.lblUsrUnitName.Text = "Unit";
		}

		private void EditUnitDialog_Load(object eventSender, EventArgs eventArgs)
		{
			this.SetLanguage();
		}

		/// <summary>
		/// Setting Text here raises this handler again. A cleared box then stops at the empty
		/// check, and a restored last value passes.
		/// </summary>
		private void OnTxtLowerLimitTextChanged(object eventSender, EventArgs eventArgs)
		{
			// A lone "-" is cleared because the sign comes from the sign box, not from the typed
			// text.
			if (this.txtLowerLimit.Text == "-")
			{
				Console.Beep();
				this.txtLowerLimit.Text = "";
				return;
			}

			// An empty box is allowed while typing and does not update lastLowLimit; OK rejects it
			// later.
			if (string.IsNullOrEmpty(this.txtLowerLimit.Text.Trim()))
			{
				return;
			}

			if (!Utility.IsDouble(this.txtLowerLimit.Text))
			{
				Console.Beep();
				MessageBox.Show(this, Strings.InvalidEntry, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.txtLowerLimit.Text = this.lastLowLimit;
				return;
			}

			// The range check uses the signed value. With a range of -32768..32767 and sign "-",
			// typing "40000" gives -40000 and is rolled back.
			if (this.UserLowerLimit < this.GetInternLowerLimit || this.UserLowerLimit > this.GetInternUpperLimit)
			{
				Console.Beep();

				MessageBox.Show(
					this,
					string.Format(
						CultureInfo.InvariantCulture,
						Strings.DisplayLimit,
						this.GetInternLowerLimit,
						this.GetInternUpperLimit),
					Strings.Trend,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);

				this.txtLowerLimit.Text = this.lastLowLimit;
				return;
			}

			this.lastLowLimit = this.txtLowerLimit.Text;
		}

		private void OnTxtLowerLimitEnter(object eventSender, EventArgs eventArgs)
		{
			this.txtLowerLimit.SelectionStart = 0;
			this.txtLowerLimit.SelectionLength = this.txtLowerLimit.Text.Length;
		}

		private void OnTxtUnitEnter(object eventSender, EventArgs eventArgs)
		{
			this.txtUnit.SelectionStart = 0;
			this.txtUnit.SelectionLength = this.txtUnit.Text.Length;
		}

		/// <summary>
		/// Works like the lower-limit handler. Clearing a lone "-" falls through to the empty
		/// check, which returns.
		/// </summary>
		private void OnTxtUpperLimitTextChanged(object eventSender, EventArgs eventArgs)
		{
			if (this.txtUpperLimit.Text == "-")
			{
				Console.Beep();
				this.txtUpperLimit.Text = "";
			}

			if (string.IsNullOrEmpty(this.txtUpperLimit.Text.Trim()))
			{
				return;
			}

			if (!Utility.IsDouble(this.txtUpperLimit.Text))
			{
				Console.Beep();
				MessageBox.Show(this, Strings.InvalidEntry, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.txtUpperLimit.Text = this.lastHighLimit;
				return;
			}

			if (this.UserUpperLimit > this.GetInternUpperLimit || this.UserUpperLimit < this.GetInternLowerLimit)
			{
				Console.Beep();

				MessageBox.Show(
					this,
					string.Format(
						CultureInfo.InvariantCulture,
						Strings.DisplayLimit,
						this.GetInternLowerLimit,
						this.GetInternUpperLimit),
					Strings.Trend,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);

				this.txtUpperLimit.Text = this.lastHighLimit;
				return;
			}

			this.lastHighLimit = this.txtUpperLimit.Text;
		}

		/// <summary>
		/// Checks run in this order: both texts parse, upper is strictly above lower, then each
		/// limit lies within the data type range. The first failure beeps, shows a message, focuses
		/// the field concerned and leaves the dialog open.
		/// </summary>
		private void OnCmdOK_Click(object sender, EventArgs e)
		{
			if (!Utility.IsDouble(this.txtLowerLimit.Text))
			{
				Console.Beep();
				MessageBox.Show(this, Strings.InvalidEntry, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.txtLowerLimit.Focus();
				return;
			}

			if (!Utility.IsDouble(this.txtUpperLimit.Text))
			{
				Console.Beep();
				MessageBox.Show(this, Strings.InvalidEntry, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.txtUpperLimit.Focus();
				return;
			}

			// Equal limits are rejected as well as reversed ones.
			if (this.UserUpperLimit <= this.UserLowerLimit)
			{
				Console.Beep();
				MessageBox.Show(this, Strings.InvalidEntry, Strings.Trend, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.txtLowerLimit.Focus();
				return;
			}

			if (this.UserLowerLimit < this.GetInternLowerLimit || this.UserLowerLimit > this.GetInternUpperLimit)
			{
				Console.Beep();

				MessageBox.Show(
					this,
					string.Format(
						CultureInfo.InvariantCulture,
						Strings.DisplayLimit,
						this.GetInternLowerLimit,
						this.GetInternUpperLimit),
					Strings.Trend,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);

				this.txtLowerLimit.Focus();
				return;
			}

			if (this.UserUpperLimit > this.GetInternUpperLimit || this.UserUpperLimit < this.GetInternLowerLimit)
			{
				Console.Beep();

				MessageBox.Show(
					this,
					string.Format(
						CultureInfo.InvariantCulture,
						Strings.DisplayLimit,
						this.GetInternLowerLimit,
						this.GetInternUpperLimit),
					Strings.Trend,
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);

				this.txtUpperLimit.Focus();
				return;
			}

			// When either limit differs from the data type range and no real unit was entered, the
			// unit becomes "user". The default-unit test here is ordinal and case-sensitive,
			// unlike the one in the constructor.
			if (!(this.GetInternLowerLimit == this.UserLowerLimit) | !(this.GetInternUpperLimit == this.UserUpperLimit))
			{
				if (string.IsNullOrEmpty(this.UserUnit) || string.Compare(this.UserUnit, Strings.DefaultUnit, StringComparison.Ordinal) == 0)
				{
					this.SetUserUnit = "user";
				}
			}

			// "-" is only a display placeholder, so it is stored as an empty unit.
			if (string.IsNullOrEmpty(this.UserUnit) || this.UserUnit.Equals("-", StringComparison.OrdinalIgnoreCase))
			{
				// SetUserMinMaxValues takes the upper limit first, then the lower limit.
				this.currentVariable.SetUserMinMaxValues(this.UserUpperLimit, this.UserLowerLimit, string.Empty);
			}
			else
			{
				this.currentVariable.SetUserMinMaxValues(this.UserUpperLimit, this.UserLowerLimit, this.UserUnit);
			}

			// Setting DialogResult closes a modal dialog; the failure paths above leave it open.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Restores the data type range and the internal unit. The sign boxes need no change
		/// because they already follow that range. Setting the texts raises the change handlers,
		/// which check the values again.
		/// </summary>
		private void OnCmdDefaultClick(object sender, EventArgs e)
		{
			double lowerLimit = this.currentVariable.DataTypeMinValue;
			double upperLimit = this.currentVariable.DataTypeMaxValue;
			string internalUnit = this.currentVariable.InternalUnit;

			if (string.IsNullOrEmpty(this.currentVariable.InternalUnit)
				|| this.currentVariable.InternalUnit.Trim().Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase))
			{
				this.SetUserUnit = "-";
			}
			else
			{
				this.SetUserUnit = internalUnit;
			}

			this.txtLowerLimit.Text = Math.Abs(lowerLimit).ToString(CultureSettings.RegionalSettings);
			this.txtUpperLimit.Text = Math.Abs(upperLimit).ToString(CultureSettings.RegionalSettings);
		}
	}
}
