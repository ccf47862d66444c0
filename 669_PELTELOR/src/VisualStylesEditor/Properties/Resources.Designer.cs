//------------------------------------------------------------------------------
// Written for the visual styles editor (669), whose resources are in no part: the names its code reads.
//------------------------------------------------------------------------------

namespace PELTELOR.VisualStylesEditor.Properties {
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.VisualStylesEditor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string FileAlreadyExisting {
            get {
                return ResourceManager.GetString("FileAlreadyExisting", resourceCulture);
            }
        }

        public static string FileDlgFilter {
            get {
                return ResourceManager.GetString("FileDlgFilter", resourceCulture);
            }
        }

        public static string FileOpen_Title {
            get {
                return ResourceManager.GetString("FileOpen_Title", resourceCulture);
            }
        }

        public static string FileSaveAs_Title {
            get {
                return ResourceManager.GetString("FileSaveAs_Title", resourceCulture);
            }
        }

        public static string Localization {
            get {
                return ResourceManager.GetString("Localization", resourceCulture);
            }
        }

        public static string LocalizationAddLanguage_Name {
            get {
                return ResourceManager.GetString("LocalizationAddLanguage_Name", resourceCulture);
            }
        }

        public static string LocalizationAddLanguage_Tooltip {
            get {
                return ResourceManager.GetString("LocalizationAddLanguage_Tooltip", resourceCulture);
            }
        }

        public static string LocalizationRemoveLanguage_Name {
            get {
                return ResourceManager.GetString("LocalizationRemoveLanguage_Name", resourceCulture);
            }
        }

        public static string LocalizationRemoveLanguage_Tooltip {
            get {
                return ResourceManager.GetString("LocalizationRemoveLanguage_Tooltip", resourceCulture);
            }
        }

        public static string LocalizationRenameLanguage_Name {
            get {
                return ResourceManager.GetString("LocalizationRenameLanguage_Name", resourceCulture);
            }
        }

        public static string LocalizationRenameLanguage_Tooltip {
            get {
                return ResourceManager.GetString("LocalizationRenameLanguage_Tooltip", resourceCulture);
            }
        }

        public static string LocationNotExisting {
            get {
                return ResourceManager.GetString("LocationNotExisting", resourceCulture);
            }
        }

        public static string LocationNotSpecified {
            get {
                return ResourceManager.GetString("LocationNotSpecified", resourceCulture);
            }
        }

        public static string NoFileNameSpecified {
            get {
                return ResourceManager.GetString("NoFileNameSpecified", resourceCulture);
            }
        }

        public static string NoVisuProfile {
            get {
                return ResourceManager.GetString("NoVisuProfile", resourceCulture);
            }
        }

        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        public static string OpenStyleFromReposReadonly_Prompt {
            get {
                return ResourceManager.GetString("OpenStyleFromReposReadonly_Prompt", resourceCulture);
            }
        }

        public static string OpeningFileFailedPrompt {
            get {
                return ResourceManager.GetString("OpeningFileFailedPrompt", resourceCulture);
            }
        }

        public static string ReadOnly {
            get {
                return ResourceManager.GetString("ReadOnly", resourceCulture);
            }
        }

        public static string StyleCreateChildEntry_Name {
            get {
                return ResourceManager.GetString("StyleCreateChildEntry_Name", resourceCulture);
            }
        }

        public static string StyleCreateChildEntry_Tooltip {
            get {
                return ResourceManager.GetString("StyleCreateChildEntry_Tooltip", resourceCulture);
            }
        }

        public static string StyleCreateSiblingEntry_Name {
            get {
                return ResourceManager.GetString("StyleCreateSiblingEntry_Name", resourceCulture);
            }
        }

        public static string StyleCreateSiblingEntry_Tooltip {
            get {
                return ResourceManager.GetString("StyleCreateSiblingEntry_Tooltip", resourceCulture);
            }
        }

        public static string StyleMoveDown_Name {
            get {
                return ResourceManager.GetString("StyleMoveDown_Name", resourceCulture);
            }
        }

        public static string StyleMoveDown_Tooltip {
            get {
                return ResourceManager.GetString("StyleMoveDown_Tooltip", resourceCulture);
            }
        }

        public static string StyleMoveUp_Name {
            get {
                return ResourceManager.GetString("StyleMoveUp_Name", resourceCulture);
            }
        }

        public static string StyleMoveUp_Tooltip {
            get {
                return ResourceManager.GetString("StyleMoveUp_Tooltip", resourceCulture);
            }
        }

        public static string StyleSortOrder_Name {
            get {
                return ResourceManager.GetString("StyleSortOrder_Name", resourceCulture);
            }
        }

        public static string StyleSortOrder_Tooltip {
            get {
                return ResourceManager.GetString("StyleSortOrder_Tooltip", resourceCulture);
            }
        }

        public static string StyleUnsavedChanges {
            get {
                return ResourceManager.GetString("StyleUnsavedChanges", resourceCulture);
            }
        }

        public static string StyleValidate_Name {
            get {
                return ResourceManager.GetString("StyleValidate_Name", resourceCulture);
            }
        }

        public static string StyleValidate_Tooltip {
            get {
                return ResourceManager.GetString("StyleValidate_Tooltip", resourceCulture);
            }
        }

        public static string Styles {
            get {
                return ResourceManager.GetString("Styles", resourceCulture);
            }
        }

        public static string Untitled {
            get {
                return ResourceManager.GetString("Untitled", resourceCulture);
            }
        }

        public static string Validation_Ok {
            get {
                return ResourceManager.GetString("Validation_Ok", resourceCulture);
            }
        }

        public static string VisualStylesEditor {
            get {
                return ResourceManager.GetString("VisualStylesEditor", resourceCulture);
            }
        }

        public static global::System.Drawing.Bitmap VisualizationStyles {
            get {
                object obj = ResourceManager.GetObject("VisualizationStyles", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
