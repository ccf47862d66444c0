/*
 * Maps named engine variables to typed properties and methods that the UI uses to read and write
 * setup state. Reads go through GetVariable, which turns a missing variable or a null engine into
 * an empty string; numeric and enum properties parse or cast that value and fall back to a
 * default. Writes go through SetVariable with the formatted flag cleared. InstallPath is the one
 * derived value: its getter expands program-files and relative-path placeholders through
 * BuildFullInstallPath, while its setter stores raw text.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    /// <summary>
    /// Class is used for syncing data from the UI with the WiX-Variables and vice versa
    /// </summary>
    public class WiXVariables : IWiXVariables
    {
        #region -----  Constants  ------------------------------------------------------------

        private const string VariableNameReleaseState = "ReleaseState";

        private const string VariableNameBundleRegistryKeyBase = "BundleRegKey";

        private const string VariableNameBundleArpListName = "WixBundleName";

        private const string VariableNameForbiddenProcessNames = "ForbiddenProcessNames";

        private const string VariableNamePayloadPath = "PayloadPath";

        private const string VariableNameInstallPath = "InstallFolder";

        private const string VariableNameInstallPathMaxLength = "InstallPathMaxLength";

        private const string VariableNameProgramFiles = "ProgramFilesFolder";

        private const string VariableNameProgramFiles64 = "ProgramFiles64Folder";

        private const string VariableNameRelativePath = "InstallRelativePath";

        private const string VariableNameIsHiddenUninstall = "IsHiddenUninstall";

        private const string VariableNameUpgradeCode = "UpgradeCode";

        private const string VariableNameInstallDateTime = "InstallDateTime";

        private const string VariableNameLocalisationFileName = "LocalisationFileName";

        private const string VariableNameLicenseCompanyName = "LicCompanyName";

        private const string VariableNameLicenseUserName = "LicUserName";

        private const string VariableNameVersion = "ProductVersionLong";

        private const string VariableNameVersionMode = "VersionMode";

        private const string VariableNameSuppressOptions = "SuppressUiOptions";

        private const string VariableNameBuildConfiguration = "BuildConfiguration";

        private const string VariableNameSourceLicenseFolder = "SourceLicenseFolder";

        private const string VariableNameTargetLicenseFolder = "TargetLicenseFolder";

        private const string VariableNameTargetLogFolder = "TargetLogFolder";

        private const string VariableNameCustomSettingsList = "CustomSettingsList";
        private const string VariableNameCustomSettingsPrefix = "CustomSettingsPrefix";

        private const string VariableNameSwitchShowAdvancedMode = "SwitchShowAdvancedMode";

        private const string VariableNamePredefinedLanguage = "PredefinedLanguage";

        private const string BurnVariableNameBaseLogFile = "WixBundleLog";

        private const string BurnVariableNameOriginalSource = "WixBundleOriginalSource";

        private const string BurnVariableNamePrefixRollbackLogFile = "WixBundleRollbackLog";

        /// <summary>
        /// Placeholders that BuildFullInstallPath recognises in the raw InstallFolder value: the
        /// program-files ones only at the start, the relative-path one only at the end.
        /// </summary>
        private const string PlaceholderProgramFiles = "[ProgramFilesFolder]";

        private const string PlaceholderProgramFiles64 = "[ProgramFiles64Folder]";

        private const string PlaceholderRelativePath = "[InstallRelativePath]";

        /// <summary>
        /// Default for InstallPathMaxLength when that variable is missing or not an integer; 260 is
        /// the classic Windows MAX_PATH.
        /// </summary>
        private const int MaxWindowsPathLength = 260;

        #endregion

        private readonly IEngine engine;

        /// <summary>
        /// Creating an instance overwrites InstallDateTime with the current local time in the
        /// culture's general "G" format.
        /// </summary>
        public WiXVariables( IEngine engine )
        {
            this.engine = engine;
            SetVariable( VariableNameInstallDateTime, DateTime.Now.ToString( "G" ) );
        }

        

        /// <summary>
        /// A missing or unparsable value yields the enum's default member.
        /// </summary>
        public BuildConfigurationType BuildConfiguration => 
            Enum.TryParse( GetVariable( VariableNameBuildConfiguration ), out BuildConfigurationType value ) ? value : default( BuildConfigurationType );

        public string BundleArpListName
        {
            get => GetVariable( VariableNameBundleArpListName );
            set => SetVariable( VariableNameBundleArpListName, value );
        }

        public string BundleRegistryKeyBase => GetVariable( VariableNameBundleRegistryKeyBase );

        public string ForbiddenProcessNameExpression => GetVariable( VariableNameForbiddenProcessNames );

        
        /// <summary>
        /// The getter returns the expanded path, but the setter stores raw text. It compares
        /// against the expanded value, so assigning back what was read leaves the placeholder form
        /// intact. E.g. with ProgramFilesFolder "C:\Program Files\", a stored
        /// "[ProgramFilesFolder]App" reads as "C:\Program Files\App", and setting that same string
        /// writes nothing.
        /// </summary>
        public string InstallPath
        {
            get => BuildFullInstallPath();
            set
            {
                if( value != InstallPath )
                    SetVariable( VariableNameInstallPath, value );
            }
        }

        /// <summary>
        /// Falls back to 260 when the variable is missing or not a whole number.
        /// </summary>
        public int InstallPathMaxLength => int.TryParse( GetVariable( VariableNameInstallPathMaxLength ), out int len ) ? len : MaxWindowsPathLength;

        public string LicenseCompanyName
        {
            get => GetVariable( VariableNameLicenseCompanyName );
            set => SetVariable( VariableNameLicenseCompanyName, value );
        }

        public string LicenseUserName
        {
            get => GetVariable( VariableNameLicenseUserName );
            set => SetVariable( VariableNameLicenseUserName, value );
        }

        public string LocalisationFileName => GetVariable( VariableNameLocalisationFileName );

        public string MainLogFile => GetVariable( BurnVariableNameBaseLogFile );

        public string OriginalSource => GetVariable(BurnVariableNameOriginalSource);

        public string PayloadPath
        {
            get => GetVariable( VariableNamePayloadPath );
            set => SetVariable( VariableNamePayloadPath, value );
        }

        /// <summary>
        /// The numeric variable is cast straight to the enum; with no engine the value is 0.
        /// </summary>
        public ReleaseStateType ReleaseState => (ReleaseStateType)(int)(engine?.GetVariableNumeric( VariableNameReleaseState ) ?? 0);

        public string ShowAdvancedModeSwitch => GetVariable(VariableNameSwitchShowAdvancedMode);

        public string SourceLicenseFolder => GetVariable(VariableNameSourceLicenseFolder);

        /// <summary>
        /// Flag combination read as a number; 0 when there is no engine.
        /// </summary>
        public ViewCompositionOptions SuppressUiFlags => (ViewCompositionOptions)(int)(engine?.GetVariableNumeric( VariableNameSuppressOptions ) ?? 0);

        /// <summary>
        /// The variable holds a path relative to the common application data folder; if it is
        /// missing, "" is combined and the result is that folder itself.
        /// </summary>
        public string TargetLicenseFolder => Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), GetVariable( VariableNameTargetLicenseFolder )); 

        public string TargetLogFolder => Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), GetVariable( VariableNameTargetLogFolder ));

        /// <summary>
        /// Guid.Empty when the variable is missing or is not a valid GUID.
        /// </summary>
        public Guid UpgradeCode => Guid.TryParse( GetVariable( VariableNameUpgradeCode ), out Guid value ) ? value : Guid.Empty;

        public string Version => GetVariable( VariableNameVersion );

        public VersionHandlingMode VersionMode => (VersionHandlingMode)(int)(engine?.GetVariableNumeric( VariableNameVersionMode ) ?? 0);

        public string PredefinedLanguage
        {
            get => GetVariable( VariableNamePredefinedLanguage );
            set => SetVariable( VariableNamePredefinedLanguage, value );
        }

        #region IVariables
        
        /// <summary>
        /// Builds settings from a name list plus a shared variable prefix. With prefix "CS_" and
        /// list "A; B", splitting on ',', ';' and ' ' gives "A", "" and "B"; the blank entry is
        /// dropped, and values are read from CS_A and CS_B. Settings whose value is missing or
        /// empty are left out, and a blank prefix or list yields an empty array.
        /// </summary>
        public CustomSetting[] GetCustomSettings()
        {
            string prefix = GetVariable(VariableNameCustomSettingsPrefix).Trim();
            string names = GetVariable( VariableNameCustomSettingsList );

            if( string.IsNullOrWhiteSpace( prefix ) || string.IsNullOrWhiteSpace( names ) )
                return Array.Empty<CustomSetting>();

            return
                names
                    .Split( ',', ';', ' ' )
                    .Where( s => !string.IsNullOrWhiteSpace( s ) )
                    .Select( s => new CustomSetting( s.Trim(), GetVariable( $"{prefix}{s.Trim()}") ) )
                    .Where( s => !string.IsNullOrEmpty( s.Value ) )
                    .ToArray();
        }

        /// <summary>
        /// Per-package log variables are named by appending an underscore and the package id, e.g.
        /// "WixBundleLog_Core" for package "Core"; the result is "" when the engine has no such
        /// variable.
        /// </summary>
        public string GetLogFile( string packageId ) => GetVariable( BurnVariableNameBaseLogFile + "_" + packageId );

        public string GetRollbackLogFile( string packageId ) => GetVariable( BurnVariableNamePrefixRollbackLogFile + "_" + packageId );

        public void SetIsHiddenUninstall( bool isHidden )
        {
            // Stored as the strings "1" and "0".
            SetVariable( VariableNameIsHiddenUninstall, isHidden ? "1" : "0" );
        }

        /// <summary>
        /// Writes whatever variable name is given, bypassing the named properties.
        /// </summary>
        public void SetVariableOverride( string name, string value ) => SetVariable( name, value );

        #endregion

        #region -----  methods  --------------------------------------------------------------

        /// <summary>
        /// Expands one leading program-files placeholder and a trailing relative-path placeholder.
        /// E.g. "[ProgramFilesFolder]Vendor[InstallRelativePath]" with ProgramFilesFolder
        /// "C:\Program Files (x86)\" and InstallRelativePath "Tool" first becomes "C:\Program Files
        /// (x86)\Vendor[InstallRelativePath]", then "C:\Program Files (x86)\Vendor\Tool". Values
        /// without placeholders are returned unchanged.
        /// </summary>
        private string BuildFullInstallPath()
        {
            if( engine == null ) return "";

            string res = GetVariable( VariableNameInstallPath );

            if( res.StartsWith( PlaceholderProgramFiles ) ) 
                res = Path.Combine( GetVariable( VariableNameProgramFiles ), res.Replace( PlaceholderProgramFiles, "" ).Trim() );
            else if( res.StartsWith( PlaceholderProgramFiles64 ) ) 
                res = Path.Combine( GetVariable( VariableNameProgramFiles64 ), res.Replace( PlaceholderProgramFiles64, "" ).Trim() );

            if( res.EndsWith( PlaceholderRelativePath ) )
            {
                string tmp = GetVariable( VariableNameRelativePath );
                res = Path.Combine( res.Replace( PlaceholderRelativePath, "" ).Trim(), tmp );
            }

            return res;
        }

        /// <summary>
        /// Returns "" for a blank name, a null engine or a variable the engine does not contain, so
        /// callers never query an undefined variable.
        /// </summary>
        private string GetVariable( string varName )
        {
            if( string.IsNullOrWhiteSpace( varName ) || engine == null || !engine.ContainsVariable( varName ) ) return "";
            return engine.GetVariableString( varName );
        }

        /// <summary>
        /// The false argument is the formatted flag, so the engine keeps the value as literal text.
        /// </summary>
        private void SetVariable( string varName, string value )
        {
            engine.SetVariableString( varName, value, false );
        }

        #endregion
    }
}
