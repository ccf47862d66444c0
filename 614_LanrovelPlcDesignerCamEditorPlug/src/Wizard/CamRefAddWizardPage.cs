/*
 * A Windows Forms page that edits a cam reference, used in an add wizard or as a property page
 * bound to an editor. When an editor is bound, Load fills the controls through ReloadObject. That
 * method lists the cam tracks of the folder two levels above the reference and records each shown
 * name's meta object in trackInfo. SaveObject writes the values back on commit, turning the chosen
 * name back into a track guid through trackInfo.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;

    using Contracts;

    /// <summary>
    /// Add wizard and property page of a cam reference (in no part; written from CamRefFactory's and
    /// CamRefPropertyFactory's calls, laid out like the tappet reference page): its name, the
    /// maximum segments and points, reloadable, and the cam track it shows.
    /// </summary>
    public class CamRefAddWizardPage : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Set by Initialize. Until then Load skips filling, and ObjectGuid and ProjectHandle throw
        /// NullReferenceException.
        /// </summary>
        private IEditor editor;
        /// <summary>
        /// Keyed by the displayed track name. Items reach the combo box only through SetTrackInfo,
        /// so any selected name is a key here.
        /// </summary>
        private readonly Dictionary<string, IMetaObject> trackInfo = new Dictionary<string, IMetaObject>();

        private readonly Label lblName = new Label { Text = "Name:", Left = 8, Top = 11, AutoSize = true };
        internal readonly TextBox txtName = new TextBox { Left = 140, Top = 8, Width = 200 };
        private readonly Label lblMaxSegments = new Label { Text = "Maximum segments:", Left = 8, Top = 39, AutoSize = true };
        /// <summary>
        /// Defaults of 20 segments and 100 points stay until ReloadObject overwrites them with the
        /// reference's values.
        /// </summary>
        private readonly TextBox txtMaxSegments = new TextBox { Left = 140, Top = 36, Width = 80, Text = "20" };
        private readonly Label lblMaxPoints = new Label { Text = "Maximum points:", Left = 8, Top = 67, AutoSize = true };
        private readonly TextBox txtMaxPoints = new TextBox { Left = 140, Top = 64, Width = 80, Text = "100" };
        private readonly Label lblTrack = new Label { Text = "Cam track:", Left = 8, Top = 95, AutoSize = true };
        private readonly ComboBox cmbCamTrackFiles = new ComboBox { Left = 140, Top = 92, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox chkIsReloadable = new CheckBox { Text = "Reloadable", Left = 8, Top = 120, AutoSize = true };

        public CamRefAddWizardPage()
        {
            Controls.AddRange(new Control[] { lblName, txtName, lblMaxSegments, txtMaxSegments, lblMaxPoints, txtMaxPoints, lblTrack, cmbCamTrackFiles, chkIsReloadable });
            Width = 360;
            Height = 150;
            // A page with no editor, as in the add wizard, keeps its defaults and an empty track
            // list.
            Load += (sender, e) => { if (editor != null) ReloadObject(); };
        }

        public bool IsNameFieldVisible
        {
            get { return txtName.Visible; }
            // Hides or shows the label together with the box.
            set
            {
                txtName.Visible = value;
                lblName.Visible = value;
            }
        }

        public Control MotionCamRefName => txtName;

        /// <summary>
        /// Text parsing is left to GetIntValue, so what odd input yields is decided there.
        /// </summary>
        public int MaxSegments => TappetRefAddWizardPage.GetIntValue(txtMaxSegments.Text);

        public int MaxPoints => TappetRefAddWizardPage.GetIntValue(txtMaxPoints.Text);

        public bool Reloadable
        {
            get { return chkIsReloadable.Checked; }
            set { chkIsReloadable.Checked = value; }
        }

        /// <summary>
        /// Empty string when nothing is selected.
        /// </summary>
        public string DefaultMotionTrackFileName => cmbCamTrackFiles.SelectedItem?.ToString() ?? string.Empty;

        /// <summary>
        /// Guid.Empty when nothing is selected.
        /// </summary>
        public Guid SelectedCurveGuid
        {
            get
            {
                string selectedName = cmbCamTrackFiles.SelectedItem?.ToString();
                IMetaObject metaObject;
                // Example: with nothing selected, selectedName is null and the result is
                // Guid.Empty.
                return selectedName != null && trackInfo.TryGetValue(selectedName, out metaObject) ? metaObject.ObjectGuid : Guid.Empty;
            }
        }

        /// <summary>
        /// Lists the track under its name and selects the first one.
        /// </summary>
        public void SetTrackInfo(IMetaObject metaObject)
        {
            // A repeated name is listed once, and its dictionary entry is overwritten, so the last
            // meta object of that name wins.
            if (!trackInfo.ContainsKey(metaObject.Name))
                cmbCamTrackFiles.Items.Add(metaObject.Name);
            trackInfo[metaObject.Name] = metaObject;
            // Only the first track added becomes selected; later additions leave the selection
            // alone.
            if (cmbCamTrackFiles.SelectedIndex < 0)
                cmbCamTrackFiles.SelectedIndex = 0;
        }

        public void ClearMotionTrackControl()
        {
            // Both are cleared together so the list and the dictionary stay in step.
            cmbCamTrackFiles.Items.Clear();
            trackInfo.Clear();
        }

        #region IPropertiesEditorView Members

        public Control Control => this;

        public void Initialize(IEditor editor)
        {
            this.editor = editor ?? throw new ArgumentNullException("editor");
        }

        public IMetaObject GetObjectToModify() => editor?.GetObjectToModify();

        public IMetaObject GetObjectToRead() => editor?.GetObjectToRead();

        public Guid ObjectGuid => editor.ObjectGuid;

        public int ProjectHandle => editor.ProjectHandle;

        public void Reload()
        {
        }

        /// <summary>
        /// Shows the reference's values and the cam tracks of its motion objects folder (the parent
        /// of the profile reference folder), the referenced one selected.
        /// </summary>
        public void ReloadObject()
        {
            // Returns without change when there is no editor, no object, or the object is not an
            // ICamRef.
            var camRef = GetObjectToRead()?.Object as ICamRef;
            if (camRef == null)
                return;

            txtName.Text = camRef.Name;
            txtMaxSegments.Text = Convert.ToString(camRef.MaximumAmountOfSegments, CultureInfo.CurrentCulture);
            txtMaxPoints.Text = Convert.ToString(camRef.MaximumAmountOfPoints, CultureInfo.CurrentCulture);
            Reloadable = camRef.IsReloadable;

            // Clearing first keeps a repeated reload from adding the tracks twice.
            ClearMotionTrackControl();
            var objectManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();
            // The reference's parent folder is read first, then that folder's parent is taken as
            // the motion objects folder.
            var folder = objectManager.GetObjectToRead(ProjectHandle, camRef.MetaObject.ParentObjectGuid);
            var motionObjectsFolder = objectManager.GetObjectToRead(ProjectHandle, folder.ParentObjectGuid).Object as IMotionObjectsFolder;
            // If it is not a motion objects folder, the list stays empty and nothing is selected.
            if (motionObjectsFolder == null)
                return;
            foreach (Guid trackGuid in motionObjectsFolder.GetTrackGuids(Lanrovel.Motion.Contracts.EditorFacade.TrackType.CamTrack))
                SetTrackInfo(objectManager.GetObjectToRead(ProjectHandle, trackGuid));
            // Selects the track whose guid equals CurveTrackGuid. If none matches, the first
            // listed track, selected by SetTrackInfo, stays selected.
            foreach (var entry in trackInfo)
                if (entry.Value.ObjectGuid == camRef.CurveTrackGuid)
                    cmbCamTrackFiles.SelectedItem = entry.Key;
        }

        /// <summary>
        /// Does nothing; the writing happens in SaveObject.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Writes the page's values into the reference; a newly chosen track gives its X and Y
        /// ranges as the reference's scale ranges.
        /// </summary>
        public void SaveObject(bool bCommit)
        {
            // Without a commit, nothing is written.
            if (!bCommit)
                return;
            var camRef = GetObjectToModify()?.Object as ICamRef;
            if (camRef == null)
                return;

            camRef.MaximumAmountOfSegments = MaxSegments;
            camRef.MaximumAmountOfPoints = MaxPoints;
            camRef.IsReloadable = Reloadable;
            camRef.DefaultTrackfileName = DefaultMotionTrackFileName;
            // Example: the reference points at track A and the user picks B, so B's X and Y ranges
            // are copied as floats. Picking A again leaves the stored ranges as they are.
            if (camRef.CurveTrackGuid != SelectedCurveGuid && SelectedCurveGuid != Guid.Empty)
            {
                var camTrack = Common.ObjectManager.GetObjectToRead(ProjectHandle, SelectedCurveGuid)?.Object as ICamTrack;
                if (camTrack != null)
                {
                    camRef.XScaleActualRangeMin = Convert.ToSingle(camTrack.XMinRange);
                    camRef.XScaleActualRangeMax = Convert.ToSingle(camTrack.XMaxRange);
                    camRef.YScaleActualRangeMin = Convert.ToSingle(camTrack.YMinRange);
                    camRef.YScaleActualRangeMax = Convert.ToSingle(camTrack.YMaxRange);
                }
            }
            // Written even when it is Guid.Empty, so saving with no track listed clears the
            // reference's track link.
            camRef.CurveTrackGuid = SelectedCurveGuid;
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        #endregion IPropertiesEditorView Members

        /// <summary>
        /// No keyword is given; the help topic comes only from the URL below.
        /// </summary>
        public string GetOnlineHelpKeyword() => null;

        public string GetOnlineHelpUrl() => @"LanrovelCamEditor.chm::/LanrovelCamEditor_100080.html";
    }
}
