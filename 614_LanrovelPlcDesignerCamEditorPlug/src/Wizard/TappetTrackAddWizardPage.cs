/*
 * A Windows Forms page for entering or editing a tappet track's name, X range, X unit, maximum
 * tappet count and reference velocity, with options for creating a tappet reference alongside it.
 * On load it fills in default values, then overwrites them from the stored track when an editor
 * has been supplied through Initialize. Closing the parent form with OK first runs range checks in
 * FormClosing, which can cancel the close; when the handle is later destroyed under an OK result,
 * SaveObject commits the values. Saving validates through a data facade, writes the track, pushes
 * changed tappet limits and actual ranges to linked tappet references and track groups, and then
 * reloads the affected editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using DataModel = Lanrovel.Motion.Contracts.EditorFacade.DataModel;
using PointDistribution = Lanrovel.Motion.Contracts.EditorFacade.PointDistribution;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
  /// <summary>
  /// Serves both as the view shown in the wizard and as an IEditor whose object, guid and project
  /// handle all come from the wrapped editor; its own SetObject, Reload and Save do nothing.
  /// </summary>
  public class TappetTrackAddWizardPage : UserControl, IPropertiesEditorView, IEditor, IHasAssociatedOnlineHelpTopic
  {
    /// <summary>
    /// Wrapped editor set by Initialize; while it is null, Load keeps the defaults and
    /// OnHandleDestroyed skips saving.
    /// </summary>
    IEditor editor;

    IContainer components;
    TextBox txtMaxTappets;
    Label label11;
    ComboBox cmbXUnit;
    Label label5;
    TextBox txtXMax;
    Label label4;
    TextBox txtXMin;
    Label label3;
    Label label2;
    Label label1;
    internal TextBox txtName;
    Panel TappetRefAssistantPanel;
    Panel TappetRefBoxPanel;
    Panel TappetRefPropertiesPanel;
    CheckBox ReloadableCheckbox;
    TextBox TappetRefNameTextBox;
    Label label6;
    Label label7;
    CheckBox CreateTappetRefCheckBox;
    Label label12;
    TextBox txtReferenceVelocity;
    Label refVelUnitLabel;

    readonly string refVelUnitTemplate = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="TappetTrackAddWizardPage"/> class.
    /// </summary>
    public TappetTrackAddWizardPage()
    {
      InitializeComponent();
      // Captured after InitializeComponent has applied the resources, so it holds the localized
      // label text with its "<unit>" placeholder; reading the live label later would find the
      // placeholder already replaced by the first unit chosen.
      refVelUnitTemplate = refVelUnitLabel.Text;
      Load += MotionTappetFileAddWizardPage_Load;
    }

    public bool IsNameFieldVisible {
      // The caption is hidden together with the box, so no label is left without its field.
      set { txtName.Visible = value; label1.Visible = value; }
      get { return txtName.Visible; }
    }

    public bool IsTappetRefAssistantPanelVisible {
      get { return TappetRefAssistantPanel.Visible; }
      set { TappetRefAssistantPanel.Visible = value; }
    }

    public bool IsCreateTappetRefActive {
      // True only when the assistant panel is visible and the box is checked; a checked box on a
      // hidden panel counts as inactive.
      get { return IsTappetRefAssistantPanelVisible && CreateTappetRefCheckBox.Checked; }
    }

    public bool IsCreateTappetRefEnabled {
      get { return TappetRefAssistantPanel.Enabled; }
      // Disabling also clears the checkbox, so IsCreateTappetRefActive turns false and
      // CreateTappetRefCheckBox_CheckedChanged disables the properties panel.
      set { TappetRefAssistantPanel.Enabled = value; if (!TappetRefAssistantPanel.Enabled) CreateTappetRefCheckBox.Checked = false; }
    }

    public string TappetRefName {
      get { return TappetRefNameTextBox.Text; }
      set { TappetRefNameTextBox.Text = value; }
    }

    public bool IsReloadable {
      get { return ReloadableCheckbox.Checked; }
      set { ReloadableCheckbox.Checked = value; }
    }

    public bool IsUsed { get; set; }

    /// <summary>
    ///  Trigger to save object on delete (if changes are done)
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      // Saves with commit only when an editor is attached and the parent form was closed with OK;
      // any other close discards the edits.
      if ((editor != null) && (ParentForm != null) && (ParentForm.DialogResult == DialogResult.OK))
        SaveObject(true);
      IsUsed = false;
      base.OnHandleDestroyed(e);
    }
    /// <summary>
    /// Validates the entered values when the parent form is closed with OK
    /// </summary>
    /// <param name="e"></param>
    void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Checks run only for an OK close; on a failed check a message is shown and e.Cancel keeps
      // the form open.
      if (ParentForm == null || ParentForm.DialogResult != DialogResult.OK)
        return;

      double xMaxRange = XMaxRange;
      double xMinRange = XMinRange;
      double referenceVelocity = ReferenceVelocity;
      int maxTappets = MaxTappets;

      // Unparsable text yields NaN, and NaN compares false, so it is tested explicitly. Example:
      // min 0 and max 360 pass; min 360 and max 360 fail because the range must not be empty.
      if (double.IsNaN(xMaxRange) || double.IsNaN(xMinRange) || xMaxRange <= xMinRange)
      {
        MessageBox.Show(Resources.InvalidRange, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
        return;
      }

      // Validate X range - prevent infinite/very large values
      if (xMaxRange > 100000 || xMinRange < -100000)
      {
        MessageBox.Show(Resources.InvalidRange, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
        return;
      }

      // MaxTappets returns -1 for unparsable text, so an empty box fails here; values from 0
      // through 10000 pass.
      if (maxTappets < 0 || maxTappets > 10000)
      {
        MessageBox.Show(Resources.InvalidMaxTappets, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
        return;
      }

      // The lower bound is exclusive: 0.1 is rejected and 0.2 accepted; 50000 is accepted and
      // 50000.5 rejected.
      if (double.IsNaN(referenceVelocity) || referenceVelocity <= 0.1 || referenceVelocity > 50000)
      {
        MessageBox.Show(Resources.InvalidReferenceVelocity, Resources.ValidationError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Since there is no load object, so we will skip the "reload object"
    /// Instead we will just load the default values here
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MotionTappetFileAddWizardPage_Load(object sender, EventArgs e)
    {
      // Subscribed here rather than in the constructor because ParentForm is known only once the
      // control sits on a form.
      if (ParentForm != null)
        ParentForm.FormClosing += ParentForm_FormClosing;

      // Defaults for a new track; setting SelectedIndex also fires cmbXUnit_SelectedValueChanged,
      // which puts the unit into the velocity label.
      txtXMin.Text = "0";
      txtXMax.Text = "360";
      txtMaxTappets.Text = "8";
      cmbXUnit.SelectedIndex = 6; //Unit: Degree
      txtReferenceVelocity.Text = "360";
      CreateTappetRefCheckBox.Checked = false;
      if (editor != null)
      {
        // Overwrites the defaults with the stored track, so Initialize must run before the page
        // loads for an existing object to be shown.
        ReloadObject();
      }
    }

    /// <summary>
    /// Add Wizard page is giving access to the name field
    /// </summary>
    public Control MotionTappetTrackName => txtName;

    /// <summary>
    /// Get the Minimum x range from the page
    /// </summary>
    public double XMinRange
    {
      get
      {
        double value;
        // Parsed with the current culture, matching how ReloadObject formats the value; bad text
        // gives NaN so that FormClosing rejects it.
        if (!double.TryParse(txtXMin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
          return double.NaN;
        return value;
      }
    }

    /// <summary>
    /// Get the Maximum x range from the page
    /// </summary>
    public double XMaxRange
    {
      get
      {
        double value;
        if (!double.TryParse(txtXMax.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
          return double.NaN;
        return value;
      }
    }

    /// <summary>
    /// Get the x unit from the page
    /// </summary>
    public string XUnit
    {
      // Item text as loaded from the resources in InitializeComponent.
      get { return cmbXUnit.SelectedItem.ToString(); }
    }
    /// <summary>
    /// Get the max tappets from the page
    /// </summary>
    public int MaxTappets
    {
      get
      {
        int value;
        // -1 marks unparsable text, so FormClosing's range check rejects it.
        if (!int.TryParse(txtMaxTappets.Text, out value))
          return -1;
        return value;
      }
    }

    /// <summary>
    /// Unlike XMinRange and the other parsed properties, this returns 0 rather than NaN on bad text
    /// and uses the default number styles of double.TryParse; SaveObject uses it for the values it
    /// writes, after validation has run on the parsed properties.
    /// </summary>
    public static double GetDoubleValue(string text)
    {
      double value;

      if (!double.TryParse(text, out value))
        return 0;

      return value;
    }
    /// <summary>
    /// Returns 0 on bad text; in SaveObject this makes an unparsable maximum compare below any
    /// nonzero added-tappet count.
    /// </summary>
    public static int GetIntValue(string text)
    {
      int value;

      if (!int.TryParse(text, out value))
        return 0;

      return value;
    }

    public double ReferenceVelocity
    {
      get
      {
        double value;
        if (!double.TryParse(txtReferenceVelocity.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
          return double.NaN;
        return value;
      }
    }
    //Implementations required by interface IPropertiesEditorView
    public Control Control => this;

    public void Initialize(IEditor editor)
    {
      // Must be called before the page loads or saves; ObjectGuid, ProjectHandle and both object
      // getters all go through this editor.
      this.editor = editor ?? throw new ArgumentNullException("editor");
    }
    public IMetaObject GetObjectToModify()
    {
      // Returns null without modify permission, which stops SaveObject before anything is written;
      // the null-conditional also gives null when no editor is set.
      return Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify) ? editor?.GetObjectToModify() : null;
    }
    public IMetaObject GetObjectToRead()
    {
      return editor.GetObjectToRead();
    }
    public Guid ObjectGuid
    {
      get
      {
        return editor.ObjectGuid;
      }
    }
    public int ProjectHandle
    {
      get
      {
        return editor.ProjectHandle;
      }
    }
    public void ReloadObject()
    {
      // Does nothing if the read object is not a tappet track.
      ITappetTrack trackProperties = GetObjectToRead().Object as ITappetTrack;
      if (trackProperties != null)
      {
        // For a track inside a track group, the range boxes and the unit list are disabled and
        // only shown.
        bool isPartOfTrackGroup = Common.IsPartOfTrackGroup(trackProperties.MetaObject.ProjectHandle, trackProperties.MetaObject.ObjectGuid);
        txtName.Text = trackProperties.Name;
        txtXMin.Text = Convert.ToString(trackProperties.XMinRange, CultureInfo.CurrentCulture);
        txtXMin.Enabled = !isPartOfTrackGroup;
        txtXMax.Text = Convert.ToString(trackProperties.XMaxRange, CultureInfo.CurrentCulture);
        txtXMax.Enabled = !isPartOfTrackGroup;
        txtMaxTappets.Text = Convert.ToString(trackProperties.MaxTappets, CultureInfo.CurrentCulture);
        cmbXUnit.Text = Convert.ToString(trackProperties.XUnit, CultureInfo.CurrentCulture);
        txtReferenceVelocity.Text = Convert.ToString(trackProperties.ReferenceVelocity, CultureInfo.CurrentCulture);
        cmbXUnit.Enabled = !isPartOfTrackGroup;
      }
    }

    /// <summary>
    /// isInternallyCalled flips on each SaveObject call that gets past the isSaving check, so a
    /// call that finds it set only clears it and returns: starting from false, the first, third and
    /// fifth calls proceed and the second and fourth return at once. isSaving blocks re-entry while
    /// a save is running.
    /// </summary>
    bool isInternallyCalled = false;
    bool isSaving = false;
    public void SaveObject(bool bCommit)
    {
      // Guard against recursive calls
      if (isSaving)
        return;

      isSaving = true;
      try
      {
        if (isInternallyCalled)
        {
          isInternallyCalled = false;
          return;
        }
        isInternallyCalled = true;

        // A non-commit call has already set isInternallyCalled, so it still takes the turn and the
        // next call returns early.
        if (!bCommit)
          return;
        //Do not allow modification of TappetTrackFile if user do not have "Write" permission
        IMetaObject metaData = GetObjectToModify();
        ITappetTrack trackProperties = metaData?.Object as ITappetTrack;

        if (trackProperties == null)
          return;

        // If the new maximum is below the number of tappets already added, the user is told and
        // the box is reset to the stored maximum, so the rest of the save uses that value.
        // Example: 3 tappets added and 2 typed, so the message appears and the box goes back to
        // the stored 8.
        if (GetIntValue(txtMaxTappets.Text) < trackProperties.ActualAddedTappetCount)
        {
          MessageBox.Show(Resources.MaxTappetLimit);
          txtMaxTappets.Text = trackProperties.MaxTappets.ToString(CultureInfo.CurrentCulture);
        }

        bool hasPermission = Common.HasPermission(ProjectHandle, this.ObjectGuid, ObjectPermissionKind.Modify);
        List<IDataStorageHandler> dataStorageHandlers = new List<IDataStorageHandler>()
        { new DataStorageHandler(ProjectHandle, ObjectGuid, this) };
        List<string> trackNames = new List<string>() { trackProperties.Name };

        IDataFacade dataFacade = CamEditorFacadeFactory.CreateNewDataFacade();
        // Validation gets the page's parsed velocity, range, unit and new maximum, while RowCount
        // passes the stored maximum; a failed result ends the save before the track is changed.
        IValidationHandle validationHandle = dataFacade.ValidatePlcData(
            hasPermission,
            TrackType.TappetTrack,
            dataStorageHandlers.ToArray(),
            true,
            ReferenceVelocity,
            XMinRange,
            XMaxRange,
            XUnit,
            0,
            0,
            "",
            DataModel.CAMTable,
            PointDistribution.Equidistance,
            0,
            trackProperties.MaxTappets, //RowCount
            1,
            trackNames, //TrackNames = MotionTappetFile Name
            new List<int>()
              {
                  MaxTappets,//AddedTappetCounts
              }
          );

        if (!validationHandle.ValidationResult)
          return;

        trackProperties.ReferenceVelocity = GetDoubleValue(txtReferenceVelocity.Text);

        // Compared before the assignments below overwrite the stored range; Equals is exact, so
        // any difference in the typed value counts.
        bool xScaleActualRangeChanged = !trackProperties.XMinRange.Equals(GetDoubleValue(txtXMin.Text)) ||
                                        !trackProperties.XMaxRange.Equals(GetDoubleValue(txtXMax.Text));

        trackProperties.XMinRange = GetDoubleValue(txtXMin.Text);
        trackProperties.XMaxRange = GetDoubleValue(txtXMax.Text);
        if (xScaleActualRangeChanged)
        {
          // The actual range is reset to the full new range only when the range changed; otherwise
          // the stored actual range is left as it was.
          trackProperties.XScaleActualRangeMin = (float)trackProperties.XMinRange;
          trackProperties.XScaleActualRangeMax = (float)trackProperties.XMaxRange;
        }
        if (cmbXUnit.SelectedItem != null)
        {
          trackProperties.XUnit = cmbXUnit.SelectedItem.ToString();
        }
        // Entered when the maximum or the range changed, and only if no containing tappet
        // reference caps the count below the new value; IsMaxTappetValueAllowToChange shows its
        // own message when it refuses.
        if ((trackProperties.MaxTappets != GetIntValue(txtMaxTappets.Text) | xScaleActualRangeChanged) &&
          IsMaxTappetValueAllowToChange(metaData.ProjectHandle, metaData.ObjectGuid, GetIntValue(txtMaxTappets.Text)))
        {
          // Every tappet reference and track group that contains the track must be modifiable
          // before any of them is updated, so one missing permission leaves all linked objects
          // untouched.
          List<Guid> tappetRefObjectGuids = Common.GetTappetRefsContainingTappetTrack(metaData.ProjectHandle, metaData.ObjectGuid);
          tappetRefObjectGuids.AddRange(Common.GetTrackGroupsContainingTappetTrack(metaData.ProjectHandle, metaData.ObjectGuid));
          if (!Common.HasPermission(metaData.ProjectHandle, tappetRefObjectGuids, ObjectPermissionKind.Modify))
          {
            MessageBox.Show(Resources.AccessReferenceTappetError, Resources.AccessError, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          else
          {
            if (trackProperties.MaxTappets != GetIntValue(txtMaxTappets.Text))
            {
              trackProperties.MaxTappets = GetIntValue(txtMaxTappets.Text);

              if (Common.IsPartOfTrackGroup(metaData.ProjectHandle, metaData.ObjectGuid))
                UpdateMaxTappetValueOfTrackGroup(metaData.ProjectHandle, metaData.ObjectGuid, trackProperties.MaxTappets);

              if (Common.IsPartOfTappetRef(metaData.ProjectHandle, metaData.ObjectGuid))
                UpdateMaxTappetValueOfTappetRef(metaData.ProjectHandle, metaData.ObjectGuid, trackProperties.MaxTappets);
            }

            // Pushes the track's new actual range into each containing tappet reference.
            if (xScaleActualRangeChanged)
              UpdateActualMinMaxSettingsOfTappetRef(metaData.ProjectHandle, metaData.ObjectGuid, trackProperties);
          }
        }

        // Runs even when the update of linked objects was refused, so the track's own changes are
        // still saved.
        dataFacade.SavePlcData(
              validationHandle,
              TrackType.TappetTrack,
              dataStorageHandlers.ToArray()
        );

        // Reset on both sides of the reload loop; the finally repeats the reset even if a reload
        // throws.
        Common.ResetReloadedEditorsList();

        try
        {
          foreach (DataStorageHandler dataStorageHandler in dataStorageHandlers.OfType<DataStorageHandler>())
          {
            Common.ReloadEditorsOnce(dataStorageHandler.ProjectHandle, dataStorageHandler.ObjectGuid);
          }
        }
        finally
        {
          // Always reset the guard, even if exception occurs
          Common.ResetReloadedEditorsList();
        }
      }
      finally
      {
        // Released in finally, so an exception during one save does not block every later save.
        isSaving = false;
      }
    }

    /// <summary>
    /// This function calculates if the maxtappet value change allowed by any tappet reference
    /// </summary>
    /// <param name="projectHandle"></param>
    /// <param name="objectGuid"></param>
    /// <param name="maxTappet"></param>
    /// <returns></returns>
    static bool IsMaxTappetValueAllowToChange(int projectHandle, Guid objectGuid, int maxTappet)
    {
      // Returns false at the first containing tappet reference whose MaximumAmountOfTappets is
      // below maxTappet, after showing a message; objects that are not ITappetRef are skipped.
      // Example: with a reference maximum of 16, a value of 20 gives false and 16 gives true.
      IObjectManager objectManager = Common.ObjectManager;

      List<Guid> tappetRefObjectGuids = Common.GetTappetRefsContainingTappetTrack(projectHandle, objectGuid);

      foreach (Guid tappetRefObjectRefGuid in tappetRefObjectGuids)
      {
        ITappetRef tappetRefData = objectManager.GetObjectToRead(projectHandle, tappetRefObjectRefGuid).Object as ITappetRef;

        if ((tappetRefData != null) && (maxTappet > tappetRefData.MaximumAmountOfTappets))
        {
          MessageBox.Show(Resources.MaxTappetLimitAtTappetRef);
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// This function updates the maxtappet value of tappet reference
    /// </summary>
    /// <param name="projectHandle"></param>
    /// <param name="objectGuid"></param>
    /// <param name="maxTappets"></param>
    static void UpdateMaxTappetValueOfTappetRef(int projectHandle, Guid objectGuid, int maxTappets)
    {
      IObjectManager objectManager = Common.ObjectManager;

      List<Guid> tappetRefObjectGuids = Common.GetTappetRefsContainingTappetTrack(projectHandle, objectGuid);

      foreach (Guid tappetRefObjectRefGuid in tappetRefObjectGuids)
      {
        ITappetRef tappetRefData = objectManager.GetObjectToRead(projectHandle, tappetRefObjectRefGuid).Object as ITappetRef;
        // Each containing reference updates its own entry for this track; the null-conditional
        // skips objects that are not ITappetRef.
        tappetRefData?.UpdateMaxTappet(objectGuid, maxTappets, tappetRefObjectRefGuid);
      }
    }

    private static void UpdateActualMinMaxSettingsOfTappetRef(int projectHandle, Guid objectGuid, ITappetTrack tappetTrackFile)
    {
      IObjectManager objectManager = Common.ObjectManager;

      List<Guid> tappetRefObjectGuids = Common.GetTappetRefsContainingTappetTrack(projectHandle, objectGuid);

      foreach (Guid tappetRefObjectRefGuid in tappetRefObjectGuids)
      {
        // Copies the actual range already set on the track, so it must run after SaveObject
        // assigns XScaleActualRangeMin and XScaleActualRangeMax.
        if (objectManager.GetObjectToRead(projectHandle, tappetRefObjectRefGuid).Object is ITappetRef tappetRefData)
        {
          tappetRefData.XScaleActualRangeMin = tappetTrackFile.XScaleActualRangeMin;
          tappetRefData.XScaleActualRangeMax = tappetTrackFile.XScaleActualRangeMax;
        }
      }
    }

    private static void UpdateMaxTappetValueOfTrackGroup(int projectHandle, Guid objectGuid, int maxTappets)
    {
      IObjectManager objectManager = Common.ObjectManager;

      List<Guid> trackGroupObjectGuids = Common.GetTrackGroupsContainingTappetTrack(projectHandle, objectGuid);

      foreach (Guid trackGroupRefGuid in trackGroupObjectGuids)
      {
        ITrackGroup trackGroupData = objectManager.GetObjectToRead(projectHandle, trackGroupRefGuid).Object as ITrackGroup;
        // Same update as for tappet references, applied to each track group that contains the
        // track.
        trackGroupData?.UpdateMaxTappet(objectGuid, maxTappets, trackGroupRefGuid);
      }
    }

    /// <summary>
    /// IEditor members left empty; loading and saving go through ReloadObject and SaveObject
    /// against the wrapped editor.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid) { }
    public void Reload() { }
    public void Save(bool bCommit) { }

    private void CreateTappetRefCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // The reference name and reloadable options can be edited only while creation is checked.
      TappetRefPropertiesPanel.Enabled = CreateTappetRefCheckBox.Checked;
    }

    private void cmbXUnit_SelectedValueChanged(object sender, EventArgs e)
    {
      // Rebuilt from the template captured in the constructor; for a DropDownList combo, Text is
      // the selected item's text.
      refVelUnitLabel.Text = refVelUnitTemplate.Replace("<unit>", cmbXUnit.Text);
    }

    #region IHasAssociatedOnlineHelpTopic members
    public string GetOnlineHelpKeyword() => null;

    public string GetOnlineHelpUrl() => @"LanrovelCamEditor.chm::/LanrovelCamEditor_100130a.html#wp1086114";
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls and applies localized layout and text from the resources; the unit list
    /// items also come from the resources, so the index that Load selects depends on their order
    /// there.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TappetTrackAddWizardPage));
      txtMaxTappets = new TextBox();
      label11 = new Label();
      cmbXUnit = new ComboBox();
      label5 = new Label();
      txtXMax = new TextBox();
      label4 = new Label();
      txtXMin = new TextBox();
      label3 = new Label();
      label2 = new Label();
      label1 = new Label();
      txtName = new TextBox();
      TappetRefAssistantPanel = new Panel();
      TappetRefBoxPanel = new Panel();
      TappetRefPropertiesPanel = new Panel();
      ReloadableCheckbox = new CheckBox();
      TappetRefNameTextBox = new TextBox();
      label6 = new Label();
      label7 = new Label();
      CreateTappetRefCheckBox = new CheckBox();
      label12 = new Label();
      txtReferenceVelocity = new TextBox();
      refVelUnitLabel = new Label();
      TappetRefAssistantPanel.SuspendLayout();
      TappetRefBoxPanel.SuspendLayout();
      TappetRefPropertiesPanel.SuspendLayout();
      SuspendLayout();
      //
      // txtMaxTappets
      //
      resources.ApplyResources(txtMaxTappets, "txtMaxTappets");
      txtMaxTappets.Name = "txtMaxTappets";
      //
      // label11
      //
      resources.ApplyResources(label11, "label11");
      label11.Name = "label11";
      //
      // cmbXUnit
      //
      cmbXUnit.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbXUnit.FormattingEnabled = true;
      cmbXUnit.Items.AddRange(new object[] {
        resources.GetString("cmbXUnit.Items"),
        resources.GetString("cmbXUnit.Items1"),
        resources.GetString("cmbXUnit.Items2"),
        resources.GetString("cmbXUnit.Items3"),
        resources.GetString("cmbXUnit.Items4"),
        resources.GetString("cmbXUnit.Items5"),
        resources.GetString("cmbXUnit.Items6"),
        resources.GetString("cmbXUnit.Items7")});
      resources.ApplyResources(cmbXUnit, "cmbXUnit");
      cmbXUnit.Name = "cmbXUnit";
      cmbXUnit.SelectedValueChanged += cmbXUnit_SelectedValueChanged;
      //
      // label5
      //
      resources.ApplyResources(label5, "label5");
      label5.Name = "label5";
      //
      // txtXMax
      //
      resources.ApplyResources(txtXMax, "txtXMax");
      txtXMax.Name = "txtXMax";
      //
      // label4
      //
      resources.ApplyResources(label4, "label4");
      label4.Name = "label4";
      //
      // txtXMin
      //
      resources.ApplyResources(txtXMin, "txtXMin");
      txtXMin.Name = "txtXMin";
      //
      // label3
      //
      resources.ApplyResources(label3, "label3");
      label3.Name = "label3";
      //
      // label2
      //
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      //
      // label1
      //
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      //
      // txtName
      //
      resources.ApplyResources(txtName, "txtName");
      txtName.Name = "txtName";
      //
      // TappetRefAssistantPanel
      //
      TappetRefAssistantPanel.Controls.Add(TappetRefBoxPanel);
      resources.ApplyResources(TappetRefAssistantPanel, "TappetRefAssistantPanel");
      TappetRefAssistantPanel.Name = "TappetRefAssistantPanel";
      //
      // TappetRefBoxPanel
      //
      TappetRefBoxPanel.BackColor = SystemColors.ControlLight;
      TappetRefBoxPanel.Controls.Add(TappetRefPropertiesPanel);
      TappetRefBoxPanel.Controls.Add(CreateTappetRefCheckBox);
      resources.ApplyResources(TappetRefBoxPanel, "TappetRefBoxPanel");
      TappetRefBoxPanel.Name = "TappetRefBoxPanel";
      //
      // TappetRefPropertiesPanel
      //
      TappetRefPropertiesPanel.Controls.Add(ReloadableCheckbox);
      TappetRefPropertiesPanel.Controls.Add(TappetRefNameTextBox);
      TappetRefPropertiesPanel.Controls.Add(label6);
      TappetRefPropertiesPanel.Controls.Add(label7);
      resources.ApplyResources(TappetRefPropertiesPanel, "TappetRefPropertiesPanel");
      TappetRefPropertiesPanel.Name = "TappetRefPropertiesPanel";
      //
      // ReloadableCheckbox
      //
      resources.ApplyResources(ReloadableCheckbox, "ReloadableCheckbox");
      ReloadableCheckbox.Name = "ReloadableCheckbox";
      ReloadableCheckbox.UseVisualStyleBackColor = true;
      //
      // TappetRefNameTextBox
      //
      resources.ApplyResources(TappetRefNameTextBox, "TappetRefNameTextBox");
      TappetRefNameTextBox.Name = "TappetRefNameTextBox";
      //
      // label6
      //
      resources.ApplyResources(label6, "label6");
      label6.Name = "label6";
      //
      // label7
      //
      resources.ApplyResources(label7, "label7");
      label7.Name = "label7";
      //
      // CreateTappetRefCheckBox
      //
      resources.ApplyResources(CreateTappetRefCheckBox, "CreateTappetRefCheckBox");
      CreateTappetRefCheckBox.Name = "CreateTappetRefCheckBox";
      CreateTappetRefCheckBox.UseVisualStyleBackColor = true;
      CreateTappetRefCheckBox.CheckedChanged += CreateTappetRefCheckBox_CheckedChanged;
      //
      // label12
      //
      resources.ApplyResources(label12, "label12");
      label12.Name = "label12";
      //
      // txtReferenceVelocity
      //
      resources.ApplyResources(txtReferenceVelocity, "txtReferenceVelocity");
      txtReferenceVelocity.Name = "txtReferenceVelocity";
      //
      // refVelUnitLabel
      //
      resources.ApplyResources(refVelUnitLabel, "refVelUnitLabel");
      refVelUnitLabel.Name = "refVelUnitLabel";
      //
      // TappetTrackAddWizardPage
      //
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(refVelUnitLabel);
      Controls.Add(txtReferenceVelocity);
      Controls.Add(label12);
      Controls.Add(TappetRefAssistantPanel);
      Controls.Add(txtMaxTappets);
      Controls.Add(label11);
      Controls.Add(cmbXUnit);
      Controls.Add(label5);
      Controls.Add(txtXMax);
      Controls.Add(label4);
      Controls.Add(txtXMin);
      Controls.Add(label3);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(txtName);
      Name = "TappetTrackAddWizardPage";
      TappetRefAssistantPanel.ResumeLayout(false);
      TappetRefBoxPanel.ResumeLayout(false);
      TappetRefBoxPanel.PerformLayout();
      TappetRefPropertiesPanel.ResumeLayout(false);
      TappetRefPropertiesPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
