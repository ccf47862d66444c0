/*
 * Provides the load-and-save page of the options dialog and the static store behind its settings.
 * OptionEditor creates an OptionControl for the options framework, and later hands the same
 * control back to Save. OptionControl fills its widgets from OptionsHelper in OnLoad and writes
 * them back in Save. OptionsHelper reads and writes typed values under fixed subkeys of the option
 * storage, and falls back to a default when a value is absent or of the wrong type. Its static
 * constructor also hooks the project-created and project-loaded events, so that the stored
 * compression level is applied to each project.
 */
namespace PELTELOR.ElreVia.FileCommands {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Options;

    /// <summary>
    /// Options page whose widgets map one-to-one onto OptionsHelper properties. Values are copied
    /// in once in OnLoad and copied out only in Save, so edits made between the two are not stored
    /// until Save runs.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_options_load_save.htm")]
    [AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/options_load_and_save.htm")]
    public class OptionControl : UserControl {

        /// <summary>
        /// Turns auto-save on or off; UpdateControlStates enables _autoSaveUpDown only while this
        /// is checked.
        /// </summary>
        private CheckBox _autoSaveCheckBox;
        /// <summary>
        /// Auto-save interval, limited to 1 through 1440 in InitializeComponent.
        /// </summary>
        private NumericUpDown _autoSaveUpDown;
        private Label _autoSaveLabel;
        private Label _atStartupLabel;
        /// <summary>
        /// Its item order must match the index mapping in AtStartupToIndex and IndexToAtStartup.
        /// </summary>
        private ComboBox _atStartupComboBox;
        private CheckBox _createBackupCheckBox;
        /// <summary>
        /// Shown only while the start-up choice is ShowStartPage.
        /// </summary>
        private TextBox _newsPageTextBox;
        private Label _newsPageLabel;
        private Button _advancedSettingsButton;
        private CheckBox _saveBeforeBuildCheckBox;
        private CheckBox _ckbCreateProjectRecoveryInformation;
        /// <summary>
        /// Designer container; disposed in Dispose if it was ever created.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label _lbWarningCreateProjectRecoveryInformation;

        public OptionControl() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Copies every widget into OptionsHelper and returns true in every case, leaving stMessage
        /// and failedControl as they were. The start-up choice goes through IndexToAtStartup, so a
        /// missing selection (-1) is stored as ShowStartPage.
        /// </summary>
        public bool Save( ref string stMessage, ref Control failedControl ) {
            OptionsHelper.CreateBackup = _createBackupCheckBox.Checked;
            OptionsHelper.AutoSave = _autoSaveCheckBox.Checked;
            // The control's decimal Value is truncated to int. With no decimal places set, it
            // holds a whole number from 1 to 1440.
            OptionsHelper.AutoSaveInterval = (int) _autoSaveUpDown.Value;
            OptionsHelper.AtStartup = IndexToAtStartup(_atStartupComboBox.SelectedIndex);
            OptionsHelper.SaveBeforeBuild = _saveBeforeBuildCheckBox.Checked;
            OptionsHelper.NewsPage = _newsPageTextBox.Text;
            OptionsHelper.CreateRecoveryInformation = _ckbCreateProjectRecoveryInformation.Checked;
            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // Only disposes managed components when called from Dispose(), not from a finalizer.
            if( disposing ) {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The base call runs first so that Load handlers see the control in its initial state; the
        /// stored options are then pushed into the widgets.
        /// </summary>
        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );
            _createBackupCheckBox.Checked = OptionsHelper.CreateBackup;
            _autoSaveCheckBox.Checked = OptionsHelper.AutoSave;
            // The stored interval must lie within the 1 to 1440 range of the NumericUpDown, which
            // rejects values outside that range. The default of 10 returned by OptionsHelper fits.
            _autoSaveUpDown.Value = OptionsHelper.AutoSaveInterval;
            // Setting SelectedIndex raises SelectedIndexChanged and so already runs
            // UpdateControlStates once, before the remaining widgets are filled.
            _atStartupComboBox.SelectedIndex = AtStartupToIndex(OptionsHelper.AtStartup);
            _saveBeforeBuildCheckBox.Checked = OptionsHelper.SaveBeforeBuild;
            _newsPageTextBox.Text = OptionsHelper.NewsPage;
            _ckbCreateProjectRecoveryInformation.Checked = OptionsHelper.CreateRecoveryInformation;
            // Runs again after all widgets are filled, so the enabled and visible states match the
            // final values.
            UpdateControlStates();
        }

        /// <summary>
        /// Maps the enum to the combo box position, for example ShowEmptyEnvironment to 3.
        /// ShowStartPage and any value not listed both map to 4, the last item.
        /// </summary>
        private int AtStartupToIndex( AtStartup2 atStartup ) {
            switch (atStartup) {
                case AtStartup2.LoadLastLoadedProject:
                    return 0;
                case AtStartup2.ShowOpenProjectDialogBox:
                    return 1;
                case AtStartup2.ShowNewProjectDialogBox:
                    return 2;
                case AtStartup2.ShowEmptyEnvironment:
                    return 3;
                case AtStartup2.ShowStartPage:
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Inverse of AtStartupToIndex. Any index outside 0 to 3, including -1 for no selection,
        /// yields ShowStartPage, so both directions agree on the fallback.
        /// </summary>
        private AtStartup2 IndexToAtStartup( int nIndex ) {
            switch (nIndex) {
                case 0:
                    return AtStartup2.LoadLastLoadedProject;
                case 1:
                    return AtStartup2.ShowOpenProjectDialogBox;
                case 2:
                    return AtStartup2.ShowNewProjectDialogBox;
                case 3:
                    return AtStartup2.ShowEmptyEnvironment;
                case 4:
                default:
                    return AtStartup2.ShowStartPage;
            }
        }

        /// <summary>
        /// Recomputes dependent enabled and visible states from the current widget values, then
        /// applies OEM customization that can hide whole groups.
        /// </summary>
        private void UpdateControlStates() {
            _autoSaveUpDown.Enabled = _autoSaveCheckBox.Checked;
            // The news page label and text box are shown only while the start-up choice is
            // ShowStartPage.
            _newsPageLabel.Visible = IndexToAtStartup(_atStartupComboBox.SelectedIndex) == AtStartup2.ShowStartPage;
            _newsPageTextBox.Visible = IndexToAtStartup(_atStartupComboBox.SelectedIndex) == AtStartup2.ShowStartPage;

            // Skips the engine lookup while the control is hosted in a designer.
            if (!this.DesignMode) {
                // The OEM block runs after the news page visibility lines on purpose. Because
                // UpdateControlStates is called on every selection change, this order keeps the
                // news page hidden under DisableAtStartup.
                IOEMCustomization oem = ((IEngine3) APEnvironment.Engine).OEMCustomization;
                System.Diagnostics.Debug.Assert(oem != null);

                // A flag counts only if it exists and is true. An absent or false flag leaves the
                // controls as set above. Nothing here sets Visible back to true, so a control
                // hidden by OEM stays hidden.
                if (oem.HasValue("LoadAndSaveOptionControl", "DisableCreateBackup") && oem.GetBoolValue("LoadAndSaveOptionControl", "DisableCreateBackup")) {
                    _createBackupCheckBox.Visible = false;
                }
                // Hides the check box, the interval box and its label together, so no orphan
                // interval setting remains visible.
                if (oem.HasValue("LoadAndSaveOptionControl", "DisableAutoSave") && oem.GetBoolValue("LoadAndSaveOptionControl", "DisableAutoSave")) {
                    _autoSaveCheckBox.Visible = false;
                    _autoSaveUpDown.Visible = false;
                    _autoSaveLabel.Visible = false;
                }
                // Also hides the news page controls, because they only make sense beside the
                // start-up choice.
                if (oem.HasValue("LoadAndSaveOptionControl", "DisableAtStartup") && oem.GetBoolValue("LoadAndSaveOptionControl", "DisableAtStartup")) {
                    _atStartupLabel.Visible = false;
                    _atStartupComboBox.Visible = false;
                    _newsPageLabel.Visible = false;
                    _newsPageTextBox.Visible = false;
                }
                // Hides the save-before-build option when the OEM flag is set.
                if (oem.HasValue("LoadAndSaveOptionControl", "DisableSaveBeforeBuild") && oem.GetBoolValue("LoadAndSaveOptionControl", "DisableSaveBeforeBuild")) {
                    _saveBeforeBuildCheckBox.Visible = false;
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer-generated layout. Texts, positions and the five start-up items come from
        /// resources, and the item order must stay aligned with the two index-mapping methods.
        /// Event handlers for the auto-save check box, the start-up combo and the advanced button
        /// are wired here.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControl));
            this._createBackupCheckBox = new CheckBox();
            this._autoSaveCheckBox = new CheckBox();
            this._autoSaveUpDown = new NumericUpDown();
            this._autoSaveLabel = new Label();
            this._atStartupLabel = new Label();
            this._atStartupComboBox = new ComboBox();
            this._newsPageTextBox = new TextBox();
            this._newsPageLabel = new Label();
            this._advancedSettingsButton = new Button();
            this._saveBeforeBuildCheckBox = new CheckBox();
            this._ckbCreateProjectRecoveryInformation = new CheckBox();
            this._lbWarningCreateProjectRecoveryInformation = new Label();
            ((ISupportInitialize)(this._autoSaveUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _createBackupCheckBox
            // 
            resources.ApplyResources(this._createBackupCheckBox, "_createBackupCheckBox");
            this._createBackupCheckBox.Name = "_createBackupCheckBox";
            // 
            // _autoSaveCheckBox
            // 
            resources.ApplyResources(this._autoSaveCheckBox, "_autoSaveCheckBox");
            this._autoSaveCheckBox.Name = "_autoSaveCheckBox";
            this._autoSaveCheckBox.CheckedChanged += new EventHandler(this._autoSaveCheckBox_CheckedChanged);
            // 
            // _autoSaveUpDown
            // 
            resources.ApplyResources(this._autoSaveUpDown, "_autoSaveUpDown");
            this._autoSaveUpDown.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this._autoSaveUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._autoSaveUpDown.Name = "_autoSaveUpDown";
            this._autoSaveUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _autoSaveLabel
            // 
            resources.ApplyResources(this._autoSaveLabel, "_autoSaveLabel");
            this._autoSaveLabel.Name = "_autoSaveLabel";
            // 
            // _atStartupLabel
            // 
            resources.ApplyResources(this._atStartupLabel, "_atStartupLabel");
            this._atStartupLabel.Name = "_atStartupLabel";
            // 
            // _atStartupComboBox
            // 
            this._atStartupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._atStartupComboBox.Items.AddRange(new object[] {
                resources.GetString("_atStartupComboBox.Items"),
                resources.GetString("_atStartupComboBox.Items1"),
                resources.GetString("_atStartupComboBox.Items2"),
                resources.GetString("_atStartupComboBox.Items3"),
                resources.GetString("_atStartupComboBox.Items4")});
            resources.ApplyResources(this._atStartupComboBox, "_atStartupComboBox");
            this._atStartupComboBox.Name = "_atStartupComboBox";
            this._atStartupComboBox.SelectedIndexChanged += new EventHandler(this._atStartupComboBox_SelectedIndexChanged);
            // 
            // _newsPageTextBox
            // 
            resources.ApplyResources(this._newsPageTextBox, "_newsPageTextBox");
            this._newsPageTextBox.Name = "_newsPageTextBox";
            // 
            // _newsPageLabel
            // 
            resources.ApplyResources(this._newsPageLabel, "_newsPageLabel");
            this._newsPageLabel.Name = "_newsPageLabel";
            // 
            // _advancedSettingsButton
            // 
            resources.ApplyResources(this._advancedSettingsButton, "_advancedSettingsButton");
            this._advancedSettingsButton.Name = "_advancedSettingsButton";
            this._advancedSettingsButton.UseVisualStyleBackColor = true;
            this._advancedSettingsButton.Click += new EventHandler(this._advancedSettingsButton_Click);
            // 
            // _saveBeforeBuildCheckBox
            // 
            resources.ApplyResources(this._saveBeforeBuildCheckBox, "_saveBeforeBuildCheckBox");
            this._saveBeforeBuildCheckBox.Name = "_saveBeforeBuildCheckBox";
            // 
            // _ckbCreateProjectRecoveryInformation
            // 
            resources.ApplyResources(this._ckbCreateProjectRecoveryInformation, "_ckbCreateProjectRecoveryInformation");
            this._ckbCreateProjectRecoveryInformation.Name = "_ckbCreateProjectRecoveryInformation";
            // 
            // _lbWarningCreateProjectRecoveryInformation
            // 
            resources.ApplyResources(this._lbWarningCreateProjectRecoveryInformation, "_lbWarningCreateProjectRecoveryInformation");
            this._lbWarningCreateProjectRecoveryInformation.Name = "_lbWarningCreateProjectRecoveryInformation";
            // 
            // OptionControl
            // 
            this.Controls.Add(this._lbWarningCreateProjectRecoveryInformation);
            this.Controls.Add(this._ckbCreateProjectRecoveryInformation);
            this.Controls.Add(this._saveBeforeBuildCheckBox);
            this.Controls.Add(this._advancedSettingsButton);
            this.Controls.Add(this._newsPageLabel);
            this.Controls.Add(this._newsPageTextBox);
            this.Controls.Add(this._atStartupComboBox);
            this.Controls.Add(this._atStartupLabel);
            this.Controls.Add(this._autoSaveLabel);
            this.Controls.Add(this._autoSaveUpDown);
            this.Controls.Add(this._autoSaveCheckBox);
            this.Controls.Add(this._createBackupCheckBox);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControl";
            ((ISupportInitialize)(this._autoSaveUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Keeps the interval box enabled only while auto-save is checked.
        /// </summary>
        void _autoSaveCheckBox_CheckedChanged( object sender, EventArgs e ) {
            UpdateControlStates();
        }

        /// <summary>
        /// Shows or hides the news page field as the start-up choice changes.
        /// </summary>
        void _atStartupComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            UpdateControlStates();
        }

        /// <summary>
        /// Opens the advanced load and save settings as a modal dialog owned by this control.
        /// </summary>
        void _advancedSettingsButton_Click( object sender, EventArgs e ) {
            // The dialog's result is ignored here; any saving is left to the dialog itself.
            AdvancedLoadAndSaveOptionsDialog dialog = new AdvancedLoadAndSaveOptionsDialog();
            dialog.ShowDialog(this);
        }
    }

    /// <summary>
    /// Registers the load-and-save page with the options framework under the Project root. The
    /// framework calls CreateControl to build the page and later passes that same control to Save.
    /// </summary>
    [TypeGuid("{022CB385-DE3F-428d-88B1-2FA512070342}")]
    public class OptionEditor : PELTELOR.ElreVia.Core.Options.IOptionEditor
    {
        #region IOptionEditor Members

        public PELTELOR.ElreVia.Core.Options.OptionRoot OptionRoot
        {
            get { return PELTELOR.ElreVia.Core.Options.OptionRoot.Project; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // Reuses the small icon, so both sizes load the same resource.
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Properties.Resources.OptionEditorDescription; }
        }

        public string Name
        {
            get { return Properties.Resources.OptionEditorName; }
        }

        /// <summary>
        /// Each call builds a new OptionControl, which loads its values in OnLoad.
        /// </summary>
        public System.Windows.Forms.Control CreateControl() {
            return new OptionControl();
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileOpen.ico");
            }
        }

        /// <summary>
        /// The control must be the OptionControl returned by CreateControl; the cast fails for any
        /// other control type.
        /// </summary>
        public bool Save(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl)
        {
            return ((OptionControl) control).Save(ref stMessage, ref failedControl);
        }

        #endregion
    }

    /// <summary>
    /// Same registration pattern as OptionEditor, but for the security page under the User root.
    /// Its control is EncryptionOptionControl.
    /// </summary>
    [TypeGuid("{BDBDF071-4E81-48af-83FF-76DF2D5D7156}")]
    public class SecurityOptionEditor : PELTELOR.ElreVia.Core.Options.IOptionEditor {
        #region IOptionEditor Members

        public PELTELOR.ElreVia.Core.Options.OptionRoot OptionRoot {
            get { return PELTELOR.ElreVia.Core.Options.OptionRoot.User; }
        }

        public System.Drawing.Icon LargeIcon {
            get { return this.SmallIcon; }
        }

        public string Description {
            get { return Properties.Resources.SecurityOptionEditorDescription; }
        }

        public string Name {
            get { return Properties.Resources.SecurityOptionEditorName; }
        }

        public System.Windows.Forms.Control CreateControl() {
            return new EncryptionOptionControl();
        }

        public System.Drawing.Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FileCommands.Resources.SecuritySmall.ico");
            }
        }

        public bool Save(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl) {
            // As in OptionEditor, the cast requires the control created by CreateControl of this
            // class.
            return ((EncryptionOptionControl) control).Save(ref stMessage, ref failedControl);
        }

        #endregion
    }

    /// <summary>
    /// Static, typed access to the file command options. Most values live under the SUB_KEY subkey
    /// of the Project root. Proxy values use their own subkey, and the enforced-project flags live
    /// under the ProjectUser root. Getters return a fixed default when a key is absent or holds
    /// another type; setters write unconditionally.
    /// </summary>
    internal abstract class OptionsHelper
    {
        private const string NEW_PROJECT_LOCATIONS = "NewProjectLocations";
        private const string CREATE_BACKUP = "CreateBackup";
        private const string AUTO_SAVE = "AutoSave";
        private const string AUTO_SAVE_INTERVAL = "AutoSaveInterval";
        private const string SAVE_BEFORE_BUILD = "SaveBeforeBuild";
        private const string CREATE_RECOVERY_INFORMATION = "CreateRecoveryInformation";
        private const string AT_STARTUP = "AtStartup";
        private const string AT_STARTUP_2 = "AtStartup2";
        private const string NEWS_PAGE = "NewsPage";
        private const string LAST_PROJECT_TEMPLATE = "LastProjectTemplate";
        private const string PROJECT_COMPRESSION_LEVEL = "ProjectCompressionLevel";
        private const string ENABLE_BACKGROUND_LOADING = "EnableBackgroundLoading";
        private const string CONVERSION_CONVERT = "ConversionConvert";
        private const string CONVERSION_APPLICATION = "ConversionApplication";
        private const string CONVERSION_LIBRARIES = "ConversionLibraries";
        private const string CLOSE_START_PAGE_AFTER_PROJECT_LOAD = "CloseStartPageAfterProjectLoad";
        private const string OPEN_PROJECT_FILTER_INDEX = "OpenProjectFilterIndex";
        private const string OPEN_PROJECT_INITIAL_DIRECTORY = "OpenProjectInitialDirectory";
        /// <summary>
        /// Subkey names below are fixed identifiers; changing any of them makes previously stored
        /// values unreachable.
        /// </summary>
        private const string SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";
        private const string USER_PROJECT_SUB_KEY = "{8ADE0C64-86DD-4444-AD7C-82D2C7E2212B}";
        private const string PICKLIST_LIVE_SUB_KEY = "{156D8342-98FE-44A1-B091-FC25C45EAADE}";
        private const string PROXY_SUB_KEY = "{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}";
        private const string PROXY_URI = "ProxyUri";
        private const string PROXY_USERNAME = "{F30128CE-B9B4-49F4-B1E0-B97DBC6684F8}";
        private const string PROXY_PASSWORD = "{703C4CEE-8211-49BB-A1E6-3AFD7FB6E772}";
        private const string ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN = "{85953F01-0A61-420E-98E3-9654FCEA9C89}";
        private const string ENFORCED_PROJECT_UPGRADE = "{3D04D3C4-FDB7-4DAF-8091-161156ABE376}";

        /// <summary>
        /// Converters for the enum-valued options, created once in the static constructor. Enums
        /// are stored as invariant strings rather than as numbers.
        /// </summary>
        private static readonly TypeConverter AtStartupConverter;
        private static readonly TypeConverter AtStartup2Converter;
        private static readonly TypeConverter ProjectCompressionLevelConverter;
        /// <summary>
        /// Created on first access of PickList and reused afterwards.
        /// </summary>
        private static PickList _s_pickList;

       /// <summary>
       /// Returns a new array copied from the stored list, so changes to the array do not alter the
       /// stored list.
       /// </summary>
       public static string[] NewProjectLocations
       {
          get
          {
             ArrayList arrayList = _NewProjectLocations;
             string[] newProjectLocations = new string[arrayList.Count];
             arrayList.CopyTo(newProjectLocations);
             return newProjectLocations;
          }
       }

       /// <summary>
       /// Keeps a most-recent-first list of at most 32 locations. An existing entry that matches
       /// ignoring case is removed first. For example, with the list [A, B, C], adding "b" gives
       /// [b, A, C]. When a new entry pushes the count to 33, the oldest one is dropped.
       /// </summary>
       public static void AddNewProjectLocation(string stLocation)
       {
          ArrayList newProjectLocationList = _NewProjectLocations;
          int newProjectLocationLimit = 32;
          // The scan stops at the first match from the end, so only one duplicate is removed per
          // call.
          for (int i = newProjectLocationList.Count - 1; i >= 0; i--) {
               if (string.Compare(stLocation, (string) newProjectLocationList[i], StringComparison.OrdinalIgnoreCase) == 0) {
                  newProjectLocationList.RemoveAt(i);
                  break;
               }
          }
          newProjectLocationList.Insert(0, stLocation);
          // Trims from the end, which holds the least recently added entries.
          while (newProjectLocationList.Count > newProjectLocationLimit) {
             newProjectLocationList.RemoveAt(newProjectLocationList.Count - 1);
          }
       }

       public static bool CreateBackup
       {
          get
          {
             // An absent value, or one of another type, reads as false.
             return ((OptionKey.HasValue(CREATE_BACKUP, typeof(bool))) && ((bool) OptionKey[CREATE_BACKUP]));
          }
          set
          {
             OptionKey[CREATE_BACKUP] = value;
          }
       }

       public static bool AutoSave
       {
          get
          {
             return ((OptionKey.HasValue(AUTO_SAVE, typeof(bool))) && ((bool) OptionKey[AUTO_SAVE]));
          }
          set
          {
             OptionKey[AUTO_SAVE] = value;
          }
       }

       /// <summary>
       /// Defaults to 10 when nothing is stored, which lies inside the 1 to 1440 range of the
       /// page's interval box.
       /// </summary>
       public static int AutoSaveInterval
       {
          get
          {
             if (OptionKey.HasValue(AUTO_SAVE_INTERVAL, typeof(int)))
             {
                return (int) OptionKey[AUTO_SAVE_INTERVAL];
             }
             return 10;
          }
          set
          {
             OptionKey[AUTO_SAVE_INTERVAL] = value;
          }
       }

       public static bool SaveBeforeBuild
       {
          get
          {
             return ((OptionKey.HasValue(SAVE_BEFORE_BUILD, typeof(bool))) && ((bool) OptionKey[SAVE_BEFORE_BUILD]));
          }
          set
          {
             OptionKey[SAVE_BEFORE_BUILD] = value;
          }
       }

       public static bool CreateRecoveryInformation
       {
          get
          {
             // Unlike CreateBackup, an absent value reads as true, so recovery information is on
             // by default.
             return (!OptionKey.HasValue(CREATE_RECOVERY_INFORMATION, typeof(bool)) || ((bool) OptionKey[CREATE_RECOVERY_INFORMATION]));
          }
          set
          {
             OptionKey[CREATE_RECOVERY_INFORMATION] = value;
          }
       }

       /// <summary>
       /// The AT_STARTUP_2 string takes priority. The older AT_STARTUP string is read only when no
       /// AT_STARTUP_2 string is stored. The setter writes only AT_STARTUP_2, so after one save the
       /// older key is no longer consulted.
       /// </summary>
       public static AtStartup2 AtStartup
       {
          get
          {
             AtStartup2 atStartup;
             if (OptionKey.HasValue(AT_STARTUP_2, typeof(string)))
             {
                try
                {
                   // A stored string that does not convert falls back to ShowStartPage rather than
                   // failing the read.
                   atStartup = (AtStartup2) AtStartup2Converter.ConvertFromInvariantString((string)OptionKey[AT_STARTUP_2]);
                }
                catch
                {
                   atStartup = AtStartup2.ShowStartPage;
                }
             }
             else if (OptionKey.HasValue(AT_STARTUP, typeof(string)))
             {
                // The older enum value is cast to AtStartup2 by its underlying number, so the two
                // enums must keep matching numeric values.
                return (AtStartup2) ((AtStartup) AtStartupConverter.ConvertFromInvariantString((string) OptionKey[AT_STARTUP]));
             }
             else
             {
                return AtStartup2.ShowStartPage;
             }
             return atStartup;
          }
          set
          {
             // Stored as an invariant string, so the value reads back the same under any culture.
             OptionKey[AT_STARTUP_2] = AtStartup2Converter.ConvertToInvariantString(value);
          }
       }

       public static bool CloseStartPageAfterProjectLoad
       {
          get
          {
             // An absent value reads as true.
             return (!OptionKey.HasValue(CLOSE_START_PAGE_AFTER_PROJECT_LOAD, typeof(bool))|| ((bool) OptionKey[CLOSE_START_PAGE_AFTER_PROJECT_LOAD]));
          }
          set
          {
             OptionKey[CLOSE_START_PAGE_AFTER_PROJECT_LOAD] = value;
          }
       }

       /// <summary>
       /// An OEM customization value wins over everything. Otherwise a non-empty stored value is
       /// used, and an empty or missing one gives Strings.NewsPageDefaultUrl. While the OEM value
       /// exists, the setter still stores its value but the getter never returns it.
       /// </summary>
       public static string NewsPage
       {
          get
          {
             if (((IEngine3) APEnvironment.Engine).OEMCustomization.HasValue("FileCommands", NEWS_PAGE))
             {
                return ((IEngine3) APEnvironment.Engine).OEMCustomization.GetStringValue("FileCommands", NEWS_PAGE);
             }
             if (OptionKey.HasValue(NEWS_PAGE, typeof(string)) && !string.IsNullOrEmpty((string) OptionKey[NEWS_PAGE]))
             {
                return (string) OptionKey[NEWS_PAGE];
             }
             return Strings.NewsPageDefaultUrl;
          }
          set
          {
             OptionKey[NEWS_PAGE] = value;
          }
       }

       public static string LastProjectTemplate
       {
          get
          {
             if (OptionKey.HasValue(LAST_PROJECT_TEMPLATE, typeof(string)))
             {
                return (string) OptionKey[LAST_PROJECT_TEMPLATE];
             }
             // Template name used when no template has been remembered yet.
             return "StandardProject.template";
          }
          set
          {
             OptionKey[LAST_PROJECT_TEMPLATE] = value;
          }
       }

       /// <summary>
       /// Absent means Least. Writing the value also applies it at once to the primary project, if
       /// one is open. Projects created or loaded later get it through the event handlers hooked in
       /// the static constructor.
       /// </summary>
       public static ProjectCompressionLevel ProjectCompressionLevel
       {
          get
          {
             if (OptionKey.HasValue(PROJECT_COMPRESSION_LEVEL, typeof(string)))
             {
                return (ProjectCompressionLevel) ProjectCompressionLevelConverter.ConvertFromInvariantString((string) OptionKey[PROJECT_COMPRESSION_LEVEL]);
             }
             return FileCommands.ProjectCompressionLevel.Least;
          }
          set
          {
             OptionKey[PROJECT_COMPRESSION_LEVEL] = ProjectCompressionLevelConverter.ConvertToInvariantString(value);
             if (APEnvironment.Engine.Projects.PrimaryProject != null)
             {
                AdaptProjectCompressionLevel(APEnvironment.Engine.Projects.PrimaryProject.Handle);
             }
          }
       }

       public static bool EnableBackgroundLoading
       {
          get
          {
             // Background loading is on unless explicitly stored as false.
             return (!OptionKey.HasValue(ENABLE_BACKGROUND_LOADING, typeof(bool)) || ((bool) OptionKey[ENABLE_BACKGROUND_LOADING]));
          }
          set
          {
             OptionKey[ENABLE_BACKGROUND_LOADING] = value;
          }
       }

       public static bool ConversionConvert
       {
          get
          {
             // Conversion is on unless explicitly stored as false.
             return (!OptionKey.HasValue(CONVERSION_CONVERT, typeof(bool)) || ((bool) OptionKey[CONVERSION_CONVERT]));
          }
          set
          {
             OptionKey[CONVERSION_CONVERT] = value;
          }
       }

       public static Guid ConversionApplication
       {
          get
          {
             // Guid.Empty is returned when no application has been stored.
             if (OptionKey.HasValue(CONVERSION_APPLICATION, typeof(Guid)))
             {
                return (Guid) OptionKey[CONVERSION_APPLICATION];
             }
             return Guid.Empty;
          }
          set
          {
             OptionKey[CONVERSION_APPLICATION] = value;
          }
       }

      public static bool ConversionLibraries
      {
         get
         {
            // Library conversion is on unless explicitly stored as false.
            return (!OptionKey.HasValue(CONVERSION_LIBRARIES, typeof(bool)) || ((bool) OptionKey[CONVERSION_LIBRARIES]));
         }
         set
         {
            OptionKey[CONVERSION_LIBRARIES] = value;
         }
      }

      public static PickList PickList
      {
         get
         {
             // Lazily created on first access and shared by all callers afterwards.
             if (_s_pickList == null)
             {
                _s_pickList = new PickList(SUB_KEY, PICKLIST_LIVE_SUB_KEY);
             }
             return _s_pickList;
         }
      }

      public static int OpenProjectFilterIndex
      {
         get
         {
            if (OptionKey.HasValue(OPEN_PROJECT_FILTER_INDEX, typeof(int)))
            {
               return (int) OptionKey[OPEN_PROJECT_FILTER_INDEX];
            }
            // Defaults to 1 when no filter index has been stored.
            return 1;
         }
         set
         {
            OptionKey[OPEN_PROJECT_FILTER_INDEX] = value;
         }
      }

      public static string OpenProjectInitialDirectory
      {
         get
         {
            if (OptionKey.HasValue(OPEN_PROJECT_INITIAL_DIRECTORY, typeof(string)))
            {
               return (string) OptionKey[OPEN_PROJECT_INITIAL_DIRECTORY];
            }
            // Null when no directory has been stored, rather than an empty string.
            return null;
         }
         set
         {
            OptionKey[OPEN_PROJECT_INITIAL_DIRECTORY] = value;
         }
      }

      /// <summary>
      /// Runs once, on first use of OptionsHelper. The project event hooks therefore exist only
      /// after some code has touched this class, and projects created or loaded before that do not
      /// get the compression level from these handlers.
      /// </summary>
      static OptionsHelper()
      {
         AtStartupConverter = TypeDescriptor.GetConverter(typeof(AtStartup));
         AtStartup2Converter = TypeDescriptor.GetConverter(typeof(AtStartup2));
         ProjectCompressionLevelConverter = TypeDescriptor.GetConverter(typeof(ProjectCompressionLevel));
         APEnvironment.ObjectMgr.ProjectCreated += OnProjectCreated;
         APEnvironment.ObjectMgr.ProjectLoaded += OnProjectLoaded;
      }

      /// <summary>
      /// Stores an empty ArrayList on first access when none, or a value of another type, is
      /// present, so callers always receive a list.
      /// </summary>
      private static ArrayList _NewProjectLocations
      {
         get
         {
            if (!OptionKey.HasValue(NEW_PROJECT_LOCATIONS, typeof(ArrayList)))
            {
               OptionKey[NEW_PROJECT_LOCATIONS] = new ArrayList();
            }
            return (ArrayList) OptionKey[NEW_PROJECT_LOCATIONS];
         }
      }

      /// <summary>
      /// Applies the stored compression level to each newly created project.
      /// </summary>
      private static void OnProjectCreated(object sender, ProjectCreatedEventArgs e)
      {
         AdaptProjectCompressionLevel(e.ProjectHandle);
      }

      /// <summary>
      /// Applies the stored compression level to each project as it is loaded.
      /// </summary>
      private static void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
      {
         AdaptProjectCompressionLevel(e.ProjectHandle);
      }

      /// <summary>
      /// Maps the stored level onto the object manager's levels: Medium and Most map to their
      /// counterparts, and Least or any other value maps to least compression with best speed.
      /// </summary>
      private static void AdaptProjectCompressionLevel(int nProjectHandle)
      {
         switch (ProjectCompressionLevel)
         {
            case FileCommands.ProjectCompressionLevel.Medium:
               ((IObjectManager5) APEnvironment.ObjectMgr).SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.MediumCompression_MediumSpeed);
               break;
            case FileCommands.ProjectCompressionLevel.Most:
               ((IObjectManager5) APEnvironment.ObjectMgr).SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.MostCompression_WorstSpeed);
               break;
            default:
               ((IObjectManager5) APEnvironment.ObjectMgr).SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.LeastCompression_BestSpeed);
               break;
         }
      }

      /// <summary>
      /// An empty string is returned when no proxy URI has been stored.
      /// </summary>
      public static string ProxyUri
      {
         get
         {
            if (OptionProxyKey.HasValue(PROXY_URI, typeof(string)))
            {
               return (string) OptionProxyKey[PROXY_URI];
            }
            return string.Empty;
         }
         set
         {
            OptionProxyKey[PROXY_URI] = value;
         }
      }

      /// <summary>
      /// Stored encrypted with the key from GetKey and decrypted with the same key when read. An
      /// absent value yields an empty string without decrypting.
      /// </summary>
      public static string ProxyUsername
      {
         get
         {
            if (OptionProxyKey.HasValue(PROXY_USERNAME, typeof(string)))
            {
               return Encryption.DecryptString((string) OptionProxyKey[PROXY_USERNAME], GetKey());
            }
            return string.Empty;
         }
         set
         {
            OptionProxyKey[PROXY_USERNAME] = Encryption.EncryptString(value, GetKey());
         }
      }

      /// <summary>
      /// Same scheme as ProxyUsername: encrypted on write and decrypted on read with the key from
      /// GetKey.
      /// </summary>
      public static string ProxyPassword
      {
         get
         {
            if (OptionProxyKey.HasValue(PROXY_PASSWORD, typeof(string)))
            {
               return Encryption.DecryptString((string) OptionProxyKey[PROXY_PASSWORD], GetKey());
            }
            return string.Empty;
         }
         set
         {
            OptionProxyKey[PROXY_PASSWORD] = Encryption.EncryptString(value, GetKey());
         }
      }

      /// <summary>
      /// A fresh key object is obtained on every access; proxy values sit under their own subkey of
      /// the Project root.
      /// </summary>
      private static IOptionKey OptionProxyKey
      {
         get
         {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(PROXY_SUB_KEY);
         }
      }

      /// <summary>
      /// Builds the encryption key from a fixed prefix, then the domain name, a slash and the user
      /// name. If reading the domain or user name throws, that part is left out rather than
      /// failing. The key changes with the Windows account, so a value written under one account is
      /// read back with a different key under another.
      /// </summary>
      private static string GetKey()
      {
         StringBuilder key = new StringBuilder("<PROXY_KEY_PLACEHOLDER>");
         string userDomainName = string.Empty;
         try
         {
            userDomainName = Environment.UserDomainName;
         }
         catch (Exception)
         {
         }
         key.Append(userDomainName);
         key.Append(@"/");
         string userName = string.Empty;
         try
         {
            userName = Environment.UserName;
         }
         catch (Exception)
         {
         }
         key.Append(userName);
         return key.ToString();
      }

      /// <summary>
      /// Obtained anew on every access, like OptionProxyKey, so each getter and setter goes to the
      /// storage rather than holding a cached key.
      /// </summary>
      private static IOptionKey OptionKey
      {
         get
         {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
         }
      }

      /// <summary>
      /// Tri-state: null means nothing is stored, true or false is a recorded choice. The value is
      /// kept per project and per user.
      /// </summary>
      public static bool? EnforcedProjectDoNotShowAgainMessage
      {
         get
         {
            return (UserProjectKey.HasValue(ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN, typeof(bool?))) ? (UserProjectKey[ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN] as bool?) : null;
         }
         set
         {
            UserProjectKey[ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN] = value;
         }
      }

      /// <summary>
      /// Tri-state like EnforcedProjectDoNotShowAgainMessage: null when unset, otherwise the
      /// recorded choice.
      /// </summary>
      public static bool? EnforcedProjectUpgrade
      {
         get
         {
            return (UserProjectKey.HasValue(ENFORCED_PROJECT_UPGRADE, typeof(bool?))) ? (UserProjectKey[ENFORCED_PROJECT_UPGRADE] as bool?) : null;
         }
         set
         {
            UserProjectKey[ENFORCED_PROJECT_UPGRADE] = value;
         }
      }

      /// <summary>
      /// Per-project, per-user storage under the ProjectUser root, kept apart from the shared
      /// project options under SUB_KEY.
      /// </summary>
      private static IOptionKey UserProjectKey
      {
         get
         {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(USER_PROJECT_SUB_KEY);
         }
      }
   }
}
