/*
 * A wizard page that collects the options for a new symbol configuration object. On load it
 * replaces the designer's radio buttons with one button per known client-side layout calculator
 * and preselects a default. It then walks the parent object chain to set up the libraries
 * checkbox, and reads the containing device's target settings to set up the OPC UA checkbox.
 * ParentApplication must be set before the control loads, because both parent-dependent steps use
 * it. The public properties then pass the user's choices back to the caller.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.SymbolConfigObject {
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_symbolconfiguration.htm")]
  [AssociatedOnlineHelpTopic("core.symbolconfigobject.symbolconfiguration.chm::/core_symbolconfigobject_symbolconfiguration_home.htm")]
  public sealed partial class SymbolConfigObjectWizard : UserControl, ISymbolConfigWizardProperties, IWizardPageHasDefaultSize {
    /// <summary>
    /// Set by the caller before OnLoad. When it is null, FindTargetSettings returns null, and the
    /// libraries checkbox is enabled but left unchecked.
    /// </summary>
    internal IMetaObjectStub ParentApplication;

    public SymbolConfigObjectWizard() {
      this.InitializeComponent();
      // Both name boxes are read-only, so these fixed texts are what the wizard shows.
      this._displayNameTextBox.Text = Strings.SymbolConfig_Object_Name;
      this._objectNameTextbox.Text = "Symbols";
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // In the designer, none of the environment and object manager calls below are made.
      if (this.DesignMode == true) return;

      // This instance is created only to read its list of known layout calculators.
      SymbolConfigObject templateInfo = new SymbolConfigObject();
      var layouters = templateInfo.KnownClientSideLayoutCalculators;

      // Remove all predefined radio buttons.
      while (_clientLayoutGroupBox.Controls.Count > 0)
        _clientLayoutGroupBox.Controls.RemoveAt(_clientLayoutGroupBox.Controls.Count - 1);

      // CheckAvailability returns null when a calculator is usable. So the optimized calculator
      // becomes the default when it is available, and the compatibility calculator becomes the
      // default otherwise.
      var defaultLayoutCalculator = NewCodeGen.OptimizedClientSideLayoutCalculatorDescription.Instance.CheckAvailability(null, null) == null ? NewCodeGen.OptimizedClientSideLayoutCalculator.TYPEGUID : NewCodeGen.CompatibilityClientSideLayoutCalculator.Typeguid;

      foreach (IClientSideLayoutCalculatorDescription layouter in layouters) {
        try {
          // A button is checked only if its TypeGuid matches the default. If no layouter matches,
          // no button starts out checked.
          AddLayoutRadioButton(layouter, layouter.TypeGuid == defaultLayoutCalculator);
        }
        catch (Exception) {
          // If adding fails for some reason, the whole wizard could be unusable.
          // Therefore just skip the layouts that throw exceptions.
          // e.g. AT-201646
        }
      }
      
      // Stays disabled and unchecked unless the compiler version check passes.
      _libsInDevAppCheckBox.Checked = false;
      _libsInDevAppCheckBox.Enabled = false;
      if (CompilerVersions.GE_V35_10_0) {
        if (ParentApplication == null) {
          _libsInDevAppCheckBox.Checked = false;
          _libsInDevAppCheckBox.Enabled = true;
        }
        else {
          // Walks up through ancestors that are applications. For example, an application directly
          // under a device application gets checked and enabled. An application directly under a
          // non-application object ends the loop with the checkbox still disabled. The
          // IDeviceApplication test runs before the IApplicationObject test, so a device
          // application ancestor is recognized before the walk can stop.
          var x = ParentApplication;
          while (x.ParentObjectGuid != Guid.Empty) {
            x = APEnvironment.ObjectMgr.GetMetaObjectStub(ParentApplication.ProjectHandle, x.ParentObjectGuid);
            if (typeof(ApplicationObject.IDeviceApplication).IsAssignableFrom(x.ObjectType)) {
              _libsInDevAppCheckBox.Checked = true;
              _libsInDevAppCheckBox.Enabled = true;
              break;
            }
            if (!typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(x.ObjectType))
              break;
          }
        }
      }
      
      var deviceIdentification = FindTargetSettings();
      {
        // deviceIdentification may be null when no containing device is found.
        var settingString = LocalTargetSettings.IncludeOpcUaInformation.GetStringValue(deviceIdentification);
        SymbolConfigOpcUaTargetSetting settingValue;
        if (settingString == null || !Enum.TryParse(settingString, true, out settingValue))
          settingValue = SymbolConfigOpcUaTargetSetting.Default;
        switch (settingValue) {
        // On and Off hide and lock the checkbox at checked and unchecked respectively. Force
        // checks it but leaves it editable, and Default leaves it unchecked and editable.
        case SymbolConfigOpcUaTargetSetting.On:
          _supportOPCUACheckBox.Checked = true;
          _supportOPCUACheckBox.Enabled = false;
          _supportOPCUACheckBox.Visible = false;
          break;

        case SymbolConfigOpcUaTargetSetting.Force:
          _supportOPCUACheckBox.Checked = true;
          _supportOPCUACheckBox.Enabled = true;
          _supportOPCUACheckBox.Visible = true;
          break;

        case SymbolConfigOpcUaTargetSetting.Default:
        default:
          _supportOPCUACheckBox.Checked = false;
          _supportOPCUACheckBox.Enabled = true;
          _supportOPCUACheckBox.Visible = true;
          break;

        case SymbolConfigOpcUaTargetSetting.Off:
          _supportOPCUACheckBox.Checked = false;
          _supportOPCUACheckBox.Enabled = false;
          _supportOPCUACheckBox.Visible = false;
          break;
        }
      }
    }

    /// <summary>
    /// Returns null when ParentApplication is null or no device object is among its ancestors.
    /// </summary>
    private ITargetSettings FindTargetSettings() {
      var targetSettingsProvider = FindContainingDeviceObject();
      if (targetSettingsProvider == null)
        return null;

      // Uses the device identification without simulation.
      var deviceIdentification = targetSettingsProvider.DeviceIdentificationNoSimulation;

      return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
    }

    private IDeviceObject5 FindContainingDeviceObject() {
      if (ParentApplication == null)
        return null;

      var proj = ParentApplication.ProjectHandle;
      var parentGuid = ParentApplication.ParentObjectGuid;
      // Climbs parent GUIDs until the empty GUID. The first ancestor whose type implements
      // IDeviceObject5 is loaded for reading and returned.
      while (parentGuid != System.Guid.Empty) {
        var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(proj, parentGuid);
        if (typeof(IDeviceObject5).IsAssignableFrom(metaObject.ObjectType))
          return APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object as IDeviceObject5;
        parentGuid = metaObject.ParentObjectGuid;
      }

      return null;
    }

    /// <summary>
    /// Stacks the new button below the last existing radio button, or at _exampleRadioButton's
    /// position if the box is empty. For example, the second button's Top is the first button's
    /// Bottom plus the example's top margin. TabIndex is the count before adding, so buttons get 0,
    /// 1, 2 and so on.
    /// </summary>
    private void AddLayoutRadioButton(IClientSideLayoutCalculatorDescription layouter, bool bChecked) {
      var lastCreated = _clientLayoutGroupBox.Controls.OfType<RadioButton>().LastOrDefault();
      var availability = layouter.CheckAvailability(null, null);
      RadioButton created = new RadioButton() {
        Tag = layouter,
        Text = layouter.Name,
        Anchor = AnchorStyles.Left | AnchorStyles.Top,
        AutoSize = true,
        Left = this._exampleRadioButton.Left,
        Top = lastCreated == null ? this._exampleRadioButton.Top : lastCreated.Bottom + this._exampleRadioButton.Margin.Top,
        Checked = bChecked,
        Enabled = availability == null,
        TabIndex = _clientLayoutGroupBox.Controls.Count
      };
      _clientLayoutGroupBox.Controls.Add(created);
      // A non-null availability result disables the button. Its message, if not blank, replaces
      // the description as the tooltip.
      if (availability != null && !string.IsNullOrWhiteSpace(availability.Message))
        _toolTip1.SetToolTip(created, availability.Message);
      else
        _toolTip1.SetToolTip(created, layouter.Description);
    }

    public TextBox NameControl {
      get { return this._objectNameTextbox; }
    }

    public bool ExportCommentsInXML {
      get { return this._includeCommentsCheckBox.Checked; }
      set { this._includeCommentsCheckBox.Checked = value; }
    }

    public bool SupportOPCUA {
      get { return this._supportOPCUACheckBox.Checked; }
      set { this._supportOPCUACheckBox.Checked = value; }
    }

    /// <summary>
    /// True only when the OPC UA checkbox is checked and the device's AllowCallsThroughOpcUa
    /// setting parses to On or Force. A missing or unparsable setting gives false.
    /// </summary>
    public bool SupportOPCUACalls {
      get {
        if (!SupportOPCUA)
          return false;

        var deviceIdentification = FindTargetSettings();
        var settingString = LocalTargetSettings.AllowCallsThroughOpcUa.GetStringValue(deviceIdentification);
        SymbolConfigOpcUaTargetSetting settingValue;
        if (settingString == null || !Enum.TryParse(settingString, true, out settingValue))
          return false;
        return !(settingValue == SymbolConfigOpcUaTargetSetting.Default || settingValue == SymbolConfigOpcUaTargetSetting.Off);
      }
      set {
      }
    }

    public Guid ClientSideLayoutCalculator {
      get {
        // Casting each control to RadioButton relies on OnLoad having left only radio buttons in
        // the group box. Returns the checked layouter's TypeGuid, or Guid.Empty if none is
        // checked.
        foreach (RadioButton radio in _clientLayoutGroupBox.Controls)
          if (radio.Checked) {
            var layouter = radio.Tag as IClientSideLayoutCalculatorDescription;
            if (layouter != null) 
              return layouter.TypeGuid;
          }
        return Guid.Empty;
      }
      set {
        foreach (RadioButton radio in _clientLayoutGroupBox.Controls) {
          var layouter = radio.Tag as IClientSideLayoutCalculatorDescription;
          if (layouter != null && layouter.TypeGuid == value) {
            radio.Checked = true;
            return;
          }
        }
        // An unmatched GUID gets its own checked button through UnknownDescription. That button is
        // disabled because its availability check always fails.
        var unknow = new UnknownDescription(value);
        AddLayoutRadioButton(unknow, true);
      }
    }

    public bool AddLibrariesToDeviceApplication {
      get { return _libsInDevAppCheckBox.Checked; }
      set { _libsInDevAppCheckBox.Checked = value; }
    }

    /// <summary>
    /// Stands in the layout list for a GUID no known calculator matches. Name, Description and the
    /// availability error all carry the same formatted message.
    /// </summary>
    private sealed class UnknownDescription : IClientSideLayoutCalculatorDescription {
      private readonly Exception _exception;
      public UnknownDescription(Guid value) {
        TypeGuid = value;
        string message = string.Format(Strings.UnknownOutputLayoutCalculatorX0, value);
        _exception = new Exception(message);
      }

      public Guid TypeGuid { get; }
      public string Name {
        get { return _exception.Message; }
      }
      public string Description {
        get { return _exception.Message; }
      }
      public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject) {
        return _exception;
      }
    }

    Size IWizardPageHasDefaultSize.DefaultSize {
      get {
        // Reports the control's current size widened by 10 pixels, with the height unchanged.
        return new Size(this.Width + 10, this.Height); 
      }
    }
  }
}
