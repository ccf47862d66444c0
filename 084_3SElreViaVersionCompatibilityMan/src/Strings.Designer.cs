namespace _3S.ElreVia.VersionCompatibilityManager {
using System;
using System.Drawing;

/// <summary>
///   Provides access to localized resources used in this assembly.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal class Strings {
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Strings() {
    }

	/// <summary>
	///   Returns the cached ResourceManager instance used by this class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if ((resourceMan == null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_3S.ElreVia.VersionCompatibilityManager.Strings", typeof(Strings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

	/// <summary>
	///   Overrides the current thread's CurrentUICulture property for all
	///   resource lookups using this strongly typed resource class.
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
	///   Looks up a localized string similar to Opens the dialog &quot;Check compatibility in the device repository&quot;..
	/// </summary>
    internal static string CheckAvailableVersionsCommand_Description {
        get {
            return ResourceManager.GetString("CheckAvailableVersionsCommand_Description", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Check compatibility in the device repository....
	/// </summary>
    internal static string CheckAvailableVersionsCommand_Name {
        get {
            return ResourceManager.GetString("CheckAvailableVersionsCommand_Name", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Check compatibility in the device repository after the project is opened.
	/// </summary>
    internal static string CheckForUpdatesOnLoad {
        get {
            return ResourceManager.GetString("CheckForUpdatesOnLoad", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Error while getting current profile..
	/// </summary>
    internal static string ErrorGettingCurrentProfile {
        get {
            return ResourceManager.GetString("ErrorGettingCurrentProfile", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Failed to initialize one of the version selection providers!.
	/// </summary>
    internal static string ErrorProviderInitFailed {
        get {
            return ResourceManager.GetString("ErrorProviderInitFailed", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Error while saving the following items:.
	/// </summary>
    internal static string ErrorSavingTheFollowingItems {
        get {
            return ResourceManager.GetString("ErrorSavingTheFollowingItems", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
	/// </summary>
    internal static Icon Ico_PackageManager {
        get {
            object obj = ResourceManager.GetObject("Ico_PackageManager", resourceCulture);
            return ((Icon)(obj));
        }
    }
    
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
	/// </summary>
    internal static Icon Ico_PackageManager_Store {
        get {
            object obj = ResourceManager.GetObject("Ico_PackageManager_Store", resourceCulture);
            return ((Icon)(obj));
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to !.
	/// </summary>
    internal static string IncompatibleExclamation {
        get {
            return ResourceManager.GetString("IncompatibleExclamation", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to !.
	/// </summary>
    internal static string IncompatibleText {
        get {
            return ResourceManager.GetString("IncompatibleText", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Installation Date.
	/// </summary>
    internal static string InstallationDate {
        get {
            return ResourceManager.GetString("InstallationDate", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Migration Information.
	/// </summary>
    internal static string MigrationInfo {
        get {
            return ResourceManager.GetString("MigrationInfo", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Name.
	/// </summary>
    internal static string Name {
        get {
            return ResourceManager.GetString("Name", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to No changes applied.
	/// </summary>
    internal static string NoChanges {
        get {
            return ResourceManager.GetString("NoChanges", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to No packages for import, operation aborted..
	/// </summary>
    internal static string NoPackagesForImport {
        get {
            return ResourceManager.GetString("NoPackagesForImport", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Lists the last status of the project dependencies, determined by the last availability check..
	/// </summary>
    internal static string ProfileSelectionControlDescription {
        get {
            return ResourceManager.GetString("ProfileSelectionControlDescription", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Do not update.
	/// </summary>
    internal static string ProfileSelectionDoNotUpdate {
        get {
            return ResourceManager.GetString("ProfileSelectionDoNotUpdate", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to missing.
	/// </summary>
    internal static string ProfileSelectionMissing {
        get {
            return ResourceManager.GetString("ProfileSelectionMissing", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to outdated.
	/// </summary>
    internal static string ProfileSelectionOutdated {
        get {
            return ResourceManager.GetString("ProfileSelectionOutdated", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Available Versions.
	/// </summary>
    internal static string ProfileSelectionProviderName {
        get {
            return ResourceManager.GetString("ProfileSelectionProviderName", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to update to.
	/// </summary>
    internal static string ProfileSelectionUpdateTo {
        get {
            return ResourceManager.GetString("ProfileSelectionUpdateTo", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to up to date.
	/// </summary>
    internal static string ProfileSelectionUpToDate {
        get {
            return ResourceManager.GetString("ProfileSelectionUpToDate", resourceCulture);
        }
    }
    
	/// <summary>
	///   Looks up a localized string similar to Project dependencies were updated to the following:.
	/// </summary>
    internal static string UsingNewestVersions {
        get {
            return ResourceManager.GetString("UsingNewestVersions", resourceCulture);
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
}
}  // namespace _3S.ElreVia.VersionCompatibilityManager
