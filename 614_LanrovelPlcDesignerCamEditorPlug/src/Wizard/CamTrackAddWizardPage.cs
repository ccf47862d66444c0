/*
 * Provides the page on which a cam track's name, axis ranges and units, data model, reference
 * velocity and master position source are entered, with an optional panel for also creating a cam
 * reference. Load hooks the parent form's closing event and fills in defaults, then, once
 * Initialize has supplied an editor, loads the stored track into the fields. Closing with OK first
 * runs range checks in ParentForm_FormClosing, which can cancel the close. Only when the handle is
 * then destroyed does SaveObject write the fields back through the editor facade. SaveObject also
 * pushes segment counts and scale ranges to the cam references and track groups that contain the
 * track. The master position list is rebuilt from the cam references under the object's motion
 * data container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor;
using DataModel = Lanrovel.PlcDesigner.CamEditor.Contracts.DataModel;
using PointDistribution = Lanrovel.PlcDesigner.CamEditor.Contracts.PointDistribution;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
	/// <summary>
	/// Acts as its own editor view: IEditor calls are forwarded to the editor passed to Initialize,
	/// and most members read or write the child controls directly instead of holding copies of the
	/// values.
	/// </summary>
	public class CamTrackAddWizardPage : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Created by cmbDataModel_SelectedIndexChanged the first time defined points is chosen and
		/// kept afterwards, so values typed into it survive switching the data model back and
		/// forth; null until then.
		/// </summary>
		private CamTrackPointControl _pointControl;
		/// <summary>
		/// Created the first time maximum segments is chosen and then reused, like the point
		/// control; null until then.
		/// </summary>
		private CamTrackSegmentControl _segmentControl;
		/// <summary>
		/// Flips on each SaveObject call that gets past the cam reference name check. A call that
		/// finds it false sets it and goes on; a call that finds it true clears it and returns. In
		/// a run of calls the 2nd, 4th and so on therefore write nothing.
		/// </summary>
		private bool _isInternallyCalled;
		/// <summary>
		/// Null until Initialize; ObjectGuid and ProjectHandle dereference it directly, while
		/// GetObjectToRead and GetObjectToModify return null without it.
		/// </summary>
		private IEditor _editor;
		/// <summary>
		/// Set for the duration of SaveObject, so a call made while one is running returns at once
		/// instead of saving twice.
		/// </summary>
		private bool _isSaving;
		/// <summary>
		/// Label text captured at construction with its &lt;unit&gt; placeholder intact, so every
		/// unit change substitutes into the original text rather than into the already replaced
		/// one.
		/// </summary>
		private readonly string _refVelUnitTemplate = string.Empty;

		/// <summary>
		/// Source names last given to MasterPositionSourcesSelection; they fill the master position
		/// list only while no editor is set.
		/// </summary>
		private string[] _masterPositionSourcesSelectionBackup = new string[0];

		public CamTrackAddWizardPage()
		{
			InitializeComponent();
			_refVelUnitTemplate = refVelUnitLabel.Text;
			Load += MotionTrackFileAddWizardPage_Load;
		}

		public bool IsNameFieldVisible
		{
			get { return txtName.Visible; }

			set
			{
				txtName.Visible = value;
				label1.Visible = value;
			}
		}

		public bool IsCamRefAssistantPanelVisible
		{
			get { return CamRefAssistantPanel.Visible; }
			set { CamRefAssistantPanel.Visible = value; }
		}

		public bool IsUsed { get; set; }

		/// <summary>
		/// Saving runs here, so it only happens after ParentForm_FormClosing has let an OK close go
		/// through, and only when an editor was set. The warning compares the track as read back
		/// after that save.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if(_editor != null && ParentForm != null && ParentForm.DialogResult == DialogResult.OK)
			{
				SaveObject(true);
				var camTrack = GetObjectToRead()?.Object as ICamTrack2;
				if(camTrack != null && camTrack.PointDistribution == Contracts.PointDistribution.Path &&
					camTrack.RequiredAmountOfPoints > camTrack.AmountOfPoints)
				{
					SystemInstances.MessageStorage.AddMessage(Common.GetMessageCategory(), Common.CreateWarningMessage(Resources.WarningPointCountExceeded, ProjectHandle, ObjectGuid));
				}
			}

			// Cleared whether or not anything was saved.
			IsUsed = false;

			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Runs only for an OK result. Any failed check shows an error and sets e.Cancel, keeping
		/// the dialog open, and the first failure returns, so only one message appears.
		/// </summary>
		private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(ParentForm != null && ParentForm.DialogResult == DialogResult.OK)
			{
				double xMax = XMaxRange;
				double xMin = XMinRange;
				double yMin = YMinRange;
				double yMax = YMaxRange;
				double referenceVelocity = ReferenceVelocity;
				int maxSegments = MaxSegments;
				int amountOfPoints = AmountOfPoints;

				// The range getters return NaN for text that does not parse, so unparsable input
				// fails here too; equal bounds are rejected, e.g. X from 0 to 0.
				if(double.IsNaN(xMax) || double.IsNaN(xMin) || double.IsNaN(yMin) || double.IsNaN(yMax) || xMax <= xMin || yMax <= yMin)
				{
					MessageBox.Show(Resources.InvalidRange, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
					return;
				}

				// Bounds must lie within -100000 to 100000 inclusive; since max > min already
				// holds, testing max above and min below covers all four values.
				if(xMax > 100000 || yMax > 100000 || xMin < -100000 || yMin < -100000)
				{
					MessageBox.Show(Resources.InvalidRange, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
					return;
				}

				//maximum segments
				if(DataModel == DataModel.MaxSegments)
				{
					if(maxSegments < 1 || maxSegments > 10000)
					{
						MessageBox.Show(Resources.InvalidMaxSegments, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						e.Cancel = true;
						return;
					}
				}

				if(DataModel == DataModel.DefinedPoints)
				{
					if(amountOfPoints < 2 || amountOfPoints > 30000)
					{
						MessageBox.Show(Resources.InvalidAmountOfPoints, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						e.Cancel = true;
						return;
					}
				}

				//reference Velocity
				if(double.IsNaN(referenceVelocity) || referenceVelocity <= 0.1 || referenceVelocity > 50000)
				{
					MessageBox.Show(Resources.InvalidReferenceVelocity, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Hooks closing validation on the parent form, which only exists once the page is placed,
		/// then writes defaults that ReloadObject overwrites when an editor has been set.
		/// </summary>
		private void MotionTrackFileAddWizardPage_Load(object sender, EventArgs e)
		{
			Form parentForm = ParentForm;
			if(parentForm != null)
			{
				parentForm.FormClosing += ParentForm_FormClosing;
			}

			//x and y ranges
			txtXMin.Text = "0";
			txtXMax.Text = "360";
			txtYMin.Text = "0";
			txtYMax.Text = "360";

			// Dropping both cached controls means the handler call below builds a fresh segment
			// control, and a new point control is made when defined points is picked.
			_pointControl = null;
			_segmentControl = null;
			cmbDataModel.SelectedIndex = 0;
			cmbDataModel_SelectedIndexChanged(this, null);
			// Index 6 of the eight unit entries defined in InitializeComponent is the default for
			// both axes.
			cmbXUnit.SelectedIndex = 6;
			cmbYUnit.SelectedIndex = 6;
			txtReferenceVelocity.Text = "360";

			// With the checkbox off, the pending cam reference name is not offered as a master
			// position source.
			CreateCamRefCheckBox.Checked = false;

			if(_editor != null)
			{
				ReloadObject();
			}
		}

		/// <summary>
		/// Swaps the settings panel content to match the selected model. Index 0 is maximum
		/// segments and index 1 defined points, the same mapping the DataModel property and
		/// SaveObject use. Any other index, such as -1, leaves the panel empty.
		/// </summary>
		private void cmbDataModel_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataModelSettingsPanel.Controls.Clear();

			switch(cmbDataModel.SelectedIndex)
			{
				// DataModel.MaxSegments:
				case 0:
					if(_segmentControl == null)
					{
						_segmentControl = new CamTrackSegmentControl();
					}
					DataModelSettingsPanel.Controls.Add(_segmentControl);
					break;

				// Datamodel.DefinedPoints
				case 1:
					if(_pointControl == null)
					{
						// A new point control starts with Path distribution.
						_pointControl = new CamTrackPointControl() { PointDistribution = PointDistribution.Path };
					}
					DataModelSettingsPanel.Controls.Add(_pointControl);

					break;
			}
		}

		public Control MotionTrackName
		{
			get { return txtName; }
		}

		/// <summary>
		/// Parsed with the current culture, so a decimal comma is accepted where the culture uses
		/// one; NaN on failure lets the closing checks reject the text. The other three bounds and
		/// the reference velocity follow the same pattern.
		/// </summary>
		public double XMinRange
		{
			get
			{
				double x;
				if(!double.TryParse(txtXMin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
				{
					return double.NaN;
				}
				return x;
			}
		}

		public double XMaxRange
		{
			get
			{
				double x;
				if(!double.TryParse(txtXMax.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
				{
					return double.NaN;
				}
				return x;
			}
		}

		public double YMinRange
		{
			get
			{
				double x;
				if(!double.TryParse(txtYMin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
				{
					return double.NaN;
				}
				return x;
			}
		}

		public double YMaxRange
		{
			get
			{
				double x;
				if(!double.TryParse(txtYMax.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
				{
					return double.NaN;
				}
				return x;
			}
		}

		/// <summary>
		/// Unlike the range getters, a parse failure gives 0 instead of NaN. The overload used also
		/// allows thousands separators, so in a culture grouping with commas "1,000" gives 1000
		/// here, while XMinRange returns NaN for the same text. SaveObject uses this for the values
		/// it compares and stores.
		/// </summary>
		public static double GetDoubleValue(string text)
		{
			double x;
			if(!Double.TryParse(text, out x))
			{
				return 0;
			}

			return x;
		}

		/// <summary>
		/// True only when the assistant panel is visible and the checkbox is ticked; SaveObject's
		/// name uniqueness check depends on it.
		/// </summary>
		public bool IsCreateCamRefActive
		{
			get { return CamRefAssistantPanel.Visible && CreateCamRefCheckBox.Checked; }
		}

		public bool IsCreateCamRefEnabled
		{
			get { return CamRefAssistantPanel.Enabled; }
			// Disabling also unticks the checkbox, so a disabled panel cannot leave cam reference
			// creation switched on.
			set
			{
				CamRefAssistantPanel.Enabled = value;
				if (!CamRefAssistantPanel.Enabled)
				{
					CreateCamRefCheckBox.Checked = false;
				}
			}
		}

		public string CamRefName
		{
			get { return CamRefNameTextBox.Text; }
			set { CamRefNameTextBox.Text = value ?? string.Empty; }
		}

		public bool CamRefReloadable
		{
			get { return ReloadableCheckbox.Checked; }
			set { ReloadableCheckbox.Checked = value; }
		}

		public string XUnit
		{
			// Throws when no unit is selected, since SelectedItem is then null.
			get { return cmbXUnit.SelectedItem.ToString(); }
		}

		public string YUnit
		{
			get { return cmbYUnit.SelectedItem.ToString(); }
		}

		public DataModel DataModel
		{
			get
			{
				// Falls back to MaxSegments for any index other than 1, including -1 before a
				// selection exists.
				DataModel model = DataModel.MaxSegments;

				switch(cmbDataModel.SelectedIndex)
				{
					case 0:
						model = DataModel.MaxSegments;
						break;
					case 1:
						model = Contracts.DataModel.DefinedPoints;
						break;
				}

				return model;
			}
		}

		public int MaxSegments
		{
			get
			{
				if(_segmentControl != null)
				{
					// Returns 0 until the segment control has been created.
					return Convert.ToInt32(_segmentControl.MaximumSegments);
				}
				return 0;
			}
		}

		public int AmountOfPoints
		{
			get
			{
				if(_pointControl != null)
				{
					return Convert.ToInt32(_pointControl.NoOfPoints);
				}
				return 0;
			}
		}

		public PointDistribution XAxisPointDistribution
		{
			// Needs the point control to exist, that is, defined points must have been selected at
			// least once; otherwise the read throws a NullReferenceException.
			get { return _pointControl.PointDistribution; }
		}

		public double ReferenceVelocity
		{
			get
			{
				double x;
				if(!double.TryParse(txtReferenceVelocity.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
				{
					return double.NaN;
				}
				return x;
			}
		}

		/// <summary>
		/// Empty both when nothing is selected and when the leading empty entry is selected.
		/// </summary>
		public string MasterXPositionVariableName
		{
			get
			{
				if (cmbMasterPositionSource.SelectedItem == null)
				{
					return string.Empty;
				}

				return cmbMasterPositionSource.SelectedItem.ToString();
			}
		}

		public string[] MasterPositionSourcesSelection
		{
			// Includes the empty first entry that every rebuild of the list adds, so it is not a
			// plain copy of what the setter received.
			get
			{
				List<string> items = new List<string>();
				foreach (var item in cmbMasterPositionSource.Items)
				{
					items.Add(item.ToString());
				}
				return items.ToArray();
			}
			// Replaces the list with an empty entry plus the given names and keeps the array as
			// the fallback that ReloadMasterPositionSourceItems uses when no editor is set.
			set
			{
				cmbMasterPositionSource.Items.Clear();
				cmbMasterPositionSource.Items.Add(string.Empty);
				_masterPositionSourcesSelectionBackup = value;

				foreach (string val in value)
				{
					cmbMasterPositionSource.Items.Add(val);
				}
			}
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Throws on null, so after a successful call _editor is always set; Load only reloads from
		/// the object when this ran before the page loaded.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			_editor = editor ?? throw new ArgumentNullException(nameof(editor));
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor?.GetObjectToModify();
		}

		public IMetaObject GetObjectToRead()
		{
			return _editor?.GetObjectToRead();
		}

		/// <summary>
		/// Throws a NullReferenceException before Initialize, unlike the two getters above.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}

		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}

		/// <summary>
		/// Copies the stored track into the controls. X bounds and X unit are disabled for a track
		/// in a track group, while Y bounds and Y unit stay editable.
		/// </summary>
		public void ReloadObject()
		{
			// GetObjectToRead is dereferenced without a null check, so this expects an editor and
			// a readable object.
			var camTrackFile = GetObjectToRead().Object as ICamTrack;
			if(camTrackFile != null)
			{
				var isPartOfTrackGroup = Common.IsPartOfTrackGroup(camTrackFile.MetaObject.ProjectHandle,
					camTrackFile.MetaObject.ObjectGuid);

				txtName.Text = camTrackFile.Name;
				txtXMin.Text = Convert.ToString(camTrackFile.XMinRange, CultureInfo.CurrentCulture);
				txtXMin.Enabled = !isPartOfTrackGroup;
				txtXMax.Text = Convert.ToString(camTrackFile.XMaxRange, CultureInfo.CurrentCulture);
				txtXMax.Enabled = !isPartOfTrackGroup;

				txtYMin.Text = Convert.ToString(camTrackFile.YMinRange, CultureInfo.CurrentCulture);
				txtYMax.Text = Convert.ToString(camTrackFile.YMaxRange, CultureInfo.CurrentCulture);
				cmbXUnit.Text = Convert.ToString(camTrackFile.XUnit, CultureInfo.CurrentCulture);
				cmbXUnit.Enabled = !isPartOfTrackGroup;
				cmbYUnit.Text = Convert.ToString(camTrackFile.YUnit, CultureInfo.CurrentCulture);
				// Setting the index raises the data model handler when the index changes, which
				// creates the matching settings control before the values below are written into
				// it.
				cmbDataModel.SelectedIndex = (camTrackFile.DataModel == DataModel.MaxSegments) ? 0 : 1;

				txtReferenceVelocity.Text = Convert.ToString(camTrackFile.ReferenceVelocity, CultureInfo.CurrentCulture);
				ReloadMasterPositionSourceItems();
				// The list is rebuilt first because SelectedItem can only pick an entry present in
				// it.
				cmbMasterPositionSource.SelectedItem = camTrackFile.MasterXPositionVariableName;

				if(_segmentControl != null)
				{
					// SaveObject stores 10000 for defined points tracks, so that value is shown as
					// 20 instead. For example, a track reloaded with MaxSegments 10000 puts 20 in
					// the segment control; any other count is shown as is.
					_segmentControl.MaximumSegments = camTrackFile.MaxSegments == 10000 ? 20 : camTrackFile.MaxSegments;
				}

				// The point control exists only if defined points was chosen at some point,
				// including through the index set above.
				if(_pointControl == null)
				{
					return;
				}

				_pointControl.NoOfPoints = camTrackFile.AmountOfPoints;
				_pointControl.PointDistribution = camTrackFile.PointDistribution;
			}
		}

		/// <summary>
		/// Writes the fields back to the track when bCommit is true, after local checks and
		/// validation by the editor facade; it returns silently whenever a check fails.
		/// </summary>
		public void SaveObject(bool bCommit)
		{
			if(_isSaving)
			{
				return;
			}

			_isSaving = true;
			try
			{
				// On commit with cam reference creation active, the cam reference name must not
				// already be used by an ICamRef.
				// Otherwise the exception leaves before anything is written. This runs on every
				// call, before the alternation below.
				if(bCommit && IsCreateCamRefActive && !Common.IsUniqueObjectName(ProjectHandle, CamRefName, typeof(ICamRef)))
				{
					throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), CamRefName);
				}
				if (_isInternallyCalled)
				{
					_isInternallyCalled = false;
					return;
				}

				_isInternallyCalled = true;

				// A non-commit call still sets the flag above, so the call after it is skipped
				// too.
				if(!bCommit)
				{
					return;
				}

				IMetaObject metaObject = GetObjectToModify();
				if(metaObject == null)
				{
					return;
				}

				// Equal bounds pass here, since the stricter checks live in
				// ParentForm_FormClosing. NaN from an unparsable field compares false, so it does
				// not return here either.
				if(XMaxRange < XMinRange || YMaxRange < YMinRange)
				{
					return;
				}

				var camTrackFile = metaObject.Object as ICamTrack;
				if(camTrackFile == null)
				{
					return;
				}

				if(DataModel == Contracts.DataModel.MaxSegments && _segmentControl != null)
				{
					// If fewer segments are allowed than the track already holds, the message is
					// shown and the control is reset to the stored count. Saving then continues
					// with that count, and a stored defined points track switches the combo back
					// to index 1.
					if(_segmentControl.MaximumSegments < camTrackFile.ActualAddedSegmentCount)
					{
						MessageBox.Show(Resources.MaxSegmentLimit);
						_segmentControl.MaximumSegments = camTrackFile.MaxSegments;

						if(camTrackFile.DataModel == DataModel.DefinedPoints)
						{
							cmbDataModel.SelectedIndex = 1;
						}
					}
				}

				// The write permission on the track goes to the facade validation. The handler
				// list holds one storage handler for this object, which afterwards also identifies
				// the editors to reload.
				var hasWritePermission = Common.HasPermission(ProjectHandle, ObjectGuid, ObjectPermissionKind.Modify);
				List<IDataStorageHandler> handlers = new List<IDataStorageHandler>
				{
					new DataStorageHandler(ProjectHandle, ObjectGuid, this,
						new CamTrackEditorDataObject(ProjectHandle, ObjectGuid))
				};

				// The facade has its own DataModel and PointDistribution enums, so the combo index
				// and the point control's value are mapped onto them. Without a point control the
				// facade gets equal distribution and 0 points.
				var dataModel = cmbDataModel.SelectedIndex == 0
					? global::Lanrovel.Motion.Contracts.EditorFacade.DataModel.MaxSegments
					: global::Lanrovel.Motion.Contracts.EditorFacade.DataModel.DefinedPoints;

				var pointDistribution = Lanrovel.Motion.Contracts.EditorFacade.PointDistribution.DistributeEqually;
				int numberOfPoints = 0;
				if(_pointControl != null)
				{
					pointDistribution = _pointControl.PointDistribution == Contracts.PointDistribution.DistributeEqually
						? Lanrovel.Motion.Contracts.EditorFacade.PointDistribution.DistributeEqually
						: Lanrovel.Motion.Contracts.EditorFacade.PointDistribution.Path;
					numberOfPoints = _pointControl.NoOfPoints;
				}
				var camEditorDataFacade = CamEditorFacadeFactory.CreateNewDataFacade();
				// Validation only receives the values, and the track object is not changed before
				// it succeeds; a failed result ends the save silently.
				var validationHandle = camEditorDataFacade.ValidatePlcData(hasWritePermission, Lanrovel.Motion.Contracts.EditorFacade.TrackType.CamTrack,
					handlers.ToArray(), cmbDataModel.SelectedIndex == 0 , ReferenceVelocity, XMinRange, XMaxRange, XUnit, YMinRange, YMaxRange, YUnit, dataModel, pointDistribution, numberOfPoints, 
					MaxSegments, 0, new List<string>(), new List<int>());

				if(!validationHandle.ValidationResult)
				{
					return;
				}

				// Compares the stored bounds with the parsed text before overwriting them; e.g.
				// stored X 0..360 and typed 0..720 makes this true.
				bool rangeInfluence = !camTrackFile.XMinRange.Equals(GetDoubleValue(txtXMin.Text)) ||
				                      !camTrackFile.XMaxRange.Equals(GetDoubleValue(txtXMax.Text)) ||
				                      !camTrackFile.YMinRange.Equals(GetDoubleValue(txtYMin.Text)) ||
				                      !camTrackFile.YMaxRange.Equals(GetDoubleValue(txtYMax.Text));

				camTrackFile.XMinRange = GetDoubleValue(txtXMin.Text);
				camTrackFile.XMaxRange = GetDoubleValue(txtXMax.Text);
				camTrackFile.YMinRange = GetDoubleValue(txtYMin.Text);
				camTrackFile.YMaxRange = GetDoubleValue(txtYMax.Text);

				// The actual scale ranges are reset to the full new ranges, stored as float, only
				// when a bound changed; otherwise the existing scale range values are kept.
				if (rangeInfluence)
				{
					camTrackFile.XScaleActualRangeMin = (float)camTrackFile.XMinRange;
					camTrackFile.XScaleActualRangeMax = (float)camTrackFile.XMaxRange;
					camTrackFile.YScaleActualRangeMin = (float)camTrackFile.YMinRange;
					camTrackFile.YScaleActualRangeMax = (float)camTrackFile.YMaxRange;
				}

				camTrackFile.XUnit = cmbXUnit.SelectedItem.ToString();
				camTrackFile.YUnit = cmbYUnit.SelectedItem.ToString();
				camTrackFile.ReferenceVelocity = GetDoubleValue(txtReferenceVelocity.Text);
				camTrackFile.MasterXPositionVariableName = MasterXPositionVariableName;
				// In the maximum segments branch, the count is stored only if no containing cam
				// reference caps it lower and all containing cam references and track groups may
				// be modified. Either failure shows a message and skips the data model change, but
				// the fields set above are still saved.
				if(cmbDataModel.SelectedIndex == 0)
				{
					if(_segmentControl != null && IsMaxSegmentValueAllowToChange(metaObject.ProjectHandle, metaObject.ObjectGuid, _segmentControl.MaximumSegments))
					{
						var uniqueIDs = Common.GetCamRefsContainingCamTrack(metaObject.ProjectHandle, metaObject.ObjectGuid);
						uniqueIDs.AddRange(Common.GetTrackGroupsContainingCamTrack(metaObject.ProjectHandle, metaObject.ObjectGuid));

						if (!Common.HasPermission(metaObject.ProjectHandle, uniqueIDs, ObjectPermissionKind.Modify))
						{
							MessageBox.Show(Resources.AccessReferenceCamError, Resources.AccessError, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							camTrackFile.DataModel = DataModel.MaxSegments;
							camTrackFile.MaxSegments = _segmentControl.MaximumSegments;

							// Track groups and cam references are updated separately, and scale
							// ranges are passed on to them only if a bound changed.
							if (Common.IsPartOfTrackGroup(metaObject.ProjectHandle, metaObject.ObjectGuid))
							{
								UpdateMaxSegmentValueOfTrackGroup(metaObject.ProjectHandle, metaObject.ObjectGuid, _segmentControl.MaximumSegments);
								if (rangeInfluence)
								{
									UpdateActualMinMaxSettingsOfTrackGroup(metaObject.ProjectHandle, metaObject.ObjectGuid, camTrackFile);
								}
							}

							if (Common.IsPartOfCamRef(metaObject.ProjectHandle, metaObject.ObjectGuid))
							{
								UpdateMaxSegmentValueOfCamRef(metaObject.ProjectHandle, metaObject.ObjectGuid, _segmentControl.MaximumSegments);
								if (rangeInfluence)
								{
									UpdateActualMinMaxSettingsOfCamRef(metaObject.ProjectHandle, metaObject.ObjectGuid, camTrackFile);
								}
							}
						}
					}
				}
				else if(cmbDataModel.SelectedIndex == 1 && _pointControl != null
					&& IsMaxPointValueAllowToChange(metaObject.ProjectHandle, metaObject.ObjectGuid, _pointControl.NoOfPoints))
				{
					// Reached only after the point count passed each containing cam reference's
					// point limit; MaxSegments gets 10000, the value ReloadObject turns back into
					// 20.
					camTrackFile.DataModel = DataModel.DefinedPoints;
					camTrackFile.MaxSegments = 10000;
					camTrackFile.AmountOfPoints = _pointControl.NoOfPoints;
					camTrackFile.PointDistribution = _pointControl.PointDistribution;
				}

				// SavePlcData takes the validation handle from above; afterwards the editors of
				// the saved object are reloaded so they show the new data.
				camEditorDataFacade.SavePlcData(validationHandle, Lanrovel.Motion.Contracts.EditorFacade.TrackType.CamTrack, handlers.ToArray());
				if(handlers.Count > 0)
				{
					var dataStorageHandler = (handlers[0] as DataStorageHandler);
					if(dataStorageHandler != null)
					{
						Common.ReloadEditors(dataStorageHandler.ProjectHandle, dataStorageHandler.ObjectGuid);
					}
				}
			}
			finally
			{
				// Cleared in finally, so a thrown exception such as the name check does not block
				// later saves.
				_isSaving = false;
			}
		}

		/// <summary>
		/// Checks the count against every cam reference that contains the track and stops at the
		/// first whose MaximumAmountOfSegments is smaller, showing the message. Objects that are
		/// not cam references are skipped, and an empty list allows the change.
		/// </summary>
		private static bool IsMaxSegmentValueAllowToChange(int projectHandle, Guid objectGuid, int maxSegments)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camRefUniqueIDs = Common.GetCamRefsContainingCamTrack(projectHandle, objectGuid);
			foreach(var camRefUniqueId in camRefUniqueIDs)
			{
				var camRef = objectManager.GetObjectToRead(projectHandle, camRefUniqueId).Object as ICamRef;
				if(camRef != null)
				{
					if(maxSegments > camRef.MaximumAmountOfSegments)
					{
						MessageBox.Show(Resources.MaxSegmentLimitAtCamRef);
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Same check as above for the point count against MaximumAmountOfPoints.
		/// </summary>
		private static bool IsMaxPointValueAllowToChange(int projectHandle, Guid objectGuid,
			int maximumAmountOfpoints)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camRefUniqueIDs = Common.GetCamRefsContainingCamTrack(projectHandle, objectGuid);
			foreach(var camRefUniqueId in camRefUniqueIDs)
			{
				var camRef = objectManager.GetObjectToRead(projectHandle, camRefUniqueId).Object as ICamRef;
				if(camRef != null)
				{
					if(maximumAmountOfpoints > camRef.MaximumAmountOfPoints)
					{
						MessageBox.Show(Resources.MaxPointLimitAtCamRef);
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Each containing cam reference receives the new count through UpdateMaxSegment together
		/// with its own id.
		/// </summary>
		private static void UpdateMaxSegmentValueOfCamRef(int projectHandle, Guid objectGuid, int maxSegments)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camRefUniqueIDs = Common.GetCamRefsContainingCamTrack(projectHandle, objectGuid);
			foreach(var camRefUniqueID in camRefUniqueIDs)
			{
				var camRef = objectManager.GetObjectToRead(projectHandle, camRefUniqueID).Object as ICamRef;
				if(camRef != null)
				{
					camRef.UpdateMaxSegment(objectGuid, maxSegments, camRefUniqueID);
				}
			}
		}

		/// <summary>
		/// Copies the track's actual scale ranges, set just before in SaveObject, onto each
		/// containing cam reference.
		/// </summary>
		private static void UpdateActualMinMaxSettingsOfCamRef(int projectHandle, Guid objectGuid, ICamTrack camTrackFile)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camRefUniqueIDs = Common.GetCamRefsContainingCamTrack(projectHandle, objectGuid);
			foreach(var camRefUniqueID in camRefUniqueIDs)
			{
				var camRef = objectManager.GetObjectToRead(projectHandle, camRefUniqueID).Object as ICamRef;
				if(camRef != null)
				{
					camRef.XScaleActualRangeMin = camTrackFile.XScaleActualRangeMin;
					camRef.XScaleActualRangeMax = camTrackFile.XScaleActualRangeMax;
					camRef.YScaleActualRangeMin = camTrackFile.YScaleActualRangeMin;
					camRef.YScaleActualRangeMax = camTrackFile.YScaleActualRangeMax;
				}
			}
		}

		/// <summary>
		/// Track group counterpart of UpdateActualMinMaxSettingsOfCamRef.
		/// </summary>
		private static void UpdateActualMinMaxSettingsOfTrackGroup(int projectHandle, Guid objectGuid, ICamTrack camTrackFile)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camTrackGroupUniqueIDs = Common.GetTrackGroupsContainingCamTrack(projectHandle, objectGuid);
			foreach (var trackGroupUniqueID in camTrackGroupUniqueIDs)
			{
				var trackGroup = objectManager.GetObjectToRead(projectHandle, trackGroupUniqueID).Object as ITrackGroup;
				if (trackGroup != null)
				{
					trackGroup.XScaleActualRangeMin = camTrackFile.XScaleActualRangeMin;
					trackGroup.XScaleActualRangeMax = camTrackFile.XScaleActualRangeMax;
					trackGroup.YScaleActualRangeMin = camTrackFile.YScaleActualRangeMin;
					trackGroup.YScaleActualRangeMax = camTrackFile.YScaleActualRangeMax;
				}
			}
		}

		/// <summary>
		/// Track group counterpart of UpdateMaxSegmentValueOfCamRef.
		/// </summary>
		private static void UpdateMaxSegmentValueOfTrackGroup(int projectHandle, Guid objectGuid, int maxSegments)
		{
			IObjectManager objectManager = Common.ObjectManager;
			var camTrackGroupUniqueIDs = Common.GetTrackGroupsContainingCamTrack(projectHandle, objectGuid);
			foreach (var trackGroupUniqueID in camTrackGroupUniqueIDs)
			{
				var trackGroup = objectManager.GetObjectToRead(projectHandle, trackGroupUniqueID).Object as ITrackGroup;
				if (trackGroup != null)
				{
					trackGroup.UpdateMaxSegment(objectGuid, maxSegments, trackGroupUniqueID);
				}
			}
		}

		/// <summary>
		/// Forwards to the wrapped editor, passing the project handle that editor already holds and
		/// the given guid; without an editor nothing happens.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			if(_editor != null)
			{
				_editor.SetObject(ProjectHandle, objectGuid);
			}
		}

		/// <summary>
		/// Enables the name and reloadable fields along with the checkbox and rebuilds the source
		/// list, which adds or drops the pending name, then tries to select that name.
		/// </summary>
		private void CreateCamRefCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CamRefPropertiesPanel.Enabled = CreateCamRefCheckBox.Checked;

			ReloadMasterPositionSourceItems();
            cmbMasterPositionSource.SelectedItem = CamRefNameTextBox.Text;
		}

		public void Reload()
		{
			ReloadMasterPositionSourceItems();
		}

		/// <summary>
		/// Rebuilds the list from scratch with an empty first entry. With an editor it lists the
		/// cam references in the first profile reference folder under the object's motion data
		/// container; without one it uses the stored fallback names. A pending cam reference name
		/// is appended last.
		/// </summary>
		private void ReloadMasterPositionSourceItems()
		{
			cmbMasterPositionSource.Items.Clear();
			cmbMasterPositionSource.Items.Add(string.Empty);

			if (_editor != null)
			{
				var metaObject = GetObjectToRead();
				if (metaObject == null)
				{
					return;
				}

				var motionData = Common.GetMotionDataContainer(ProjectHandle, metaObject.ObjectGuid);

				// Only the first profile reference folder is read; with none, the list keeps just
				// the empty entry plus any pending name.
				foreach (var metaObjectGuid in motionData.SubObjectGuids)
				{
					IMetaObject curMetaObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, metaObjectGuid);

					if (curMetaObject != null && curMetaObject.Object is IProfileReferenceFolder)
					{
						// found the profile reference folder, so iterate through all camrefs inside it
						foreach (var tableObjectGuid in curMetaObject.SubObjectGuids)
						{
							IMetaObject camRefMetaObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, tableObjectGuid);
							// Sub-objects that are not cam references are skipped.
							if (camRefMetaObject.Object is ICamRef)
							{
								cmbMasterPositionSource.Items.Add(camRefMetaObject.Name);
							}
						}

						// profile reference folder was found, break remaining search
						break;
					}
				}
			}
			else
			{
				foreach (var val in _masterPositionSourcesSelectionBackup)
				{
					cmbMasterPositionSource.Items.Add(val);
				}
			}

			// add the camref that will be created as well, if there's a valid camref name entered in the wizard
			if(CreateCamRefCheckBox.Checked && !string.IsNullOrWhiteSpace(CamRefNameTextBox.Text))
			{
				// Contains compares strings case-sensitively, so an existing "Cam1" does not stop
				// a typed "cam1" from being added.
				if(!cmbMasterPositionSource.Items.Contains(CamRefNameTextBox.Text))
				{
					cmbMasterPositionSource.Items.Add(CamRefNameTextBox.Text);
				}
			}
		}

		public void Save(bool bCommit)
		{
		}

		/// <summary>
		/// Rebuilt on every keystroke, so the pending name in the list follows the text, which is
		/// then selected.
		/// </summary>
		private void CamRefNameTextBox_TextChanged(object sender, EventArgs e)
		{
			ReloadMasterPositionSourceItems();
            cmbMasterPositionSource.SelectedItem = CamRefNameTextBox.Text;
		}

		private void cmbXUnit_SelectedValueChanged(object sender, EventArgs e)
		{
			// Puts the selected X unit's text in place of the placeholder in the reference
			// velocity label.
			refVelUnitLabel.Text = _refVelUnitTemplate.Replace("<unit>", cmbXUnit.Text);
		}

		public string GetOnlineHelpKeyword()
		{
			// not used
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "LanrovelCamEditor.chm::/LanrovelCamEditor_100110.html#wp1090881";
		}

#region InitializeComponent

		/// <summary>
		/// Disposes the designer's component container before the base class disposes the control
		/// and its children.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Stays null because InitializeComponent adds no components to it, so Dispose skips it.
		/// </summary>
		private IContainer components = null;
		private SplitContainer splitControls;
		private ComboBox cmbDataModel;
		private Label label13;
		private ComboBox cmbYUnit;
		private Label label8;
		private TextBox txtYMax;
		private Label label9;
		private TextBox txtYMin;
		private Label label10;
		private Label label11;
		private ComboBox cmbXUnit;
		private Label label5;
		private TextBox txtXMax;
		private Label label4;
		private TextBox txtXMin;
		private Label label3;
		private Label label2;
		private Label label1;
		internal TextBox txtName;
		private Panel SplitterGroupPanel2;
		/// <summary>
		/// Holds either the segment or the point control, swapped by
		/// cmbDataModel_SelectedIndexChanged.
		/// </summary>
		private Panel DataModelSettingsPanel;
		private Panel CamRefAssistantPanel;
        private System.Windows.Forms.TextBox CamRefNameTextBox;
		private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox CreateCamRefCheckBox;
		private System.Windows.Forms.CheckBox ReloadableCheckbox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel CamRefPropertiesPanel;
		private Panel CamRefBoxPanel;
		private Label label12;
		private TextBox txtReferenceVelocity;
		private Label label14;
		private ComboBox cmbMasterPositionSource;
		private Label refVelUnitLabel;

		/// <summary>
		/// Builds the layout; text, positions and list entries come from the page's resources. The
		/// index-based code relies on the order of the two data model entries and the eight entries
		/// of each unit combo. The data model, X unit, cam reference name and checkbox handlers are
		/// wired here, while FormClosing and Load are hooked in code.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamTrackAddWizardPage));
            this.splitControls = new System.Windows.Forms.SplitContainer();
            this.refVelUnitLabel = new System.Windows.Forms.Label();
            this.cmbMasterPositionSource = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtReferenceVelocity = new System.Windows.Forms.TextBox();
            this.cmbDataModel = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cmbYUnit = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtYMax = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtYMin = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.cmbXUnit = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtXMax = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtXMin = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.SplitterGroupPanel2 = new System.Windows.Forms.Panel();
            this.DataModelSettingsPanel = new System.Windows.Forms.Panel();
            this.CamRefAssistantPanel = new System.Windows.Forms.Panel();
            this.CamRefBoxPanel = new System.Windows.Forms.Panel();
            this.CamRefPropertiesPanel = new System.Windows.Forms.Panel();
            this.ReloadableCheckbox = new System.Windows.Forms.CheckBox();
            this.CamRefNameTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.CreateCamRefCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitControls)).BeginInit();
            this.splitControls.Panel1.SuspendLayout();
            this.splitControls.Panel2.SuspendLayout();
            this.splitControls.SuspendLayout();
            this.SplitterGroupPanel2.SuspendLayout();
            this.CamRefAssistantPanel.SuspendLayout();
            this.CamRefBoxPanel.SuspendLayout();
            this.CamRefPropertiesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitControls
            // 
            resources.ApplyResources(this.splitControls, "splitControls");
            this.splitControls.Name = "splitControls";
            // 
            // splitControls.Panel1
            // 
            this.splitControls.Panel1.Controls.Add(this.refVelUnitLabel);
            this.splitControls.Panel1.Controls.Add(this.cmbMasterPositionSource);
            this.splitControls.Panel1.Controls.Add(this.label14);
            this.splitControls.Panel1.Controls.Add(this.label12);
            this.splitControls.Panel1.Controls.Add(this.txtReferenceVelocity);
            this.splitControls.Panel1.Controls.Add(this.cmbDataModel);
            this.splitControls.Panel1.Controls.Add(this.label13);
            this.splitControls.Panel1.Controls.Add(this.cmbYUnit);
            this.splitControls.Panel1.Controls.Add(this.label8);
            this.splitControls.Panel1.Controls.Add(this.txtYMax);
            this.splitControls.Panel1.Controls.Add(this.label9);
            this.splitControls.Panel1.Controls.Add(this.txtYMin);
            this.splitControls.Panel1.Controls.Add(this.label10);
            this.splitControls.Panel1.Controls.Add(this.label11);
            this.splitControls.Panel1.Controls.Add(this.cmbXUnit);
            this.splitControls.Panel1.Controls.Add(this.label5);
            this.splitControls.Panel1.Controls.Add(this.txtXMax);
            this.splitControls.Panel1.Controls.Add(this.label4);
            this.splitControls.Panel1.Controls.Add(this.txtXMin);
            this.splitControls.Panel1.Controls.Add(this.label3);
            this.splitControls.Panel1.Controls.Add(this.label2);
            this.splitControls.Panel1.Controls.Add(this.label1);
            this.splitControls.Panel1.Controls.Add(this.txtName);
            // 
            // splitControls.Panel2
            // 
            this.splitControls.Panel2.Controls.Add(this.SplitterGroupPanel2);
            // 
            // refVelUnitLabel
            // 
            resources.ApplyResources(this.refVelUnitLabel, "refVelUnitLabel");
            this.refVelUnitLabel.Name = "refVelUnitLabel";
            // 
            // cmbMasterPositionSource
            // 
            this.cmbMasterPositionSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMasterPositionSource.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMasterPositionSource, "cmbMasterPositionSource");
            this.cmbMasterPositionSource.Name = "cmbMasterPositionSource";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // txtReferenceVelocity
            // 
            resources.ApplyResources(this.txtReferenceVelocity, "txtReferenceVelocity");
            this.txtReferenceVelocity.Name = "txtReferenceVelocity";
            // 
            // cmbDataModel
            // 
            this.cmbDataModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataModel.FormattingEnabled = true;
            this.cmbDataModel.Items.AddRange(new object[] {
            resources.GetString("cmbDataModel.Items"),
            resources.GetString("cmbDataModel.Items1")});
            resources.ApplyResources(this.cmbDataModel, "cmbDataModel");
            this.cmbDataModel.Name = "cmbDataModel";
            this.cmbDataModel.SelectedIndexChanged += new System.EventHandler(this.cmbDataModel_SelectedIndexChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // cmbYUnit
            // 
            this.cmbYUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYUnit.FormattingEnabled = true;
            this.cmbYUnit.Items.AddRange(new object[] {
            resources.GetString("cmbYUnit.Items"),
            resources.GetString("cmbYUnit.Items1"),
            resources.GetString("cmbYUnit.Items2"),
            resources.GetString("cmbYUnit.Items3"),
            resources.GetString("cmbYUnit.Items4"),
            resources.GetString("cmbYUnit.Items5"),
            resources.GetString("cmbYUnit.Items6"),
            resources.GetString("cmbYUnit.Items7")});
            resources.ApplyResources(this.cmbYUnit, "cmbYUnit");
            this.cmbYUnit.Name = "cmbYUnit";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // txtYMax
            // 
            resources.ApplyResources(this.txtYMax, "txtYMax");
            this.txtYMax.Name = "txtYMax";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // txtYMin
            // 
            resources.ApplyResources(this.txtYMin, "txtYMin");
            this.txtYMin.Name = "txtYMin";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // cmbXUnit
            // 
            this.cmbXUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbXUnit.FormattingEnabled = true;
            this.cmbXUnit.Items.AddRange(new object[] {
            resources.GetString("cmbXUnit.Items"),
            resources.GetString("cmbXUnit.Items1"),
            resources.GetString("cmbXUnit.Items2"),
            resources.GetString("cmbXUnit.Items3"),
            resources.GetString("cmbXUnit.Items4"),
            resources.GetString("cmbXUnit.Items5"),
            resources.GetString("cmbXUnit.Items6"),
            resources.GetString("cmbXUnit.Items7")});
            resources.ApplyResources(this.cmbXUnit, "cmbXUnit");
            this.cmbXUnit.Name = "cmbXUnit";
            this.cmbXUnit.SelectedValueChanged += new System.EventHandler(this.cmbXUnit_SelectedValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtXMax
            // 
            resources.ApplyResources(this.txtXMax, "txtXMax");
            this.txtXMax.Name = "txtXMax";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtXMin
            // 
            resources.ApplyResources(this.txtXMin, "txtXMin");
            this.txtXMin.Name = "txtXMin";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // SplitterGroupPanel2
            // 
            this.SplitterGroupPanel2.Controls.Add(this.DataModelSettingsPanel);
            this.SplitterGroupPanel2.Controls.Add(this.CamRefAssistantPanel);
            resources.ApplyResources(this.SplitterGroupPanel2, "SplitterGroupPanel2");
            this.SplitterGroupPanel2.Name = "SplitterGroupPanel2";
            // 
            // DataModelSettingsPanel
            // 
            resources.ApplyResources(this.DataModelSettingsPanel, "DataModelSettingsPanel");
            this.DataModelSettingsPanel.Name = "DataModelSettingsPanel";
            // 
            // CamRefAssistantPanel
            // 
            this.CamRefAssistantPanel.Controls.Add(this.CamRefBoxPanel);
            resources.ApplyResources(this.CamRefAssistantPanel, "CamRefAssistantPanel");
            this.CamRefAssistantPanel.Name = "CamRefAssistantPanel";
            // 
            // CamRefBoxPanel
            // 
            this.CamRefBoxPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.CamRefBoxPanel.Controls.Add(this.CamRefPropertiesPanel);
            this.CamRefBoxPanel.Controls.Add(this.CreateCamRefCheckBox);
            resources.ApplyResources(this.CamRefBoxPanel, "CamRefBoxPanel");
            this.CamRefBoxPanel.Name = "CamRefBoxPanel";
            // 
            // CamRefPropertiesPanel
            // 
            this.CamRefPropertiesPanel.Controls.Add(this.ReloadableCheckbox);
            this.CamRefPropertiesPanel.Controls.Add(this.CamRefNameTextBox);
            this.CamRefPropertiesPanel.Controls.Add(this.label6);
            this.CamRefPropertiesPanel.Controls.Add(this.label7);
            resources.ApplyResources(this.CamRefPropertiesPanel, "CamRefPropertiesPanel");
            this.CamRefPropertiesPanel.Name = "CamRefPropertiesPanel";
            // 
            // ReloadableCheckbox
            // 
            resources.ApplyResources(this.ReloadableCheckbox, "ReloadableCheckbox");
            this.ReloadableCheckbox.Name = "ReloadableCheckbox";
            this.ReloadableCheckbox.UseVisualStyleBackColor = true;
            // 
            // CamRefNameTextBox
            // 
            resources.ApplyResources(this.CamRefNameTextBox, "CamRefNameTextBox");
            this.CamRefNameTextBox.Name = "CamRefNameTextBox";
            this.CamRefNameTextBox.TextChanged += new System.EventHandler(this.CamRefNameTextBox_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // CreateCamRefCheckBox
            // 
            resources.ApplyResources(this.CreateCamRefCheckBox, "CreateCamRefCheckBox");
            this.CreateCamRefCheckBox.Name = "CreateCamRefCheckBox";
            this.CreateCamRefCheckBox.UseVisualStyleBackColor = true;
            this.CreateCamRefCheckBox.CheckedChanged += new System.EventHandler(this.CreateCamRefCheckBox_CheckedChanged);
            // 
            // CamTrackAddWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitControls);
            this.Name = "CamTrackAddWizardPage";
            this.splitControls.Panel1.ResumeLayout(false);
            this.splitControls.Panel1.PerformLayout();
            this.splitControls.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitControls)).EndInit();
            this.splitControls.ResumeLayout(false);
            this.SplitterGroupPanel2.ResumeLayout(false);
            this.CamRefAssistantPanel.ResumeLayout(false);
            this.CamRefBoxPanel.ResumeLayout(false);
            this.CamRefBoxPanel.PerformLayout();
            this.CamRefPropertiesPanel.ResumeLayout(false);
            this.CamRefPropertiesPanel.PerformLayout();
            this.ResumeLayout(false);

		}

#endregion
	}
}
