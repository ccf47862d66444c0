/*
 * Presents the visual editor's user options on four tabs (general, grid/snap positioning, file
 * paths, global settings) and copies them between the controls and the static OptionHelper
 * properties. The constructor reads every OptionHelper value into the controls while _bInit is
 * true, so the handlers that check that flag skip their work, and the constructor sets the
 * dependent enabled states itself. Event handlers keep enabled states and the assisted-positioning
 * panel consistent as the user edits. Save writes the control values back to OptionHelper. The
 * grid and snap sub-controls are created once and swapped in and out of one panel.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// User control hosting the options tabs, linked to two online help topics through its
    /// attributes.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_options.htm"), AssociatedOnlineHelpTopic("core_Visualization.chm::/core_visualeditor_options_home.htm")]
    public class OptionControlUser : UserControl
    {
        private CheckBox _cbAntialiasing;
        private CheckBox _cbShowInTemplates;
        private CheckBox _cbShowOffline;
        private CheckBox _cbShowOnline;
        private CheckBox _cbUseDialogforUpdate;
        private CheckBox _cbUseScalingOptionsForDialogs;
        private CheckBox _cbUseToggleTapVariable;
        private CheckBox _cbDebugMode;
        private CheckBox _cBGS_DeriveAuto;
        private CheckBox _cBGS_ShowOverlayProp;
        private ComboBox _cmbAssPos;
        /// <summary>
        /// Created once and reused; UpdatePanelGriSnap only moves it in and out of _panelAssPos, so
        /// its values survive switching positioning modes.
        /// </summary>
        private readonly GridControl _gridControl = new GridControl();
        private GroupBox _gbDeviceImage;
        private GroupBox _gBGlobalSetting;
        private GroupBox _gBGlobalSetting2;
        private GroupBox _gbVisuDirectories;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label _labelGlobalTextListFilePath;
        private Label _labelGS_DevName;
        private Label _labelGlobalImageFilePath;
        private Label _labelGS_DevVersion;
        private Label _labelGS1;
        private Label _labelGS2;
        private Label _labelGS3;
        private Label _lbAssPos;
        private Label _lbStandardTextFile;
        private TabControl _tabControl;
        private TabPage _tabPageFileOptions;
        private TabPage _tabPageGeneral;
        private TabPage _tabPageGlobalSetting;
        private TabPage _tabPageGrid;
        private TextBox _tbStandardTextFile;
        private Button _bGS_Device;
        private Button _btStandardTextFile;
        private Button _buttonGlobalImageFilePath;
        private Button _buttonGlobalTextListFilePath;
        private RadioButton _rbAnisotropic;
        private RadioButton _rbFixed;
        private RadioButton _rbGS_Default;
        private RadioButton _rbGS_Device;
        private RadioButton _rbIsotropic;
        private readonly SnapControl _snapControl = new SnapControl();
        private ToolTip _toolTipGS_Checkbox;
        /// <summary>
        /// True only while the constructor runs, which suppresses handlers that would otherwise
        /// react to values being loaded; it is false for the rest of the object's life.
        /// </summary>
        private readonly bool _bInit;
        private IContainer components;
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Working copy of the assisted positioning choice, changed by the combo box handler and
        /// written to OptionHelper only in Save.
        /// </summary>
        private OptionHelper.AssistedPositioningOption _assistedPos;
        /// <summary>
        /// Device chosen for global settings, from the stored DeviceInfo string or the selection
        /// dialog; it stays null when neither provides one.
        /// </summary>
        private IDeviceIdentification _devId;
        private Panel _panelAssPos;
        private TextBox _textBoxGlobalImageFilePath;
        private TextBox _textBoxGlobalTextListFilePath;

        public OptionControlUser()
        {
            this.InitializeComponent();
            this._bInit = true;
            this._cbDebugMode.Checked = OptionHelper.UserDebugMode;
            this._textBoxGlobalTextListFilePath.Text = OptionHelper.UserGlobalTextListFilePath;
            this._textBoxGlobalImageFilePath.Text = OptionHelper.UserGlobalVisuImageFilePath;
            // When neither the user path nor the global image path has a value, the box starts
            // with the relative current directory instead of being empty.
            if (string.IsNullOrEmpty(OptionHelper.UserGlobalVisuImageFilePath) && string.IsNullOrEmpty(OptionHelper.GlobalVisuImageFilePath))
            {
                this._textBoxGlobalImageFilePath.Text = @".\";
            }
            this._rbFixed.Checked = !OptionHelper.BestFit;
            this._cbUseScalingOptionsForDialogs.Checked = OptionHelper.UseScalingOptionsForDialogs;
            // In fixed mode neither scaling radio is set from the stored value, so
            // ScaleTypeIsotropic is shown only when best-fit is active.
            if (!this._rbFixed.Checked)
            {
                this._rbIsotropic.Checked = OptionHelper.ScaleTypeIsotropic;
                this._rbAnisotropic.Checked = !this._rbIsotropic.Checked;
            }
            this.EnableBestFitFields(!this._rbFixed.Checked);
            this._cbAntialiasing.Checked = OptionHelper.AntialiasedDrawing;
            this._tbStandardTextFile.Text = OptionHelper.StandardTextFile;
            this._cbUseToggleTapVariable.Checked = OptionHelper.UseToggleTapVariable;
            this._assistedPos = OptionHelper.AssistPosition;
            // The enum value is used directly as the combo index, so it must lie between 0 and 2,
            // the three items added in InitializeComponent.
            this._cmbAssPos.SelectedIndex = (int)this._assistedPos;
            this._gridControl.cbGridActive.Checked = OptionHelper.GridActive;
            this._gridControl.updGridSize.Value = OptionHelper.GridSize;
            this._snapControl.updSnapCol.Value = OptionHelper.SnapsGridLineCol;
            this._snapControl.updSnapRow.Value = OptionHelper.SnapsGridLineRow;
            this._snapControl.updSnapBorder.Value = OptionHelper.SnapsBorderDistance;
            this._snapControl.updSnapElement.Value = OptionHelper.SnapsElementDistance;
            this._snapControl.updSnapDistance.Value = OptionHelper.SnapsSnappingDistance;
            this._snapControl.cbMatchEdge.Checked = OptionHelper.SnapMatchEdgeOnly;
            // Called explicitly because the SelectedIndexChanged handler ignores the assignment
            // above while _bInit is true.
            this.UpdatePanelGriSnap();
            this._cbShowOffline.Checked = OptionHelper.ShowDeviceImageOffline;
            this._cbShowOnline.Checked = OptionHelper.ShowDeviceImageOnline;
            this._cbShowInTemplates.Checked = OptionHelper.ShowDeviceImageInTemplates;
            this._cbShowInTemplates.Enabled = this._cbShowOffline.Checked;
            this._rbGS_Default.Checked = !OptionHelper.UseDeviceSetting;
            this._rbGS_Device.Checked = OptionHelper.UseDeviceSetting;
            this._cBGS_DeriveAuto.Checked = OptionHelper.DeriveDeviceAutomatically;
            // The device radio's CheckedChanged handler is skipped during construction, so the
            // dependent controls are disabled here; when the device setting is used they keep
            // their enabled default.
            if (!OptionHelper.UseDeviceSetting)
            {
                this._bGS_Device.Enabled = false;
                this._cBGS_DeriveAuto.Enabled = false;
                this._labelGS1.Enabled = false;
                this._labelGS2.Enabled = false;
                this._labelGS3.Enabled = false;
                this._labelGS_DevName.Enabled = false;
                this._labelGS_DevVersion.Enabled = false;
            }
            // DeviceInfo is parsed as "type;id;version", e.g. "3;abc;1.0" gives type 3, id "abc"
            // and version "1.0". A string that does not split into exactly three parts is ignored
            // and _devId stays null.
            if (OptionHelper.DeviceInfo != string.Empty)
            {
                string[] strArray = OptionHelper.DeviceInfo.Split(new char[] { ';' });
                if (strArray.Length == 3)
                {
                    int type = Convert.ToInt32(strArray[0]);
                    string id = strArray[1];
                    string version = strArray[2];
                    this._devId = APEnvironment.DeviceRepository.CreateDeviceIdentification(type, id, version);
                    PELTELOR.ElreVia.DeviceObject.IDeviceDescription device = APEnvironment.DeviceRepository.GetDevice(this._devId);
                    if (device != null)
                    {
                        this._labelGS_DevName.Text = device.DeviceInfo.Name;
                        this._labelGS_DevVersion.Text = this._devId.Version;
                    }
                    else
                    {
                        // The identification is kept even when the repository has no such device,
                        // so Save writes it back unchanged and the version label is left as it
                        // was.
                        this._labelGS_DevName.Text = Strings.Options_DeviceNotAvailable;
                    }
                }
            }
            this._toolTipGS_Checkbox.SetToolTip(this._cBGS_DeriveAuto, Strings.Options_TooltipDevice);
            this._cBGS_ShowOverlayProp.Checked = OptionHelper.ShowOverlayPropertiesInLibs;
            this._cbUseDialogforUpdate.Checked = OptionHelper.UseDialogForFrameParameterUpdate;
            this._bInit = false;
        }

        /// <summary>
        /// Designer-style layout code: creates the controls, nests them in tabs and group boxes,
        /// applies localized resources and hooks the event handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControlUser));
            this._cbDebugMode = new CheckBox();
            this._tabControl = new TabControl();
            this._tabPageGeneral = new TabPage();
            this.groupBox2 = new GroupBox();
            this._cbUseToggleTapVariable = new CheckBox();
            this.groupBox1 = new GroupBox();
            this._cbUseScalingOptionsForDialogs = new CheckBox();
            this._gbDeviceImage = new GroupBox();
            this._cbShowInTemplates = new CheckBox();
            this._cbShowOnline = new CheckBox();
            this._cbShowOffline = new CheckBox();
            this._rbFixed = new RadioButton();
            this._rbAnisotropic = new RadioButton();
            this._cbAntialiasing = new CheckBox();
            this._rbIsotropic = new RadioButton();
            this._tabPageGrid = new TabPage();
            this._panelAssPos = new Panel();
            this._lbAssPos = new Label();
            this._cmbAssPos = new ComboBox();
            this._tabPageFileOptions = new TabPage();
            this._tbStandardTextFile = new TextBox();
            this._gbVisuDirectories = new GroupBox();
            this._labelGlobalTextListFilePath = new Label();
            this._textBoxGlobalTextListFilePath = new TextBox();
            this._buttonGlobalTextListFilePath = new Button();
            this._textBoxGlobalImageFilePath = new TextBox();
            this._labelGlobalImageFilePath = new Label();
            this._buttonGlobalImageFilePath = new Button();
            this._btStandardTextFile = new Button();
            this._lbStandardTextFile = new Label();
            this._tabPageGlobalSetting = new TabPage();
            this._gBGlobalSetting2 = new GroupBox();
            this._cBGS_ShowOverlayProp = new CheckBox();
            this._gBGlobalSetting = new GroupBox();
            this._cBGS_DeriveAuto = new CheckBox();
            this._labelGS_DevVersion = new Label();
            this._rbGS_Default = new RadioButton();
            this._labelGS_DevName = new Label();
            this._rbGS_Device = new RadioButton();
            this._labelGS3 = new Label();
            this._bGS_Device = new Button();
            this._labelGS2 = new Label();
            this._labelGS1 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            this._toolTipGS_Checkbox = new ToolTip(this.components);
            GroupBox gbUpdateFrameParametersSettings = new GroupBox();
            this._cbUseDialogforUpdate = new CheckBox();
            this._tabControl.SuspendLayout();
            this._tabPageGeneral.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._gbDeviceImage.SuspendLayout();
            this._tabPageGrid.SuspendLayout();
            this._tabPageFileOptions.SuspendLayout();
            this._gbVisuDirectories.SuspendLayout();
            this._tabPageGlobalSetting.SuspendLayout();
            this._gBGlobalSetting2.SuspendLayout();
            this._gBGlobalSetting.SuspendLayout();
            ((ISupportInitialize)this._errorProvider).BeginInit();
            gbUpdateFrameParametersSettings.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this._cbDebugMode, "_cbDebugMode");
            this._cbDebugMode.Name = "_cbDebugMode";
            this._tabControl.Controls.Add(this._tabPageGeneral);
            this._tabControl.Controls.Add(this._tabPageGrid);
            this._tabControl.Controls.Add(this._tabPageFileOptions);
            this._tabControl.Controls.Add(this._tabPageGlobalSetting);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabPageGeneral.Controls.Add(this.groupBox2);
            this._tabPageGeneral.Controls.Add(this.groupBox1);
            resources.ApplyResources(this._tabPageGeneral, "_tabPageGeneral");
            this._tabPageGeneral.Name = "_tabPageGeneral";
            this._tabPageGeneral.UseVisualStyleBackColor = true;
            this.groupBox2.Controls.Add(this._cbUseToggleTapVariable);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            resources.ApplyResources(this._cbUseToggleTapVariable, "_cbUseToggleTapVariable");
            this._cbUseToggleTapVariable.Name = "_cbUseToggleTapVariable";
            this._cbUseToggleTapVariable.UseVisualStyleBackColor = true;
            this.groupBox1.Controls.Add(this._cbUseScalingOptionsForDialogs);
            this.groupBox1.Controls.Add(this._gbDeviceImage);
            this.groupBox1.Controls.Add(this._rbFixed);
            this.groupBox1.Controls.Add(this._rbAnisotropic);
            this.groupBox1.Controls.Add(this._cbAntialiasing);
            this.groupBox1.Controls.Add(this._rbIsotropic);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            resources.ApplyResources(this._cbUseScalingOptionsForDialogs, "_cbUseScalingOptionsForDialogs");
            this._cbUseScalingOptionsForDialogs.Name = "_cbUseScalingOptionsForDialogs";
            this._cbUseScalingOptionsForDialogs.UseVisualStyleBackColor = true;
            this._gbDeviceImage.Controls.Add(this._cbShowInTemplates);
            this._gbDeviceImage.Controls.Add(this._cbShowOnline);
            this._gbDeviceImage.Controls.Add(this._cbShowOffline);
            resources.ApplyResources(this._gbDeviceImage, "_gbDeviceImage");
            this._gbDeviceImage.Name = "_gbDeviceImage";
            this._gbDeviceImage.TabStop = false;
            resources.ApplyResources(this._cbShowInTemplates, "_cbShowInTemplates");
            this._cbShowInTemplates.Name = "_cbShowInTemplates";
            this._cbShowInTemplates.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._cbShowOnline, "_cbShowOnline");
            this._cbShowOnline.Name = "_cbShowOnline";
            this._cbShowOnline.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._cbShowOffline, "_cbShowOffline");
            this._cbShowOffline.Name = "_cbShowOffline";
            this._cbShowOffline.UseVisualStyleBackColor = true;
            this._cbShowOffline.CheckedChanged += new EventHandler(this._cbShowOffline_CheckedChanged);
            resources.ApplyResources(this._rbFixed, "_rbFixed");
            this._rbFixed.Name = "_rbFixed";
            this._rbFixed.TabStop = true;
            this._rbFixed.UseVisualStyleBackColor = true;
            this._rbFixed.CheckedChanged += new EventHandler(this._rbFixed_CheckedChanged);
            resources.ApplyResources(this._rbAnisotropic, "_rbAnisotropic");
            this._rbAnisotropic.Name = "_rbAnisotropic";
            this._rbAnisotropic.TabStop = true;
            this._rbAnisotropic.UseVisualStyleBackColor = true;
            this._rbAnisotropic.CheckedChanged += new EventHandler(this._rbAnisotropic_CheckedChanged);
            resources.ApplyResources(this._cbAntialiasing, "_cbAntialiasing");
            this._cbAntialiasing.Name = "_cbAntialiasing";
            this._cbAntialiasing.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._rbIsotropic, "_rbIsotropic");
            this._rbIsotropic.Name = "_rbIsotropic";
            this._rbIsotropic.TabStop = true;
            this._rbIsotropic.UseVisualStyleBackColor = true;
            this._rbIsotropic.CheckedChanged += new EventHandler(this._rbIsotropic_CheckedChanged);
            this._tabPageGrid.Controls.Add(this._panelAssPos);
            this._tabPageGrid.Controls.Add(this._lbAssPos);
            this._tabPageGrid.Controls.Add(this._cmbAssPos);
            resources.ApplyResources(this._tabPageGrid, "_tabPageGrid");
            this._tabPageGrid.Name = "_tabPageGrid";
            this._tabPageGrid.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._panelAssPos, "_panelAssPos");
            this._panelAssPos.Name = "_panelAssPos";
            resources.ApplyResources(this._lbAssPos, "_lbAssPos");
            this._lbAssPos.Name = "_lbAssPos";
            this._cmbAssPos.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbAssPos.FormattingEnabled = true;
            this._cmbAssPos.Items.AddRange(new object[] {
                resources.GetString("_cmbAssPos.Items"),
                resources.GetString("_cmbAssPos.Items1"),
                resources.GetString("_cmbAssPos.Items2")
            });
            resources.ApplyResources(this._cmbAssPos, "_cmbAssPos");
            this._cmbAssPos.Name = "_cmbAssPos";
            this._toolTipGS_Checkbox.SetToolTip(this._cmbAssPos, resources.GetString("_cmbAssPos.ToolTip"));
            this._cmbAssPos.SelectedIndexChanged += new EventHandler(this._cmbAssPos_SelectedIndexChanged);
            this._tabPageFileOptions.Controls.Add(this._tbStandardTextFile);
            this._tabPageFileOptions.Controls.Add(this._gbVisuDirectories);
            this._tabPageFileOptions.Controls.Add(this._btStandardTextFile);
            this._tabPageFileOptions.Controls.Add(this._lbStandardTextFile);
            resources.ApplyResources(this._tabPageFileOptions, "_tabPageFileOptions");
            this._tabPageFileOptions.Name = "_tabPageFileOptions";
            this._tabPageFileOptions.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._tbStandardTextFile, "_tbStandardTextFile");
            this._tbStandardTextFile.Name = "_tbStandardTextFile";
            resources.ApplyResources(this._gbVisuDirectories, "_gbVisuDirectories");
            this._gbVisuDirectories.Controls.Add(this._labelGlobalTextListFilePath);
            this._gbVisuDirectories.Controls.Add(this._textBoxGlobalTextListFilePath);
            this._gbVisuDirectories.Controls.Add(this._buttonGlobalTextListFilePath);
            this._gbVisuDirectories.Controls.Add(this._textBoxGlobalImageFilePath);
            this._gbVisuDirectories.Controls.Add(this._labelGlobalImageFilePath);
            this._gbVisuDirectories.Controls.Add(this._buttonGlobalImageFilePath);
            this._gbVisuDirectories.Name = "_gbVisuDirectories";
            this._gbVisuDirectories.TabStop = false;
            resources.ApplyResources(this._labelGlobalTextListFilePath, "_labelGlobalTextListFilePath");
            this._labelGlobalTextListFilePath.Name = "_labelGlobalTextListFilePath";
            resources.ApplyResources(this._textBoxGlobalTextListFilePath, "_textBoxGlobalTextListFilePath");
            this._textBoxGlobalTextListFilePath.Name = "_textBoxGlobalTextListFilePath";
            resources.ApplyResources(this._buttonGlobalTextListFilePath, "_buttonGlobalTextListFilePath");
            this._buttonGlobalTextListFilePath.Name = "_buttonGlobalTextListFilePath";
            this._buttonGlobalTextListFilePath.MouseDown += new MouseEventHandler(this.GlobalTextListFilePathMouseDown);
            resources.ApplyResources(this._textBoxGlobalImageFilePath, "_textBoxGlobalImageFilePath");
            this._textBoxGlobalImageFilePath.Name = "_textBoxGlobalImageFilePath";
            resources.ApplyResources(this._labelGlobalImageFilePath, "_labelGlobalImageFilePath");
            this._labelGlobalImageFilePath.Name = "_labelGlobalImageFilePath";
            resources.ApplyResources(this._buttonGlobalImageFilePath, "_buttonGlobalImageFilePath");
            this._buttonGlobalImageFilePath.Name = "_buttonGlobalImageFilePath";
            this._buttonGlobalImageFilePath.MouseDown += new MouseEventHandler(this.GlobalImageFilePathMouseDown);
            resources.ApplyResources(this._btStandardTextFile, "_btStandardTextFile");
            this._btStandardTextFile.Name = "_btStandardTextFile";
            this._btStandardTextFile.Click += new EventHandler(this._btStandardTextFile_Click);
            resources.ApplyResources(this._lbStandardTextFile, "_lbStandardTextFile");
            this._lbStandardTextFile.Name = "_lbStandardTextFile";
            this._tabPageGlobalSetting.Controls.Add(gbUpdateFrameParametersSettings);
            this._tabPageGlobalSetting.Controls.Add(this._gBGlobalSetting2);
            this._tabPageGlobalSetting.Controls.Add(this._gBGlobalSetting);
            resources.ApplyResources(this._tabPageGlobalSetting, "_tabPageGlobalSetting");
            this._tabPageGlobalSetting.Name = "_tabPageGlobalSetting";
            this._tabPageGlobalSetting.UseVisualStyleBackColor = true;
            this._gBGlobalSetting2.Controls.Add(this._cBGS_ShowOverlayProp);
            resources.ApplyResources(this._gBGlobalSetting2, "_gBGlobalSetting2");
            this._gBGlobalSetting2.Name = "_gBGlobalSetting2";
            this._gBGlobalSetting2.TabStop = false;
            resources.ApplyResources(this._cBGS_ShowOverlayProp, "_cBGS_ShowOverlayProp");
            this._cBGS_ShowOverlayProp.Checked = true;
            this._cBGS_ShowOverlayProp.CheckState = CheckState.Checked;
            this._cBGS_ShowOverlayProp.Name = "_cBGS_ShowOverlayProp";
            this._cBGS_ShowOverlayProp.UseVisualStyleBackColor = true;
            this._gBGlobalSetting.Controls.Add(this._cBGS_DeriveAuto);
            this._gBGlobalSetting.Controls.Add(this._labelGS_DevVersion);
            this._gBGlobalSetting.Controls.Add(this._rbGS_Default);
            this._gBGlobalSetting.Controls.Add(this._labelGS_DevName);
            this._gBGlobalSetting.Controls.Add(this._rbGS_Device);
            this._gBGlobalSetting.Controls.Add(this._labelGS3);
            this._gBGlobalSetting.Controls.Add(this._bGS_Device);
            this._gBGlobalSetting.Controls.Add(this._labelGS2);
            this._gBGlobalSetting.Controls.Add(this._labelGS1);
            resources.ApplyResources(this._gBGlobalSetting, "_gBGlobalSetting");
            this._gBGlobalSetting.Name = "_gBGlobalSetting";
            this._gBGlobalSetting.TabStop = false;
            resources.ApplyResources(this._cBGS_DeriveAuto, "_cBGS_DeriveAuto");
            this._cBGS_DeriveAuto.Name = "_cBGS_DeriveAuto";
            this._cBGS_DeriveAuto.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._labelGS_DevVersion, "_labelGS_DevVersion");
            this._labelGS_DevVersion.Name = "_labelGS_DevVersion";
            resources.ApplyResources(this._rbGS_Default, "_rbGS_Default");
            this._rbGS_Default.Name = "_rbGS_Default";
            this._rbGS_Default.TabStop = true;
            this._rbGS_Default.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._labelGS_DevName, "_labelGS_DevName");
            this._labelGS_DevName.Name = "_labelGS_DevName";
            resources.ApplyResources(this._rbGS_Device, "_rbGS_Device");
            this._rbGS_Device.Name = "_rbGS_Device";
            this._rbGS_Device.TabStop = true;
            this._rbGS_Device.UseVisualStyleBackColor = true;
            this._rbGS_Device.CheckedChanged += new EventHandler(this._rbGS_Device_CheckedChanged);
            resources.ApplyResources(this._labelGS3, "_labelGS3");
            this._labelGS3.Name = "_labelGS3";
            resources.ApplyResources(this._bGS_Device, "_bGS_Device");
            this._bGS_Device.Name = "_bGS_Device";
            this._bGS_Device.UseVisualStyleBackColor = true;
            this._bGS_Device.Click += new EventHandler(this._bGS_Device_Click);
            resources.ApplyResources(this._labelGS2, "_labelGS2");
            this._labelGS2.Name = "_labelGS2";
            resources.ApplyResources(this._labelGS1, "_labelGS1");
            this._labelGS1.Name = "_labelGS1";
            this._errorProvider.ContainerControl = this;
            gbUpdateFrameParametersSettings.Controls.Add(this._cbUseDialogforUpdate);
            resources.ApplyResources(gbUpdateFrameParametersSettings, "_gbUpdateFrameParametersSettings");
            gbUpdateFrameParametersSettings.Name = "_gbUpdateFrameParametersSettings";
            gbUpdateFrameParametersSettings.TabStop = false;
            resources.ApplyResources(this._cbUseDialogforUpdate, "_cbUseDialogforUpdate");
            this._cbUseDialogforUpdate.Checked = true;
            this._cbUseDialogforUpdate.CheckState = CheckState.Checked;
            this._cbUseDialogforUpdate.Name = "_cbUseDialogforUpdate";
            this._cbUseDialogforUpdate.UseVisualStyleBackColor = true;
            this.Controls.Add(this._tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControlUser";
            this._tabControl.ResumeLayout(false);
            this._tabPageGeneral.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._gbDeviceImage.ResumeLayout(false);
            this._gbDeviceImage.PerformLayout();
            this._tabPageGrid.ResumeLayout(false);
            this._tabPageGrid.PerformLayout();
            this._tabPageFileOptions.ResumeLayout(false);
            this._tabPageFileOptions.PerformLayout();
            this._gbVisuDirectories.ResumeLayout(false);
            this._gbVisuDirectories.PerformLayout();
            this._tabPageGlobalSetting.ResumeLayout(false);
            this._gBGlobalSetting2.ResumeLayout(false);
            this._gBGlobalSetting2.PerformLayout();
            this._gBGlobalSetting.ResumeLayout(false);
            this._gBGlobalSetting.PerformLayout();
            ((ISupportInitialize)this._errorProvider).EndInit();
            gbUpdateFrameParametersSettings.ResumeLayout(false);
            gbUpdateFrameParametersSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens the device selection dialog preselected with the current device; the
        /// identification and labels change only when the user confirms with OK and a device is
        /// selected.
        /// </summary>
        private void _bGS_Device_Click(object sender, EventArgs e)
        {
            PELTELOR.ElreVia.VisualEditor.Wizards.DeviceSelection.DeviceSelectionDialog dialog = new PELTELOR.ElreVia.VisualEditor.Wizards.DeviceSelection.DeviceSelectionDialog(this._devId);
            if (dialog.ShowDialog() == DialogResult.OK && dialog.SelectedDevice != null)
            {
                this._devId = dialog.SelectedDeviceId;
                this._labelGS_DevName.Text = dialog.SelectedDevice.DeviceInfo.Name;
                this._labelGS_DevVersion.Text = this._devId.Version;
            }
        }

        private void _btStandardTextFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog {
                Filter = Strings.TextListFiles_Filter_Csv,
                Title = Strings.ChooseTextListFile_Name
            };
            // Fixed key under which FileDialogHelper keeps this dialog's state; the state is
            // restored before showing and stored only after OK.
            Guid guid = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
            FileDialogHelper.RestoreState(dialog, guid);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                FileDialogHelper.StoreState(dialog, guid);
                this._tbStandardTextFile.Text = dialog.FileName;
            }
        }

        private void _cbShowOffline_CheckedChanged(object sender, EventArgs e)
        {
            this._cbShowInTemplates.Enabled = this._cbShowOffline.Checked;
        }

        /// <summary>
        /// Indexes 1 and 2 are cast straight to the enum, so the item order must match the enum
        /// values; any other index, including -1, maps to No.
        /// </summary>
        private void _cmbAssPos_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bInit)
            {
                if ((this._cmbAssPos.SelectedIndex == 1) || (this._cmbAssPos.SelectedIndex == 2))
                {
                    this._assistedPos = (OptionHelper.AssistedPositioningOption)this._cmbAssPos.SelectedIndex;
                }
                else
                {
                    this._assistedPos = OptionHelper.AssistedPositioningOption.No;
                }
                this.UpdatePanelGriSnap();
            }
        }

        public void EnableBestFitFields(bool bBestFit)
        {
            this._cbUseScalingOptionsForDialogs.Enabled = bBestFit;
        }

        /// <summary>
        /// Appends the chosen folder with a ';' separator instead of replacing the text: ".\" plus
        /// folder X becomes ".\;X", and an empty box yields ";X".
        /// </summary>
        private void GlobalImageFilePathMouseDown(object sender, MouseEventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog {
                Description = "Select Directory..."
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this._textBoxGlobalImageFilePath.Text = this._textBoxGlobalImageFilePath.Text + ";" + dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Unlike the image path, the text list path holds one folder, so the selection replaces
        /// the text.
        /// </summary>
        private void GlobalTextListFilePathMouseDown(object sender, MouseEventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog {
                Description = "Select Directory..."
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this._textBoxGlobalTextListFilePath.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Best-fit means any mode other than fixed, so the dialog-scaling checkbox is enabled
        /// exactly when _rbFixed is unchecked.
        /// </summary>
        private void _rbFixed_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableBestFitFields(!this._rbFixed.Checked);
        }

        private void _rbGS_Device_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bInit)
            {
                if (this._rbGS_Device.Checked)
                {
                    this._bGS_Device.Enabled = true;
                    this._cBGS_DeriveAuto.Enabled = true;
                    this._labelGS1.Enabled = true;
                    this._labelGS2.Enabled = true;
                    this._labelGS3.Enabled = true;
                    this._labelGS_DevName.Enabled = true;
                    this._labelGS_DevVersion.Enabled = true;
                }
                else
                {
                    this._bGS_Device.Enabled = false;
                    this._cBGS_DeriveAuto.Enabled = false;
                    this._labelGS1.Enabled = false;
                    this._labelGS2.Enabled = false;
                    this._labelGS3.Enabled = false;
                    this._labelGS_DevName.Enabled = false;
                    this._labelGS_DevVersion.Enabled = false;
                }
            }
        }

        /// <summary>
        /// All three scaling radios share groupBox1 and are mutually exclusive, so this matches the
        /// _rbFixed handler's result.
        /// </summary>
        private void _rbAnisotropic_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableBestFitFields(this._rbIsotropic.Checked || this._rbAnisotropic.Checked);
        }

        private void _rbIsotropic_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableBestFitFields(this._rbIsotropic.Checked || this._rbAnisotropic.Checked);
        }

        /// <summary>
        /// Always returns true and never assigns stMessage or failedControl; callers get no
        /// validation failure from this method.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            OptionHelper.UserDebugMode = this._cbDebugMode.Checked;
            OptionHelper.UserGlobalTextListFilePath = this._textBoxGlobalTextListFilePath.Text;
            OptionHelper.UserGlobalVisuImageFilePath = this._textBoxGlobalImageFilePath.Text;
            OptionHelper.BestFit = !this._rbFixed.Checked;
            // In fixed mode the stored isotropic flag is left as it was, so switching back to
            // best-fit later restores the earlier choice.
            if (!this._rbFixed.Checked)
            {
                OptionHelper.ScaleTypeIsotropic = this._rbIsotropic.Checked;
            }
            OptionHelper.UseScalingOptionsForDialogs = this._cbUseScalingOptionsForDialogs.Checked;
            OptionHelper.AntialiasedDrawing = this._cbAntialiasing.Checked;
            OptionHelper.StandardTextFile = this._tbStandardTextFile.Text;
            OptionHelper.UseToggleTapVariable = this._cbUseToggleTapVariable.Checked;
            OptionHelper.AssistPosition = this._assistedPos;
            // Runs before the grid and snap values below are written, so it sees the values
            // OptionHelper held before this save.
            Utilities.SetGridOptions();
            OptionHelper.GridActive = this._gridControl.cbGridActive.Checked;
            // decimal.ToInt16 truncates any fraction and throws OverflowException for values
            // outside the Int16 range.
            OptionHelper.GridSize = decimal.ToInt16(this._gridControl.updGridSize.Value);
            OptionHelper.SnapsGridLineCol = decimal.ToInt16(this._snapControl.updSnapCol.Value);
            OptionHelper.SnapsGridLineRow = decimal.ToInt16(this._snapControl.updSnapRow.Value);
            OptionHelper.SnapsBorderDistance = decimal.ToInt16(this._snapControl.updSnapBorder.Value);
            OptionHelper.SnapsElementDistance = decimal.ToInt16(this._snapControl.updSnapElement.Value);
            OptionHelper.SnapsSnappingDistance = decimal.ToInt16(this._snapControl.updSnapDistance.Value);
            OptionHelper.SnapMatchEdgeOnly = this._snapControl.cbMatchEdge.Checked;
            OptionHelper.ShowDeviceImageOffline = this._cbShowOffline.Checked;
            OptionHelper.ShowDeviceImageOnline = this._cbShowOnline.Checked;
            OptionHelper.ShowDeviceImageInTemplates = this._cbShowInTemplates.Checked;
            OptionHelper.UseDeviceSetting = this._rbGS_Device.Checked;
            // DeviceInfo is rebuilt in the same "type;id;version" form the constructor parses;
            // when the default setting is chosen or no device is known, the previous string is
            // kept.
            if (this._rbGS_Device.Checked && (this._devId != null))
            {
                OptionHelper.DeviceInfo = this._devId.Type.ToString() + ";" + this._devId.Id + ";" + this._devId.Version;
            }
            OptionHelper.DeriveDeviceAutomatically = this._cBGS_DeriveAuto.Checked;
            OptionHelper.ShowOverlayPropertiesInLibs = this._cBGS_ShowOverlayProp.Checked;
            OptionHelper.UseDialogForFrameParameterUpdate = this._cbUseDialogforUpdate.Checked;
            return true;
        }

        /// <summary>
        /// Shows the grid control for Grid, the snap control for Snap, and an empty panel for any
        /// other value. The panel is cleared and refilled only when the wanted control is not
        /// already in it, and layout is suspended so the swap happens in one pass; the finally
        /// block resumes layout even if a step throws.
        /// </summary>
        private void UpdatePanelGriSnap()
        {
            this._panelAssPos.SuspendLayout();
            try
            {
                UserControl userControl = null;
                if (this._assistedPos == OptionHelper.AssistedPositioningOption.Grid)
                {
                    userControl = this._gridControl;
                }
                else if (this._assistedPos == OptionHelper.AssistedPositioningOption.Snap)
                {
                    userControl = this._snapControl;
                }
                if (userControl != null)
                {
                    if (this._panelAssPos.Controls.IndexOf(userControl) == -1)
                    {
                        this._panelAssPos.Controls.Clear();
                        userControl.Dock = DockStyle.Fill;
                        this._panelAssPos.Controls.Add(userControl);
                    }
                    userControl.Focus();
                }
                else
                {
                    this._panelAssPos.Controls.Clear();
                }
            }
            finally
            {
                this._panelAssPos.ResumeLayout();
            }
        }
    }
}
