namespace PELTELOR.ElreVia.OnlineHelp
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_3S.ElreVia.OnlineHelp.Strings", typeof(Strings).Assembly);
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

        internal static string OfflineHelp_BackupMade
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_BackupMade", resourceCulture);
            }
        }

        internal static string OfflineHelp_DuplicateInsert
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_DuplicateInsert", resourceCulture);
            }
        }

        internal static string OfflineHelp_ExtensionIncomplete
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_ExtensionIncomplete", resourceCulture);
            }
        }

        internal static string OfflineHelp_InsertInstructionMissing
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_InsertInstructionMissing", resourceCulture);
            }
        }

        internal static string OfflineHelp_InvalidJsonFormat
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_InvalidJsonFormat", resourceCulture);
            }
        }

        internal static string OfflineHelp_JsFileMissing
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_JsFileMissing", resourceCulture);
            }
        }

        internal static string OfflineHelp_JSFilesChecking
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_JSFilesChecking", resourceCulture);
            }
        }

        internal static string OfflineHelp_KeyObjectMissing
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_KeyObjectMissing", resourceCulture);
            }
        }

        internal static string OfflineHelp_LanguageNotAvailable
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_LanguageNotAvailable", resourceCulture);
            }
        }

        internal static string OfflineHelp_NewFilesMerging
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_NewFilesMerging", resourceCulture);
            }
        }

        internal static string OfflineHelp_OfflineHelpNotInstalled
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_OfflineHelpNotInstalled", resourceCulture);
            }
        }

        internal static string OfflineHelp_OptionNote
        {
            get
            {
                return ResourceManager.GetString("OfflineHelp_OptionNote", resourceCulture);
            }
        }
    }
}
