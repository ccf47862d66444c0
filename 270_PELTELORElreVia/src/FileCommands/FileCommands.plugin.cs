/*
 * Builds the filter string for the Windows open-file dialog from fixed project and library
 * entries, add-in filters and project converter factories, and maps the user's filter choice back
 * to the type guid of the filter or converter that owns it. ConvertDialog asks the user how a
 * foreign file should be opened and keeps that choice in the options for the next time.
 * APEnvironment is a static front over a DependencyBag that the component model fills with
 * services the first time any of them is read. A FileOpenFilterCollection must be filled before
 * GetFilterText is called and before a dialog index is passed to GetConverterFactoryOrFilterGuid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.FileCommands.Properties;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using ELREVIA.WebView2Wrapper;

namespace PELTELOR.ElreVia.FileCommands
{
   /// <summary>
   /// Holds one dialog entry per list position: _names, _extensions and _guids are parallel lists
   /// that only AddEntry writes, so index i in one always matches index i in the others.
   /// </summary>
   internal class FileOpenFilterCollection
   {
      private readonly LList<string> _names = new LList<string>();
      private readonly LList<string[]> _extensions = new LList<string[]>();
      private readonly LList<Guid> _guids = new LList<Guid>();
      /// <summary>
      /// Every pattern of every entry goes here, so a pattern shared by several entries appears
      /// once in the combined "supported" entry.
      /// </summary>
      private readonly LHashSet<string> _supportedExtensions = new LHashSet<string>();

      internal void AddProject()
      {
         // Project and library entries carry Guid.Empty, so choosing them yields no filter or
         // converter guid.
         AddEntry(Resources.FilterProject, new string[] { "*.project" }, Guid.Empty);
      }

      internal void AddLibrary()
      {
         AddEntry(Resources.FilterLibrary, new string[] { "*.library" }, Guid.Empty);
      }

      internal void AddFilter(IAdditionalFileOpenDialogFilter filter)
      {
         // A disabled filter adds no entries, so the indexes of later entries move down by that
         // filter's entry count.
         if (filter == null || !filter.Enabled)
            return;

         AddFilterOrConverter(filter.FileFilter, filter);
      }

      internal void AddConverter(IProjectConverterFactory factory)
      {
         if (factory == null)
            return;

         AddFilterOrConverter(factory.FileFilter, factory);
      }

      /// <summary>
      /// Takes a filter in Windows dialog syntax, alternating display names and ';'-separated
      /// pattern lists, and adds one entry per pair, all tagged with the owner's type guid.
      /// </summary>
      private void AddFilterOrConverter(string fileFilter, object filterOrConverter)
      {
         Guid guid = TypeGuidAttribute.FromObject(filterOrConverter).Guid;

         // For example "A files|*.a;*.b|C|*.c" splits into four parts and gives the entries ("A
         // files", ["*.a", "*.b"]) and ("C", ["*.c"]).
         string[] beforeAfterArr = fileFilter.Split(new char[] { '|' });

         for (int j = 0; j < beforeAfterArr.Length; j += 2)
         {
            string before = beforeAfterArr[j];
            // The string must hold an even number of '|'-separated parts; a trailing name with no
            // pattern list puts j + 1 past the end of the array.
            string[] after = beforeAfterArr[j + 1].Split(new char[] { ';' });

            AddEntry(before, after, guid);
         }
      }

      private void AddEntry(string name, string[] extensions, Guid guid)
      {
         // All three lists grow together here; this keeps them in step for
         // GetConverterFactoryOrFilterGuid.
         _names.Add(name);
         _extensions.Add(extensions);
         _guids.Add(guid);

         foreach (string extension in extensions)
         {
            _supportedExtensions.Add(extension);
         }
      }

      /// <summary>
      /// Produces the Win32 filter format: name and pattern pairs separated by NUL characters and
      /// ended by a double NUL. A combined entry with every known pattern comes first, and after it
      /// each added entry in insertion order.
      /// </summary>
      internal string GetFilterText()
      {
         string[] nameExtCat = new string[_names.Count];
         for (int i = 0; i < _names.Count; ++i)
         {
            // add extension list after name
            nameExtCat[i] = string.Format("{0}\x0{1}",
               _names[i],
               String.Join(@";", _extensions[i]));
         }

         string[] supportedExtensions = new string[_supportedExtensions.Count];
         // The combined list follows the set's enumeration order, not the order in which entries
         // were added.
         _supportedExtensions.CopyTo(supportedExtensions);

         string officialProject = string.Format("{0}\x0{1}",
            Resources.FilterSupported, String.Join(";", supportedExtensions));

         // With only the project and library entries this gives
         // "<supported>\0*.project;*.library\0<project>\0*.project\0<library>\0*.library\0\0",
         // where each bracketed part is a resource text.
         string allFilesJoined = string.Format("{0}\x0{1}",
            officialProject,
            string.Join("\x0", nameExtCat)) + "\x0\x0";

         return allFilesJoined;
      }

      /// <summary>
      /// Returns true with a guid if an entry fits, and false with Guid.Empty if no entry fits a
      /// typed-in name. A returned guid can still be Guid.Empty for the project and library
      /// entries.
      /// </summary>
      internal bool GetConverterFactoryOrFilterGuid(string fileName, int filterIndex, out Guid filterOrConverterFactoryGuid)
      {
         if (filterIndex == 0)
         {
            // no filter selected by the user - that probably means, that an extension was typed in manually.
            // determine the filter by the extension manually, using the following logic:

            // iterate through all filters, for each extension list of these filters
            // for each extension, check if the filename would match a file with that extension in the same directory.
            // the first matching filter wins
            for (int j = 0; j < _extensions.Count; ++j)
            {
               // Goes through the entries in insertion order, so when two entries share a pattern
               // the earlier one wins.
               for (int k = 0; k < _extensions[j].Length; ++k)
               {
                  if (MatchesExtension(fileName, _extensions[j][k]))
                  {
                     filterOrConverterFactoryGuid = _guids[j];
                     return true;
                  }
               }
            }

            filterOrConverterFactoryGuid = Guid.Empty;
            return false;
         }

         // Any index above zero maps straight to _guids[filterIndex - 1]; for example index 2
         // gives _guids[1], the second added entry. No bounds check is made, so an index beyond
         // the added entries throws.
         filterOrConverterFactoryGuid = _guids[filterIndex - 1];

         return true;
      }

      /// <summary>
      /// Applies the pattern with the file system's own wildcard matching. It lists the files in
      /// the file's directory that fit the pattern and tests whether the given file is among them.
      /// Paths are compared as full paths and ignore case.
      /// </summary>
      private static bool MatchesExtension(string fileName, string pattern)
      {
         // Only the top directory is searched; a directory that does not exist makes
         // Directory.GetFiles throw instead of returning false.
         string[] filesInDir = Directory.GetFiles(Path.GetDirectoryName(fileName), pattern, SearchOption.TopDirectoryOnly);

         foreach (string file in filesInDir)
         {
            // WARNING: absent file system items get silently filtered away here
            if (string.Equals(Path.GetFullPath(file), Path.GetFullPath(fileName), StringComparison.InvariantCultureIgnoreCase))
            {
               return true;
            }
         }

         return false;
      }
   }

   /// <summary>
   /// Lets the user choose between converting a file with one of the registered converter factories
   /// and the second radio option. The caller reads Convert and FactoryGuid after the dialog
   /// closes.
   /// </summary>
   [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_open_project.htm")]
   [AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
   public class ConvertDialog : Form
   {
      private string _stPath;
      private bool _bEnableSpecialResource;

      private bool _bConvert;
      private Guid _factoryGuid;
      private Label _captionLabel;
      private RadioButton _convertRadioButton;
      private Label _convertLabel;
      private Label _converterApplicationLabel;
      private ComboBox _converterApplicationComboBox;
      private RadioButton _specialResourceRadioButton;
      private Button _okButton;
      private Button _cancelButton;
      private System.ComponentModel.Container components = null;

      public ConvertDialog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Must be called before the dialog is shown; OnLoad throws if _stPath is still null.
      /// </summary>
      public void Initialize(string stPath, bool bEnableSpecialResource)
      {
         if (stPath == null) throw new ArgumentNullException("stPath");

         _stPath = stPath;
         // The bEnableSpecialResource argument is not stored; the field is always set to false.
         _bEnableSpecialResource = false;
      }

      public bool Convert
      {
         get { return _bConvert; }
      }

      public Guid FactoryGuid
      {
         get { return _factoryGuid; }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null) components.Dispose();

         base.Dispose(disposing);
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         if (_stPath == null)
            throw new InvalidOperationException("Initialize() has not been called yet.");

         // The caption resource text is used as a format string, so its {0} placeholder receives
         // the file name without its directory.
         _captionLabel.Text = String.Format(_captionLabel.Text, Path.GetFileName(_stPath));

         if (_bEnableSpecialResource)
         {
            _convertRadioButton.Checked = OptionsHelper.ConversionConvert;
            _specialResourceRadioButton.Checked = !OptionsHelper.ConversionConvert;
         }
         else
         {
            _convertRadioButton.Checked = true;
            // With only the first option usable, the dialog always opens with conversion selected.
            _specialResourceRadioButton.Enabled = false;
         }

         FactoryComboBoxItem selectedItem = null;

         // Fills the list from every registered factory and remembers the one whose guid equals
         // the stored option. Because the combo box is sorted, the items appear by name rather
         // than by registration order.
         foreach (IProjectConverterFactory factory in ((IObjectManager)APEnvironment.ObjectMgr).ProjectConverterFactoryManager.Factories)
         {
            Guid factoryGuid = TypeGuidAttribute.FromObject(factory).Guid;
            FactoryComboBoxItem item = new FactoryComboBoxItem(factoryGuid, factory.Name);
            _converterApplicationComboBox.Items.Add(item);

            if (factoryGuid == OptionsHelper.ConversionApplication)
               selectedItem = item;
         }

         if (selectedItem != null)
            _converterApplicationComboBox.SelectedItem = selectedItem;
         else if (_converterApplicationComboBox.Items.Count > 0)
            _converterApplicationComboBox.SelectedIndex = 0;

         UpdateControlStates();
      }

      /// <summary>
      /// The factory controls are usable only while conversion is chosen. OK needs either the
      /// second option or a selected factory, so with no factories and conversion chosen OK stays
      /// disabled.
      /// </summary>
      private void UpdateControlStates()
      {
         _convertLabel.Enabled = _convertRadioButton.Checked;
         _converterApplicationLabel.Enabled = _convertRadioButton.Checked;
         _converterApplicationComboBox.Enabled = _convertRadioButton.Checked;

         _okButton.Enabled = _specialResourceRadioButton.Checked || _converterApplicationComboBox.SelectedItem != null;
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConvertDialog));
         this._captionLabel = new System.Windows.Forms.Label();
         this._convertRadioButton = new System.Windows.Forms.RadioButton();
         this._convertLabel = new System.Windows.Forms.Label();
         this._converterApplicationLabel = new System.Windows.Forms.Label();
         this._converterApplicationComboBox = new System.Windows.Forms.ComboBox();
         this._specialResourceRadioButton = new System.Windows.Forms.RadioButton();
         this._okButton = new System.Windows.Forms.Button();
         this._cancelButton = new System.Windows.Forms.Button();
         this.SuspendLayout();
         this._captionLabel.AccessibleDescription = null;
         this._captionLabel.AccessibleName = null;
         resources.ApplyResources(this._captionLabel, "_captionLabel");
         this._captionLabel.Font = null;
         this._captionLabel.Name = "_captionLabel";
         this._convertRadioButton.AccessibleDescription = null;
         this._convertRadioButton.AccessibleName = null;
         resources.ApplyResources(this._convertRadioButton, "_convertRadioButton");
         this._convertRadioButton.BackgroundImage = null;
         this._convertRadioButton.Font = null;
         this._convertRadioButton.Name = "_convertRadioButton";
         this._convertRadioButton.CheckedChanged += new System.EventHandler(this._convertRadioButton_CheckedChanged);
         this._convertLabel.AccessibleDescription = null;
         this._convertLabel.AccessibleName = null;
         resources.ApplyResources(this._convertLabel, "_convertLabel");
         this._convertLabel.Font = null;
         this._convertLabel.Name = "_convertLabel";
         this._converterApplicationLabel.AccessibleDescription = null;
         this._converterApplicationLabel.AccessibleName = null;
         resources.ApplyResources(this._converterApplicationLabel, "_converterApplicationLabel");
         this._converterApplicationLabel.Font = null;
         this._converterApplicationLabel.Name = "_converterApplicationLabel";
         this._converterApplicationComboBox.AccessibleDescription = null;
         this._converterApplicationComboBox.AccessibleName = null;
         resources.ApplyResources(this._converterApplicationComboBox, "_converterApplicationComboBox");
         this._converterApplicationComboBox.BackgroundImage = null;
         this._converterApplicationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this._converterApplicationComboBox.Font = null;
         this._converterApplicationComboBox.Name = "_converterApplicationComboBox";
         this._converterApplicationComboBox.Sorted = true;
         this._specialResourceRadioButton.AccessibleDescription = null;
         this._specialResourceRadioButton.AccessibleName = null;
         resources.ApplyResources(this._specialResourceRadioButton, "_specialResourceRadioButton");
         this._specialResourceRadioButton.BackgroundImage = null;
         this._specialResourceRadioButton.Font = null;
         this._specialResourceRadioButton.Name = "_specialResourceRadioButton";
         this._specialResourceRadioButton.CheckedChanged += new System.EventHandler(this._specialResourceRadioButton_CheckedChanged);
         this._okButton.AccessibleDescription = null;
         this._okButton.AccessibleName = null;
         resources.ApplyResources(this._okButton, "_okButton");
         this._okButton.BackgroundImage = null;
         this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this._okButton.Font = null;
         this._okButton.Name = "_okButton";
         this._okButton.Click += new System.EventHandler(this._okButton_Click);
         this._cancelButton.AccessibleDescription = null;
         this._cancelButton.AccessibleName = null;
         resources.ApplyResources(this._cancelButton, "_cancelButton");
         this._cancelButton.BackgroundImage = null;
         this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this._cancelButton.Font = null;
         this._cancelButton.Name = "_cancelButton";
         this.AcceptButton = this._okButton;
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.BackgroundImage = null;
         this.CancelButton = this._cancelButton;
         this.Controls.Add(this._cancelButton);
         this.Controls.Add(this._okButton);
         this.Controls.Add(this._specialResourceRadioButton);
         this.Controls.Add(this._converterApplicationComboBox);
         this.Controls.Add(this._converterApplicationLabel);
         this.Controls.Add(this._convertLabel);
         this.Controls.Add(this._convertRadioButton);
         this.Controls.Add(this._captionLabel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Icon = null;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ConvertDialog";
         this.ShowInTaskbar = false;
         this.ResumeLayout(false);
      }

      private void _convertRadioButton_CheckedChanged(object sender, EventArgs e)
      {
         UpdateControlStates();
      }

      private void _specialResourceRadioButton_CheckedChanged(object sender, EventArgs e)
      {
         UpdateControlStates();
      }

      /// <summary>
      /// Runs before the dialog closes with DialogResult.OK, which is set on the button. It writes
      /// the results to the public properties and to OptionsHelper, so the next OnLoad preselects
      /// the same option and factory.
      /// </summary>
      private void _okButton_Click(object sender, EventArgs e)
      {
         _bConvert = _convertRadioButton.Checked;

         FactoryComboBoxItem factoryItem = _converterApplicationComboBox.SelectedItem as FactoryComboBoxItem;
         // The selected factory's guid is kept even when the second option is chosen.
         _factoryGuid = factoryItem != null ? factoryItem.Guid : Guid.Empty;

         OptionsHelper.ConversionConvert = _bConvert;
         OptionsHelper.ConversionApplication = _factoryGuid;
      }
   }

   /// <summary>
   /// A combo box item that pairs a factory guid with its display name; ToString gives the name,
   /// which the sorted combo box shows and sorts by.
   /// </summary>
   internal class FactoryComboBoxItem
   {
      private Guid _guid;
      private string _stName;

      public FactoryComboBoxItem(Guid guid, string stName)
      {
         _guid = guid;
         _stName = stName;
      }

      public Guid Guid
      {
         get { return _guid; }
      }

      public string Name
      {
         get { return _stName; }
      }

      public override string ToString()
      {
         return _stName;
      }
   }

   /// <summary>
   /// Static access point to the services in a single shared DependencyBag. Properties return the
   /// provider's Value on each read, and the Create methods call the provider's Create on each
   /// call; nothing is cached here.
   /// </summary>
   static class APEnvironment
   {
      /// <summary>
      /// Lazy defers the injection until the first member is used. Its default thread-safe mode
      /// builds the bag once even under concurrent first access, and an exception thrown while
      /// building is stored and rethrown on every later access.
      /// </summary>
      private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

      public static IWinFormWrapper FrameForm
      {
         get
         {
            return s_bag.Value.FrameFormProxy.FrameForm;
         }
      }

      public static IMessageServiceWithKeys MessageService
      {
         get
         {
            return s_bag.Value.MessageServiceProvider.Value;
         }
      }

      public static Profile Profile
      {
         get
         {
            return s_bag.Value.ProfileInformation.Profile;
         }
      }

      public static string ProfileName
      {
         get
         {
            return s_bag.Value.ProfileInformation.ProfileName;
         }
      }

      public static IOnlineManager2 OnlineMgr
      {
         get
         {
            return s_bag.Value.OnlineMgrProvider.Value;
         }
      }

      public static IFeatureSettingsManager FeatureSettingsMgrOrNull
      {
         get
         {
            return s_bag.Value.FeatureSettingsMgrProvider.Value;
         }
      }

      public static IObjectManager20 ObjectMgr
      {
         get
         {
            return s_bag.Value.ObjectMgrProvider.Value;
         }
      }

      public static IManagedLibraryManager10 ManagedLibraryMgr
      {
         get
         {
            return s_bag.Value.ManagedLibraryMgrProvider.Value;
         }
      }

      public static ICompiledLibraryCreator2 CompiledLibraryCreator
      {
         get
         {
            return s_bag.Value.CompiledLibraryCreatorProvider.Value;
         }
      }

      public static IVersionCompatibilityManager2 VersionCompatibilityMgrOrNull
      {
         get
         {
            return s_bag.Value.VersionCompatibilityMgrProvider.Value;
         }
      }

      public static IOptionStorage OptionStorage
      {
         get
         {
            return s_bag.Value.OptionStorageProvider.Value;
         }
      }

      public static IEngine11 Engine
      {
         get
         {
            return s_bag.Value.EngineProvider.Value;
         }
      }

      /// <summary>
      /// Hands out a command from the CleanAllCommandProvider, which is not marked Shared.
      /// </summary>
      public static IStandardCommand CreateCleanAllCommand()
      {
         return s_bag.Value.CleanAllCommandProvider.Create();
      }

      /// <summary>
      /// Reads the type guid from the same provider without creating a command.
      /// </summary>
      public static Guid CleanAllCommandTypeGuid
      {
         get
         {
            return s_bag.Value.CleanAllCommandProvider.TypeGuid;
         }
      }

      public static ILanguageModelManager17 LanguageModelMgr
      {
         get
         {
            return s_bag.Value.LanguageModelMgrProvider.Value;
         }
      }

      public static ICompilerVersionManager5 CompilerVersionMgr
      {
         get
         {
            return s_bag.Value.CompilerVersionMgrProvider.Value;
         }
      }

      /// <summary>
      /// Asks for the filter implementation registered under the given type guid, for example a
      /// guid taken from GetConverterFactoryOrFilterGuid.
      /// </summary>
      public static IAdditionalFileOpenDialogFilter CreateAdditionalFileOpenDialogFilter(Guid typeGuid)
      {
         return s_bag.Value.AnyAdditionalFileOpenDialogFilterProvider.Create(typeGuid);
      }

      /// <summary>
      /// Returns the implementations from the provider for all registered filters; this injection
      /// is marked Optional.
      /// </summary>
      public static IEnumerable<IAdditionalFileOpenDialogFilter> CreateAdditionalFileOpenDialogFilters()
      {
         return s_bag.Value.AdditionalFileOpenDialogFiltersProvider.Create();
      }

      public static Type TryGetType(Guid typeGuid)
      {
         return s_bag.Value.AnyTypeInfo.TryGetType(typeGuid);
      }

      public static TypeInformation TryGetTypeInformation(Guid typeGuid)
      {
         return s_bag.Value.AnyTypeInfo.TryGetTypeInformation(typeGuid);
      }

      public static IProjectWizard CreateProjectWizard(Guid typeGuid)
      {
         return s_bag.Value.AnyProjectWizardProvider.Create(typeGuid);
      }

      public static ISecurityManager2 SecurityMgrOrNull
      {
         get
         {
            return s_bag.Value.SecurityMgrProvider.Value;
         }
      }

      public static IProfileExtensionDialog2 CreateProfileExtensionDialog()
      {
         return s_bag.Value.ProfileExtensionDialogProvider.Create();
      }

      public static ICustomInformationalProfileService CreateCustomInformationalProfileService()
      {
         return s_bag.Value.CustomInformationalProfileServiceProvider.Create();
      }

      public static IProfileExtensionService2 CreateProfileExtensionService()
      {
         return s_bag.Value.ProfileExtensionServiceProvider.Create();
      }

      public static IEnumerable<INewProjectWorkspaceSetupProvider> CreateNewProjectWorkspaceSetupProviders()
      {
         return s_bag.Value.NewProjectWorkspaceSetupProvidersProvider.Create();
      }

      public static ELREVIA.SecurityWin.IPasswordPolicyUIControlFactory PasswordPolicyUIControlFactoryOrNull
      {
         get
         {
            return s_bag.Value.PasswordPolicyUIControlFactoryProvider.Value;
         }
      }

      public static ILoginService2 CreateLoginServiceWrapper()
      {
         return s_bag.Value.LoginServiceWrapperProvider.Create();
      }

      public static ELREVIA.InstallerIntegration.IInstallerService5 InstallerServiceOrNull
      {
         get
         {
            return s_bag.Value.InstallerServiceProvider.Value;
         }
      }

      public static IWebView2Wrapper CreateWebView2Wrapper()
      {
         return s_bag.Value.WebView2WrapperProvider.Create();
      }

      public static IMessageStorage MessageStorage
      {
         get
         {
            return s_bag.Value.MessageStorageProvider.Value;
         }
      }

      public static ELREVIA.ProjectUpdateConfigurator.IProjectUpdateConfigurator ProjectUpdateConfiguratorOrNull
      {
         get
         {
            return s_bag.Value.ProjectUpdateConfiguratorProvider.Value;
         }
      }
   }

   /// <summary>
   /// Holds the providers that the component model injects by attribute. All setters are private,
   /// so the bag's contents come only from the injection run in the constructor.
   /// </summary>
   internal class DependencyBag : IDependencyInjectable
   {
      public DependencyBag()
      {
         // Injection runs inside the constructor, so a bag is filled as soon as the Lazy in
         // APEnvironment creates it.
         ComponentModel.Singleton.InjectDependencies(this, GetType());
      }

      /// <summary>
      /// Part of IDependencyInjectable; the bag needs no work after injection.
      /// </summary>
      public void InjectionComplete()
      {
      }

      /// <summary>
      /// Shared providers give a common instance; Optional marks the services whose APEnvironment
      /// properties end in OrNull.
      /// </summary>
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IManagedLibraryManager10> ManagedLibraryMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ICompiledLibraryCreator2> CompiledLibraryCreatorProvider { get; private set; }

      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

      /// <summary>
      /// Without Shared, this provider is used through Create rather than Value, as in
      /// CreateCleanAllCommand.
      /// </summary>
      [InjectSingleInstance]
      public ISingleInstanceProvider<IStandardCommand> CleanAllCommandProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ICompilerVersionManager5> CompilerVersionMgrProvider { get; private set; }

      /// <summary>
      /// Gives access to the main window through a proxy, so APEnvironment.FrameForm reads it
      /// through the proxy on each access.
      /// </summary>
      [InjectFrameForm]
      public IWinFormWrapperProxy FrameFormProxy { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

      /// <summary>
      /// Provides the active profile and its name to APEnvironment.Profile and ProfileName.
      /// </summary>
      [InjectActiveProfile]
      public IProfileInformation ProfileInformation { get; private set; }

      /// <summary>
      /// Looks up one filter implementation by type guid, while the provider below returns all
      /// registered filters.
      /// </summary>
      [InjectAnyInstance]
      public IAnyInstanceProvider<IAdditionalFileOpenDialogFilter> AnyAdditionalFileOpenDialogFilterProvider { get; private set; }

      [InjectMultipleInstances(Optional = true)]
      public IMultipleInstancesProvider<IAdditionalFileOpenDialogFilter> AdditionalFileOpenDialogFiltersProvider { get; private set; }

      /// <summary>
      /// Lets APEnvironment map a type guid to its Type or TypeInformation.
      /// </summary>
      [InjectAnyTypeInformation]
      public IAnyTypeInformation AnyTypeInfo { get; private set; }

      [InjectAnyInstance]
      public IAnyInstanceProvider<IProjectWizard> AnyProjectWizardProvider { get; private set; }

      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IProfileExtensionDialog2> ProfileExtensionDialogProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<ICustomInformationalProfileService> CustomInformationalProfileServiceProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IProfileExtensionService2> ProfileExtensionServiceProvider { get; private set; }

      /// <summary>
      /// Optional, like the other multiple-instance provider in this bag.
      /// </summary>
      [InjectMultipleInstances(Optional = true)]
      public IMultipleInstancesProvider<INewProjectWorkspaceSetupProvider> NewProjectWorkspaceSetupProvidersProvider { get; private set; }

      [InjectSingleInstance(Optional = true, Shared = true)]
      public ISharedSingleInstanceProvider<ELREVIA.SecurityWin.IPasswordPolicyUIControlFactory> PasswordPolicyUIControlFactoryProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<ILoginService2> LoginServiceWrapperProvider { get; private set; }

      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<ELREVIA.InstallerIntegration.IInstallerService5> InstallerServiceProvider { get; private set; }

      [InjectSingleInstance]
      public ISingleInstanceProvider<IWebView2Wrapper> WebView2WrapperProvider { get; private set; }

      /// <summary>
      /// Optional and shared, and read through APEnvironment.ProjectUpdateConfiguratorOrNull.
      /// </summary>
      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<ELREVIA.ProjectUpdateConfigurator.IProjectUpdateConfigurator> ProjectUpdateConfiguratorProvider { get; private set; }
   }
}
