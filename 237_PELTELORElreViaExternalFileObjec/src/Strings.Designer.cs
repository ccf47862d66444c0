namespace PELTELOR.ElreVia.ExternalFileObject {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    
    [DebuggerNonUserCode]
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static CultureInfo resourceCulture;
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ExternalFileObject.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string B_Pattern {
            get {
                return ResourceManager.GetString("B_Pattern", resourceCulture);
            }
        }
        internal static string CannotUpdateEmbeddedFile {
            get {
                return ResourceManager.GetString("CannotUpdateEmbeddedFile", resourceCulture);
            }
        }
        internal static string ERROR_BAD_FORMAT {
            get {
                return ResourceManager.GetString("ERROR_BAD_FORMAT", resourceCulture);
            }
        }
        internal static string ERROR_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_FILE_NOT_FOUND", resourceCulture);
            }
        }
        internal static string ERROR_PATH_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_PATH_NOT_FOUND", resourceCulture);
            }
        }
        internal static string ExternalFileFeatureSettingProvider_Description {
            get {
                return ResourceManager.GetString("ExternalFileFeatureSettingProvider_Description", resourceCulture);
            }
        }
        internal static string ExternalFileFeatureSettingProvider_Name {
            get {
                return ResourceManager.GetString("ExternalFileFeatureSettingProvider_Name", resourceCulture);
            }
        }
        internal static string ExternalFilePropertiesFactory_Description {
            get {
                return ResourceManager.GetString("ExternalFilePropertiesFactory_Description", resourceCulture);
            }
        }
        internal static string ExternalFilePropertiesFactory_Name {
            get {
                return ResourceManager.GetString("ExternalFilePropertiesFactory_Name", resourceCulture);
            }
        }
        internal static string GB_Pattern {
            get {
                return ResourceManager.GetString("GB_Pattern", resourceCulture);
            }
        }
        internal static string KB_Pattern {
            get {
                return ResourceManager.GetString("KB_Pattern", resourceCulture);
            }
        }
        internal static string LinkEmbedDifferent {
            get {
                return ResourceManager.GetString("LinkEmbedDifferent", resourceCulture);
            }
        }
        internal static string LinkEmbedEqual {
            get {
                return ResourceManager.GetString("LinkEmbedEqual", resourceCulture);
            }
        }
        internal static string MB_Pattern {
            get {
                return ResourceManager.GetString("MB_Pattern", resourceCulture);
            }
        }
        internal static string ObjectFactory_Description {
            get {
                return ResourceManager.GetString("ObjectFactory_Description", resourceCulture);
            }
        }
        internal static string ObjectFactory_Name {
            get {
                return ResourceManager.GetString("ObjectFactory_Name", resourceCulture);
            }
        }
        internal static string Open_Name {
            get {
                return ResourceManager.GetString("Open_Name", resourceCulture);
            }
        }
        internal static string OpenExternalFile_AdditionalInfo {
            get {
                return ResourceManager.GetString("OpenExternalFile_AdditionalInfo", resourceCulture);
            }
        }
        internal static string OpenExternalFile_Prompt {
            get {
                return ResourceManager.GetString("OpenExternalFile_Prompt", resourceCulture);
            }
        }
        internal static string OutOfMemory {
            get {
                return ResourceManager.GetString("OutOfMemory", resourceCulture);
            }
        }
        internal static string ReferencedFileNotExisting {
            get {
                return ResourceManager.GetString("ReferencedFileNotExisting", resourceCulture);
            }
        }
        internal static string SE_ERR_ACCESSDENIED {
            get {
                return ResourceManager.GetString("SE_ERR_ACCESSDENIED", resourceCulture);
            }
        }
        internal static string SE_ERR_ASSOCINCOMPLETE {
            get {
                return ResourceManager.GetString("SE_ERR_ASSOCINCOMPLETE", resourceCulture);
            }
        }
        internal static string SE_ERR_DDEBUSY {
            get {
                return ResourceManager.GetString("SE_ERR_DDEBUSY", resourceCulture);
            }
        }
        internal static string SE_ERR_DDEFAIL {
            get {
                return ResourceManager.GetString("SE_ERR_DDEFAIL", resourceCulture);
            }
        }
        internal static string SE_ERR_DDETIMEOUT {
            get {
                return ResourceManager.GetString("SE_ERR_DDETIMEOUT", resourceCulture);
            }
        }
        internal static string SE_ERR_DLLNOTFOUND {
            get {
                return ResourceManager.GetString("SE_ERR_DLLNOTFOUND", resourceCulture);
            }
        }
        internal static string SE_ERR_NOASSOC {
            get {
                return ResourceManager.GetString("SE_ERR_NOASSOC", resourceCulture);
            }
        }
        internal static string SE_ERR_OOM {
            get {
                return ResourceManager.GetString("SE_ERR_OOM", resourceCulture);
            }
        }
        internal static string SE_ERR_SHARE {
            get {
                return ResourceManager.GetString("SE_ERR_SHARE", resourceCulture);
            }
        }
        internal static string SvnSelectionResolutionHook_ExternalFile {
            get {
                return ResourceManager.GetString("SvnSelectionResolutionHook_ExternalFile", resourceCulture);
            }
        }
        internal static string SyncFileObject {
            get {
                return ResourceManager.GetString("SyncFileObject", resourceCulture);
            }
        }
        internal static string SyncFileProvider {
            get {
                return ResourceManager.GetString("SyncFileProvider", resourceCulture);
            }
        }
        internal static string UnknownShellExecuteError {
            get {
                return ResourceManager.GetString("UnknownShellExecuteError", resourceCulture);
            }
        }
        internal static string ViewFactory_Description {
            get {
                return ResourceManager.GetString("ViewFactory_Description", resourceCulture);
            }
        }
        internal static string ViewFactory_Name {
            get {
                return ResourceManager.GetString("ViewFactory_Name", resourceCulture);
            }
        }
    }
}
