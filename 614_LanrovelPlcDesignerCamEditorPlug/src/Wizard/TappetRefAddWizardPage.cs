/*
 * Lets the user edit a tappet reference: its name, its maximum tappet count, the reloadable flag
 * and which tappet track it uses. Initialize supplies the editor before Load. Load then either
 * reloads the edited object, which gathers the tappet tracks of the folder above its parent into
 * trackInfo, or filters whatever SetTrackInfo supplied. FilterTrackFiles rebuilds the combo from
 * trackInfo whenever the maximum count changes. When the dialog closes with OK, OnHandleDestroyed
 * calls SaveObject, which writes the fields and the selected track's guid back to the object.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;



    using Contracts;



    using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;

    public partial class TappetRefAddWizardPage : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        #region Fields

        /// <summary>
        /// Set by Initialize; while it is null the page works only from SetTrackInfo data.
        /// </summary>
        private IEditor editor;
        /// <summary>
        /// Alternates between SaveObject calls: a call that finds it false sets it and goes on, and
        /// the next call clears it and returns without saving.
        /// </summary>
        private bool isInternallyCalled;
        /// <summary>
        /// Keyed by track name, so a later track with the same name replaces the earlier one;
        /// SelectedTappetGuid looks up the combo's text here.
        /// </summary>
        private readonly Dictionary<string, IMetaObject> trackInfo = new Dictionary<string, IMetaObject>();
        /// <summary>
        /// True when the edited reference has no default track name; the combo then gets a leading
        /// empty entry.
        /// </summary>
        private bool _isEmptySelectionActive;

        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Stops SaveObject from running again while it is already running.
        /// </summary>
        private bool _isSaving;

        #endregion Fields

        #region Ctor

        public TappetRefAddWizardPage()
        {
            InitializeComponent();
            Load += MotionTappetRefAddWizardPage_Load;
        }

        #endregion Ctor

        #region Event Handlers

        /// <summary>
        /// Listens the load event of the control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MotionTappetRefAddWizardPage_Load(object sender, EventArgs e)
        {
            // Zero delays and ShowAlways let DrawItem show the tooltip at once, even when the form
            // is not active.
            this.toolTip.AutoPopDelay = 0;
            this.toolTip.InitialDelay = 0;
            this.toolTip.ReshowDelay = 0;
            this.toolTip.ShowAlways = true;

            // Owner drawing is needed for the DrawItem handler, which draws the items and drives
            // the tooltip, to be called at all.
            this.cmbTappetTrackFiles.DrawMode = DrawMode.OwnerDrawFixed;

            Form parentForm = ParentForm;
            if (parentForm != null)
            {
                // Hooked so that an OK close can be refused when no track can be chosen.
                parentForm.FormClosing += this.ParentForm_FormClosing;
            }

            // If this changes the text, it raises TextChanged and refilters the list against a
            // maximum of 20.
            this.txtMaxTappets.Text = "20";
            if (this.editor == null)
            {
                // With no editor, GetObjectToRead returns null, so filtering skips the part that
                // matches the edited reference.
                FilterTrackFiles();
            }

            if (this.editor != null)
            {
                // Overwrites the 20 above with the object's own maximum.
                ReloadObject();
            }
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is checked; when the leading empty entry is present the count is at
            // least 1, so the close goes ahead.
            if (ParentForm != null && ParentForm.DialogResult == DialogResult.OK && this.cmbTappetTrackFiles.Items.Count < 1)
            {
                MessageBox.Show(Resources.InvalidProfileRefProp, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        #endregion Event Handlers

        #region Settingnames

        /// <summary>
        /// Shows or hides the name box and its label together.
        /// </summary>
        public bool IsNameFieldVisible
        {
            get { return txtName.Visible; }
            set
            {
                txtName.Visible = value;
                label1.Visible = value;
            }
        }

        #endregion Settingnames

        #region Controls

        public Control MotionTappetRefName
        {
            get { return this.txtName; }
        }

        /// <summary>
        /// Non-numeric or empty text gives 0, so filtering then keeps only tracks whose maximum is
        /// 0 or less.
        /// </summary>
        public int MaxTappets
        {
            get
            {
                int maxTappets;
                if (int.TryParse(txtMaxTappets.Text, out maxTappets))
                {
                    return maxTappets;
                }

                return 0;
            }
        }

        public bool IsReloadable
        {
            get { return chkIsReloadable.Checked; }
            set { chkIsReloadable.Checked = value; }
        }

        #endregion Controls

        /// <summary>
        /// Same parse as MaxTappets, but for any text: for example "12" gives 12, and "x" or an
        /// overflowing number gives 0.
        /// </summary>
        public static int GetIntValue(string text)
        {
            int intVal;
            if (!int.TryParse(text, out intVal))
            {
                return 0;
            }

            return intVal;
        }

        /// <summary>
        /// Empty when no combo item is selected.
        /// </summary>
        public string DefaultTappetTrackFileName
        {
            get
            {
                if (cmbTappetTrackFiles.SelectedItem == null)
                {
                    return string.Empty;
                }

                return cmbTappetTrackFiles.SelectedItem.ToString();
            }
        }

        public void AddTappetFileToControl(string trackFileName)
        {
            cmbTappetTrackFiles.Items.Add(trackFileName);
        }

        /// <summary>
        /// Only records the track; it shows in the combo after the next FilterTrackFiles.
        /// </summary>
        public void SetTrackInfo(IMetaObject metaObject)
        {
            this.trackInfo[metaObject.Name] = metaObject;
        }

        /// <summary>
        /// Reads the object at parentid, then that object's parent; only if the latter is a motion
        /// objects folder are the combo and trackInfo replaced by its tappet tracks.
        /// </summary>
        public void SetTappetTracksToControl(Guid parentid, int projectHandle)
        {
            var objectManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();
            var motionTappetRefObject = objectManager.GetObjectToRead(projectHandle, parentid);
            var motionObjectsFolder = objectManager.GetObjectToRead(projectHandle, motionTappetRefObject.ParentObjectGuid).Object as IMotionObjectsFolder;
            if (motionObjectsFolder != null)
            {
                var trackGuids = motionObjectsFolder.GetTrackGuids(TrackType.TappetTrack);
                ClearTappetTrackControl();
                foreach (Guid trackGuid in trackGuids)
                {
                    var metaObject = objectManager.GetObjectToRead(projectHandle, trackGuid);
                    this.trackInfo[metaObject.Name] = metaObject;
                    // Refiltering after each addition leaves the combo holding every collected
                    // track that passes the filter; an empty track list leaves only the optional
                    // empty entry.
                    FilterTrackFiles();
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo from trackInfo, keeping a track only when its own maximum is at most
        /// the page's: with 20 entered, tracks allowing 12 and 20 are listed and one allowing 24 is
        /// not. It then selects the first entry, or the edited reference's track when that name is
        /// listed.
        /// </summary>
        private void FilterTrackFiles()
        {
            var track = this.trackInfo;
            this.cmbTappetTrackFiles.Items.Clear();

            if (this._isEmptySelectionActive)
            {
                this.cmbTappetTrackFiles.Items.Add(string.Empty);
            }

            foreach (var trackFile in track)
            {
                var tappetTrack = trackFile.Value.Object as ITappetTrack;
                if (tappetTrack != null && this.MaxTappets >= tappetTrack.MaxTappets)
                {
                    AddTappetFileToControl(tappetTrack.Name);
                }
            }

            if (this.cmbTappetTrackFiles.Items.Count > 0)
            {
                // Selects the empty entry when it is present, otherwise the first track.
                this.cmbTappetTrackFiles.SelectedIndex = 0;
            }

            if (GetObjectToRead() != null)
            {
                var tappetReferenceObj = GetObjectToRead().Object as ITappetRef;
                if (tappetReferenceObj != null)
                {
                    var tappetTrackGuid = tappetReferenceObj.TappetTrackGuid;
                    string tappetTrackName = string.Empty;
                    // If any track the reference points at no longer resolves, the stored default
                    // name is left as it is and is used for the match below.
                    if (tappetTrackGuid != Guid.Empty && CheckMotionObjectReferenceIsPresent())
                    {
                        var tappetTrack = Common.ObjectManager.GetObjectToRead(ProjectHandle, tappetTrackGuid);
                        if (tappetTrack != null)
                        {
                            var tappetFile = tappetTrack.Object as ITappetTrack;
                            if (tappetFile != null)
                            {
                                tappetTrackName = tappetFile.Name;
                                // Refreshes the stored name from the track itself, so that the
                                // match below uses the track's current name.
                                tappetReferenceObj.DefaultTrackfileName = tappetTrackName;
                            }
                        }
                    }
                }
                if (tappetReferenceObj != null && this.cmbTappetTrackFiles.Items.Count > 0 && this.cmbTappetTrackFiles.Items.Contains(tappetReferenceObj.DefaultTrackfileName))
                {
                    this.cmbTappetTrackFiles.SelectedIndex = this.cmbTappetTrackFiles.Items.IndexOf(tappetReferenceObj.DefaultTrackfileName);
                }
            }
        }

        /// <summary>
        /// Guid.Empty when nothing is selected or the selected text is not a key in trackInfo,
        /// which includes the empty entry unless a track has that name.
        /// </summary>
        public Guid SelectedTappetGuid
        {
            get
            {
                if (cmbTappetTrackFiles.SelectedItem == null)
                {
                    return Guid.Empty;
                }

                string selectedName = cmbTappetTrackFiles.SelectedItem.ToString();
                if (!trackInfo.ContainsKey(selectedName))
                {
                    return Guid.Empty;
                }

                return trackInfo[selectedName].ObjectGuid;
            }
        }

        public void ClearTappetTrackControl()
        {
            cmbTappetTrackFiles.Items.Clear();

            // Keeps the optional empty entry, so clearing never removes the blank choice.
            if (_isEmptySelectionActive)
            {
                cmbTappetTrackFiles.Items.Add(string.Empty);
            }

            this.trackInfo.Clear();
        }

        #region IPropertiesEditorView Members

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Must run before Load for the page to reload the edited object; a null editor throws.
        /// </summary>
        public void Initialize(IEditor editor)
        {
            this.editor = editor ?? throw new ArgumentNullException("editor");
        }

        public IMetaObject GetObjectToModify()
        {
            // Null when Initialize has not been called.
            return this.editor?.GetObjectToModify();
        }

        public IMetaObject GetObjectToRead()
        {
            return this.editor?.GetObjectToRead();
        }

        /// <summary>
        /// Unlike the two methods above, these read the editor directly and need Initialize to have
        /// been called.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return this.editor.ObjectGuid; }
        }

        public int ProjectHandle
        {
            get { return this.editor.ProjectHandle; }
        }

        /// <summary>
        /// Does nothing; the page is refreshed through ReloadObject.
        /// </summary>
        public void Reload()
        {
        }

        /// <summary>
        /// Needs an editor, which Load checks. Setting the maximum filters with the old empty-entry
        /// flag; the flag is updated afterwards, and SetTappetTracksToControl refilters with the
        /// new one.
        /// </summary>
        public void ReloadObject()
        {
            var tappetRef = this.GetObjectToRead().Object as ITappetRef;
            if (tappetRef == null)
            {
                return;
            }

            txtName.Text = tappetRef.Name;
            txtMaxTappets.Text = Convert.ToString(tappetRef.MaximumAmountOfTappets, CultureInfo.CurrentCulture);
            IsReloadable = tappetRef.IsReloadable;
            this._isEmptySelectionActive = string.IsNullOrEmpty(tappetRef.DefaultTrackfileName);

            SetTappetTracksToControl(tappetRef.MetaObject.ParentObjectGuid, tappetRef.MetaObject.ProjectHandle);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Saves only for an OK close with an editor and at least one combo entry, and before
            // the base handler runs.
            if (this.editor != null && ParentForm != null && cmbTappetTrackFiles.Items.Count > 0 && ParentForm.DialogResult == DialogResult.OK)
            {
                SaveObject(true);
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Does nothing; saving goes through SaveObject.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        public void SaveObject(bool bCommit)
        {
            // Stops re-entry, for example when code called from inside the save raises another
            // SaveObject.
            if (this._isSaving)
            {
                return;
            }

            this._isSaving = true;
            try
            {
                // First call: the flag goes from false to true and the save runs. Second call: it
                // goes back to false and the call returns. Third call: it saves again.
                if (isInternallyCalled)
                {
                    isInternallyCalled = false;
                    return;
                }

                isInternallyCalled = true;
                // A non-committing call still sets the flag, so the next call is the one that is
                // skipped.
                if (!bCommit)
                {
                    return;
                }

                var tappetRef = this.GetObjectToModify()?.Object as ITappetRef;
                if (tappetRef != null)
                {
                    tappetRef.IsReloadable = IsReloadable;
                    tappetRef.MaximumAmountOfTappets = GetIntValue(txtMaxTappets.Text);
                    // A null selection becomes an empty string.
                    tappetRef.DefaultTrackfileName = Convert.ToString(cmbTappetTrackFiles.SelectedItem, CultureInfo.CurrentCulture);
                    // The X range is copied from the track only when the track changes, so a range
                    // set for the current track is kept.
                    if (tappetRef.TappetTrackGuid != SelectedTappetGuid)
                    {
                        var tappetTrackObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, SelectedTappetGuid);
                        if (tappetTrackObject != null)
                        {
                            var tappetTrack = tappetTrackObject.Object as ITappetTrack;
                            if (tappetTrack != null)
                            {
                                tappetRef.XScaleActualRangeMin = Convert.ToSingle(tappetTrack.XMinRange);
                                tappetRef.XScaleActualRangeMax = Convert.ToSingle(tappetTrack.XMaxRange);
                            }
                        }
                    }

                    // Stores Guid.Empty when nothing or an unknown name is selected.
                    tappetRef.TappetTrackGuid = SelectedTappetGuid;
                }
            }
            finally
            {
                this._isSaving = false;
            }
        }

        /// <summary>
        /// Does nothing; the object comes from the editor.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        #endregion IPropertiesEditorView Members

        #region Events

        private void txtMaxTappets_TextChanged(object sender, EventArgs e)
        {
            // Every edit of the maximum rebuilds the list, which can drop or restore tracks and
            // resets the selection.
            FilterTrackFiles();
        }

        private void cmbTappetTrackFiles_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when the edit area is drawn with no item, so there is nothing to draw.
            if (e.Index < 0)
            {
                return;
            }

            e.DrawBackground();

            string text = this.cmbTappetTrackFiles.GetItemText(this.cmbTappetTrackFiles.Items[e.Index]);

            using (var tooltipBrush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(text, e.Font, tooltipBrush, e.Bounds);
            }

            // While the list is open, the highlighted item's full text is shown below its
            // bottom-right corner so long names stay readable; otherwise the tooltip is hidden.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && this.cmbTappetTrackFiles.DroppedDown)
            {
                this.toolTip.Show(text, this.cmbTappetTrackFiles, e.Bounds.Right, e.Bounds.Bottom + 4);
            }
            else
            {
                this.toolTip.Hide(this.cmbTappetTrackFiles);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// The tooltip is shown from DrawItem, so it is hidden here and on Leave when the list
        /// closes or focus moves away.
        /// </summary>
        private void cmbTappetTrackFiles_DropDownClosed(object sender, EventArgs e)
        {
            this.toolTip.Hide(this.cmbTappetTrackFiles);
        }

        private void cmbTappetTrackFiles_Leave(object sender, EventArgs e)
        {
            this.toolTip.Hide(this.cmbTappetTrackFiles);
        }

        #endregion Events

        /// <summary>
        /// Returns false when any track guid held by the edited reference fails to resolve, either
        /// by a null lookup or an InvalidObjectGuidException. A track group counts as broken if
        /// either guid list is null. With no object, or an object of none of these kinds, it
        /// returns true.
        /// </summary>
        private bool CheckMotionObjectReferenceIsPresent()
        {
            var motionObject = GetObjectToRead();
            if (motionObject != null)
            {
                var motionTrackGroupRef = motionObject.Object as ITrackGroup;
                var camRef = motionObject.Object as ICamRef;
                var tappetRef = motionObject.Object as ITappetRef;
                try
                {
                    if (camRef != null &&
                       Common.ObjectManager.GetObjectToRead(motionObject.ProjectHandle, camRef.CurveTrackGuid) == null)
                    {
                        return false;
                    }
                    if (tappetRef != null &&
                        Common.ObjectManager.GetObjectToRead(motionObject.ProjectHandle, tappetRef.TappetTrackGuid) == null)
                    {
                        return false;
                    }

                    if (motionTrackGroupRef != null)
                    {
                        if (motionTrackGroupRef.CamTrackGuids == null) return false;
                        if (motionTrackGroupRef.CamTrackGuids.Count > 0)
                        {
                            foreach (var camTrackGuid in motionTrackGroupRef.CamTrackGuids)
                            {
                                if (Common.ObjectManager.GetObjectToRead(ProjectHandle, camTrackGuid) == null)
                                {
                                    return false;
                                }
                            }
                        }
                        if (motionTrackGroupRef.TappetTrackGuids == null) return false;
                        if (motionTrackGroupRef.TappetTrackGuids.Count > 0)
                        {
                            foreach (var tappetTrackGuid in motionTrackGroupRef.TappetTrackGuids)
                            {
                                if (Common.ObjectManager.GetObjectToRead(ProjectHandle, tappetTrackGuid) == null)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch (InvalidObjectGuidException)
                {
                    return false;
                }
            }
            return true;
        }

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// No keyword is given, so help is looked up by this URL alone.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return @"LanrovelCamEditor.chm::/LanrovelCamEditor_100080.html#wp1083080";
        }

        #endregion IHasAssociatedOnlineHelpTopic Members
    }
}
