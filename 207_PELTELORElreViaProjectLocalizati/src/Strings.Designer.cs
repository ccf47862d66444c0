namespace PELTELOR.ElreVia.ProjectLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProjectLocalization.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CreateLocalizationTemplateCommand_Description {
            get {
                return ResourceManager.GetString("CreateLocalizationTemplateCommand_Description", resourceCulture);
            }
        }
        
        internal static string CreateLocalizationTemplateCommand_Name {
            get {
                return ResourceManager.GetString("CreateLocalizationTemplateCommand_Name", resourceCulture);
            }
        }
        
        internal static string CreateTemplateTaskString {
            get {
                return ResourceManager.GetString("CreateTemplateTaskString", resourceCulture);
            }
        }
        
        internal static string ErrorNoLanguage {
            get {
                return ResourceManager.GetString("ErrorNoLanguage", resourceCulture);
            }
        }
        
        internal static string LocalizeProjectCommand_Description {
            get {
                return ResourceManager.GetString("LocalizeProjectCommand_Description", resourceCulture);
            }
        }
        
        internal static string LocalizeProjectCommand_Name {
            get {
                return ResourceManager.GetString("LocalizeProjectCommand_Name", resourceCulture);
            }
        }
        
        internal static string LocalizeProjectCommandCategory_Description {
            get {
                return ResourceManager.GetString("LocalizeProjectCommandCategory_Description", resourceCulture);
            }
        }
        
        internal static string LocalizeProjectCommandCategory_Name {
            get {
                return ResourceManager.GetString("LocalizeProjectCommandCategory_Name", resourceCulture);
            }
        }
        
        internal static string ManageLocalizationsCommand_Description {
            get {
                return ResourceManager.GetString("ManageLocalizationsCommand_Description", resourceCulture);
            }
        }
        
        internal static string ManageLocalizationsCommand_Name {
            get {
                return ResourceManager.GetString("ManageLocalizationsCommand_Name", resourceCulture);
            }
        }
        
        internal static string NoCultureInLocalizationFile {
            get {
                return ResourceManager.GetString("NoCultureInLocalizationFile", resourceCulture);
            }
        }
        
        internal static string OFD_PO_Filter {
            get {
                return ResourceManager.GetString("OFD_PO_Filter", resourceCulture);
            }
        }
        
        internal static string OFD_POT_Filter {
            get {
                return ResourceManager.GetString("OFD_POT_Filter", resourceCulture);
            }
        }
        
        internal static string OpenLocalizationFile {
            get {
                return ResourceManager.GetString("OpenLocalizationFile", resourceCulture);
            }
        }
        
        internal static string OriginalVersion {
            get {
                return ResourceManager.GetString("OriginalVersion", resourceCulture);
            }
        }
        
        internal static string ProjectArchive_Description {
            get {
                return ResourceManager.GetString("ProjectArchive_Description", resourceCulture);
            }
        }
        
        internal static string ProjectArchive_Name {
            get {
                return ResourceManager.GetString("ProjectArchive_Name", resourceCulture);
            }
        }
        
        internal static string ReallyDeleteLocalization {
            get {
                return ResourceManager.GetString("ReallyDeleteLocalization", resourceCulture);
            }
        }
        
        internal static string ToggleLocalizationCommand_Description {
            get {
                return ResourceManager.GetString("ToggleLocalizationCommand_Description", resourceCulture);
            }
        }
        
        internal static string ToggleLocalizationCommand_Name {
            get {
                return ResourceManager.GetString("ToggleLocalizationCommand_Name", resourceCulture);
            }
        }
    }
}
