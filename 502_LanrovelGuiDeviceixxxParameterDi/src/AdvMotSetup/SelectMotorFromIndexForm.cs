/*
 * Shows a dialog for choosing one motor from the factory and user motor description indexes,
 * filtered by C86 code, name and rated-power range. Once the form is shown, a background worker
 * loads both indexes and builds listViewDataOfAllMotors, keyed by Ldp. When loading completes, the
 * UI thread hides the wait label and runs the first refresh, which preselects the motor matching
 * the current designation. Each later filter edit rebuilds the filtered list with user motors
 * first. Selecting a motor fills the details list and the compatibility notice, and UpdateBtnOk
 * enables OK only for a selectable motor. Initialize has to run before loading completes for the
 * preselection and the load-inertia choice to take effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Gui.Common;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
	public partial class SelectMotorFromIndexForm : Form
	{
		private readonly ITracing tracing;
		/// <summary>
		/// Created in code, not by the designer, and hidden once the worker finishes.
		/// </summary>
		private readonly Label lblPleaseWait;
		private readonly Font validInputFont;
		private readonly Color validInputForeColor;
		/// <summary>
		/// Together with invalidInputForeColor, this italic blue style marks a filter box whose
		/// text did not parse; the valid style is copied from lblC86.
		/// </summary>
		private readonly Font invalidInputFont;
		private readonly Color invalidInputForeColor;

		/// <summary>
		/// The false argument ignores user overrides, so "." is always the decimal separator;
		/// commas typed by the user are turned into "." before parsing, so "2,2" and "2.2" both
		/// give 2.2.
		/// </summary>
		private static readonly CultureInfo FormatCulture = new CultureInfo("en-US", false);
		/// <summary>
		/// Parsed only to choose the text style; the filter itself matches the raw text as a
		/// substring of each C86 code.
		/// </summary>
		private int c86Value;
		private double ratedPowerMin;
		/// <summary>
		/// With no upper bound, an empty max field lets every rated power through.
		/// </summary>
		private double ratedPowerMax = double.MaxValue;
		/// <summary>
		/// Captured at construction; used to format C86 codes and powers and to pick the localized
		/// motor name.
		/// </summary>
		private readonly CultureInfo myCurrentCulture;

		private string myCurrentMotorDesignation;
		/// <summary>
		/// Set only by Initialize when a usable load inertia exists; while true, OK stays disabled
		/// until one radio button is checked.
		/// </summary>
		private bool userMustDecideAboutInertiaMomentOfLoadUsing;


		#region Public methods
		internal SelectMotorFromIndexForm()
		{
			myCurrentCulture = Thread.CurrentThread.CurrentCulture;

			InitializeComponent();

			FormLayout.InitializeCommonDialog(this, false);

			//Create and initialize the wait panel and its label
			lblPleaseWait = new Label()
			{
				BorderStyle = BorderStyle.FixedSingle,
				Name = "lblPleaseWait",
				Text = "Please wait while loading motor data ...",
				AutoSize = false,
				Size = new Size(458, 124),
				Location = new Point(90, 166),
				TextAlign = ContentAlignment.MiddleCenter
			};
			Controls.Add(lblPleaseWait);

			lblMotorName.Focus(); //Avoid lvMotors get the focus by TabOrder and avoid additional change of ForeColor of first entry

			validInputFont = lblC86.Font;
			validInputForeColor = lblC86.ForeColor;
			invalidInputFont = new Font(validInputFont, FontStyle.Italic);
			invalidInputForeColor = Color.Blue;

			ICustomization customization = SystemManager.GetService<ICustomization>();
			pictureBoxIndexEmptyInfo.Image = Gui.Common.CommonResources.ImageInfo;
			richTextBoxIndexEmptyInfo.Text = customization.ReplaceProductNames(AdvMotSetupResources.MotorDescriptionIndexIsEmptyText);
			labelIndexEmptyInfo.Text = AdvMotSetupResources.MotorDescriptionIndexIsEmptyLabel;

			tracing = SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Returns early when there is no parameter, no value, or a magnitude below 0.0001 (for
		/// example 0.00005). The panel is then hidden and the dialog shrunk by its height, and the
		/// flag stays false.
		/// </summary>
		internal void Initialize(string currentMotorDesignation, double? inertiaMomentOfLoad, IIndexParameter inertiaMomentOfLoadParameter)
		{
			myCurrentMotorDesignation = currentMotorDesignation;

			if ((inertiaMomentOfLoadParameter == null) || (null == inertiaMomentOfLoad) || (Math.Abs((double)inertiaMomentOfLoad) < 0.0001))
			{
				panelInertiaMomentofLoad.Visible = false;
				Size = new Size(Width, Height - panelInertiaMomentofLoad.Height);
				return;
			}

			//The user me be asked for the value of reference device and which value should be used for speed controller settings
			userMustDecideAboutInertiaMomentOfLoadUsing = true;
			// The resource texts are format templates ({0} value, {1} unit, {2} index text plus
			// display name) that are overwritten in place, so the first call uses them up.
			rbtnValueCurrentlySet.Text = String.Format(rbtnValueCurrentlySet.Text, (double)inertiaMomentOfLoad, inertiaMomentOfLoadParameter.Unit, inertiaMomentOfLoadParameter.IndexText + " " + inertiaMomentOfLoadParameter.DisplayName);
			rbtnIgnoreLoadMomentOfInertia.Text = String.Format(rbtnIgnoreLoadMomentOfInertia.Text, 0, inertiaMomentOfLoadParameter.Unit);
		}

		internal IMotorDescriptionIndexEntry SelectedMotorDescriptionIndexEntry
		{
			get
			{
				// Null when nothing is selected or the selected row carries no Tag.
				if ((0 >= lvMotors.SelectedItems.Count) || (null == lvMotors.SelectedItems[0].Tag))
				{
					return null;
				}

				return lvMotors.SelectedItems[0].Tag as IMotorDescriptionIndexEntry;
			}
		}
		#endregion

		#region Private and protected methods
		/// <summary>
		/// Each keystroke in any filter box reruns the whole filter over all loaded motors.
		/// </summary>
		private void tbC86_TextChanged(object sender, EventArgs e)
		{
			RefreshSelectMotorPanel(false);
		}

		private void tbRatedPowerMin_TextChanged(object sender, EventArgs e)
		{
			RefreshSelectMotorPanel(false);
		}

		private void tbRatedPowerMax_TextChanged(object sender, EventArgs e)
		{
			RefreshSelectMotorPanel(false);
		}

		private void tbMotorName_TextChanged(object sender, EventArgs e)
		{
			RefreshSelectMotorPanel(false);
		}

		/// <summary>
		/// Rebuilds lvMotors from listViewDataOfAllMotors using the current filter text.
		/// firstRefresh is true only for the call made after loading, where it enables preselection
		/// of the current motor.
		/// </summary>
		private void RefreshSelectMotorPanel(bool firstRefresh)
		{
			// An empty index swaps OK and Cancel for Close and disables the filters; the motor
			// dictionary is filled only once, so this state stays for the life of the dialog.
			if (listViewDataOfAllMotors.Count == 0)
			{
				panelDescriptionIndexIsEmpty.Visible = true;
				btnOK.Visible = false;
				btnCancel.Visible = false;
				btnClose.Visible = true;
				tbC86.Enabled = false;
				tbMotorName.Enabled = false;
				tbRatedPowerMax.Enabled = false;
				tbRatedPowerMin.Enabled = false;
				lvDetails.Enabled = false;
				return;
			}

			btnOK.Visible = true;
			btnCancel.Visible = true;
			btnClose.Visible = false;
			lvMotors.Items.Clear();
			// The same ListViewItem instances are cleared and re-added on every refresh; only the
			// filtered subset changes.
			listViewDataOfFilteredMotors = new SortedList<string, MotorDataForListView>();

			//Filter c86 code, motor name and RatedPower
			c86Value = 0;
			// Empty text or a non-negative integer keeps the normal style; "-5" or "12a" turns the
			// box italic and blue. Any non-empty text excludes user motors, whose C86 code is
			// empty.
			if (!string.IsNullOrEmpty(tbC86.Text))
			{
				//Fine case: value is a non-negative integer
				if ((int.TryParse(tbC86.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out c86Value))
					&& (0 <= c86Value))
				{
					tbC86.Font = validInputFont;
					tbC86.ForeColor = validInputForeColor;
				}
				else
				{
					tbC86.Font = invalidInputFont;
					tbC86.ForeColor = invalidInputForeColor;
				}
			}
			else
			{
				tbC86.Font = validInputFont;
				tbC86.ForeColor = validInputForeColor;
			}

			//UI uses local cultures notation with "," or "." as decimal separator
			//but internally the invariant culture using "." is used
			ratedPowerMin = 0;
			// If parsing fails, TryParse leaves ratedPowerMin at 0, so the lower bound drops away.
			if (!string.IsNullOrEmpty(tbRatedPowerMin.Text))
			{
				//Fine case: value can be converted into double
				if (double.TryParse(tbRatedPowerMin.Text.Replace(",", "."), NumberStyles.Float, FormatCulture, out ratedPowerMin))
				{
					tbRatedPowerMin.Font = validInputFont;
					tbRatedPowerMin.ForeColor = validInputForeColor;
				}
				else
				{
					tbRatedPowerMin.Font = invalidInputFont;
					tbRatedPowerMin.ForeColor = invalidInputForeColor;
				}
			}
			else
			{
				tbRatedPowerMin.Font = validInputFont;
				tbRatedPowerMin.ForeColor = validInputForeColor;
			}

			ratedPowerMax = double.MaxValue;
			if (!string.IsNullOrEmpty(tbRatedPowerMax.Text))
			{
				//Fine case: value can be converted into double
				if (double.TryParse(tbRatedPowerMax.Text.Replace(",", "."), NumberStyles.Float, FormatCulture, out ratedPowerMax))
				{
					tbRatedPowerMax.Font = validInputFont;
					tbRatedPowerMax.ForeColor = validInputForeColor;
				}
				else
				{
					tbRatedPowerMax.Font = invalidInputFont;
					tbRatedPowerMax.ForeColor = invalidInputForeColor;
				}
			}
			else
			{
				tbRatedPowerMax.Font = validInputFont;
				tbRatedPowerMax.ForeColor = validInputForeColor;
			}

			//Gather the filtered index entries
			List<ListViewItem> preselectedListViewItem = new List<ListViewItem>();
			foreach (MotorDataForListView motorDataForListView in listViewDataOfAllMotors.Values)
			{
				//Remember first motor with same motor designation 
				if ((firstRefresh)
					&& (!string.IsNullOrEmpty(myCurrentMotorDesignation))
					&& (motorDataForListView.MotorName.Equals(myCurrentMotorDesignation)))
				{
					preselectedListViewItem.Add(motorDataForListView.ListViewItem);
				}

				// Case-insensitive substring match: "abc" matches a motor named "XABCY".
				if ((string.IsNullOrEmpty(tbMotorName.Text)
						|| (motorDataForListView.MotorName.ToUpperInvariant().Contains(tbMotorName.Text.ToUpperInvariant()))))
				{
					if ((string.IsNullOrEmpty(tbC86.Text)
							|| (motorDataForListView.C86Code.Contains(tbC86.Text))))
					{
						// Both bounds are inclusive: with min 0.75 and max 1.5, motors rated 0.75
						// and 1.5 are both kept.
						if (!((ratedPowerMin > motorDataForListView.RatedPowerValue) || (ratedPowerMax < motorDataForListView.RatedPowerValue)))
						{
							//Sort the entries by description type first
							string sortConnector = motorDataForListView.MotorDescriptionIndexEntry.MotorDescriptionType == MotorDescriptionType.UserMotor ? "0" : "1";
							// A key such as "0_" plus Ldp puts user motors before the others and
							// then orders by Ldp. Since Ldp is already unique in the source
							// dictionary, Add never meets a duplicate key.
							string indexSortKey = String.Format("{0}_{1}", sortConnector, motorDataForListView.MotorDescriptionIndexEntry.Ldp);
							listViewDataOfFilteredMotors.Add(indexSortKey, motorDataForListView);
						}
					}
				}
			}

			//Fill the list view
			foreach (MotorDataForListView motorDataForListView in listViewDataOfFilteredMotors.Values)
			{
				lvMotors.Items.Add(motorDataForListView.ListViewItem);
			}

			//Select first motor entry if list view is not empty
			if (firstRefresh)
			{
				// The motor is preselected only when exactly one has the current designation; with
				// none or several, no row is selected.
				if (1 == preselectedListViewItem.Count)
				{
					lvMotors.EnsureVisible(preselectedListViewItem[0].Index);
					preselectedListViewItem[0].Selected = true;
				}
			}
			else if (0 < lvMotors.Items.Count)
			{
				// Selecting the first row raises SelectedIndexChanged, which fills the details and
				// updates OK.
				lvMotors.Items[0].Selected = true;
			}
			// Called explicitly so OK is correct even when no row ends up selected.
			UpdateBtnOk();
			lvMotors.Refresh();
		}

		private void SelectMotorForm_Shown(object sender, EventArgs e)
		{
			// Loading starts only after the form is visible, so the wait label is seen during it.
			backgroundWorker1.RunWorkerAsync();
		}

		/// <summary>
		/// Holds the values the filters test, plus a prebuilt row that is reused on every refresh.
		/// </summary>
		internal class MotorDataForListView
		{
			internal string C86Code;
			internal string MotorName;
			internal double RatedPowerValue;
			internal IMotorDescriptionIndexEntry MotorDescriptionIndexEntry;
			internal ListViewItem ListViewItem;
		}

		/// <summary>
		/// Keyed by Ldp and filled once on the worker thread; the UI thread reads it only after
		/// RunWorkerCompleted.
		/// </summary>
		private readonly SortedList<string, MotorDataForListView> listViewDataOfAllMotors = new SortedList<string, MotorDataForListView>();
		private SortedList<string, MotorDataForListView> listViewDataOfFilteredMotors = new SortedList<string, MotorDataForListView>();
		/// <summary>
		/// Turns each index entry into filter data and a list row. The first entry with a given Ldp
		/// wins, so a factory entry shadows a user entry with the same Ldp.
		/// </summary>
		private void FillListViewDataOfAllMotors(IList<IMotorDescriptionIndexEntry> listOfAllIndexEntries)
		{
			tracing.Info("Fill list view using {0} motor description index entries", listOfAllIndexEntries.Count);

			listViewDataOfAllMotors.Clear();

			foreach (IMotorDescriptionIndexEntry motorIndexEntry in listOfAllIndexEntries)
			{
				// An exception while reading one entry drops only that entry; the rest still load.
				try
				{
					//C86 Code
					string c86Code = motorIndexEntry.LanrovelMotorIdC86.ToString(myCurrentCulture);
					if (motorIndexEntry.MotorDescriptionType == MotorDescriptionType.UserMotor)
					{
						//No C86-Code for user motors
						c86Code = string.Empty;
					}

					//Motor Name
					string motorName;
					// Falls back to the LXD.CiEnUs name; if that lookup throws, the catch below
					// skips the entry.
					if (!motorIndexEntry.MotorNameList.TryGetValue(myCurrentCulture, out motorName))
					{
						motorName = motorIndexEntry.MotorNameList[LXD.CiEnUs];
					}

					//Rated Power
					double ratedPower = 0.0;
					IResult<IMotorItem> ratedPowerResult = motorIndexEntry.GetMotorItem("RatedPower");
					if (null != ratedPowerResult && !ratedPowerResult.HasError &&
						null != ratedPowerResult.ResultObject &&
						double.TryParse(ratedPowerResult.ResultObject.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER,
										out double ratedPowerResultOut))
					{
						ratedPower = ratedPowerResultOut;
					}

					// ReSharper disable once UseObjectOrCollectionInitializer
					ListViewItem listViewItem = new ListViewItem(new[] { c86Code, motorName, ratedPower.ToString(myCurrentCulture) });
					listViewItem.Tag = motorIndexEntry;

					// ReSharper disable once UseObjectOrCollectionInitializer
					MotorDataForListView motorDataForListView = new MotorDataForListView();
					motorDataForListView.C86Code = c86Code;
					motorDataForListView.MotorName = motorName;
					motorDataForListView.RatedPowerValue = ratedPower;
					motorDataForListView.MotorDescriptionIndexEntry = motorIndexEntry;
					motorDataForListView.ListViewItem = listViewItem;

					if (!listViewDataOfAllMotors.ContainsKey(motorIndexEntry.Ldp))
					{
						listViewDataOfAllMotors.Add(motorIndexEntry.Ldp, motorDataForListView);
					}
				}
				catch
				{
					//Ignore invalid entries
				}
			}
		}
		#endregion

		#region Eventhandlers

		/// <summary>
		/// Runs on a worker thread. The factory index is added before the user index, but display
		/// order comes from the sort keys, not from this order.
		/// </summary>
		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			IMotorDescriptionManager motorDescriptionManager = SystemManager.GetService<IMotorDescriptionManager>();
			motorDescriptionManager.LoadDescriptionIndex();
			motorDescriptionManager.LoadUserDescriptionIndex();

			List<IMotorDescriptionIndexEntry> listOfAllIndexEntries = new List<IMotorDescriptionIndexEntry>();
			listOfAllIndexEntries.AddRange(motorDescriptionManager.MotorDescriptionIndex.Entries);
			listOfAllIndexEntries.AddRange(motorDescriptionManager.UserMotorDescriptionIndex.Entries);
			FillListViewDataOfAllMotors(listOfAllIndexEntries);
		}

		/// <summary>
		/// Runs on the UI thread after loading; the first refresh may preselect the current motor,
		/// and focus then goes to the C86 filter.
		/// </summary>
		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lblPleaseWait.Visible = false;
			panelSelectMotor.Visible = true;
			RefreshSelectMotorPanel(true);
			tbC86.Focus();
		}

		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			//do nothing in our case
		}

		private void lvMotors_SelectedIndexChanged(object sender, EventArgs e)
		{
			lvDetails.Items.Clear();

			// MultiSelect is off, so this returns when the selection is cleared, leaving the
			// details empty.
			if (1 != lvMotors.SelectedItems.Count)
			{
				return;
			}

			IMotorDescriptionIndexEntry listEntry = lvMotors.SelectedItems[0].Tag as IMotorDescriptionIndexEntry;
			if (null == listEntry)
			{
				return;
			}

			//Look for entries and display them 
			IResult<IMotorItem> result;

			result = listEntry.GetMotorItem("MotorCircuitConfiguration");
			if (null != result)
			{
				if (null != result.ResultObject?.Value)
				{
					// Only the value "Stern" is shown as a star connection; any other non-null
					// value is shown as a delta connection.
					if (result.ResultObject.Value.Equals("Stern"))
					{
						lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.MotorCircuitConfiguration, AdvMotSetupResources.StarConnection }));
					}
					else
					{
						lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.MotorCircuitConfiguration, AdvMotSetupResources.DeltaConnection }));
					}
				}
			}

			result = listEntry.GetMotorItem("IsolationClass");
			// Items the entry lacks are left out, so the details list can have anywhere from zero
			// to eight rows.
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.IsolationClass, result.ResultObject.Value }));
			}

			result = listEntry.GetMotorItem("MotorType");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.MotorType, result.ResultObject.Value }));
			}

			result = listEntry.GetMotorItem("RatedCosinePhi");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedCosinePhi, GetDoubleValueString(result.ResultObject) }));
			}

			result = listEntry.GetMotorItem("RatedCurrent");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedCurrent, GetDoubleValueString(result.ResultObject) + " " + (result.ResultObject.Unit ?? string.Empty) }));
			}

			result = listEntry.GetMotorItem("RatedFrequency");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedFrequency, GetDoubleValueString(result.ResultObject) + " " + (result.ResultObject.Unit ?? string.Empty) }));
			}

			result = listEntry.GetMotorItem("RatedPower");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedPower, GetDoubleValueString(result.ResultObject) + " " + (result.ResultObject.Unit ?? string.Empty) }));
			}

			result = listEntry.GetMotorItem("RatedSpeed");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedSpeed, GetDoubleValueString(result.ResultObject) + " " + (result.ResultObject.Unit ?? string.Empty) }));
			}

			result = listEntry.GetMotorItem("RatedVoltage");
			if (null != result?.ResultObject)
			{
				lvDetails.Items.Add(new ListViewItem(new[] { AdvMotSetupResources.RatedVoltage, GetDoubleValueString(result.ResultObject) + " " + (result.ResultObject.Unit ?? string.Empty) }));
			}

			//Compatibility notifications
			if (MotorHasUnsupportedCompatibilityEntries(listEntry, Category.ConstructionElectrics))
			{
				//Error: block motor
				panelCompatibility.Visible = true;
				// An unsupported electrical entry shows the abort icon, and UpdateBtnOk also
				// disables OK for it; a mechanical one only warns and leaves OK usable.
				labelCompatibility.Text = Resource.CompatibilityHint1;
				pictureBoxCompatibility.Image = Resource.message_abort_20x20;
			}
			else if (MotorHasUnsupportedCompatibilityEntries(listEntry, Category.ConstructionMechanics))
			{
				//Warning: show notification
				panelCompatibility.Visible = true;
				labelCompatibility.Text = Resource.CompatibilityHint2;
				pictureBoxCompatibility.Image = Resource.message_warning_20x20;
			}
			else
			{
				panelCompatibility.Visible = false;
			}

			//Update buttons
			UpdateBtnOk();
		}

		#region Additional methods to support UI info
		/// <summary>
		/// A value that parses with LXD.NUMERICFORMATPROVIDER is shown again in the culture
		/// captured at construction; a value that does not parse is shown unchanged, and a null
		/// item or value gives an empty string.
		/// </summary>
		private string GetDoubleValueString(IMotorItem item)
		{
			if ((null == item) || (null == item.Value))
			{
				return string.Empty;
			}

			//If value was read from file then maybe its type associated with format string representation
			//Check if value can be converted into a value of type double
			double doubleValue;
			if (double.TryParse(item.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER, out doubleValue))
			{
				return doubleValue.ToString(myCurrentCulture);
			}

			return item.Value;
		}

		#endregion

		/// <summary>
		/// The checks run in order: no selection, then unsupported electrical compatibility, then a
		/// missing inertia choice; only a motor that passes all three enables OK.
		/// </summary>
		private void UpdateBtnOk()
		{
			if (null == SelectedMotorDescriptionIndexEntry)
			{
				btnOK.Enabled = false;
				return;
			}

			//Motors with an unsupported compatibility version usage are not selectable
			if (MotorHasUnsupportedCompatibilityEntries(SelectedMotorDescriptionIndexEntry, Category.ConstructionElectrics))
			{
				btnOK.Enabled = false;
				return;
			}

			//User must be asked which inertia moment of load value should be used - loaded value or 0.0
			if (userMustDecideAboutInertiaMomentOfLoadUsing)
			{
				if ((!rbtnValueCurrentlySet.Checked) && (!rbtnIgnoreLoadMomentOfInertia.Checked))
				{
					btnOK.Enabled = false;
					return;
				}
			}

			btnOK.Enabled = true;
		}

		private const string MotorsWithUserPackageIdInstallStrategySupported = "MotorsWithUserPackageIdInstallStrategySupported";

		private static IList<Tuple<Category, string>> SupportedLxdCompatibilityEntries
		{
			get
			{
				// A new list is built on each read; it holds just one pair, so no name is ever
				// supported under any other category.
				return new List<Tuple<Category, string>> {
					new Tuple<Category, string>(Category.ConstructionElectrics, MotorsWithUserPackageIdInstallStrategySupported)
				};
			}
		}

		private static bool LxdCompatibilityEntryIsSupported(Category category, string name)
		{
			foreach (Tuple<Category, string> entry in SupportedLxdCompatibilityEntries)
			{
				// Both the category and the exact name must match.
				if ((entry.Item1.Equals(category)) && (entry.Item2.Equals(name)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if motor refers to an yet unsupported compatibility version for the given category
		/// </summary>
		private static bool MotorHasUnsupportedCompatibilityEntries(IMotorDescriptionIndexEntry motor, Category category)
		{
			if ((null == motor) || (null == motor.CompatibilityEntries))
			{
				return false;
			}
			if (0 == motor.CompatibilityEntries.Count)
			{
				return false;
			}

			foreach (ICompatibilityEntry compatibilityEntry in motor.CompatibilityEntries)
			{
				// Entries of other categories are ignored; since no mechanics name is listed as
				// supported, any ConstructionMechanics entry counts as unsupported when that
				// category is queried.
				if ((compatibilityEntry.Category == category) && (!LxdCompatibilityEntryIsSupported(category, compatibilityEntry.Name)))
				{
					return true;
				}
			}

			return false;
		}

		private void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Runs for both radio buttons on each toggle; once a choice is made, the warning icon
			// is hidden.
			UpdateBtnOk();
			pbxLoadMomentOfInertiaWarning.Visible = false;
		}

		internal bool IgnoreLoadMomentOfInertiaForSpeedController
		{
			get
			{
				// Returns false when no choice was asked for, so the load inertia is not ignored
				// then.
				if (!userMustDecideAboutInertiaMomentOfLoadUsing)
				{
					return false;
				}

				return rbtnIgnoreLoadMomentOfInertia.Checked;
			}
		}

		#endregion
	}
}
