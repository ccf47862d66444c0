namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // この自動生成クラスは、StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   キャッシュされている ResourceManager インスタンスを返します。この静的プロパティによって、
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスが返されます。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.OEMcustomization.Plugin.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional folder does not exist.
        /// </summary>
        internal static string AdditionalFolderDoesNotExist {
            get {
                return ResourceManager.GetString("AdditionalFolderDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking for Lanrovel Packages.
        /// </summary>
        internal static string CheckForDrameTros {
            get {
                return ResourceManager.GetString("CheckForDrameTros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking valid licenses.
        /// </summary>
        internal static string CheckingLicenses {
            get {
                return ResourceManager.GetString("CheckingLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clearing deferred package download cache....
        /// </summary>
        internal static string ClearDeferred {
            get {
                return ResourceManager.GetString("ClearDeferred", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ELREVIA {
            get {
                object obj = ResourceManager.GetObject("ELREVIA", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the language file (*.lng) used for this SoftMotion Plc Designer session. Use the language abbreviation specified by RFC 3066 and avaialable in the Support\Languages directory..
        /// </summary>
        internal static string ElreViaOptionCulture_Description {
            get {
                return ResourceManager.GetString("ElreViaOptionCulture_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sets the profile file (*.cfg) used for this SoftMotion Plc Designer session. Relative paths are relative to the Profiles subdirectory of the SoftMotion Plc Designer installation folder..
        /// </summary>
        internal static string ElreViaOptionProfile_Description {
            get {
                return ResourceManager.GetString("ElreViaOptionProfile_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch the application into background mode (no graphical user interfaces of SoftMotion Plc Designer are displayed). Please consider that it is not possible to use message boxes in this mode..
        /// </summary>
        internal static string ElreViaSwitchNoUI_Description {
            get {
                return ResourceManager.GetString("ElreViaSwitchNoUI_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch off compatibility mode..
        /// </summary>
        internal static string ElreViaSwitchsSkipUnlicensedPlugins_Description {
            get {
                return ResourceManager.GetString("ElreViaSwitchsSkipUnlicensedPlugins_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Migration Guide could not be found at {0}..
        /// </summary>
        internal static string CommandMigrationGuide_NotFound {
            get {
                return ResourceManager.GetString("CommandMigrationGuide_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete package installation failed.
        /// </summary>
        internal static string CompleteDeferredInstallFailed {
            get {
                return ResourceManager.GetString("CompleteDeferredInstallFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Component.
        /// </summary>
        internal static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more essential files (installation archievements) are corrupted. Please re-install Lanrovel PLC Designer..
        /// </summary>
        internal static string CorruptedEsdFile {
            get {
                return ResourceManager.GetString("CorruptedEsdFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cached Elrevia Store repository will be deleted and all installed packages updated..
        /// </summary>
        internal static string DeleteCacheMessage {
            get {
                return ResourceManager.GetString("DeleteCacheMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Byte[].
        /// </summary>
        internal static System.Drawing.Icon device {
            get {
                object obj = ResourceManager.GetObject("device", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This device type does not support application programming..
        /// </summary>
        internal static string DeviceTypeNotProgrammable {
            get {
                return ResourceManager.GetString("DeviceTypeNotProgrammable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Information.
        /// </summary>
        internal static string DisplayInformation {
            get {
                return ResourceManager.GetString("DisplayInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter to continue....
        /// </summary>
        internal static string EnterToContinue {
            get {
                return ResourceManager.GetString("EnterToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Errors.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error1 {
            get {
                return ResourceManager.GetString("Error1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please download the Software and Firmware for your 3200 family controllers from the Infoserver..
        /// </summary>
        internal static string Error3200familyControllers {
            get {
                return ResourceManager.GetString("Error3200familyControllers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Message.
        /// </summary>
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start web form because parameters are missing..
        /// </summary>
        internal static string ErrorMessageWebFormStart {
            get {
                return ResourceManager.GetString("ErrorMessageWebFormStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Byte[].
        /// </summary>
        internal static System.Drawing.Icon folderClosed {
            get {
                object obj = ResourceManager.GetObject("folderClosed", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not instantiate frame..
        /// </summary>
        internal static string FrameInstantiationFailed {
            get {
                return ResourceManager.GetString("FrameInstantiationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Help_Cancel {
            get {
                return ResourceManager.GetString("Help_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string Help_No {
            get {
                return ResourceManager.GetString("Help_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string Help_OK {
            get {
                return ResourceManager.GetString("Help_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry.
        /// </summary>
        internal static string Help_Retry {
            get {
                return ResourceManager.GetString("Help_Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Help_Yes {
            get {
                return ResourceManager.GetString("Help_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to --- APPLICATION-OBJECT ---.
        /// </summary>
        internal static string Hint_For_Translator {
            get {
                return ResourceManager.GetString("Hint_For_Translator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string Inforrmation {
            get {
                return ResourceManager.GetString("Inforrmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialize.
        /// </summary>
        internal static string Initialize {
            get {
                return ResourceManager.GetString("Initialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation of Lanrovel PLC Designer corrupted?.
        /// </summary>
        internal static string InstallationCorruptedCaption {
            get {
                return ResourceManager.GetString("InstallationCorruptedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation corrupted?.
        /// </summary>
        internal static string InstallationCorruptedCaption1 {
            get {
                return ResourceManager.GetString("InstallationCorruptedCaption1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more Lanrovel Packages are corrupt, you need to re-install Lanrovel PLC Designer..
        /// </summary>
        internal static string InstallationCorruptedMessage {
            get {
                return ResourceManager.GetString("InstallationCorruptedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lanrovel PLC Designer needs to install the following packages:.
        /// </summary>
        internal static string InstallDrameTrosText {
            get {
                return ResourceManager.GetString("InstallDrameTrosText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Referenced profiles (for simulation models) are invalid. Default profile will be used..
        /// </summary>
        internal static string InvalidProfile {
            get {
                return ResourceManager.GetString("InvalidProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string Key_Cancel {
            get {
                return ResourceManager.GetString("Key_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;No.
        /// </summary>
        internal static string Key_No {
            get {
                return ResourceManager.GetString("Key_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;OK.
        /// </summary>
        internal static string Key_OK {
            get {
                return ResourceManager.GetString("Key_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Retry.
        /// </summary>
        internal static string Key_Retry {
            get {
                return ResourceManager.GetString("Key_Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Yes.
        /// </summary>
        internal static string Key_Yes {
            get {
                return ResourceManager.GetString("Key_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please take part in our Lanrovel Satisfaction Survey..
        /// </summary>
        internal static string LanrovelSatisfactionSurvey {
            get {
                return ResourceManager.GetString("LanrovelSatisfactionSurvey", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon MigrationGuideIcon {
            get {
                object obj = ResourceManager.GetObject("MigrationGuideIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Migration Guide.
        /// </summary>
        internal static string MigrationGuideName {
            get {
                return ResourceManager.GetString("MigrationGuideName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows the migration guide to these devices..
        /// </summary>
        internal static string MigrationGuideTooltip {
            get {
                return ResourceManager.GetString("MigrationGuideTooltip", resourceCulture);
            }
        }
        
        internal static string MultipleChoicePromptHeader {
            get {
                return ResourceManager.GetString("MultipleChoicePromptHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select one or more objects ....
        /// </summary>
        internal static string MultiSelectHeader {
            get {
                return ResourceManager.GetString("MultiSelectHeader", resourceCulture);
            }
        }
        
        internal static string MultiSelectHeaderCancellable {
            get {
                return ResourceManager.GetString("MultiSelectHeaderCancellable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No files installed.
        /// </summary>
        internal static string NoFilesInstalledCaption {
            get {
                return ResourceManager.GetString("NoFilesInstalledCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No files have been installed. Your PLC Designer installation may be damaged. Please contact your local sales representative..
        /// </summary>
        internal static string NoFilesInstalledText {
            get {
                return ResourceManager.GetString("NoFilesInstalledText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need a newer version of EngineWin or Engine to run this command..
        /// </summary>
        internal static string NoScriptEngine {
            get {
                return ResourceManager.GetString("NoScriptEngine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abort.
        /// </summary>
        internal static string Option_Abort {
            get {
                return ResourceManager.GetString("Option_Abort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string Option_Cancel {
            get {
                return ResourceManager.GetString("Option_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore.
        /// </summary>
        internal static string Option_Ignore {
            get {
                return ResourceManager.GetString("Option_Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string Option_No {
            get {
                return ResourceManager.GetString("Option_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string Option_OK {
            get {
                return ResourceManager.GetString("Option_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry.
        /// </summary>
        internal static string Option_Retry {
            get {
                return ResourceManager.GetString("Option_Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string Option_Yes {
            get {
                return ResourceManager.GetString("Option_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter /handleurl must be the last comandline argument..
        /// </summary>
        internal static string OptionHandleUrlCanOnlyBeTheLastCmdLineArgument {
            get {
                return ResourceManager.GetString("OptionHandleUrlCanOnlyBeTheLastCmdLineArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lanrovel PLC Designer installation incorrect?.
        /// </summary>
        internal static string PackageHandlingFailed {
            get {
                return ResourceManager.GetString("PackageHandlingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download completed, but one or more files are corrupted, not all Lanrovel Packages could be installed. Try again later or report to your local Lanrovel representative..
        /// </summary>
        internal static string PendingDeferredInstallationsFound {
            get {
                return ResourceManager.GetString("PendingDeferredInstallationsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more files in the package is used by an active Lanrovel PLC Designer session. Please close all active PLC Designer sessions and continue the process..
        /// </summary>
        internal static string PendingDeferredInstallationsFoundWithProcessesRunning {
            get {
                return ResourceManager.GetString("PendingDeferredInstallationsFoundWithProcessesRunning", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PlcDesigner {
            get {
                object obj = ResourceManager.GetObject("PlcDesigner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PlcDesigner1 {
            get {
                object obj = ResourceManager.GetObject("PlcDesigner1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PlcDesigner4 {
            get {
                object obj = ResourceManager.GetObject("PlcDesigner4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized object similar to System.Byte[].
        /// </summary>
        internal static System.Drawing.Icon PlcDesignerIcon {
            get {
                object obj = ResourceManager.GetObject("PlcDesignerIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please specify a profile file (*.cfg).
        /// </summary>
        internal static string PleaseSpecifyAProfile {
            get {
                return ResourceManager.GetString("PleaseSpecifyAProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile.
        /// </summary>
        internal static string Profil {
            get {
                return ResourceManager.GetString("Profil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lanrovel PLC Designer is completing a package download..
        /// </summary>
        internal static string ProgressMessage {
            get {
                return ResourceManager.GetString("ProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PLC Project already exists..
        /// </summary>
        internal static string ProjectAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected device is not supported by Lanrovel PLC Designer..
        /// </summary>
        internal static string ProjectWizardDeviceUnknown {
            get {
                return ResourceManager.GetString("ProjectWizardDeviceUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to cancel?.
        /// </summary>
        internal static string PromptCancelHeader {
            get {
                return ResourceManager.GetString("PromptCancelHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid input.
        /// </summary>
        internal static string PromptInvalidInput {
            get {
                return ResourceManager.GetString("PromptInvalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Controller.
        /// </summary>
        internal static string StandardWizardController {
            get {
                return ResourceManager.GetString("StandardWizardController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drivers.
        /// </summary>
        internal static string StandardWizardDrives {
            get {
                return ResourceManager.GetString("StandardWizardDrives", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fieldbus Device Descriptions missing. Please reinstall the required version of Lanrovel PLC Designer Projecthandling (refer to the release notes)..
        /// </summary>
        internal static string StandardWizardFieldbusDevDescNotFound {
            get {
                return ResourceManager.GetString("StandardWizardFieldbusDevDescNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string StandardWizardHeaderName {
            get {
                return ResourceManager.GetString("StandardWizardHeaderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor.
        /// </summary>
        internal static string StandardWizardHeaderVendor {
            get {
                return ResourceManager.GetString("StandardWizardHeaderVendor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legacy Projects.
        /// </summary>
        internal static string StandardWizardLegacyProjects {
            get {
                return ResourceManager.GetString("StandardWizardLegacyProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the type of multicore CPU configuration of this controller:.
        /// </summary>
        internal static string StandardWizardMulticorePresettingsSelectionMulti {
            get {
                return ResourceManager.GetString("StandardWizardMulticorePresettingsSelectionMulti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the type of multicore CPU configuration of this controller:.
        /// </summary>
        internal static string StandardWizardMulticorePresettingsSelectionSingle {
            get {
                return ResourceManager.GetString("StandardWizardMulticorePresettingsSelectionSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        internal static string StandardWizardOpcUaPresettingsNo {
            get {
                return ResourceManager.GetString("StandardWizardOpcUaPresettingsNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        internal static string StandardWizardOpcUaPresettingsYes {
            get {
                return ResourceManager.GetString("StandardWizardOpcUaPresettingsYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        internal static string SuccessMsg {
            get {
                return ResourceManager.GetString("SuccessMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not instantiate system..
        /// </summary>
        internal static string SystemInstantiationFailed {
            get {
                return ResourceManager.GetString("SystemInstantiationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown license scheme &apos;{0}&apos;.
        /// </summary>
        internal static string UnknownLicenseSchemeX0 {
            get {
                return ResourceManager.GetString("UnknownLicenseSchemeX0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No, I don&apos;t use one.
        /// </summary>
        internal static string WizardLanrovelMotionFormOptionNo {
            get {
                return ResourceManager.GetString("WizardLanrovelMotionFormOptionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes, I want to integrate the Lanrovel Motion Data Library into the project.
        /// </summary>
        internal static string WizardLanrovelMotionFormOptionYes {
            get {
                return ResourceManager.GetString("WizardLanrovelMotionFormOptionYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong password used to open one or more essential files (installation archievements). Requested export mechanism for controller will fail..
        /// </summary>
        internal static string WrongPasswordForEsdFile {
            get {
                return ResourceManager.GetString("WrongPasswordForEsdFile", resourceCulture);
            }
        }
    }
}
