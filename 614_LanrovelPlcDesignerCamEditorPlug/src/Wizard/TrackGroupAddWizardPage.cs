/*
 * Collects the settings of a track group in a wizard page: one cam track from a dropdown, any
 * number of tappet tracks from a list filtered to the chosen cam track's X range and unit, a
 * reference velocity, a master position source and a name. When an editor has been supplied
 * through Initialize before the control loads, the page reads the existing track group and its
 * sibling tracks from the project; otherwise it shows defaults. Track names shown in the controls
 * are mapped back to meta objects through two name-keyed dictionaries that SetTrackObjects fills.
 * The page writes its values back into the edited group when its window handle is destroyed, and
 * it blocks an OK close of the parent form while the reference velocity is out of range.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    using Lanrovel.PlcDesigner.CamEditor.Contracts;

    using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;

    /// <summary>
    /// Also serves as an IEditor by delegating the project handle, object guid and object access to
    /// the editor passed to Initialize. Reload and Save do nothing here; the write-back happens in
    /// OnHandleDestroyed.
    /// </summary>
    public class TrackGroupAddWizardPage : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Editor from Initialize. When it is null at load time, the page starts with defaults
        /// instead of loading an existing group, and nothing is written back.
        /// </summary>
        private IEditor _editor;
        private IContainer components;

        /// <summary>
        /// Meta object of all the motion track files.
        /// </summary>
        private List<IMetaObject> AllTrackObjects { get; set; }

        /// <summary>
        /// Key is the track file name, value is the meta object.
        /// </summary>
        private readonly Dictionary<string, IMetaObject> camTrackInfo = new Dictionary<string, IMetaObject>();

        /// <summary>
        /// Key is the tracker file name, value is the meta object.
        /// </summary>
        private readonly Dictionary<string, IMetaObject> tappetTrackInfo = new Dictionary<string, IMetaObject>();

        /// <summary>
        /// Unit label template of the reference velocity.
        /// </summary>
        private readonly string _refVelUnitTemplate = string.Empty;

        /// <summary>
        /// Tooltip for the cam track selection combobox.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Constructor.
        /// </summary>
        public TrackGroupAddWizardPage()
        {
            InitializeComponent();

            // Captured before any cam track is chosen, so each later unit substitution starts from
            // the original text with its placeholder rather than from an already replaced one.
            _refVelUnitTemplate = refVelUnitLabel.Text;

            // Loading is deferred to the Load event so that Initialize, called after construction,
            // can supply the editor first.
            this.Load += this.MotionTrackGroupAddWizardPage_Load;
        }

        #region UI event handlers

        private void MotionTrackGroupAddWizardPage_Load(object sender, EventArgs e)
        {
            // Tooltip timing is set once here; the same tooltip serves both the owner-drawn cam
            // track dropdown and the tappet list.
            this._toolTip.AutoPopDelay = 0;
            this._toolTip.InitialDelay = 0;
            this._toolTip.ReshowDelay = 0;
            this._toolTip.ShowAlways = true;

            // Owner drawing makes the combobox raise DrawItem, where the item text is drawn and
            // shown as a tooltip for the highlighted entry.
            this.cmbMotionTracks.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbMotionTracks.DropDownClosed += this.cmbMotionTracks_DropDownClosed;
            this.cmbMotionTracks.Leave += this.cmbMotionTracks_Leave;    

            // ParentForm is only known once the page sits on a form, so the closing validation is
            // hooked here rather than in the constructor; without a parent form no validation
            // runs.
            var parentForm = this.ParentForm;
            if (parentForm != null)
            {
                parentForm.FormClosing += this.ParentForm_FormClosing;
            }

            // With an editor the existing group is loaded. Without one, the first cam track (if
            // any) is preselected and the velocity defaults to 360, which lies inside the range
            // ParentForm_FormClosing accepts.
            if (this._editor != null)
            {
                this.ReloadObject();
            }
            else
            {
                if (this.cmbMotionTracks.Items.Count > 0)
                {
                    this.cmbMotionTracks.SelectedIndex = 0;
                }
                this.txtReferenceVelocity.Text = "360";
            }
        }

        /// <summary>
        /// Rebuilds the page from the edited group: it gathers every cam and tappet track of the
        /// motion data container, fills the controls through SetTrackObjects, then restores the cam
        /// track, reference velocity, master position source, name and tappet selections.
        /// </summary>
        private void ReloadObject()
        {
            var allMotionTrackObjects = new List<IMetaObject>();
            var metaObject = Common.ObjectManager.GetObjectToRead(this._editor.ProjectHandle, this._editor.ObjectGuid);
            // The track lists come from the motion data container found for the group's guid, not
            // from the group itself, so the controls offer all tracks of that container; cam
            // tracks are collected before tappet tracks.
            var motionDataObj = Common.GetMotionDataContainer(ProjectHandle, metaObject.ObjectGuid).Object as Lanrovel.PlcDesigner.CamEditor.Contracts.IMotionObjectsFolder;

            Guid[] curveGuids = motionDataObj.GetTrackGuids(TrackType.CamTrack);
            this.ClearTrackControl();
            foreach (var curveGuid in curveGuids)
            {
                IMetaObject curveMetaObj = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, curveGuid);
                allMotionTrackObjects.Add(curveMetaObj);
            }
            foreach (var trackerGuid in motionDataObj.GetTrackGuids(TrackType.TappetTrack))
            {
                IMetaObject trackerMetaObj = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackerGuid);
                allMotionTrackObjects.Add(trackerMetaObj);
            }        

            this.SetTrackObjects(allMotionTrackObjects);

            var trackGroup = metaObject.Object as ITrackGroup;
            if (trackGroup != null)
            {
                if (trackGroup.CamTrackGuids != null && trackGroup.CamTrackGuids.Count > 0)
                {
                    try
                    {
                        // Selecting the stored cam track by name raises SelectedIndexChanged,
                        // which refills the tappet list with only the matching tappets; the tappet
                        // selections below depend on that refill. A guid that no longer resolves
                        // falls back to an empty selection instead of letting the exception
                        // propagate.
                        this.cmbMotionTracks.SelectedItem = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackGroup.CamTrackGuids[0]).Name;
                    }
                    catch (InvalidObjectGuidException)
                    {
                        this.cmbMotionTracks.SelectedItem = string.Empty;
                    }
                }
                else
                {
                    this.cmbMotionTracks.SelectedItem = string.Empty;
                }

                // Formatted with the current culture so that ReferenceVelocity, which parses with
                // the same culture, reads it back. For example, 360.5 appears as "360,5" under a
                // culture using a decimal comma.
                this.txtReferenceVelocity.Text = Convert.ToString(trackGroup.ReferenceVelocity, CultureInfo.CurrentCulture);

                // get master position source names.
                var positionSourceNames = new List<string>();

                // Master position sources are the names of the ICamRef objects under the profile
                // reference folder. Missing entries and entries of another type are skipped, and a
                // missing folder leaves only the empty choice.
                var positionRefFolderMetaObject = this.FindProfileReferenceFolder(metaObject);
                if (positionRefFolderMetaObject != null)
                {
                    foreach (var camRefGuid in positionRefFolderMetaObject.SubObjectGuids)
                    {
                        var camRef = Common.ObjectManager.GetObjectToRead(ProjectHandle, camRefGuid);
                        if (camRef != null)
                        {
                            var cr = camRef.Object as Lanrovel.PlcDesigner.CamEditor.Contracts.ICamRef;
                            if (cr != null)
                            {
                                positionSourceNames.Add(cr.Name);
                            }
                        }
                    }
                }

                // The source list must be filled before the stored name is assigned, because the
                // MasterXPositionVariableName setter only selects a value already present in the
                // items.
                this.MasterPositionSourcesSelection = positionSourceNames.ToArray();
                this.MasterXPositionVariableName = trackGroup.MasterXPositionVariableName;

                this.txtName.Text = trackGroup.Name;

                // A stored tappet guid that resolves is selected only if its name survived the
                // range filter. Invalid guids, and tappets that no longer match the cam track, are
                // dropped silently.
                if (trackGroup.TappetTrackGuids != null)
                {
                    foreach (var guid in trackGroup.TappetTrackGuids)
                    {
                        IMetaObject metaObj;
                        try
                        {
                            metaObj = Common.ObjectManager.GetObjectToRead(ProjectHandle, guid);
                        }
                        catch (InvalidObjectGuidException)
                        {
                            metaObj = null;
                        }
                        if (metaObj == null)
                        {
                            continue;
                        }
                        var tappetTrack = metaObj.Object as ITappetTrack;
                        if (tappetTrack != null && this.lstTappetTracks.Items.Contains(tappetTrack.Name))
                            {
                                this.lstTappetTracks.SelectedItem = tappetTrack.Name;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// This function, starting with the <paramref name="trackGroupMeta"/> object,
        /// goes via the drive motion folder to the motion root folder
        /// and looks for the profile reference folder. 
        /// </summary>
        /// <param name="trackGroupMeta">Meta object.</param>
        /// <returns>The profile reference folder or <value>null</value> when not found.</returns>
        private IMetaObject FindProfileReferenceFolder(IMetaObject trackGroupMeta)
        {
            // Find the drive motion folder.
            var driveMotionFolderMetaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, trackGroupMeta.ParentObjectGuid);

            // Walks up two levels, from the track group to its parent and then to that parent's
            // parent, and scans the latter's direct children. The first child whose object is an
            // IProfileReferenceFolder is returned; null results when the first parent is missing
            // or no child matches.
            if (driveMotionFolderMetaObject != null)
            {
                // Find the motion root folder. From here all drive folders are member guids.
                var motionFolderMetaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, driveMotionFolderMetaObject.ParentObjectGuid);
                foreach (var driveFolderGuid in motionFolderMetaObject.SubObjectGuids)
                {
                    var driveFolderMetaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, driveFolderGuid);
                    if (driveFolderMetaObject != null && driveFolderMetaObject.Object is Lanrovel.PlcDesigner.CamEditor.Contracts.IProfileReferenceFolder)
                    {
                        return driveFolderMetaObject;
                    }
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Shows or hides the name field in this control.
        /// </summary>
        public bool IsNameFieldVisible
        {
            get { return this.txtName.Visible; }
            set
            {
                // Hiding the name also hides label1, its caption, so the two stay in step.
                this.txtName.Visible = value;
                this.label1.Visible = value;
            }
        }

        /// <summary>
        /// Add the track file name to the motion tracks combobox.
        /// </summary>
        public void AddMotionTrackToControl(string trackFileName)
        {
            // Null names are ignored. A duplicate name is added again, since the combobox does not
            // check for duplicates.
            if(trackFileName != null)
                this.cmbMotionTracks.Items.Add(trackFileName);
        }

        /// <summary>
        /// Add the track file name to the tappet tracks listbox.
        /// </summary>
        public void AddTappetFileToControl(string trackFileName)
        {
            if (trackFileName != null)
                this.lstTappetTracks.Items.Add(trackFileName);
        }

        /// <summary>
        /// Clear track information from the control.
        /// </summary>
        public void ClearTrackControl()
        {
            // Clears both the displayed names and the name-to-object maps so they stay in step;
            // AllTrackObjects is left as it is.
            this.cmbMotionTracks.Items.Clear();
            this.lstTappetTracks.Items.Clear();
            this.camTrackInfo.Clear();
            this.tappetTrackInfo.Clear();
        }

        #region Track group properties

        /// <summary>
        /// The name of the motion project.
        /// </summary>
        public Control MotionProjectName
        {
            // Exposes the name text box itself rather than its text, so callers work with the
            // control directly.
            get { return this.txtName; }
        }

        /// <summary>
        /// Gets the selected Curve track guid.
        /// </summary>
        public Guid SelectedCurve
        {
            get
            {
                // Guid.Empty means no cam track and is returned when no cam tracks are mapped or
                // nothing is selected. Otherwise the displayed name is the key into camTrackInfo.
                if (this.camTrackInfo.Count > 0 && this.cmbMotionTracks.SelectedItem != null)
                {
                    return this.camTrackInfo[this.cmbMotionTracks.SelectedItem.ToString()].ObjectGuid;
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the selected tappet track guids.
        /// </summary>
        public List<Guid> SelectedTappetTracks
        {
            get
            {
                var list = new List<Guid>();
                // Each selected name is resolved through tappetTrackInfo. ClearTrackControl resets
                // that map but the cam track change handler does not, so names shown after
                // filtering still resolve. An empty selection gives an empty list.
                foreach (string trackName in this.lstTappetTracks.SelectedItems)
                {
                    list.Add(this.tappetTrackInfo[trackName].ObjectGuid);
                }
                return list;
            }
        }

        /// <summary>
        /// Source for the track master X position variable name.
        /// </summary>
        public string MasterXPositionVariableName
        {
            get
            {
                // Both no selection and the leading empty entry yield an empty string.
                if (this.cmbMasterPositionSource.SelectedItem == null)
                {
                    return string.Empty;
                }
                return this.cmbMasterPositionSource.SelectedItem.ToString();
            }
            set
            {
                // Null, and names that are not among the items, are ignored and leave the current
                // selection unchanged.
                if (value == null) return;
                if (this.cmbMasterPositionSource.Items.Contains(value))
                {
                    this.cmbMasterPositionSource.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a list of available profile position sources
        /// for the track group's input master position.
        /// </summary>
        public string[] MasterPositionSourcesSelection
        {
            get
            {
                var list = new List<string>();
                foreach (var item in this.cmbMasterPositionSource.Items)
                {
                    list.Add(item.ToString());
                }
                return list.ToArray();
            }

            set
            {
                // The list always starts with an empty entry that stands for no master position
                // source. For example, {"A","B"} gives the items "", "A", "B", and the getter
                // returns all three.
                this.cmbMasterPositionSource.Items.Clear();
                this.cmbMasterPositionSource.Items.Add(string.Empty);
                foreach (var text in value)
                {
                    this.cmbMasterPositionSource.Items.Add(text);
                }
            }
        }

        /// <summary>
        /// Gets the value of the reference velocity.
        /// </summary>
        public double ReferenceVelocity
        {
            get
            {
                double velocity;
                // Parsing uses the current culture and float style. Text that does not parse
                // yields NaN rather than zero, and the closing validation rejects NaN.
                if (!double.TryParse(this.txtReferenceVelocity.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out velocity))
                {
                    return Double.NaN;
                }
                return velocity;
            }
        }

        #endregion

        /// <summary>
        /// Gets the double value of input text.
        /// </summary>
        public static double GetDoubleValue(string text)
        {
            double val;
            // Uses the current culture, like ReferenceVelocity, but maps unparsable text to 0. For
            // example, "abc" gives 0 and "12.5" gives 12.5 under a culture with a decimal point.
            if (!double.TryParse(text, out val))
            {
                return 0;
            }
            return val;
        }

        /// <summary>
        /// Sets track objects.
        /// </summary>
        public void SetTrackObjects(List<IMetaObject> allTrackObjects)
        {
            // The full list is kept because LoadFilteredTappetFiles rescans it each time the cam
            // track changes.
            this.AllTrackObjects = allTrackObjects;
            this.ClearTrackControl();

            // Objects that are neither cam nor tappet tracks are skipped. The maps are keyed by
            // the meta object name, while the controls show the track's own Name, and later
            // lookups use the displayed text as the key. With duplicate names, the later object
            // replaces the earlier one in the map.
            foreach (var metaObject in this.AllTrackObjects)
            {
                if (metaObject.Object is ICamTrack)
                {
                    this.AddMotionTrackToControl(((ICamTrack)metaObject.Object).Name);
                    this.camTrackInfo[metaObject.Name] = metaObject;
                }
                else if (metaObject.Object is ITappetTrack)
                {
                    this.AddTappetFileToControl(((ITappetTrack)metaObject.Object).Name);
                    this.tappetTrackInfo[metaObject.Name] = metaObject;
                }
            }
        }

        /// <summary>
        /// Motion track changed event.
        /// </summary>
        private void cmbMotionTracks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected cam track's meta object is looked up by its displayed name. Only the
            // list items are cleared, so the tappet map still covers every tappet.
            var curveObj = this.camTrackInfo[this.cmbMotionTracks.SelectedItem.ToString()];
            this.lstTappetTracks.Items.Clear();
            this.LoadFilteredTappetFiles(curveObj);
        }

        /// <summary>
        /// Attach tracker files based on ranges.
        /// </summary>
        private void LoadFilteredTappetFiles(IMetaObject motionTrackObject)
        {
            // A tappet track is listed only when its X minimum, X maximum and X unit exactly equal
            // the cam track's. For example, with a cam track from 0 to 360 in deg, a tappet from 0
            // to 360 in deg is shown, while one from 0 to 180 or in another unit is not.
            var motionTrack = motionTrackObject.Object as ICamTrack;
            ITappetTrack tappetTrack = null;

            foreach (var metaObject in this.AllTrackObjects)
            {
                if (metaObject.Object is ITappetTrack)
                {
                    tappetTrack = metaObject.Object as ITappetTrack;

                    if (motionTrack.XMinRange == tappetTrack.XMinRange &&
                        motionTrack.XMaxRange == tappetTrack.XMaxRange &&
                        motionTrack.XUnit == tappetTrack.XUnit)
                            {
                                this.AddTappetFileToControl(tappetTrack.Name);
                            }
                }
            }
        }

        /// <summary>
        /// On handle destroyed event.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
           // Write-back happens only for an existing group with a cam track chosen.
           // GetObjectToModify returns null without modify permission, and then nothing is
           // written.
           if (this._editor != null && this.SelectedCurve != Guid.Empty)
            {
                var metaObject = this.GetObjectToModify();

                if (metaObject != null)
                {
                    var motionTrackGroup = metaObject.Object as Lanrovel.PlcDesigner.CamEditor.Contracts.ITrackGroup;

                    if (motionTrackGroup != null)
                    {
                        // The previous tappet guids are handed over as the ones to delete before
                        // the list is replaced by the current selection, so this assignment must
                        // come first.
                        motionTrackGroup.TappetTrackGuidsToBeDeleted = motionTrackGroup.TappetTrackGuids;
                        motionTrackGroup.TappetTrackGuids = this.SelectedTappetTracks;
                        // Here unparsable text becomes 0 through GetDoubleValue, not NaN.
                        motionTrackGroup.ReferenceVelocity = TrackGroupAddWizardPage.GetDoubleValue(this.txtReferenceVelocity.Text);
                        motionTrackGroup.MasterXPositionVariableName = this.MasterXPositionVariableName;

                        // Scale ranges are copied from the newly chosen cam track only when the
                        // group already had a cam track and it differs; a group with no cam track
                        // keeps its scale values. Each range is converted to float.
                        if (motionTrackGroup.CamTrackGuids != null && motionTrackGroup.CamTrackGuids.Count > 0 && motionTrackGroup.CamTrackGuids[0] != this.SelectedCurve)
                        {
                            var camTrackMetaObj = Common.ObjectManager.GetObjectToRead(this.ProjectHandle, this.SelectedCurve);
                            if (camTrackMetaObj != null)
                            {
                                var camTrack = camTrackMetaObj.Object as ICamTrack;
                                if (camTrack != null)
                                {
                                    motionTrackGroup.XScaleActualRangeMin = Convert.ToSingle(camTrack.XMinRange);
                                    motionTrackGroup.XScaleActualRangeMax = Convert.ToSingle(camTrack.XMaxRange);
                                    motionTrackGroup.YScaleActualRangeMin = Convert.ToSingle(camTrack.YMinRange);
                                    motionTrackGroup.YScaleActualRangeMax = Convert.ToSingle(camTrack.YMaxRange);
                                }
                            }
                        }

                        // Leaves the group with exactly one cam track, the selected one.
                        motionTrackGroup.CamTrackGuids = new List<Guid>(new[] { this.SelectedCurve });

                        // Resets the group's visible tappets to null after the tappet set has been
                        // replaced.
                        motionTrackGroup.VisibleTappetTracks = null;                       
                    }
                }
            }
        
            // Runs after the write-back in every case, so the base handle teardown still happens.
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Form closing handler.
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validation runs only for an OK close; cancelling the event keeps the form open so
            // the value can be corrected.
            if (this.ParentForm != null && this.ParentForm.DialogResult == DialogResult.OK)
            {
                // Accepted values are above 0.1 and up to and including 50000. So 0.1 and NaN are
                // rejected, 0.11 and 50000 pass, and 50000.5 is rejected.
                var refVelValue = this.ReferenceVelocity;

                // check input reference velocity whether out of CamEditor valid region.
                if (Double.IsNaN(refVelValue) || refVelValue <= 0.1 || refVelValue > 50000)
                {
                    MessageBox.Show(Resources.InvalidReferenceVelocity, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }

        #region IPropertiesEditorView

        /// <inheritdoc />
        public Control Control
        {
            get { return this; }
        }

        /// <inheritdoc />
        public void Initialize(PELTELOR.ElreVia.Core.Objects.IEditor editor)
        {
            // Must be called before the page loads for the existing group to be read in; a null
            // editor is refused.
            if (editor == null) throw new ArgumentNullException("editor");
            this._editor = editor;
        }

        #endregion

        #region IEditor

        /// <inheritdoc />
        public IMetaObject GetObjectToModify()
        {
            // The permission is checked first. The modify object comes from the wrapped editor
            // only when allowed; without permission or without an editor the result is null.
            var noEditCheck = Common.HasPermission(ProjectHandle, ObjectGuid, ObjectPermissionKind.Modify);
            if (this._editor != null)
            {
                // only load if user has required permissions, otherwise return an empty object
                if (!noEditCheck)
                {
                    return null;
                }
                return this._editor.GetObjectToModify();
            }
            return null;
        }

        /// <inheritdoc />
        public IMetaObject GetObjectToRead()
        {
            // Reading, the object guid and the project handle all go straight to the wrapped
            // editor.
            return this._editor.GetObjectToRead();
        }

        /// <inheritdoc />
        public Guid ObjectGuid
        {
            get { return this._editor.ObjectGuid; }
        }

        /// <inheritdoc />
        public int ProjectHandle
        {
            get { return this._editor.ProjectHandle; }
        }

        /// <inheritdoc />
        public void Reload()
        {
            // Intentionally left empty
        }

        /// <inheritdoc />
        public void Save(bool bCommit)
        {
            // Intentionally left empty
        }

        /// <inheritdoc />
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Does nothing until Initialize has supplied an editor. It forwards the given guid
            // together with the wrapped editor's current handle, read through ProjectHandle.
            if (this._editor != null)
            {
                this._editor.SetObject(ProjectHandle, objectGuid);
            }            
        }

        #endregion

        /// <summary>
        /// Motion track changed event.
        /// </summary>
        private void cmbMotionTracks_SelectedValueChanged(object sender, EventArgs e)
        {
            // Fills the unit label by replacing the <unit> placeholder in the captured template
            // with the cam track's X unit. For example, a template "<unit>/s" with unit "deg"
            // gives "deg/s"; a template without the placeholder stays unchanged.
            var curveObj = this.camTrackInfo[this.cmbMotionTracks.Text].Object as ICamTrack;
            if (curveObj != null)
            {
                this.refVelUnitLabel.Text = this._refVelUnitTemplate.Replace("<unit>", curveObj.XUnit);
            }
        }

        #region Tooltips management

        /// <summary>
        /// Hide the tooltip when the drop down edit box closed.
        /// </summary>
        private void cmbMotionTracks_DropDownClosed(object sender, EventArgs e)
        {
            // Hides the tooltip DrawItem may have shown for the highlighted entry once the list
            // closes.
            this._toolTip.Hide(this.cmbMotionTracks);
        }

        /// <summary>
        /// Hide the tooltip when the edit box has lost focus.
        /// </summary>
        private void cmbMotionTracks_Leave(object sender, EventArgs e)
        {
            // Also hides it when focus moves elsewhere.
            this._toolTip.Hide(this.cmbMotionTracks);
        }

        /// <summary>
        /// Show or hide tooltips when selected index of an entry in the drop down list box changed.
        /// </summary>
        private void cmbMotionTracks_DrawItem(object sender, DrawItemEventArgs e)
        {
            // If the index is -1 leave it alone - this will happen when you
            // have a ComboBox with no items and add the DrawItem event.
            if (e.Index < 0)
                return;

            e.DrawBackground();
            // The item text is drawn here because owner drawing is enabled; the background and
            // focus rectangle come from the event's default drawing.
            var text = this.cmbMotionTracks.GetItemText(this.cmbMotionTracks.Items[e.Index]);
            using (var br = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(text, e.Font, br, e.Bounds);
            }

            // Show tooltips
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && this.cmbMotionTracks.DroppedDown)
            {
                // The full item text is shown just below the right edge of the highlighted item,
                // and only while the list is open. Drawing a non-highlighted item, or drawing
                // while the list is closed, hides it.
                this._toolTip.Show(text, this.cmbMotionTracks, e.Bounds.Right, e.Bounds.Bottom + 4);
            }
            else
            {
                this._toolTip.Hide(this.cmbMotionTracks);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Display the tooltip on the tappet tracks listbox.
        /// </summary>
        private void lstTappetTracks_MouseMove(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when the pointer is over no item, and then the tooltip text
            // is cleared.
            var index = this.lstTappetTracks.IndexFromPoint(e.Location);
            if (index != -1 && index < this.lstTappetTracks.Items.Count)
            {
                // The tooltip is reset only when the text under the pointer changes, so moving
                // within one item does not restart it.
                if (this._toolTip.GetToolTip(this.lstTappetTracks) != this.lstTappetTracks.Items[index].ToString())
                {
                    this._toolTip.SetToolTip(this.lstTappetTracks, this.lstTappetTracks.Items[index].ToString());
                }
            }
            else
            {
                this._toolTip.SetToolTip(this.lstTappetTracks, string.Empty);
            }
        }

        #endregion

        /// <inheritdoc />
        public string GetOnlineHelpKeyword()
        {
            // No keyword is offered; help is located through the fixed topic path from
            // GetOnlineHelpUrl.
            return null;
        }

        /// <inheritdoc />
        public string GetOnlineHelpUrl()
        {
            var url = "LanrovelCamEditor.chm::/LanrovelCamEditor_100090.html#wp1083248";
            return url;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container on explicit disposal; the base class then releases
            // the control and its children.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrackGroupAddWizardPage));
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lstTappetTracks = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbMotionTracks = new System.Windows.Forms.ComboBox();
            this.txtReferenceVelocity = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.refVelUnitLabel = new System.Windows.Forms.Label();
            this.cmbMasterPositionSource = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.SuspendLayout();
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
            // lstTappetTracks
            // 
            resources.ApplyResources(this.lstTappetTracks, "lstTappetTracks");
            this.lstTappetTracks.FormattingEnabled = true;
            this.lstTappetTracks.Name = "lstTappetTracks";
            this.lstTappetTracks.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstTappetTracks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstTappetTracks_MouseMove);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbMotionTracks
            // 
            resources.ApplyResources(this.cmbMotionTracks, "cmbMotionTracks");
            this.cmbMotionTracks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMotionTracks.FormattingEnabled = true;
            this.cmbMotionTracks.Name = "cmbMotionTracks";
            this.cmbMotionTracks.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMotionTracks_DrawItem);
            this.cmbMotionTracks.SelectedIndexChanged += new System.EventHandler(this.cmbMotionTracks_SelectedIndexChanged);
            this.cmbMotionTracks.DropDownClosed += new System.EventHandler(this.cmbMotionTracks_DropDownClosed);
            this.cmbMotionTracks.SelectedValueChanged += new System.EventHandler(this.cmbMotionTracks_SelectedValueChanged);
            // 
            // txtReferenceVelocity
            // 
            resources.ApplyResources(this.txtReferenceVelocity, "txtReferenceVelocity");
            this.txtReferenceVelocity.Name = "txtReferenceVelocity";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // refVelUnitLabel
            // 
            resources.ApplyResources(this.refVelUnitLabel, "refVelUnitLabel");
            this.refVelUnitLabel.Name = "refVelUnitLabel";
            // 
            // cmbMasterPositionSource
            // 
            resources.ApplyResources(this.cmbMasterPositionSource, "cmbMasterPositionSource");
            this.cmbMasterPositionSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMasterPositionSource.FormattingEnabled = true;
            this.cmbMasterPositionSource.Name = "cmbMasterPositionSource";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // TrackGroupAddWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbMasterPositionSource);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.refVelUnitLabel);
            this.Controls.Add(this.txtReferenceVelocity);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.cmbMotionTracks);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lstTappetTracks);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtName);
            this.Name = "TrackGroupAddWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;

        internal System.Windows.Forms.TextBox txtName;

        /// <summary>
        /// Multi-select list of tappet track names, limited to tappets matching the selected cam
        /// track; each name is a key into tappetTrackInfo.
        /// </summary>
        private System.Windows.Forms.ListBox lstTappetTracks;

        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.Label label3;

        /// <summary>
        /// Drop-down-only list of cam track names, made owner-drawn on load; each name is a key
        /// into camTrackInfo.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbMotionTracks;

        private System.Windows.Forms.TextBox txtReferenceVelocity;

        private System.Windows.Forms.Label label12;

        /// <summary>
        /// Its designer text is the unit template with the placeholder, captured in the
        /// constructor.
        /// </summary>
        private System.Windows.Forms.Label refVelUnitLabel;

        /// <summary>
        /// Master position sources, always headed by an empty entry that means none.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbMasterPositionSource;

        private System.Windows.Forms.Label label14;

        #endregion

    }
    
}
