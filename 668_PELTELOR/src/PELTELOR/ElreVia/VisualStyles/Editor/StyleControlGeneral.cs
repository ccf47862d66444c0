/*
 * Shows the general data of a style model on an editor tab: name, company, version, the partial
 * flag, the base style and an informational visualization profile. Each user edit becomes an
 * undoable action through the parent control's PerformUndoAction. SetModel either clears every
 * control, with _bDuringReset set, or fills them from the model through the Refresh helpers and
 * the combo fill methods. Every change handler compares the control value with the data model and
 * posts an action only when the two differ. Because of this, refreshes that write the model value
 * back into a control create no new actions. A base style can also be picked from a file, and the
 * user may be asked to install that file into the internal repository source.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Controls.Common;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualElemRepository.Profiles;
  using PELTELOR.ElreVia.VisualStyles.Editor;
  using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
  using PELTELOR.ElreVia.Utilities;

  using PELTELOR.ElreVia.VisualStyles.Resources;

  /// <summary>
  /// Contains all controls for the <see cref="PELTELOR.ElreVia.VisualStyles.Editor.StyleEditorForm"/> on the "General"-tab.
  /// </summary>
  public class StyleControlGeneral : UserControl, IStyleModelDisplayControl, IHostModelDisplayControl
  {
    /// <summary>
    /// Null while no style is shown. DataModel dereferences it, so code that reads DataModel needs
    /// a model to be set.
    /// </summary>
    private StyleModel _model;
    private StyleControl _parentControl;
    /// <summary>
    /// True only while SetModel(null) clears the controls. Every change handler checks it, so
    /// clearing raises no undo actions and never reads DataModel, which would fail with _model
    /// null.
    /// </summary>
    private bool _bDuringReset;
    //can be used to enforce a reassignment of the base style, because it is basically the same but the visu profile changed
    private bool _forceReassignBase;

    private IContainer components;
    private Label label1;
    private TextBoxUndoRedoByEditor _tbCompany;
    private TextBoxUndoRedoByEditor _tbVersion;
    private Label label2;
    private TextBoxUndoRedoByEditor _tbName;
    private Label label3;
    private Label label4;
    private ErrorProvider _errorProvider;
    private GroupBox groupBox2;
    private Label label6;
    private ComboBox _visuProfileSelection;
    private Label label5;
    private GroupBox groupBox1;
    private GroupBox groupBox3;
    private LinkLabel _llFromFile;
    private CheckBox _cbPartialStyle;
    private Label label7;
    private ComboBox _cbBaseStyle;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="parent"></param>
    public StyleControlGeneral(StyleControl parent)
    {
      if (parent == null)
      {
        throw new ArgumentNullException("parent");
      }

      // Must run before SetModel(null), because the reset writes to the text boxes and combos that
      // InitializeComponent creates.
      InitializeComponent();
      _parentControl = parent;

      // restore "reset"-state of displayed data
      SetModel(null);
    }

    #region --[ interface IHostModelDisplayControl implementation ]--

    /// <summary>
    /// This method is part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// It lets the control know that it should update the shown data based on that
    /// information in the supplied <see cref="IHostContentModel"/>.
    /// If this is the control currently displayed to the user, the control must repaint immediately.
    /// </summary>
    public void SetModel(IHostContentModel model)
    {
      // The as-cast treats null, and any model that is not a StyleModel, as no model, which clears
      // the display.
      _model = model as StyleModel;

      if (_model == null)
      {
        // reset displayed data
        try
        {
          _bDuringReset = true;

          ResetTextControl(_tbName);
          ResetTextControl(_tbVersion);
          ResetTextControl(_tbCompany);
          _visuProfileSelection.Items.Clear();
          _cbBaseStyle.Items.Clear();
        }
        finally
        {
          _bDuringReset = false;
        }
      }
      else
      {
        // FillBaseStylesCombo must come before RefreshBaseStyle. AssignBaseStyleFromString
        // searches the combo items and uses index 0, which is the NoStyleItem the fill adds. These
        // refreshes run outside _bDuringReset, so they raise change events, but the values equal
        // the model and no action is posted.
        RefreshName();
        RefreshCompany();
        RefreshVersion();
        RefreshPartialState();
        FillBaseStylesCombo();
        RefreshBaseStyle();

        // Index 0 is a NoVisuProfileItem; every other item is a plain profile name string, in
        // reversed order. The selection handler relies on this: any item that is not a string
        // means no profile.
        _visuProfileSelection.Items.Clear();
        _visuProfileSelection.Items.Add(new NoVisuProfileItem());

        foreach (var visuProfile in APEnvironment.VisualizationProfileMgr.AvailableProfiles.Reversed())
        {
          _visuProfileSelection.Items.Add(visuProfile.Name);
        }

        // Setting the selection here raises _visuProfileSelection_SelectedIndexChanged, which
        // writes the matching profile, or null, back into the model.
        if (_model.InformationalVisuProfile == null)
        {
          _visuProfileSelection.SelectedIndex = 0;
        }
        else
        {
          _visuProfileSelection.SelectedItem = _model.InformationalVisuProfile.Profile.Name;
        }
      }
    }

    /// <summary>
    /// This property is part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// It returns a reference to the parent <see cref="IHostControl"/> for the control.
    /// </summary>
    public IHostControl ParentControl
    {
      get { return _parentControl; }
    }

    /// <summary>
    /// Part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// Always <b>false</b>.
    /// </summary>
    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      return false;
    }

    /// <summary>
    /// Part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// Always throws, never known that it could be called.
    /// </summary>
    public void ExecuteStandardCommand(Guid commandGuid)
    {
      throw new InvalidOperationException("Unexpected call to StyleControlGeneral.ExecuteStandardCommand for " + commandGuid.ToString());
    }

    /// <summary>
    /// Part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// no-op implementation.
    /// </summary>
    public void BeginUpdate()
    {
      
    }

    /// <summary>
    /// Part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IHostModelDisplayControl"/>.
    /// no-op implementation.
    /// </summary>
    public void EndUpdate()
    {

    }

    /// <summary>
    /// Part of <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.IInplaceDisplayControl"/>.
    /// no-op implementation.
    /// </summary>
    public void ExecuteOptionalDeferredActions()
    {

    }
    #endregion

    #region --[ private helpers ]--

    private StyleDataModel DataModel
    {
      get { return _model.DataModel; }
    }

    /// <summary>
    /// Writing Text raises TextChanged on the box. The message is shown through the ErrorProvider,
    /// where null clears the icon. Read-only is shown by disabling the box.
    /// </summary>
    private void FillTextControl(TextBox tb, string stText, string stErrorMsg, bool bReadOnly)
    {
      tb.Text = stText;
      tb.Enabled = !bReadOnly;
      _errorProvider.SetError(tb, stErrorMsg);
    }

    private void ResetTextControl(TextBox tb)
    {
      FillTextControl(tb, string.Empty, null, true);
    }

    #region --[ event handlers for TextBoxes ]--

    //need to use TextChanged event, because simple TextBoxes (not editor by IDE) don't react to PropertyChanged event

    private void _tbCompany_TextChanged(object sender, EventArgs e)
    {
      // After a refresh the box holds DataModel.Company, so the equal-text check stops an action.
      // A user edit posts the new and old values together, so undo can restore the old one. Name
      // and version follow the same pattern.
      if (!_bDuringReset && _tbCompany.Text != DataModel.Company)
      {
        _parentControl.PerformUndoAction(new AssignCompanyAction(this, _tbCompany.Text, DataModel.Company));
      }
    }

    private void _tbName_TextChanged(object sender, EventArgs e)
    {
      if (!_bDuringReset && _tbName.Text != DataModel.Name)
      {
        _parentControl.PerformUndoAction(new AssignNameAction(this, _tbName.Text, DataModel.Name));
      }
    }

    private void _tbVersion_TextChanged(object sender, EventArgs e)
    {
      if (!_bDuringReset && _tbVersion.Text != DataModel.VersionString)
      {
        _parentControl.PerformUndoAction(new AssignVersionAction(this, _tbVersion.Text, DataModel.VersionString));
      }
    }
    #endregion

    private void _cbBaseStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Every item this combo holds implements IStyleListItem (NoStyleItem, StyleItem,
      // UnavailableStyleItem), so the cast succeeds whenever an item is selected.
      var selItem = _cbBaseStyle.SelectedItem as IStyleListItem;

      if (!_bDuringReset)
      {
        // _forceReassignBase posts the action even when the display name is unchanged. Example:
        // the current base is "Blue" and a file whose identification is also "Blue" is picked;
        // without the flag, nothing would be posted.
        if (DataModel.BaseDisplayName != selItem.DisplayNameToStore
          || _forceReassignBase)
        {
          _parentControl.PerformUndoAction(new AssignBaseStyleAction(this, selItem.DisplayNameToStore, DataModel.BaseDisplayName));
        }
      }
    }

    private void _cbPartialStyle_CheckedChanged(object sender, EventArgs e)
    {
      // The guard is the same as for the text boxes. RefreshPartialState writes the model value,
      // so only a real toggle posts an action.
      if (!_bDuringReset && _cbPartialStyle.Checked != DataModel.Partial)
      {
        _parentControl.PerformUndoAction(new AssignPartialStyleAction(this, _cbPartialStyle.Checked, DataModel.Partial));
      }
    }

    private void _llFromFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.DefaultExt = "visustyle.xml";
      dlg.SupportMultiDottedExtensions = true;
      dlg.Filter = Strings.InstallStylesDialogFilter;
      dlg.Title = Strings.SelectAsBase;

      // This fixed Guid keys the saved dialog state, so RestoreState and StoreState refer to the
      // same entry. State is stored only when the dialog closes with OK.
      Guid dlgId = new Guid("{C0077805-D1C9-41E8-8131-B8F516A9338F}");

      FileDialogHelper.RestoreState(dlg, dlgId);
      if (dlg.ShowDialog(this) == DialogResult.OK)
      {
        FileDialogHelper.StoreState(dlg, dlgId);

        try
        {
          // Only the identification is parsed from the file. If the repository finds no style for
          // it, the user is offered an install of the chosen file before it is used as base.
          IVisualizationStyleIdentification identToUse = StylesParser.ParseFileIdentOnly(dlg.FileName);
          IRepositorySource existRepo;
          if (null == Repository.Singleton.FindStyleUnchecked(identToUse, out existRepo))
          {
            //not cool. clicked on "browse from file" for a file which is not installed, but its identification is.
            //encourage the user to install it instead.
            PromptedInstall(dlg.FileName);
          }

          //offer the new style anyway for base, but allow this if a similar style is selected (e.g. neutral/blue)
          try
          {
            // The flag stays set while the combo is refilled and the file's display name is
            // selected, so the selection handler posts an action even for an equal name. The
            // finally block resets it, so later selections compare normally.
            _forceReassignBase = true;
            FillBaseStylesCombo();
            AssignBaseStyleFromString(identToUse.DisplayName);
          }
          finally
          {
            _forceReassignBase = false;
          }
        }
        catch (Exception ex)
        {
          // Exceptions from parsing, lookup, installing or assigning the base style all end here
          // and are shown to the user as an error message.
          APEnvironment.Engine.MessageService.Error(ex.Message);
        }
      }
    }

    #endregion

    #region --[ internal helpers, for use by NIs ]--

    internal void RefreshCompany()
    {
      // The Refresh helpers push the model value, its validation message and the read-only state
      // into the controls. They are internal, and the assign actions are handed this control in
      // their constructors.
      FillTextControl(_tbCompany, DataModel.Company, DataModel.CheckCompanyValid(), _model.ReadOnly);
    }

    internal void RefreshName()
    {
      FillTextControl(_tbName, DataModel.Name, DataModel.CheckNameValid(), _model.ReadOnly);
    }

    internal void RefreshVersion()
    {
      FillTextControl(_tbVersion, DataModel.VersionString, DataModel.CheckVersionValid(), _model.ReadOnly);
    }
    
    internal void RefreshBaseStyle()
    {
      // Depends on the combo already holding the installed styles; otherwise every name would be
      // added as not installed.
      AssignBaseStyleFromString(DataModel.BaseDisplayName);

      // A read-only model disables both the combo and the from-file link, so neither path can post
      // a base style action.
      _cbBaseStyle.Enabled = !_model.ReadOnly;
      _llFromFile.Enabled = !_model.ReadOnly;
    }

    internal void RefreshPartialState()
    {
      _cbPartialStyle.Checked = DataModel.Partial;
      _cbPartialStyle.Enabled = !_model.ReadOnly;
    }
    #endregion

    #region --[ listbox/combobox source management ]--

    /// <summary>
    /// common base for items that refer to a style by its display name.
    /// </summary>
    abstract class BaseStyleItem : IStyleListItem
    {
      /// <summary>
      /// The display name is the item's whole identity. Equals and GetHashCode use only this name,
      /// so a freshly built item matches an existing one in Items.Contains and SelectedItem.
      /// </summary>
      private string _style;

      internal BaseStyleItem(string styleDisplayName)
      {
        _style = styleDisplayName;
      }

      public override int GetHashCode()
      {
        return _style.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        var asIt = obj as BaseStyleItem;
        return asIt != null && asIt._style == _style;
      }

      public string DisplayNameToStore
      {
        get { return _style; }
      }
    }

    class StyleItem : BaseStyleItem
    {
      internal StyleItem(string styleDisplayName) : base(styleDisplayName) { }

      public override string ToString()
      {
        return DisplayNameToStore;
      }

      /// <summary>
      /// Equals also checks the type, so StyleItem("A") never equals UnavailableStyleItem("A"). A
      /// name therefore shows either as installed or with the not-installed marker, depending on
      /// which kind is in the list.
      /// </summary>
      public override bool Equals(object obj)
      {
        var asIt = obj as StyleItem;
        return asIt != null && base.Equals(asIt);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode();
      }
    }

    class UnavailableStyleItem : BaseStyleItem
    {
      internal UnavailableStyleItem(string styleDisplayName) : base(styleDisplayName) { }

      public override string ToString()
      {
        // Shows the name followed by the localized not-installed text in angle brackets, while
        // DisplayNameToStore keeps the bare name for the model.
        return string.Format("{0} <{1}>", DisplayNameToStore, Strings.NotInstalled);
      }

      public override bool Equals(object obj)
      {
        var asIt = obj as UnavailableStyleItem;
        return asIt != null && base.Equals(asIt);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode();
      }
    }

    /// <summary>
    /// Stands for "no base style" and stores an empty string. AssignBaseStyleFromString maps null
    /// or empty back to index 0, where FillBaseStylesCombo puts this item.
    /// </summary>
    class NoStyleItem : IStyleListItem
    {
      public string DisplayNameToStore
      {
        get { return string.Empty; }
      }

      public override string ToString()
      {
        return Strings.None;
      }
    }

    /// <summary>
    /// It is not a string, so when it is selected the profile handler reads null and clears the
    /// model's profile.
    /// </summary>
    class NoVisuProfileItem
    {
      public override string ToString()
      {
        return Strings.NoVisuProfile;
      }
    }

    void AssignBaseStyleFromString(string style)
    {
      if (string.IsNullOrEmpty(style))
      {
        _cbBaseStyle.SelectedIndex = 0 ;
      }
      else
      {
        //if we can find our style in the list, it's available an can be selected directly.
        //if not, show its name with a marker that it's not available currently.
        if (_cbBaseStyle.Items.Contains(new StyleItem(style)))
        {
          _cbBaseStyle.SelectedItem = new StyleItem(style);
        }
        else
        {
          //maybe already contained because it's unavailable, and another style refers to the same base
          if (!_cbBaseStyle.Items.Contains(new UnavailableStyleItem(style)))
          {
            _cbBaseStyle.Items.Add(new UnavailableStyleItem(style));
          }
          _cbBaseStyle.SelectedItem = new UnavailableStyleItem(style);
        }
      }
    }

    void FillBaseStylesCombo()
    {
      // Clearing first means each call rebuilds the list: index 0 holds NoStyleItem, followed by
      // one StyleItem per available style from StyleListHelper.
      _cbBaseStyle.Items.Clear();
      _cbBaseStyle.Items.Add(new NoStyleItem());
      var helper = new StyleListHelper();
      foreach (var existingStyle in helper.GetAllAvailableStyles(null, false, true))
      {
        _cbBaseStyle.Items.Add(new StyleItem(existingStyle.DisplayNameToStore));
      }
    }
    #endregion

    private void _visuProfileSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_bDuringReset)
      {
        // The profile is written directly to the model and no undo action is posted; the selection
        // is informational only.
        string selection = _visuProfileSelection.SelectedItem as string;
        
        if (selection == null)
        {
          _model.InformationalVisuProfile = null;
        }
        else
        {
          _model.InformationalVisuProfile = Utilities.FindVisuProfileByName(selection);
        }

        //no action allowed
      }
    }

    private IRepositorySource GetSystemRepository()
    {
      // Returns the first source flagged Internal, or null when none is. The result is passed
      // straight to InstallVisualizationStyle.
      foreach (var source in Repository.Singleton.Sources)
      {
        if (source.Internal) return source;
      }

      return null;
    }

    private void PromptedInstall(string file)
    {
      // Yes is the default answer. The wait cursor is reset in finally, so an install exception
      // still restores the cursor before it reaches the catch in _llFromFile_LinkClicked.
      if (PromptResult.Yes == APEnvironment.Engine.MessageService.Prompt(
        Strings.SelectedBaseStyleNotInstalledPrompt,
        PromptChoice.YesNo,
        PromptResult.Yes))
      {
        try
        {
          Cursor = Cursors.WaitCursor;
          Repository.Singleton.InstallVisualizationStyle(GetSystemRepository(), file);
        }
        finally
        {
          Cursor = Cursors.Default;
        }
      }
    }

    #region --[ designer ]--

    /// <summary>
    /// The ErrorProvider was created inside components, so disposing the container also releases
    /// it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout from resources and wires the change handlers. From this point on, writes
    /// to the text boxes, combos and checkbox raise those handlers, which is why the reset needs
    /// _bDuringReset.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleControlGeneral));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._tbName = new TextBoxUndoRedoByEditor();
      this._tbCompany = new TextBoxUndoRedoByEditor();
      this._tbVersion = new TextBoxUndoRedoByEditor();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.label6 = new System.Windows.Forms.Label();
      this._visuProfileSelection = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this._cbBaseStyle = new System.Windows.Forms.ComboBox();
      this._llFromFile = new System.Windows.Forms.LinkLabel();
      this._cbPartialStyle = new System.Windows.Forms.CheckBox();
      this.label7 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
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
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // _tbName
      // 
      resources.ApplyResources(this._tbName, "_tbName");
      this._errorProvider.SetIconAlignment(this._tbName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbName.IconAlignment"))));
      this._tbName.Name = "_tbName";
      this._tbName.TextChanged += new System.EventHandler(this._tbName_TextChanged);
      // 
      // _tbCompany
      // 
      resources.ApplyResources(this._tbCompany, "_tbCompany");
      this._errorProvider.SetIconAlignment(this._tbCompany, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbCompany.IconAlignment"))));
      this._tbCompany.Name = "_tbCompany";
      this._tbCompany.TextChanged += new System.EventHandler(this._tbCompany_TextChanged);
      // 
      // _tbVersion
      // 
      resources.ApplyResources(this._tbVersion, "_tbVersion");
      this._errorProvider.SetIconAlignment(this._tbVersion, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbVersion.IconAlignment"))));
      this._tbVersion.Name = "_tbVersion";
      this._tbVersion.TextChanged += new System.EventHandler(this._tbVersion_TextChanged);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this._tbName);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this._tbCompany);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this._tbVersion);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this.label6);
      this.groupBox2.Controls.Add(this._visuProfileSelection);
      this.groupBox2.Controls.Add(this.label5);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // _visuProfileSelection
      // 
      resources.ApplyResources(this._visuProfileSelection, "_visuProfileSelection");
      this._visuProfileSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._visuProfileSelection.FormattingEnabled = true;
      this._visuProfileSelection.Name = "_visuProfileSelection";
      this._visuProfileSelection.SelectedIndexChanged += new System.EventHandler(this._visuProfileSelection_SelectedIndexChanged);
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // groupBox3
      // 
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Controls.Add(this._cbBaseStyle);
      this.groupBox3.Controls.Add(this._llFromFile);
      this.groupBox3.Controls.Add(this._cbPartialStyle);
      this.groupBox3.Controls.Add(this.label7);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // _cbBaseStyle
      // 
      resources.ApplyResources(this._cbBaseStyle, "_cbBaseStyle");
      this._cbBaseStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cbBaseStyle.FormattingEnabled = true;
      this._cbBaseStyle.Name = "_cbBaseStyle";
      this._cbBaseStyle.SelectedIndexChanged += new System.EventHandler(this._cbBaseStyle_SelectedIndexChanged);
      // 
      // _llFromFile
      // 
      resources.ApplyResources(this._llFromFile, "_llFromFile");
      this._llFromFile.Name = "_llFromFile";
      this._llFromFile.TabStop = true;
      this._llFromFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._llFromFile_LinkClicked);
      // 
      // _cbPartialStyle
      // 
      resources.ApplyResources(this._cbPartialStyle, "_cbPartialStyle");
      this._cbPartialStyle.Name = "_cbPartialStyle";
      this._cbPartialStyle.UseVisualStyleBackColor = true;
      this._cbPartialStyle.CheckedChanged += new System.EventHandler(this._cbPartialStyle_CheckedChanged);
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // StyleControlGeneral
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.MinimumSize = new System.Drawing.Size(515, 289);
      this.Name = "StyleControlGeneral";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
	}
}
