using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
[assembly: AssemblyDescription("Diagnose Tool for PC aspects on Lanrovel Engineering Tools")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Lanrovel SE")]
[assembly: AssemblyProduct("EASY PC Diagnostics")]
[assembly: AssemblyCopyright("Copyright Lanrovel SE")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: Guid("7e7133a1-730d-4263-8b20-239a58c21f32")]
[assembly: AssemblyFileVersion("1.29.0.37620")]
[assembly: AssemblyVersion("1.29.0.37620")]
namespace Lanrovel.EASYPCDiagnostics.Properties
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.EASYPCDiagnostics.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		internal static string ApplicationOnThreadException {
			get {
				return ResourceManager.GetString("ApplicationOnThreadException", resourceCulture);
			}
		}
		
		internal static string ApplicationRunException {
			get {
				return ResourceManager.GetString("ApplicationRunException", resourceCulture);
			}
		}
		
		internal static string CamDesignerUpgrade {
			get {
				return ResourceManager.GetString("CamDesignerUpgrade", resourceCulture);
			}
		}
		
		internal static string Cancel {
			get {
				return ResourceManager.GetString("Cancel", resourceCulture);
			}
		}
		
		internal static string CancelInProgress {
			get {
				return ResourceManager.GetString("CancelInProgress", resourceCulture);
			}
		}
		
		internal static string CatalogRegistryGenerated {
			get {
				return ResourceManager.GetString("CatalogRegistryGenerated", resourceCulture);
			}
		}
		
		internal static string CatalogRegistryGeneratedOntheFly {
			get {
				return ResourceManager.GetString("CatalogRegistryGeneratedOntheFly", resourceCulture);
			}
		}
		
		internal static string Catalogs {
			get {
				return ResourceManager.GetString("Catalogs", resourceCulture);
			}
		}
		
		internal static string CheckSum {
			get {
				return ResourceManager.GetString("CheckSum", resourceCulture);
			}
		}
		
		internal static string Close {
			get {
				return ResourceManager.GetString("Close", resourceCulture);
			}
		}
		
		internal static string Communication {
			get {
				return ResourceManager.GetString("Communication", resourceCulture);
			}
		}
		
		internal static string CompanyName {
			get {
				return ResourceManager.GetString("CompanyName", resourceCulture);
			}
		}
		
		internal static string ConnectedUSBDevices {
			get {
				return ResourceManager.GetString("ConnectedUSBDevices", resourceCulture);
			}
		}
		
		internal static string CurrentDomainOnUnhandledException {
			get {
				return ResourceManager.GetString("CurrentDomainOnUnhandledException", resourceCulture);
			}
		}
		
		internal static string CurrentUserInfo {
			get {
				return ResourceManager.GetString("CurrentUserInfo", resourceCulture);
			}
		}
		
		internal static string CustomSettingsSectionName {
			get {
				return ResourceManager.GetString("CustomSettingsSectionName", resourceCulture);
			}
		}
		
		internal static string Data {
			get {
				return ResourceManager.GetString("Data", resourceCulture);
			}
		}
		
		internal static string Date {
			get {
				return ResourceManager.GetString("Date", resourceCulture);
			}
		}
		
		internal static string DateTime {
			get {
				return ResourceManager.GetString("DateTime", resourceCulture);
			}
		}
		
		internal static string DifferentVersionAFC {
			get {
				return ResourceManager.GetString("DifferentVersionAFC", resourceCulture);
			}
		}
		
		internal static string DirectoryAccessOK {
			get {
				return ResourceManager.GetString("DirectoryAccessOK", resourceCulture);
			}
		}
		
		internal static string DirectoryCreationFail {
			get {
				return ResourceManager.GetString("DirectoryCreationFail", resourceCulture);
			}
		}
		
		internal static string DirectoryDeletionFail {
			get {
				return ResourceManager.GetString("DirectoryDeletionFail", resourceCulture);
			}
		}
		
		internal static string DocumentVersionError {
			get {
				return ResourceManager.GetString("DocumentVersionError", resourceCulture);
			}
		}
		
		internal static string DotNetFramework {
			get {
				return ResourceManager.GetString("DotNetFramework", resourceCulture);
			}
		}
		
		internal static string DotNetFrameworkInstallations {
			get {
				return ResourceManager.GetString("DotNetFrameworkInstallations", resourceCulture);
			}
		}
		
		internal static string DPI {
			get {
				return ResourceManager.GetString("DPI", resourceCulture);
			}
		}
		
		internal static string DPIStandard {
			get {
				return ResourceManager.GetString("DPIStandard", resourceCulture);
			}
		}
		
		internal static string DSDSectionName {
			get {
				return ResourceManager.GetString("DSDSectionName", resourceCulture);
			}
		}
		
		internal static string EasyPcDiagnostics {
			get {
				return ResourceManager.GetString("EasyPcDiagnostics", resourceCulture);
			}
		}
		
		internal static string EasyStarterSetupTabPage {
			get {
				return ResourceManager.GetString("EasyStarterSetupTabPage", resourceCulture);
			}
		}
		
		internal static string EasyStarterTabPage {
			get {
				return ResourceManager.GetString("EasyStarterTabPage", resourceCulture);
			}
		}
		
		internal static string EmailBody {
			get {
				return ResourceManager.GetString("EmailBody", resourceCulture);
			}
		}
		
		internal static string EmailSubject {
			get {
				return ResourceManager.GetString("EmailSubject", resourceCulture);
			}
		}
		
		internal static string EmptyServiceReport {
			get {
				return ResourceManager.GetString("EmptyServiceReport", resourceCulture);
			}
		}
		
		internal static string Engineer {
			get {
				return ResourceManager.GetString("Engineer", resourceCulture);
			}
		}
		
		internal static string EngineerCatalogs {
			get {
				return ResourceManager.GetString("EngineerCatalogs", resourceCulture);
			}
		}
		
		internal static string EngineerLicenseMissing {
			get {
				return ResourceManager.GetString("EngineerLicenseMissing", resourceCulture);
			}
		}
		
		internal static string EngineerTabPage {
			get {
				return ResourceManager.GetString("EngineerTabPage", resourceCulture);
			}
		}
		
		internal static string Environment {
			get {
				return ResourceManager.GetString("Environment", resourceCulture);
			}
		}
		
		internal static string Environment1 {
			get {
				return ResourceManager.GetString("Environment1", resourceCulture);
			}
		}
		
		internal static string Error {
			get {
				return ResourceManager.GetString("Error", resourceCulture);
			}
		}
		
		internal static string ErrorCaption {
			get {
				return ResourceManager.GetString("ErrorCaption", resourceCulture);
			}
		}
		
		internal static string ErrorInVerifyingSign {
			get {
				return ResourceManager.GetString("ErrorInVerifyingSign", resourceCulture);
			}
		}
		
		internal static string EventID {
			get {
				return ResourceManager.GetString("EventID", resourceCulture);
			}
		}
		
		internal static string EventLogEntries {
			get {
				return ResourceManager.GetString("EventLogEntries", resourceCulture);
			}
		}
		
		internal static string EventLogEntriesHeader {
			get {
				return ResourceManager.GetString("EventLogEntriesHeader", resourceCulture);
			}
		}
		
		internal static string EventSource {
			get {
				return ResourceManager.GetString("EventSource", resourceCulture);
			}
		}
		
		internal static string FileContentStructureWrong {
			get {
				return ResourceManager.GetString("FileContentStructureWrong", resourceCulture);
			}
		}
		
		internal static string FileCreationFail {
			get {
				return ResourceManager.GetString("FileCreationFail", resourceCulture);
			}
		}
		
		internal static string FileDeletionFail {
			get {
				return ResourceManager.GetString("FileDeletionFail", resourceCulture);
			}
		}
		
		internal static string FileNotFoundTitle {
			get {
				return ResourceManager.GetString("FileNotFoundTitle", resourceCulture);
			}
		}
		
		internal static string FileReadFail {
			get {
				return ResourceManager.GetString("FileReadFail", resourceCulture);
			}
		}
		
		internal static string FirewallActive {
			get {
				return ResourceManager.GetString("FirewallActive", resourceCulture);
			}
		}
		
		internal static string FireWallGroup {
			get {
				return ResourceManager.GetString("FireWallGroup", resourceCulture);
			}
		}
		
		internal static string FirewallInActive {
			get {
				return ResourceManager.GetString("FirewallInActive", resourceCulture);
			}
		}
		
		internal static string Firewalls {
			get {
				return ResourceManager.GetString("Firewalls", resourceCulture);
			}
		}
		
		internal static string FormTitle {
			get {
				return ResourceManager.GetString("FormTitle", resourceCulture);
			}
		}
		
		internal static string FreeSpaceSize {
			get {
				return ResourceManager.GetString("FreeSpaceSize", resourceCulture);
			}
		}
		
		internal static string HttpResult {
			get {
				return ResourceManager.GetString("HttpResult", resourceCulture);
			}
		}
		
		internal static string InstallPackageWithoutPrompt {
			get {
				return ResourceManager.GetString("InstallPackageWithoutPrompt", resourceCulture);
			}
		}
		
		internal static string InstanceAlreadyExists {
			get {
				return ResourceManager.GetString("InstanceAlreadyExists", resourceCulture);
			}
		}
		
		internal static string InternetOption_ProxyServer {
			get {
				return ResourceManager.GetString("InternetOption_ProxyServer", resourceCulture);
			}
		}
		
		internal static string IOError {
			get {
				return ResourceManager.GetString("IOError", resourceCulture);
			}
		}
		
		internal static string LastInstalledServicePackVersion {
			get {
				return ResourceManager.GetString("LastInstalledServicePackVersion", resourceCulture);
			}
		}
		
		internal static string LastReceivedPackageDictionaryDetails {
			get {
				return ResourceManager.GetString("LastReceivedPackageDictionaryDetails", resourceCulture);
			}
		}
		
		internal static string LastReceivedPackageDictionaryGroupHeader {
			get {
				return ResourceManager.GetString("LastReceivedPackageDictionaryGroupHeader", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceCompanyField {
			get {
				return ResourceManager.GetString("SOLTANOServiceCompanyField", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceDisplayName {
			get {
				return ResourceManager.GetString("SOLTANOServiceDisplayName", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceExePathField {
			get {
				return ResourceManager.GetString("SOLTANOServiceExePathField", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceInstallDateField {
			get {
				return ResourceManager.GetString("SOLTANOServiceInstallDateField", resourceCulture);
			}
		}
		
		internal static string SOLTANOServicePathField {
			get {
				return ResourceManager.GetString("SOLTANOServicePathField", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceProductCodeField {
			get {
				return ResourceManager.GetString("SOLTANOServiceProductCodeField", resourceCulture);
			}
		}
		
		internal static string SOLTANOServiceVersionField {
			get {
				return ResourceManager.GetString("SOLTANOServiceVersionField", resourceCulture);
			}
		}
		
		internal static string LanrovelProducts {
			get {
				return ResourceManager.GetString("LanrovelProducts", resourceCulture);
			}
		}
		
		internal static string LanrovelProductsRegistryAccessError {
			get {
				return ResourceManager.GetString("LanrovelProductsRegistryAccessError", resourceCulture);
			}
		}
		
		internal static string LicenseKeyInvalid {
			get {
				return ResourceManager.GetString("LicenseKeyInvalid", resourceCulture);
			}
		}
		
		internal static string LicenseLevel {
			get {
				return ResourceManager.GetString("LicenseLevel", resourceCulture);
			}
		}
		
		internal static string LicenseType {
			get {
				return ResourceManager.GetString("LicenseType", resourceCulture);
			}
		}
		
		internal static string LogfilesSectionName {
			get {
				return ResourceManager.GetString("LogfilesSectionName", resourceCulture);
			}
		}
		
		internal static string MachineName {
			get {
				return ResourceManager.GetString("MachineName", resourceCulture);
			}
		}
		
		internal static string Manufacturer {
			get {
				return ResourceManager.GetString("Manufacturer", resourceCulture);
			}
		}
		
		internal static string MenuItemCopyEventDetails {
			get {
				return ResourceManager.GetString("MenuItemCopyEventDetails", resourceCulture);
			}
		}
		
		internal static string MenuItemCopyList {
			get {
				return ResourceManager.GetString("MenuItemCopyList", resourceCulture);
			}
		}
		
		internal static string Message {
			get {
				return ResourceManager.GetString("Message", resourceCulture);
			}
		}
		
		internal static string Model {
			get {
				return ResourceManager.GetString("Model", resourceCulture);
			}
		}
		
		internal static string MultipleCatalogNamesInAFC {
			get {
				return ResourceManager.GetString("MultipleCatalogNamesInAFC", resourceCulture);
			}
		}
		
		internal static string MultipleInProcessFilesCatalog {
			get {
				return ResourceManager.GetString("MultipleInProcessFilesCatalog", resourceCulture);
			}
		}
		
		internal static string MutlipleCatlogAFCFilesFound {
			get {
				return ResourceManager.GetString("MutlipleCatlogAFCFilesFound", resourceCulture);
			}
		}
		
		internal static string MutlipleVersionCatlogAFCFilesFound {
			get {
				return ResourceManager.GetString("MutlipleVersionCatlogAFCFilesFound", resourceCulture);
			}
		}
		
		internal static string Name {
			get {
				return ResourceManager.GetString("Name", resourceCulture);
			}
		}
		
		internal static string Network {
			get {
				return ResourceManager.GetString("Network", resourceCulture);
			}
		}
		
		internal static string NetworkControlIPConfigTab {
			get {
				return ResourceManager.GetString("NetworkControlIPConfigTab", resourceCulture);
			}
		}
		
		internal static string NetworkControlRoutingTab {
			get {
				return ResourceManager.GetString("NetworkControlRoutingTab", resourceCulture);
			}
		}
		
		internal static string NetworkSectionName {
			get {
				return ResourceManager.GetString("NetworkSectionName", resourceCulture);
			}
		}
		
		internal static string New {
			get {
				return ResourceManager.GetString("New", resourceCulture);
			}
		}
		
		internal static string NOCatlogAFCFilesFound {
			get {
				return ResourceManager.GetString("NOCatlogAFCFilesFound", resourceCulture);
			}
		}
		
		internal static string NotExistingTempDIR {
			get {
				return ResourceManager.GetString("NotExistingTempDIR", resourceCulture);
			}
		}
		
		internal static string OPCServer {
			get {
				return ResourceManager.GetString("OPCServer", resourceCulture);
			}
		}
		
		internal static string OpcServerCommonDocument {
			get {
				return ResourceManager.GetString("OpcServerCommonDocument", resourceCulture);
			}
		}
		
		internal static string OpcServerMyDocument {
			get {
				return ResourceManager.GetString("OpcServerMyDocument", resourceCulture);
			}
		}
		
		internal static string OperatingSystem {
			get {
				return ResourceManager.GetString("OperatingSystem", resourceCulture);
			}
		}
		
		internal static string OperationCancelledByUser {
			get {
				return ResourceManager.GetString("OperationCancelledByUser", resourceCulture);
			}
		}
		
		internal static string OperationCancelledDueToError {
			get {
				return ResourceManager.GetString("OperationCancelledDueToError", resourceCulture);
			}
		}
		
		internal static string OperationCompleted {
			get {
				return ResourceManager.GetString("OperationCompleted", resourceCulture);
			}
		}
		
		internal static string OSActiveLanguagePack {
			get {
				return ResourceManager.GetString("OSActiveLanguagePack", resourceCulture);
			}
		}
		
		internal static string OSCoreLanguage {
			get {
				return ResourceManager.GetString("OSCoreLanguage", resourceCulture);
			}
		}
		
		internal static string OSVersion {
			get {
				return ResourceManager.GetString("OSVersion", resourceCulture);
			}
		}
		
		internal static string PackageManager {
			get {
				return ResourceManager.GetString("PackageManager", resourceCulture);
			}
		}
		
		internal static string PackageManagerHeader {
			get {
				return ResourceManager.GetString("PackageManagerHeader", resourceCulture);
			}
		}
		
		internal static string PAGEMemorySize {
			get {
				return ResourceManager.GetString("PAGEMemorySize", resourceCulture);
			}
		}
		
		internal static string PlcLibraries {
			get {
				return ResourceManager.GetString("PlcLibraries", resourceCulture);
			}
		}
		
		internal static string PLCTargetGroup_9300 {
			get {
				return ResourceManager.GetString("PLCTargetGroup_9300", resourceCulture);
			}
		}
		
		internal static string PLCTargetGroup_9400 {
			get {
				return ResourceManager.GetString("PLCTargetGroup_9400", resourceCulture);
			}
		}
		
		internal static string PLCTargetGroup_other {
			get {
				return ResourceManager.GetString("PLCTargetGroup_other", resourceCulture);
			}
		}
		
		internal static string PLCTargetGroup_SoftPLC {
			get {
				return ResourceManager.GetString("PLCTargetGroup_SoftPLC", resourceCulture);
			}
		}
		
		internal static string PlcTargets {
			get {
				return ResourceManager.GetString("PlcTargets", resourceCulture);
			}
		}
		
		internal static string PrimaryMonitorSize {
			get {
				return ResourceManager.GetString("PrimaryMonitorSize", resourceCulture);
			}
		}
		
		internal static string Processesing {
			get {
				return ResourceManager.GetString("Processesing", resourceCulture);
			}
		}
		
		internal static string ProcessorMAXSpeed {
			get {
				return ResourceManager.GetString("ProcessorMAXSpeed", resourceCulture);
			}
		}
		
		internal static string ProductSignatureInvalid {
			get {
				return ResourceManager.GetString("ProductSignatureInvalid", resourceCulture);
			}
		}
		
		internal static string RAMSizeMemoryBank {
			get {
				return ResourceManager.GetString("RAMSizeMemoryBank", resourceCulture);
			}
		}
		
		internal static string RegisteredEASYLicense {
			get {
				return ResourceManager.GetString("RegisteredEASYLicense", resourceCulture);
			}
		}
		
		internal static string RegisteredEASYLicenseCompanyName {
			get {
				return ResourceManager.GetString("RegisteredEASYLicenseCompanyName", resourceCulture);
			}
		}
		
		internal static string RegisteredEASYLicenseInstallationDate {
			get {
				return ResourceManager.GetString("RegisteredEASYLicenseInstallationDate", resourceCulture);
			}
		}
		
		internal static string RegisteredEASYLicenseInstallationDateTestLicense {
			get {
				return ResourceManager.GetString("RegisteredEASYLicenseInstallationDateTestLicense", resourceCulture);
			}
		}
		
		internal static string Registry {
			get {
				return ResourceManager.GetString("Registry", resourceCulture);
			}
		}
		
		internal static string RegistryAccessError {
			get {
				return ResourceManager.GetString("RegistryAccessError", resourceCulture);
			}
		}
		
		internal static string RegistryAccessError1 {
			get {
				return ResourceManager.GetString("RegistryAccessError1", resourceCulture);
			}
		}
		
		internal static string RegistryAccessFailed {
			get {
				return ResourceManager.GetString("RegistryAccessFailed", resourceCulture);
			}
		}
		
		internal static string ReportInitial {
			get {
				return ResourceManager.GetString("ReportInitial", resourceCulture);
			}
		}
		
		internal static string ReportLoadFailed {
			get {
				return ResourceManager.GetString("ReportLoadFailed", resourceCulture);
			}
		}
		
		internal static string ReportLoadFailedTitle {
			get {
				return ResourceManager.GetString("ReportLoadFailedTitle", resourceCulture);
			}
		}
		
		internal static string ReportLoadSuccessful {
			get {
				return ResourceManager.GetString("ReportLoadSuccessful", resourceCulture);
			}
		}
		
		internal static string ReportLoadSuccessfulTitle {
			get {
				return ResourceManager.GetString("ReportLoadSuccessfulTitle", resourceCulture);
			}
		}
		
		internal static string ReportRemoved {
			get {
				return ResourceManager.GetString("ReportRemoved", resourceCulture);
			}
		}
		
		internal static string SaveFolder {
			get {
				return ResourceManager.GetString("SaveFolder", resourceCulture);
			}
		}
		
		internal static string SaveReportFailedMessage {
			get {
				return ResourceManager.GetString("SaveReportFailedMessage", resourceCulture);
			}
		}
		
		internal static string SaveReportSucccessfulMessage {
			get {
				return ResourceManager.GetString("SaveReportSucccessfulMessage", resourceCulture);
			}
		}
		
		internal static string SaveReportTitle {
			get {
				return ResourceManager.GetString("SaveReportTitle", resourceCulture);
			}
		}
		
		internal static string SearchAutomaticallyUpdates {
			get {
				return ResourceManager.GetString("SearchAutomaticallyUpdates", resourceCulture);
			}
		}
		
		internal static string SecurityCenter {
			get {
				return ResourceManager.GetString("SecurityCenter", resourceCulture);
			}
		}
		
		internal static string SecurityCenter2 {
			get {
				return ResourceManager.GetString("SecurityCenter2", resourceCulture);
			}
		}
		
		internal static string SendReportError {
			get {
				return ResourceManager.GetString("SendReportError", resourceCulture);
			}
		}
		
		internal static string SendReportTitle {
			get {
				return ResourceManager.GetString("SendReportTitle", resourceCulture);
			}
		}
		
		internal static string Server {
			get {
				return ResourceManager.GetString("Server", resourceCulture);
			}
		}
		
		internal static string ServerAddress {
			get {
				return ResourceManager.GetString("ServerAddress", resourceCulture);
			}
		}
		
		internal static string ServerRequestFailed {
			get {
				return ResourceManager.GetString("ServerRequestFailed", resourceCulture);
			}
		}
		
		internal static string ServerRequestSuccessful {
			get {
				return ResourceManager.GetString("ServerRequestSuccessful", resourceCulture);
			}
		}
		
		internal static string ServiceReportNameFormat {
			get {
				return ResourceManager.GetString("ServiceReportNameFormat", resourceCulture);
			}
		}
		
		internal static string ServiceReportNotFoundTitle {
			get {
				return ResourceManager.GetString("ServiceReportNotFoundTitle", resourceCulture);
			}
		}
		
		internal static string ServiceReportXMLException {
			get {
				return ResourceManager.GetString("ServiceReportXMLException", resourceCulture);
			}
		}
		
		internal static string ServiceReportXMLNotFound {
			get {
				return ResourceManager.GetString("ServiceReportXMLNotFound", resourceCulture);
			}
		}
		
		internal static string SignatureFileNotFound {
			get {
				return ResourceManager.GetString("SignatureFileNotFound", resourceCulture);
			}
		}
		
		internal static string Status {
			get {
				return ResourceManager.GetString("Status", resourceCulture);
			}
		}
		
		internal static string STATUS_NA {
			get {
				return ResourceManager.GetString("STATUS_NA", resourceCulture);
			}
		}
		
		internal static string STATUS_NA1 {
			get {
				return ResourceManager.GetString("STATUS_NA1", resourceCulture);
			}
		}
		
		internal static string STATUS_OK {
			get {
				return ResourceManager.GetString("STATUS_OK", resourceCulture);
			}
		}
		
		internal static string STATUS_OK1 {
			get {
				return ResourceManager.GetString("STATUS_OK1", resourceCulture);
			}
		}
		
		internal static string StorageDevices {
			get {
				return ResourceManager.GetString("StorageDevices", resourceCulture);
			}
		}
		
		internal static string SystemDirectory {
			get {
				return ResourceManager.GetString("SystemDirectory", resourceCulture);
			}
		}
		
		internal static string TargetFileDoublet {
			get {
				return ResourceManager.GetString("TargetFileDoublet", resourceCulture);
			}
		}
		
		internal static string TargetFileDoublet1 {
			get {
				return ResourceManager.GetString("TargetFileDoublet1", resourceCulture);
			}
		}
		
		internal static string TargetFileExist {
			get {
				return ResourceManager.GetString("TargetFileExist", resourceCulture);
			}
		}
		
		internal static string TargetFileNotExist {
			get {
				return ResourceManager.GetString("TargetFileNotExist", resourceCulture);
			}
		}
		
		internal static string TargetFileNotExist1 {
			get {
				return ResourceManager.GetString("TargetFileNotExist1", resourceCulture);
			}
		}
		
		internal static string TCIServers {
			get {
				return ResourceManager.GetString("TCIServers", resourceCulture);
			}
		}
		
		internal static string TCITools {
			get {
				return ResourceManager.GetString("TCITools", resourceCulture);
			}
		}
		
		internal static string TemporaryDirectory {
			get {
				return ResourceManager.GetString("TemporaryDirectory", resourceCulture);
			}
		}
		
		internal static string TestIncomplete {
			get {
				return ResourceManager.GetString("TestIncomplete", resourceCulture);
			}
		}
		
		internal static string TestLicenseRemainingDays {
			get {
				return ResourceManager.GetString("TestLicenseRemainingDays", resourceCulture);
			}
		}
		
		internal static string Time {
			get {
				return ResourceManager.GetString("Time", resourceCulture);
			}
		}
		
		internal static string TimeStamp {
			get {
				return ResourceManager.GetString("TimeStamp", resourceCulture);
			}
		}
		
		internal static string UnableOpenLogFile {
			get {
				return ResourceManager.GetString("UnableOpenLogFile", resourceCulture);
			}
		}
		
		internal static string Undefined {
			get {
				return ResourceManager.GetString("Undefined", resourceCulture);
			}
		}
		
		internal static string UndefinedCompany {
			get {
				return ResourceManager.GetString("UndefinedCompany", resourceCulture);
			}
		}
		
		internal static string UndefinedStatusTempDIR {
			get {
				return ResourceManager.GetString("UndefinedStatusTempDIR", resourceCulture);
			}
		}
		
		internal static string UnknownLicenseType {
			get {
				return ResourceManager.GetString("UnknownLicenseType", resourceCulture);
			}
		}
		
		internal static string UnknownPlatform {
			get {
				return ResourceManager.GetString("UnknownPlatform", resourceCulture);
			}
		}
		
		internal static string UserName {
			get {
				return ResourceManager.GetString("UserName", resourceCulture);
			}
		}
		
		internal static string VirusScanner {
			get {
				return ResourceManager.GetString("VirusScanner", resourceCulture);
			}
		}
		
		internal static string WindowsEventLogSectionName {
			get {
				return ResourceManager.GetString("WindowsEventLogSectionName", resourceCulture);
			}
		}
		
		internal static string WrongNameInAFC {
			get {
				return ResourceManager.GetString("WrongNameInAFC", resourceCulture);
			}
		}
	}
}
namespace Lanrovel.EASYPCDiagnostics.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
	}
}
namespace Lanrovel.EASYPCDiagnostics.HelperClasses
{
	public class CustomBackgroundWorker : global::System.ComponentModel.BackgroundWorker
	{
		private global::System.Threading.Thread workerThread;
		protected override void OnDoWork(global::System.ComponentModel.DoWorkEventArgs e)
		{
			this.workerThread = global::System.Threading.Thread.CurrentThread;
			try
			{
				base.OnDoWork(e);
			}
			catch (global::System.Threading.ThreadAbortException)
			{
				e.Cancel = true;
				global::System.Threading.Thread.ResetAbort();
			}
			finally
			{
				this.workerThread = null;
			}
		}
		public void Abort()
		{
			if (this.workerThread != null)
			{
				this.workerThread.Abort();
				this.workerThread = null;
			}
		}
	}
}
namespace Lanrovel.EASYPCDiagnostics.HelperClasses
{
	public sealed class EasyPCDiagnosticsLogger
	{
		private static string logFileName;
		private static EasyPCDiagnosticsLogger objEasyPCDiagnosticsLogger;
		private static object lockObject;
		private static string logFileFolder;
		private EasyPCDiagnosticsLogger()
		{
			EasyPCDiagnosticsLogger.logFileFolder = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal) + "\\Lanrovel\\Logs\\EASYPCDiagnostics";
			EasyPCDiagnosticsLogger.CreateLogFileFolder();
			EasyPCDiagnosticsLogger.logFileName = EasyPCDiagnosticsLogger.logFileFolder + "\\EASYPCDiagnostics.log";
			global::System.IO.File.Delete(EasyPCDiagnosticsLogger.logFileName);
			EasyPCDiagnosticsLogger.lockObject = new object();
		}
		private static void CreateLogFileFolder()
		{
			try
			{
				if (!global::System.IO.Directory.Exists(EasyPCDiagnosticsLogger.logFileFolder))
				{
					global::System.IO.Directory.CreateDirectory(EasyPCDiagnosticsLogger.logFileFolder);
				}
			}
			catch (global::System.Exception)
			{
			}
		}
		public static void Log(string logMessage, EasyPCDiagnosticsLogType logType)
		{
			try
			{
				if (EasyPCDiagnosticsLogger.objEasyPCDiagnosticsLogger == null)
				{
					EasyPCDiagnosticsLogger.objEasyPCDiagnosticsLogger = new EasyPCDiagnosticsLogger();
				}
				EasyPCDiagnosticsLogger.CreateLogFileFolder();
				global::System.Diagnostics.StackFrame stackFrame = new global::System.Diagnostics.StackFrame(1);
				string name = stackFrame.GetMethod().Name;
				string fullName = stackFrame.GetMethod().ReflectedType.FullName;
				string text = "";
				lock (EasyPCDiagnosticsLogger.lockObject)
				{
					text = global::System.DateTime.Now.ToString() + " : " + logType.ToString() + ":" + fullName + "-" + name + " : " + logMessage + global::System.Environment.NewLine;
					global::System.IO.File.AppendAllText(EasyPCDiagnosticsLogger.logFileName, text);
				}
			}
			catch (global::System.Exception)
			{
			}
		}
	}
}
