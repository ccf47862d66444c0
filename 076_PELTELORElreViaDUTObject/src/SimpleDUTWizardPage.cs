/*
 * Implements a wizard page for creating a data type unit. The user types a name and picks
 * structure, enumeration or alias. InterfaceText turns those choices into a declaration skeleton,
 * and Validate checks the name and, for an alias, the base type. The browse button next to the
 * alias base type opens a menu with an input assistant and an array wizard, and either one can
 * overwrite the base type text. A static environment class gets every service it uses from one
 * lazily built bag whose providers are filled by dependency injection.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.AutoDeclare;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DUTObject
{
   #region class APEnvironment
   /// <summary>
   /// Every member reads s_bag.Value, so the first access to any member builds and injects the bag.
   /// Create methods return a new instance from a single-instance provider each call, while
   /// properties return the Value of a shared provider.
   /// </summary>
   static class APEnvironment {
      /// <summary>
      /// Lazy&lt;T&gt; with a factory defaults to thread-safe execution-and-publication mode, so
      /// the bag is constructed once even under concurrent first access.
      /// </summary>
      static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

      #region method CreateVarDeclObject
      public static ITextVarDeclObject CreateVarDeclObject() => s_bag.Value.VarDeclObjectProvider.Create();
      #endregion

      #region property FeatureSettingsMgrOrNull
      /// <summary>
      /// Its provider is injected with Optional = true, unlike most providers in the bag.
      /// </summary>
      public static IFeatureSettingsManager FeatureSettingsMgrOrNull => s_bag.Value.FeatureSettingsMgrProvider.Value;
      #endregion

      #region method CreateStructuredTypesInputAssistantCategory
      public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() =>
         s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
      #endregion

      #region method CreateInputAssistantService
      public static IInputAssistantService CreateInputAssistantService() =>
         s_bag.Value.InputAssistantServiceProvider.Create();
      #endregion

      #region method CreateStandardTypesInputAssistantCategory
      public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory() =>
         s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
      #endregion

      #region property ObjectMgr
      public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
      #endregion

      #region property RefactoringService
      public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;
      #endregion

      #region method CreateArrayTypeDialogService
      public static IArrayTypeDialogService CreateArrayTypeDialogService() => s_bag.Value.ArrayTypeDialogServiceProvider.Create();
      #endregion

      #region property OptionStorage
      public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
      #endregion

      #region property Engine
      public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
      #endregion

      #region method TryCreateGenericInterfaceExtensionProviderImpl
      /// <summary>
      /// Its provider is also marked Optional, like the text list enumeration factory provider.
      /// </summary>
      public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() {
         return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
      }
      #endregion

      #region property GenericEmbeddedObjectComparer
      public static IObjectComparer GenericEmbeddedObjectComparer =>
         s_bag.Value.GenericEmbeddedObjectComparerProvider.Value;
      #endregion

      #region property GenericEmbeddedObject3WayMerger
      public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger =>
         s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value;
      #endregion

      #region property LanguageModelMgr
      public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
      #endregion

      #region property CompilerVersionMgr
      public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
      #endregion

      #region method TryCreateTextListEnumerationFactory
      public static IObjectFactory TryCreateTextListEnumerationFactory() => s_bag.Value.TextListEnumerationFactoryProvider.Create();
      #endregion
   }

   /// <summary>
   /// Holds the providers that APEnvironment exposes; the injection attributes on each property
   /// decide what the component model assigns.
   /// </summary>
   class DependencyBag : IDependencyInjectable {
      public DependencyBag() {
         // Injection runs inside the constructor, so all injected properties are set before the
         // bag is handed to APEnvironment.
         ComponentModel.Singleton.InjectDependencies(this, GetType());
      }
      #region IDependencyInjectable Members
      public void InjectionComplete() {
      }
      #endregion

      /// <summary>
      /// Properties marked Shared use ISharedSingleInstanceProvider and are read through Value; the
      /// others use ISingleInstanceProvider and are read through Create.
      /// </summary>
      [InjectSingleInstance]
      public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }
      [InjectSingleInstance(Shared = true, Optional = true)]
      public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
      [InjectSingleInstance]
      public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
      [InjectSingleInstance]
      public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }
      [InjectSingleInstance]
      public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
      [InjectSingleInstance]
      public ISingleInstanceProvider<IArrayTypeDialogService> ArrayTypeDialogServiceProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
      [InjectSingleInstance(Optional = true)]
      public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider {
         get; private set;
      }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider {
         get; private set;
      }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
      [InjectSingleInstance(Shared = true)]
      public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
      [InjectSingleInstance(Optional = true)]
      public ISingleInstanceProvider<IObjectFactory> TextListEnumerationFactoryProvider { get; private set; }
   }
   #endregion

   #region class SimpleDUTWizardPage
   [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_dut.htm")]
   [AssociatedOnlineHelpTopic("core.frame.overview.chm::/Object_Data_type_Unit.htm")]
   public class SimpleDUTWizardPage : UserControl, IDUTWizardPage, IValidateableControl {
      #region Member variables

      private System.Windows.Forms.Label _nameLabel;
      private System.Windows.Forms.TextBox _nameTextBox;
      private System.Windows.Forms.RadioButton _structureRadioButton;
      private System.Windows.Forms.Label _aliasBaseTypeLabel;
      private System.Windows.Forms.Button _aliasBaseTypeBrowseButton;
      private System.Windows.Forms.TextBox _aliasBaseTypeTextBox;
      private System.Windows.Forms.RadioButton _aliasRadioButton;
      private System.Windows.Forms.RadioButton _enumerationRadioButton;
      private System.ComponentModel.Container components;

      #endregion

      /// <summary>
      /// Controls, their layout and their initial Checked state all come from InitializeComponent.
      /// </summary>
      public SimpleDUTWizardPage() {
         InitializeComponent();
      }

      #region IDUTWizardPage Members
      public Control Control {
         get { return this; }
      }
      public Control ObjectNameControl {
         get { return _nameTextBox; }
      }
      /// <summary>
      /// Uses the name text as typed, without trimming. Example: structure with name "MyStruct"
      /// gives "TYPE MyStruct :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n".
      /// </summary>
      public string InterfaceText {
         get {
            if (_structureRadioButton.Checked) {
               return string.Format("TYPE {0} :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n", _nameTextBox.Text);
            } else if (_enumerationRadioButton.Checked) {
               // Produces an enumeration with one placeholder member set to 0.
               return string.Format(
                  "TYPE {0} :\n" +
                  "(\n\tenum_member := 0\n);\n" +
                  "END_TYPE\n",
                  _nameTextBox.Text);
            } else if (_aliasRadioButton.Checked) {
               // Alias with name "Speed" and base type "INT" gives the single line "TYPE Speed :
               // INT; END_TYPE\n".
               return string.Format("TYPE {0} : {1}; END_TYPE\n", _nameTextBox.Text, _aliasBaseTypeTextBox.Text);
            }
            // Reached only when none of the three radio buttons is checked.
            return string.Empty;
         }
      }

      /// <summary>
      /// Checks the name first, so a bad name is reported even when the alias base type is also
      /// bad. On failure it fills stMessage from resources and failedControl with the offending
      /// text box, then returns false. On success both ref values are left as passed in.
      /// </summary>
      public bool Validate(ref string stMessage, ref Control failedControl) {
         if (!DUTObject.CheckIdentifier(_nameTextBox.Text.Trim())) {
            stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameMustBeIdentifier");
            failedControl = _nameTextBox;
            return false;
         }
         // The base type is checked only for aliases; structure and enumeration need no base type.
         if ((_aliasRadioButton.Checked) &&
            !DUTObject.CheckType(_aliasBaseTypeTextBox.Text.Trim())) {
            stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BaseTypeMustBeType");
            failedControl = _aliasBaseTypeTextBox;
            return false;
         }
         return true;
      }

      #endregion

      #region Component Designer generated code
      /// <summary>
      /// Disposes the designer's component container, if one exists, before the base control's own
      /// disposal.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Runs the enablement update once at load, so the alias controls start out disabled to match
      /// the default structure selection.
      /// </summary>
      protected override void OnLoad(EventArgs e) {
         base.OnLoad(e);

         UpdateControlStates();
      }

      /// <summary>
      /// The alias label, text box and browse button are enabled exactly when alias is selected.
      /// The method reads only the current Checked state, so repeated calls give the same result.
      /// </summary>
      private void UpdateControlStates() {
         bool alias = _aliasRadioButton.Checked;
         _aliasBaseTypeLabel.Enabled = alias;
         _aliasBaseTypeTextBox.Enabled = alias;
         _aliasBaseTypeBrowseButton.Enabled = alias;
      }

      /// <summary>
      /// Text, size and position come from the resource file via ApplyResources. All three radio
      /// buttons sit in one group box, which makes them mutually exclusive in WinForms. Structure
      /// is checked by default. Layout is suspended while children are added and resumed at the
      /// end.
      /// </summary>
      private void InitializeComponent() {
         System.ComponentModel.ComponentResourceManager resources =
            new System.ComponentModel.ComponentResourceManager(typeof(SimpleDUTWizardPage));
         System.Windows.Forms.GroupBox groupBox1;
         this._aliasBaseTypeLabel = new System.Windows.Forms.Label();
         this._aliasBaseTypeBrowseButton = new System.Windows.Forms.Button();
         this._aliasBaseTypeTextBox = new System.Windows.Forms.TextBox();
         this._aliasRadioButton = new System.Windows.Forms.RadioButton();
         this._enumerationRadioButton = new System.Windows.Forms.RadioButton();
         this._structureRadioButton = new System.Windows.Forms.RadioButton();
         this._nameLabel = new System.Windows.Forms.Label();
         this._nameTextBox = new System.Windows.Forms.TextBox();
         groupBox1 = new System.Windows.Forms.GroupBox();
         groupBox1.SuspendLayout();
         this.SuspendLayout();
         // 
         // groupBox1
         // 
         groupBox1.Controls.Add(this._aliasBaseTypeLabel);
         groupBox1.Controls.Add(this._aliasBaseTypeBrowseButton);
         groupBox1.Controls.Add(this._aliasBaseTypeTextBox);
         groupBox1.Controls.Add(this._aliasRadioButton);
         groupBox1.Controls.Add(this._enumerationRadioButton);
         groupBox1.Controls.Add(this._structureRadioButton);
         resources.ApplyResources(groupBox1, "groupBox1");
         groupBox1.Name = "groupBox1";
         groupBox1.TabStop = false;
         // 
         // _aliasBaseTypeLabel
         // 
         resources.ApplyResources(this._aliasBaseTypeLabel, "_aliasBaseTypeLabel");
         this._aliasBaseTypeLabel.Name = "_aliasBaseTypeLabel";
         // 
         // _aliasBaseTypeBrowseButton
         // 
         resources.ApplyResources(this._aliasBaseTypeBrowseButton, "_aliasBaseTypeBrowseButton");
         this._aliasBaseTypeBrowseButton.Name = "_aliasBaseTypeBrowseButton";
         this._aliasBaseTypeBrowseButton.Click += new System.EventHandler(this._aliasBaseTypeBrowseButton_Click);
         // 
         // _aliasBaseTypeTextBox
         // 
         resources.ApplyResources(this._aliasBaseTypeTextBox, "_aliasBaseTypeTextBox");
         this._aliasBaseTypeTextBox.Name = "_aliasBaseTypeTextBox";
         // 
         // _aliasRadioButton
         // 
         resources.ApplyResources(this._aliasRadioButton, "_aliasRadioButton");
         this._aliasRadioButton.Name = "_aliasRadioButton";
         this._aliasRadioButton.TabStop = true;
         this._aliasRadioButton.UseVisualStyleBackColor = true;
         this._aliasRadioButton.CheckedChanged += new System.EventHandler(this._aliasRadioButton_CheckedChanged);
         // 
         // _enumerationRadioButton
         // 
         resources.ApplyResources(this._enumerationRadioButton, "_enumerationRadioButton");
         this._enumerationRadioButton.Name = "_enumerationRadioButton";
         this._enumerationRadioButton.TabStop = true;
         this._enumerationRadioButton.UseVisualStyleBackColor = true;
         this._enumerationRadioButton.CheckedChanged += new System.EventHandler(this._enumerationRadioButton_CheckedChanged);
         // 
         // _structureRadioButton
         // 
         resources.ApplyResources(this._structureRadioButton, "_structureRadioButton");
         this._structureRadioButton.Checked = true;
         this._structureRadioButton.Name = "_structureRadioButton";
         this._structureRadioButton.TabStop = true;
         this._structureRadioButton.UseVisualStyleBackColor = true;
         this._structureRadioButton.CheckedChanged += new System.EventHandler(this._structureRadioButton_CheckedChanged);
         // 
         // _nameLabel
         // 
         resources.ApplyResources(this._nameLabel, "_nameLabel");
         this._nameLabel.Name = "_nameLabel";
         // 
         // _nameTextBox
         // 
         resources.ApplyResources(this._nameTextBox, "_nameTextBox");
         this._nameTextBox.Name = "_nameTextBox";
         // 
         // SimpleDUTWizardPage
         // 
         this.Controls.Add(groupBox1);
         this.Controls.Add(this._nameTextBox);
         this.Controls.Add(this._nameLabel);
         resources.ApplyResources(this, "$this");
         this.Name = "SimpleDUTWizardPage";
         groupBox1.ResumeLayout(false);
         groupBox1.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      #region Event handling

      #region property ApplicationGuid
      /// <summary>
      /// Used to give the input assistant an application context. With exactly one selected node,
      /// it walks from that node up through its parents and returns the first object guid whose
      /// meta object type is an application object. It returns Guid.Empty when the selection is
      /// empty, holds several nodes, or has no such ancestor.
      /// </summary>
      private Guid ApplicationGuid {
         get {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // Debug.Assert only checks in debug builds.
            Debug.Assert(project != null);
            ISVNode[] selectedNodes = project.SelectedSVNodes;
            if ((selectedNodes != null) && (selectedNodes.Length == 1)) {
               for (ISVNode svNode = selectedNodes[0]; svNode != null; svNode = svNode.Parent) {
                  // Nodes without an object guid are skipped, but the walk still continues to
                  // their parents.
                  if (svNode.ObjectGuid != Guid.Empty) {
                     IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, svNode.ObjectGuid);
                     if ((metaObject != null) && typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType)) {
                        return metaObject.ObjectGuid;
                     }
                  }
               }
            }
            return Guid.Empty;
         }
      }
      #endregion

      /// <summary>
      /// A new menu is built on each click and shown just under the button, at y = button height +
      /// 1.
      /// </summary>
      private void _aliasBaseTypeBrowseButton_Click(object sender, EventArgs e) {
         System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu();
         contextMenu.MenuItems.Add(
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant"),
            new EventHandler(OnInputAssistant));
         contextMenu.MenuItems.Add(
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ArrayWizard"),
            new EventHandler(OnArrayWizard));
         contextMenu.Show(_aliasBaseTypeBrowseButton, new Point(0, _aliasBaseTypeBrowseButton.Height + 1));
      }

      /// <summary>
      /// Offers only the standard types and structured types categories. A non-null result replaces
      /// the base type text; a null result leaves it as is. Any exception is caught and ignored,
      /// and the text stays unchanged.
      /// </summary>
      private void OnInputAssistant(object sender, EventArgs e) {
         try {
            IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
            Debug.Assert(inputAssistantService != null);
            IInputAssistantCategory[] categories = new IInputAssistantCategory[] {
                APEnvironment.CreateStandardTypesInputAssistantCategory(),
                APEnvironment.CreateStructuredTypesInputAssistantCategory()
            };

            // Stays -1 unless an enclosing application was found, in which case it becomes the
            // primary project's handle.
            int projectHandle = -1;
            Guid applicationGuid = this.ApplicationGuid;
            if (applicationGuid != Guid.Empty) {
               projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // The application guid goes in even when it is Guid.Empty, paired with handle -1.
            string stText = inputAssistantService.Invoke(categories, null, null, null, null, null,
                projectHandle, applicationGuid, this);
            if (stText != null) {
               _aliasBaseTypeTextBox.Text = stText;
            }
         } catch {
         }
      }

      /// <summary>
      /// Passes the current base type text as the wizard's starting value. Like the input
      /// assistant, it replaces the text only with a non-null result and ignores any exception.
      /// </summary>
      private void OnArrayWizard(object sender, EventArgs e) {
         try {
            IArrayTypeDialogService arrayTypeDialogService = APEnvironment.CreateArrayTypeDialogService();
            Debug.Assert(arrayTypeDialogService != null);
            string result = arrayTypeDialogService.Invoke(this, _aliasBaseTypeTextBox.Text);
            if (result != null) {
               _aliasBaseTypeTextBox.Text = result;
            }
         } catch {
         }
      }

      #region IDUTWizardPage Members
      /// <summary>
      /// The body is empty, so calling it changes none of the page's fields.
      /// </summary>
      public void FillFromInterfaceText(string stItf) {
      }
      #endregion

      /// <summary>
      /// A radio switch raises CheckedChanged on both the old and the new button. Each handler just
      /// reapplies the alias enablement.
      /// </summary>
      private void _structureRadioButton_CheckedChanged(object sender, EventArgs e) {
         UpdateControlStates();
      }

      private void _enumerationRadioButton_CheckedChanged(object sender, EventArgs e) {
         UpdateControlStates();
      }

      private void _aliasRadioButton_CheckedChanged(object sender, EventArgs e) {
         UpdateControlStates();
      }
      #endregion
   }
   #endregion
}
