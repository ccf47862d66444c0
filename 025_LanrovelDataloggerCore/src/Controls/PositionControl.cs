/*
 * Lets the user view and set the horizontal position of the active data set by typing a number, by
 * a scroll bar that steps left or right, and, for merged data sets, by picking a data set in a
 * drop-down. The active set arrives through OnActiveDataSetChangedEvent, whose delegate is exposed
 * for a caller to subscribe. Typed edits flow into XScalePosition followed by a full redraw, and
 * UpdateHorizontalPosition copies the position back into the text. A shared flag keeps these two
 * directions from re-entering each other.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Core.Controls
{
	public partial class PositionControl : UserControl
	{
		#region Members
		/// <summary>
		/// Set only by OnActiveDataSetChangedEvent; while it is null, the handlers that need it
		/// return without doing anything.
		/// </summary>
		IDataSet dataSet = null;
		/// <summary>
		/// Re-entrancy guard shared by the scroll, text-changed and refresh paths, so text written
		/// by one path does not set off the others.
		/// </summary>
		bool textPositionChanging = false;
		EventHandler<ActiveDataSetChangedEventArgs> activeDataSetChangedHandler;
		ISession currentSession;
		/// <summary>
		/// Last text accepted as a position; it is put back when the user types something invalid
		/// or out of range.
		/// </summary>
		string positionStringForInstance = "0";
		/// <summary>
		/// Starts true, so typed text is not applied until a caller passes false to
		/// SetTrendControlInitInProgress.
		/// </summary>
		bool isTrendControlInitInProgress = true;
		const int PositionXMinimum = -9999;
		const int PositionXMaximum = 9999;
		#endregion Members

		#region Methods

		/// <summary>
		/// constructor
		/// </summary>
		public PositionControl()
		{
			InitializeComponent();
			// Built once so that a caller can subscribe, and later unsubscribe, the same delegate
			// through ActiveDataSetChangedHandler.
			this.activeDataSetChangedHandler = new EventHandler<ActiveDataSetChangedEventArgs>(OnActiveDataSetChangedEvent);
		}

		public void SetTrendControlInitInProgress(bool value)
		{
			this.isTrendControlInitInProgress = value;
		}

		public void SetSession(ISession session)
		{
			if (session != null)
			{
				this.currentSession = session;
			}
		}

		#endregion Methods

		#region Properties

		public TextBox PositionTextBox
		{
			get
			{
				return this.txtPosition;
			}
		}

		public HScrollBar PositionScroll
		{
			get
			{
				return this.positionScroll;
			}
		}

		public ComboBox MergePosComboBox
		{
			get
			{
				return this.cmbMergePosition;
			}
		}

		public EventHandler<ActiveDataSetChangedEventArgs> ActiveDataSetChangedHandler 
		{ 
			get
			{
				return this.activeDataSetChangedHandler;
			}
		}
		#endregion Properties

		private void positionScroll_Scroll(object sender, ScrollEventArgs e)
		{
			try
			{
				if (this.textPositionChanging)
				{
					return;
				}

				this.textPositionChanging = true;

				// The bar works as a stepper around its designer value of 50: any move past 50
				// steps right and any move below it steps left, e.g. 51 gives Right.
				if (e.NewValue == 50 || this.dataSet == null)
				{
					return;
				}

				if (e.NewValue > 50)
				{
					this.dataSet.MovePositionX(Engineering.DataLogger.Contracts.Model.LeftRight.Right, true);
				}
				else
				{
					this.dataSet.MovePositionX(Engineering.DataLogger.Contracts.Model.LeftRight.Left, true);
				}
				// Cleared before the refresh because UpdateHorizontalPosition does nothing while
				// the flag is set.
				this.textPositionChanging = false;

				this.UpdateHorizontalPosition();

				// Puts the thumb back at 50 so that the next click steps again.
				e.NewValue = 50;
			}
			finally
			{
				this.textPositionChanging = false;
			}
		}

		private void txtPosition_TextChanged(object sender, EventArgs e)
		{
			if (this.textPositionChanging || this.Visible == false)
			{
				return;
			}

			try
			{
				this.textPositionChanging = true;
				if (this.isTrendControlInitInProgress || this.dataSet == null)
				{
					return;
				}

				// Partial entries such as "-" or a lone separator are left alone so the user can
				// keep typing.
				if (string.IsNullOrEmpty(this.txtPosition.Text) == true
					|| txtPosition.Text == "-"
					|| txtPosition.Text == CultureSettings.RegionalSettings.NumberFormat.CurrencyDecimalSeparator
					|| txtPosition.Text == "-" + CultureSettings.RegionalSettings.NumberFormat.CurrencyDecimalSeparator)
				{
					return;
				}

				if(Utility.IsDouble(txtPosition.Text) == false)
				{
					// This assignment raises TextChanged again, which returns at once because the
					// guard is set.
					txtPosition.Text = this.positionStringForInstance;

					// Moves the caret to the end of the restored text.
					SendKeys.Send("{END}");
					System.Console.Beep();
					return;
				}

				double currPosValue = Convert.ToDouble(txtPosition.Text, CultureSettings.RegionalSettings);

				// Example: 10000 exceeds 9999, so a warning is shown and the last accepted text
				// comes back.
				if (currPosValue > PositionXMaximum || currPosValue < PositionXMinimum)
				{
					MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, string.Format(CultureSettings.RegionalSettings,
						    Strings.PositionLimit, PositionXMinimum.ToString(CultureSettings.RegionalSettings),
						    PositionXMaximum.ToString(CultureSettings.RegionalSettings)), Strings._410, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					txtPosition.Text = this.positionStringForInstance;
					return;
				}

				this.dataSet.XScalePosition = Convert.ToDouble(this.txtPosition.Text, CultureSettings.RegionalSettings);
				this.dataSet.DrawCurves(Engineering.DataLogger.Contracts.Model.CurveDraw.All, true);
				this.positionStringForInstance = this.txtPosition.Text;
			}
			finally
			{
				this.textPositionChanging = false;
			}
		}

		private void txtPosition_Leave(object sender, EventArgs e)
		{
			this.UpdateHorizontalPosition();
		}

		private void txtPosition_Validating(object sender, CancelEventArgs e)
		{
			// Setting Cancel keeps focus in the box until it holds a number.
			if (string.IsNullOrEmpty(txtPosition.Text) || !Utility.IsDouble(txtPosition.Text))
			{
				System.Console.Beep();
				PositionTextBox.Focus();
				e.Cancel = true;
				return;
			}

			if (this.dataSet == null)
			{
				return;
			}

			if (this.dataSet.TimingSpecifications == null)
			{
				return;
			}



			this.dataSet.XScalePosition = Convert.ToDouble(this.txtPosition.Text, CultureSettings.RegionalSettings);
			this.dataSet.DrawCurves(Engineering.DataLogger.Contracts.Model.CurveDraw.All, true);
			this.positionStringForInstance = this.txtPosition.Text;
		}

		private void txtPosition_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)(13))
			{
				// Enter runs the validation at once. The new arguments are never read back, so
				// only the data-set update, the beep and the refocus take effect. Handled stops
				// the text box from processing the character.
				this.txtPosition_Validating(PositionTextBox, new CancelEventArgs(false));
				e.Handled = true;
			}
		}

		private void txtPosition_Enter(object sender, EventArgs e)
		{
			// Selects the whole text on entry so the next keystroke replaces it.
			PositionTextBox.SelectionStart = 0;
			PositionTextBox.SelectionLength = this.txtPosition.Text.Length;
		}

		private void cmbMergePosition_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.dataSet == null || !(this.dataSet is MergeDataSet))
			{
				return;
			}

			MergeDataSet dataset = this.dataSet as MergeDataSet;

			if (this.cmbMergePosition.SelectedItem != null)
			{
				dataset.MergePositionXDataSet = (IDataSet)((ComboBoxItem)this.cmbMergePosition.SelectedItem).Value;
				this.UpdateHorizontalPosition();
			}
		}

		public void OnActiveDataSetChangedEvent(object sender, ActiveDataSetChangedEventArgs e)
		{
			this.dataSet = e.ActiveDataSet;

			// The panel holding the merge drop-down is shown only for merged data sets.
			if (this.dataSet is MergeDataSet)
			{
				this.splitContainerBack.Panel1Collapsed = false;
			}
			else
			{
				this.splitContainerBack.Panel1Collapsed = true;
			}
			// Applies the drop-down's current selection to a newly active merged set.
			this.cmbMergePosition_SelectedIndexChanged(sender, e);

			this.UpdateHorizontalPosition();
		}

		public void UpdateHorizontalPosition()
		{
			if (this.textPositionChanging || this.dataSet == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(this.txtPosition.Text))
			{
				// An empty box is filled with 0 instead of the data set's position.
				this.txtPosition.Text = string.Format(CultureSettings.RegionalSettings, "{0:0.##################}", 0);
				return;
			}

			// The format gives up to 18 decimals without trailing zeros, e.g. 12.5 gives "12.5"
			// and 3.0 gives "3". If the text changes, TextChanged runs with the guard clear and,
			// unless init is in progress or the control is hidden, writes the value back and
			// redraws.
			this.txtPosition.Text = string.Format(CultureSettings.RegionalSettings, "{0:0.##################}", this.dataSet.XScalePosition);
		}
	}
}
