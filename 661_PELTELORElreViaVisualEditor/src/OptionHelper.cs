/*
 * Reads and writes the visual editor's saved settings through APEnvironment.OptionStorage. Each
 * property maps one named value to a typed getter with a built-in default, and a setter that
 * stores the value as given or slightly normalized. Values live under SUB_KEY in one of three
 * roots: the HKLM root (OptionKey), the HKCU root (OptionKeyUser) and the CurrentUserThisMachine
 * root (OptionKeyUserProject). Colour-editor custom colours sit in a separate HKCU subkey. Each of
 * the four key properties reopens its subkey through CreateSubKey on every access, so no key
 * object is cached. Some settings fall back to OEM customization or the file reference manager
 * when nothing is stored, and a few helpers keep per-GUID state (splitter layout, zoom, collapsed
 * navigator entries, expanded node IDs) in subkeys named after that GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Holds only constant names and one GUID, no mutable fields, so every read goes back to the
	/// option store and sees whatever another caller last wrote there.
	/// </summary>
	internal static class OptionHelper
	{
        /// <summary>
        /// Name of the subkey that OptionKey, OptionKeyUser and OptionKeyUserProject open under
        /// their roots; GetOptionKey also nests per-GUID subkeys beneath it.
        /// </summary>
        internal const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        /// <summary>
        /// Subkey under the HKCU root that holds only the colour-editor custom colours, kept apart
        /// from SUB_KEY; it is static readonly rather than const.
        /// </summary>
        public static readonly string SUB_KEY_PROPERTY_VIEW = "{4FE70FD1-0489-4716-BF82-20C55BE3DC64}";
        /// <summary>
        /// Value names are the persisted identifiers. The same name can be used under more than one
        /// root: IMAGES_WITHOUT_PATH backs ImagesWithoutPath in the HKLM root and
        /// UserImagesWithoutPath in the HKCU root. Changing a string here means values stored under
        /// the old name are no longer read.
        /// </summary>
        private const string DEBUG_MODE = "DebugMode";
		private const string IMAGES_WITHOUT_PATH = "ImagesWithoutPath";
		private const string TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath";
		private const string GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath";
		private const string GLOBAL_VISU_IMAGE_FILE_PATH = "GlobalVisuImageFilePath";
		private const string UNICODE_STRINGS = "UnicodeStrings";

        private const string BEST_FIT = "BestFit";
		private const string BEST_FIT_FOR_DIALOGS = "BestFitForDialogs";
		private const string SCALE_TYPE_ISOTROPIC = "ScaleTypeIsotropic";
        /// <summary>
        /// These two names are public or internal, so code outside this class can address the
        /// entries directly.
        /// </summary>
        public const string EXPANDED_NODES = "ExpandedObjects";
        internal const string TOPMOST_NODE = "TopmostNode";

		public const string STANDARD_TEXT_FILE = "StandardTextFile";

		private const string KEYBOARDUSAGE_ACTIVE = "KeyboardUsageActive";
        
        private const string PROPERTY_VIEW_CATEGORY_FILTER = "PropertyViewCategoryFilter";


        private const string ANTIALIASED_DRAWING = "Antialiasing";
        private const string ASSIST_POSITION = "AssistPosition";


        private const string GRID_VISIBLE = "GridVisible";
		private const string GRID_ACTIVE = "GridActive";
		private const string GRID_SIZE = "GridSize";

		private const string SNAPS_FORCE_VISIBLE = "SnapsForceVisible";
		private const string SNAPS_GRIDLINES_COL = "SnapGridLineCol";
		private const string SNAPS_GRIDLINES_ROW = "SnapGridLineRow";
		private const string SNAPS_BORDER_DIST = "SnapBorderDist";
		private const string SNAPS_ELEMENT_DIST = "SnapElementDist";
		private const string SNAPS_SNAPPING_DIST = "SnapSnappingDist";
		private const string SNAPS_HIGHLIGHT_RECTELEM = "SnapHighlightRectElem";
		private const string SNAPS_MATCHEDGE_ONLY = "SnapMatchEdgeOnly";
		private const string SNAPS_SNAP_IN_SENS_AREA = "SnapInArea";

        /// <summary>
        /// The stored name keeps its spelling; renaming it to match the property would leave
        /// already stored values unread.
        /// </summary>
        private const string USE_TOOGLE_TAP_VARIABLE = "UseToogleTapVariable";

        private const string EXTENDED_SETTINGS = "ExtendedSettings";
        private const string GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport";
        private const string IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS = "ImplicitChecksForVisualizationPOUs";

        /// <summary>
        /// Names of values written into a per-GUID subkey by StoreSplitContainerExState and read
        /// back by RestoreSplitContainerExState.
        /// </summary>
        private const string PANEL1_MINIMIZED = "Panel1Minimized";
        private const string PANEL2_MINIMIZED = "Panel2Minimized";
        private const string RESTORED_SPLITTER_RATIO = "RestoredSplitterRatio";
        private const string COMPOUND_TAB_SELINDEX = "CompoundTabIndex";
        private const string NAVIGATOR_PERSISTENCE_ROOT = "VisuNavigator";
        /// <summary>
        /// Name of the string array stored in the subkey that GetVisuNavigatorCollapsedEntriesKey
        /// returns.
        /// </summary>
        private const string NAVIGATOR_COLLAPSED_ENTRIES = "CollapsedEntries";


        #region private members
        /// <summary>current ZoomFactor</summary>
        private const string ZOOM_FACTOR = "ZoomFactor";
        /// <summary>Custom Colors auf in der Optionsdatei ablegen</summary>
        private const string CUSTOM_COLORS = "CustomColors";

        /// <summary>ZoomValue von Taghilfe</summary>
        private const string TAGTOOLBOX_ZOOM_VALUE = "TagToolBoxZoomValue";
        /// <summary>Guid der aktuellen Tagkonfiguration</summary>
        private const string TAGTOOLBOX_TAG_CONFIGURATION = "TagToolBoxTagConfiguration";
        /// <summary>Pfad der aktuellen SymbolLibrary</summary>
        private const string SYMBOL_LIBRARY_CONFIGURATION = "SymbolLibraryConfiguration";


        /// <summary>
        /// Device-image flags: the offline and online ones read true when unset, the template one
        /// reads false.
        /// </summary>
        private const string SHOW_DEVICE_IMAGE_OFFLINE = "ShowDeviceImageOffline";
        private const string SHOW_DEVICE_IMAGE_ONLINE = "ShowDeviceImageOnline";
        private const string SHOW_DEVICE_IMAGE_IN_TEMPLATES = "ShowDeviceImageInTemplates";


        private const string GENERAL_USE_DEVICESETTINGS = "UseDeviceSettings";
        private const string GENERAL_DEVICEINFO = "DeviceInfo";
        private const string GENERAL_DERIVEDEVICEAUTOMATICALLY = "DeriveDeviceAutomatically";
        private const string GENERAL_OVERLAY_PROPERTIES_IN_LIBS = "ShowOverlayPropertiesInLibs";

        private const string USE_DIALOG_FOR_FRAME_PARAMETER_UPDATE = "UseDialogForFrameParameterUpdate";
        private const string UPDATE_ALL_FOR_FRAME_PARAMETER_UPDATE = "UpdateAllForFrameParameterUpdate";

        /// <summary>
        /// HIERARCHICAL_NODES_STATES is used by GetListFromSubkey both as a subkey name and as a
        /// value name inside the per-GUID subkey.
        /// </summary>
        private const string HIERARCHICAL_NODES_STATES = "HierarchicalPropertiesNodeStates";
        private const string HIERARCHICAL_EDITOR_COLUMN_WIDTHS = "HierarchicalEditorColumnWidths";
        #endregion private members

        #region public members
        /// <summary>
        /// Pattern shared by most bool properties: HasValue guards the cast, so an unset value
        /// reads as false and the cast runs only once a bool value is reported.
        /// </summary>
        public static bool UserDebugMode
		{
		    get 
            {
                return OptionKeyUser.HasValue(DEBUG_MODE, typeof(bool)) && (bool) OptionKeyUser[DEBUG_MODE];
            }
		    set 
            {
                OptionKeyUser[DEBUG_MODE] = value;
            }
		}

        /// <summary>
        /// Stored in the HKLM root, so it is shared across users; 50 when no int is stored, with no
        /// range check on read or write.
        /// </summary>
        public static int TagToolBoxZoomValue
        {
            get
            {
                if (OptionKey.HasValue(TAGTOOLBOX_ZOOM_VALUE, typeof(int))){
                    return ((int)OptionKey[TAGTOOLBOX_ZOOM_VALUE]);
                }
                else{
                    return 50;
                }
            }
            set{
                OptionKey[TAGTOOLBOX_ZOOM_VALUE] = value;
            }
        }


        
        /// <summary> Guid der aktuellen Tagkonfiguration </summary>
        public static string TagToolBoxTagConfiguration
        {
            // Looks first in the CurrentUserThisMachine root, then in the HKCU root, and otherwise
            // returns an empty string, so the per-machine choice overrides the user-wide one.
            get
            {
                if (OptionKeyUserProject.HasValue(TAGTOOLBOX_TAG_CONFIGURATION, typeof(string))){
                    return ((string)OptionKeyUserProject[TAGTOOLBOX_TAG_CONFIGURATION]);
                }
                
                if (OptionKeyUser.HasValue(TAGTOOLBOX_TAG_CONFIGURATION, typeof(string))){
                    return ((string)OptionKeyUser[TAGTOOLBOX_TAG_CONFIGURATION]);
                }
                
                return string.Empty;
            }
            // Writes both roots, so the getter returns this value from the first root, and the
            // HKCU copy remains as the fallback whenever the first root lacks it.
            set
            {
                OptionKeyUserProject[TAGTOOLBOX_TAG_CONFIGURATION] = value;
                OptionKeyUser[TAGTOOLBOX_TAG_CONFIGURATION] = value;
            }
        }


        
        /// <summary> Pfad der aktuellen SymbolLibrary </summary>
        public static string SymbolLibraryConfiguration
        {
            // HKLM-root string, empty when unset; the setter stores the value unchanged.
            get
            {
                if (OptionKey.HasValue(SYMBOL_LIBRARY_CONFIGURATION, typeof(string))){
                    return ((string)OptionKey[SYMBOL_LIBRARY_CONFIGURATION]);
                }
                else{
                    return string.Empty;
                }
            }
            set{
                OptionKey[SYMBOL_LIBRARY_CONFIGURATION] = value;
            }
        }
        
		public static bool ExtendedSettings
		{
			get
			{
                return OptionKey.HasValue(EXTENDED_SETTINGS, typeof(bool)) && (bool)OptionKey[EXTENDED_SETTINGS];
			}
			set
			{
				OptionKey[EXTENDED_SETTINGS] = value;
			}
		}

        public static bool GeneralPropertySupport
        {
                   // Three-level lookup: a stored bool wins; otherwise the OEM customization value
                   // of the same name in section "Visualization"; otherwise false. Once the setter
                   // has stored a value, the OEM value is no longer consulted, because the stored
                   // value is checked first.
                   get
                   {
                    if (OptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
                       {
                           return (bool)(OptionKey[GENERAL_PROPERTY_SUPPORT]);
                       }
                       else
                       {
                           bool b = false;
                           if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", GENERAL_PROPERTY_SUPPORT))
                           {
                               b = APEnvironment.Engine.OEMCustomization.GetBoolValue("Visualization", GENERAL_PROPERTY_SUPPORT);
                           }
                           return b;
                       }
                   }
                   set
                   {
                       OptionKey[GENERAL_PROPERTY_SUPPORT] = value;
                   }
        }

        public static bool ImplicitChecksForVisualizationPOUs
        {
            // Same lookup as GeneralPropertySupport, but the final default is true, so without a
            // stored or OEM value implicit checks stay on.
            get
            {
                if (OptionKey.HasValue(IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS, typeof(bool)))
                {
                    return (bool)(OptionKey[IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS]);
                }
                else
                {
                    // default true
                    bool b = true;
                    if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS))
                    {
                        b = APEnvironment.Engine.OEMCustomization.GetBoolValue("Visualization", IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS);
                    }
                    return b;
                }
            }
            set
            {
                OptionKey[IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS] = value;
            }
        }


        public static bool ImagesWithoutPath
		{
			get
			{
                return OptionKey.HasValue(IMAGES_WITHOUT_PATH, typeof(bool)) && (bool)OptionKey[IMAGES_WITHOUT_PATH];
			}
			set
			{
				OptionKey[IMAGES_WITHOUT_PATH] = value;
			}
		}
		
		public static bool TextListFilesWithoutPath
		{
			get
			{
                return OptionKey.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) && (bool)OptionKey[TEXT_LIST_FILES_WITHOUT_PATH];
			}
			set
			{
				OptionKey[TEXT_LIST_FILES_WITHOUT_PATH] = value;
			}
		}

		/// <summary>
		/// HKLM-root path; empty string when unset.
		/// </summary>
		public static string GlobalTextListFilePath
		{
			get
			{
                if (OptionKey.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
                {
                    return (string)OptionKey[GLOBAL_TEXT_LIST_FILE_PATH];
                }
                return string.Empty;
			}
			// Normalizes to a trailing backslash: "C:\Texts" is stored as "C:\Texts\". Null, empty
			// or already terminated values are stored unchanged, so null can end up stored.
			set
			{
                if (string.IsNullOrEmpty(value) || value.EndsWith("\\"))
                {
                    OptionKey[GLOBAL_TEXT_LIST_FILE_PATH] = value;
                }
                else
                {
                    OptionKey[GLOBAL_TEXT_LIST_FILE_PATH] = value + "\\";
                }
			}
		}

        
        /// <summary>
        /// Identifies the system folder whose directory list the visu image path getters seed from
        /// and the setters write to through FileReferenceManager.
        /// </summary>
        private static readonly Guid VISUAL_BITMAP_SYSTEM_FOLDER_GUID = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");

		public static string GlobalVisuImageFilePath
		{
			get
			{
                // When no string is stored, the getter itself writes the directory list's
                // DirectoriesString into the HKLM root, so the first read seeds the option. If
                // GetDirectoryList returns null, nothing is seeded and the final read casts
                // whatever the key returns for the missing name.
                if (!OptionKey.HasValue(GLOBAL_VISU_IMAGE_FILE_PATH, typeof(string)))
				{
					IDirectoryList dirList = APEnvironment.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
					if (dirList != null)
                    {
                        OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = dirList.DirectoriesString;
                    }
				}
				return (string)OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH];
			}
			set
			{
                // Updates the shared directory list first, then stores the value with a trailing
                // backslash unless it is empty or already ends with one. A null directory list
                // means nothing is written at all.
                IDirectoryList dirList = APEnvironment.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                if (dirList != null)
                {
                    try
                    {
                        dirList.DirectoriesString = value;

                        if (value.EndsWith("\\") || string.IsNullOrEmpty(value))
                        {   /* if it is an end slash or there is no string it is correct */
                            OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = value;
                        }
                        else
                        {   /* otherwise the end slash is appended */ 
                            OptionKey[GLOBAL_VISU_IMAGE_FILE_PATH] = value + "\\";
                        }
                    }
                    catch { }
                }
			}
		}

		
		public static bool UnicodeStrings
		{
			get
			{
                return OptionKey.HasValue(UNICODE_STRINGS, typeof(bool)) && (bool)OptionKey[UNICODE_STRINGS];
			}
			set
			{
				OptionKey[UNICODE_STRINGS] = value;
			}
		}

		/// <summary>
		/// BestFit and ScaleTypeIsotropic are per-user (HKCU root) flags that read false when
		/// unset.
		/// </summary>
		public static bool BestFit
		{
            get
            {
                return OptionKeyUser.HasValue(BEST_FIT, typeof(bool)) && (bool)OptionKeyUser[BEST_FIT];
            }
            set
            {
                OptionKeyUser[BEST_FIT] = value;
            }
		}

		public static bool ScaleTypeIsotropic
		{
            get
            {
                return OptionKeyUser.HasValue(SCALE_TYPE_ISOTROPIC, typeof(bool)) && (bool)OptionKeyUser[SCALE_TYPE_ISOTROPIC];
            }
            set
            {
                OptionKeyUser[SCALE_TYPE_ISOTROPIC] = value;
            }
		}


		
		/// <summary>
		/// Backed by BEST_FIT_FOR_DIALOGS with the opposite default: !HasValue || value reads true
		/// until false is explicitly stored.
		/// </summary>
		public static bool UseScalingOptionsForDialogs
		{
            get
            {
                return !OptionKeyUser.HasValue(BEST_FIT_FOR_DIALOGS, typeof(bool)) || (bool)OptionKeyUser[BEST_FIT_FOR_DIALOGS];
            }
            set
            {
                OptionKeyUser[BEST_FIT_FOR_DIALOGS] = value;
            }
		}


        
        /// <summary>
        /// Same !HasValue || value form, so antialiasing is on unless false has been stored.
        /// </summary>
        public static bool AntialiasedDrawing
        {
            get
            {
                return !OptionKeyUser.HasValue(ANTIALIASED_DRAWING, typeof(bool)) || (bool)OptionKeyUser[ANTIALIASED_DRAWING];
            }
            set
            {
                OptionKeyUser[ANTIALIASED_DRAWING] = value;
            }
        }


        
        /// <summary>
        /// The default of true is spelled out in long form; only a stored bool replaces it.
        /// </summary>
        internal static bool UseToggleTapVariable
        {
            get
            {
                bool val = true;
                if (OptionKeyUser.HasValue(USE_TOOGLE_TAP_VARIABLE, typeof(bool))) {  val = (bool)OptionKeyUser[USE_TOOGLE_TAP_VARIABLE];  }
                return val;
            }
            set
            {
                OptionKeyUser[USE_TOOGLE_TAP_VARIABLE] = value;
            }
        }


        
		/// <summary>
		/// Per-user counterpart of ImagesWithoutPath: same value name, but HKCU root instead of
		/// HKLM root, so the two settings are independent.
		/// </summary>
		public static bool UserImagesWithoutPath
		{
            get
            {
                return OptionKeyUser.HasValue(IMAGES_WITHOUT_PATH, typeof(bool)) && (bool)OptionKeyUser[IMAGES_WITHOUT_PATH];
            }
            set
            {
                OptionKeyUser[IMAGES_WITHOUT_PATH] = value;
            }
		}
	
		public static bool UserTextListFilesWithoutPath
		{
            get
            {
                return OptionKeyUser.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) && (bool)OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH];
            }
            set
            {
                OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH] = value;
            }
		}

		public static string UserGlobalTextListFilePath
		{
            get
            {
                if (OptionKeyUser.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
                {
                    return (string)OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH];
                }
                return string.Empty;
            }
            // Same trailing-backslash normalization as GlobalTextListFilePath, applied in the HKCU
            // root.
            set
            {
                if (string.IsNullOrEmpty(value) || value.EndsWith("\\"))
                {
                    OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH] = value;
                }
                else
                {
                    OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH] = value + "\\";
                }
            }
		}

		public static string UserGlobalVisuImageFilePath
		{
            get
            {
                // Seeds the HKCU value from the directory list on first read, like
                // GlobalVisuImageFilePath does for the HKLM root.
                if (!OptionKeyUser.HasValue(GLOBAL_VISU_IMAGE_FILE_PATH, typeof(string)))
                {
                    IDirectoryList dirList = APEnvironment.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                    if (dirList != null)
                    {
                        OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = dirList.DirectoriesString;
                    }
                }
                return (string) OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH];
            }
            set
            {
                IDirectoryList dirList = APEnvironment.Engine.FileReferenceManager.GetDirectoryList(VISUAL_BITMAP_SYSTEM_FOLDER_GUID);
                if (dirList != null)
                {
                    try
                    {
                        dirList.DirectoriesString = value;

                        // Unlike the HKLM setter, a null or empty value is stored as ".\\", while
                        // the directory list still receives the raw value.
                        if (string.IsNullOrEmpty(value))
                        {   /* nothing is configured, so effectively the current directory is set */
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = ".\\";
                        }
                        else if (value.EndsWith("\\"))
                        {   /* if it is an end slash it is correct */
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = value;
                        }
                        else
                        {   /* otherwise the end slash is appended */ 
                            OptionKeyUser[GLOBAL_VISU_IMAGE_FILE_PATH] = value + "\\";
                        }
                    }
                    catch { }
                }
            }
		}

        public static string StandardTextFile
		{
			get
			{
                if (OptionKeyUser.HasValue(STANDARD_TEXT_FILE, typeof(string)))
				{
                    return ((string)OptionKeyUser[STANDARD_TEXT_FILE]);
				}
				else
				{
                    return string.Empty;
				}
			}
			// Acts only when no string is stored or the stored one differs by ordinal,
			// case-sensitive Equals, so setting the same file again touches no editors.
			set
			{
                if (!OptionKeyUser.HasValue(STANDARD_TEXT_FILE, typeof(string)) ||
                    !((string)OptionKeyUser[STANDARD_TEXT_FILE]).Equals(value))
				{
                    OptionKeyUser[STANDARD_TEXT_FILE] = value;

					// After storing, each open editor whose exact runtime type is
					// CompoundVisualEditor is saved and then reloaded; the GetType comparison does
					// not match subclasses.
					foreach (IEditorView editorView in APEnvironment.Engine.Frame.GetEditorViews())
					{
						if (editorView.Editor.GetType() == typeof(CompoundVisualEditor))
						{
							editorView.Editor.Save(true);
							editorView.Editor.Reload();
						}
					}
				}
			}
		}

		public static bool KeyboardUsageActive
		{
			get
			{
                return OptionKeyUser.HasValue(KEYBOARDUSAGE_ACTIVE, typeof(bool)) && (bool)OptionKeyUser[KEYBOARDUSAGE_ACTIVE];
			}
			set
			{
				OptionKeyUser[KEYBOARDUSAGE_ACTIVE] = value;
			}
		}

		public static bool GridVisible
		{
			get
			{
                return OptionKeyUser.HasValue(GRID_VISIBLE, typeof(bool)) && (bool)OptionKeyUser[GRID_VISIBLE];
			}
			set
			{
				OptionKeyUser[GRID_VISIBLE] = value;
			}
		}
		
		public static bool GridActive
		{
			get
			{
                return OptionKeyUser.HasValue(GRID_ACTIVE, typeof(bool)) && (bool)OptionKeyUser[GRID_ACTIVE];
			}
			set
			{
				OptionKeyUser[GRID_ACTIVE] = value;
			}
		}

		/// <summary>
		/// Grid size is 10 when no int is stored; any int is accepted by the setter.
		/// </summary>
		public static int GridSize
		{
			get
			{
				if (OptionKeyUser.HasValue(GRID_SIZE, typeof(int)))
				{
					return ((int)OptionKeyUser[GRID_SIZE]);
				}
				else
				{
					return 10;
				}
			}
			set
			{
				OptionKeyUser[GRID_SIZE] = value;
			}
		}

        /// <summary>
        /// The trailing comments on these getters state the default that the ! || or &amp;&amp;
        /// form yields when the value is unset.
        /// </summary>
        public static bool ShowDeviceImageOffline
        {
            get
            {
                return !OptionKeyUser.HasValue(SHOW_DEVICE_IMAGE_OFFLINE, typeof(bool)) || (bool)OptionKeyUser[SHOW_DEVICE_IMAGE_OFFLINE]; // default true
            }
            set
            {
                OptionKeyUser[SHOW_DEVICE_IMAGE_OFFLINE] = value;
            }
        }

        public static bool ShowDeviceImageOnline
        {
            get
            {
                return !OptionKeyUser.HasValue(SHOW_DEVICE_IMAGE_ONLINE, typeof(bool)) || (bool)OptionKeyUser[SHOW_DEVICE_IMAGE_ONLINE]; // default true
            }
            set
            {
                OptionKeyUser[SHOW_DEVICE_IMAGE_ONLINE] = value;
            }
        }

        public static bool ShowDeviceImageInTemplates
        {
            get
            {
                return OptionKeyUser.HasValue(SHOW_DEVICE_IMAGE_IN_TEMPLATES, typeof(bool)) && (bool)OptionKeyUser[SHOW_DEVICE_IMAGE_IN_TEMPLATES]; // default false
            }
            set
            {
                OptionKeyUser[SHOW_DEVICE_IMAGE_IN_TEMPLATES] = value;
            }
        }


        public static string PropertyViewCategoryFilter
        {
            get
            {
                
                // Presence check only: if section "VisualEditor" has any ExpertMode value, the
                // filter is the empty string regardless of what is stored or what that OEM value
                // is. Otherwise it is the stored string, or "Standard" when unset.
                if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "ExpertMode"))
                {
                    return "";
                }
                else
                {
                    if (OptionKeyUser.HasValue(PROPERTY_VIEW_CATEGORY_FILTER, typeof(string)))
                    {
                        return ((string)OptionKeyUser[PROPERTY_VIEW_CATEGORY_FILTER]);
                    }
                    return "Standard";
                }
            }

            // The setter stores even while ExpertMode is present; the stored value only takes
            // effect once that customization is gone.
            set
            {
                OptionKeyUser[PROPERTY_VIEW_CATEGORY_FILTER] = value;
            }
        }

        public static bool UseDeviceSetting
        {
            get
            {
                return OptionKeyUser.HasValue(GENERAL_USE_DEVICESETTINGS, typeof(bool)) && (bool)OptionKeyUser[GENERAL_USE_DEVICESETTINGS];
            }
            set
            {
                OptionKeyUser[GENERAL_USE_DEVICESETTINGS] = value;
            }
        }

        public static string DeviceInfo
        {
            get
            {
                if (OptionKeyUser.HasValue(GENERAL_DEVICEINFO, typeof(string)))
                {
                    return (string)OptionKeyUser[GENERAL_DEVICEINFO];
                }
                return string.Empty;
            }
            set
            {
                OptionKeyUser[GENERAL_DEVICEINFO] = value;
            }
        }

        /// <summary>
        /// DeriveDeviceAutomatically and the flags after it read true until false is stored.
        /// </summary>
        public static bool DeriveDeviceAutomatically
        {
            get
            {
                return !OptionKeyUser.HasValue(GENERAL_DERIVEDEVICEAUTOMATICALLY, typeof(bool)) || (bool)OptionKeyUser[GENERAL_DERIVEDEVICEAUTOMATICALLY]; // default true
            }
            set
            {
                OptionKeyUser[GENERAL_DERIVEDEVICEAUTOMATICALLY] = value;
            }
        }

        public static bool ShowOverlayPropertiesInLibs
        {
            get
            {
                return !OptionKeyUser.HasValue(GENERAL_OVERLAY_PROPERTIES_IN_LIBS, typeof(bool)) || (bool)OptionKeyUser[GENERAL_OVERLAY_PROPERTIES_IN_LIBS]; // default true
            }
            set
            {
                OptionKeyUser[GENERAL_OVERLAY_PROPERTIES_IN_LIBS] = value;
            }
        }

        public static bool UseDialogForFrameParameterUpdate
        {
            get
            {
                return !OptionKeyUser.HasValue(USE_DIALOG_FOR_FRAME_PARAMETER_UPDATE, typeof(bool)) || (bool)OptionKeyUser[USE_DIALOG_FOR_FRAME_PARAMETER_UPDATE]; // default true
            }
            set
            {
                OptionKeyUser[USE_DIALOG_FOR_FRAME_PARAMETER_UPDATE] = value;
            }
        }

        internal static bool UpdateAllForFrameParameterUpdate
        {
            get
            {
                return !OptionKeyUser.HasValue(UPDATE_ALL_FOR_FRAME_PARAMETER_UPDATE, typeof(bool)) || (bool)OptionKeyUser[UPDATE_ALL_FOR_FRAME_PARAMETER_UPDATE]; // default true
            }
            set
            {
                OptionKeyUser[UPDATE_ALL_FOR_FRAME_PARAMETER_UPDATE] = value;
            }
        }

        /// <summary>
        /// Returns a new empty array when unset, so callers get a non-null array but must check its
        /// length before indexing.
        /// </summary>
        public static int[] HierarchicalEditorColumnWidths
        {
            get
            {
                if (OptionKeyUser.HasValue(HIERARCHICAL_EDITOR_COLUMN_WIDTHS, typeof(int[])))
                {
                    return (int[])OptionKeyUser[HIERARCHICAL_EDITOR_COLUMN_WIDTHS];
                }
                return new int[] {};
            }
            set
            {
                // Null is ignored, so a stored array cannot be replaced by null through this
                // setter.
                if (value != null)
                {
                    OptionKeyUser[HIERARCHICAL_EDITOR_COLUMN_WIDTHS] = value;
                }
            }
        }
		#endregion public members

		#region Property Snaps

		public static bool SnapsForceVisible
		{
			get
			{
                // Ternary form of the && pattern; an unset value reads false.
                return OptionKeyUser.HasValue(SNAPS_FORCE_VISIBLE, typeof(bool)) ? (bool)OptionKeyUser[SNAPS_FORCE_VISIBLE] : false; // default: false
			}
			set
			{
				OptionKeyUser[SNAPS_FORCE_VISIBLE] = value;
			}
		}

		/// <summary>
		/// Snap defaults when unset: 2 grid-line columns, 2 rows, border distance 5, element
		/// distance 10, snapping distance 5. Values are stored and returned without range checks.
		/// </summary>
		public static int SnapsGridLineCol
		{
			get
			{
                if (OptionKeyUser.HasValue(SNAPS_GRIDLINES_COL, typeof(int)))
                {
                    return ((int)OptionKeyUser[SNAPS_GRIDLINES_COL]);
                }
                else
                {
                    return 2;
                }
			}
			set
			{
				OptionKeyUser[SNAPS_GRIDLINES_COL] = value;
			}
		}
		public static int SnapsGridLineRow
		{
			get
			{
                if (OptionKeyUser.HasValue(SNAPS_GRIDLINES_ROW, typeof(int)))
                {
                    return ((int)OptionKeyUser[SNAPS_GRIDLINES_ROW]);
                }
                else
                {
                    return 2;
                }
			}
			set
			{
				OptionKeyUser[SNAPS_GRIDLINES_ROW] = value;
			}
		}

		public static int SnapsBorderDistance
		{
			get
			{
                if (OptionKeyUser.HasValue(SNAPS_BORDER_DIST, typeof(int)))
                {
                    return ((int)OptionKeyUser[SNAPS_BORDER_DIST]);
                }
                else
                {
                    return 5;
                }
			}
			set
			{
				OptionKeyUser[SNAPS_BORDER_DIST] = value;
			}
		}
		public static int SnapsElementDistance
		{
			get
			{
                if (OptionKeyUser.HasValue(SNAPS_ELEMENT_DIST, typeof(int)))
                {
                    return ((int)OptionKeyUser[SNAPS_ELEMENT_DIST]);
                }
                else
                {
                    return 10;
                }
			}
			set
			{
				OptionKeyUser[SNAPS_ELEMENT_DIST] = value;
			}
		}
		public static int SnapsSnappingDistance
		{
			get
			{
                if (OptionKeyUser.HasValue(SNAPS_SNAPPING_DIST, typeof(int)))
                {
                    return ((int)OptionKeyUser[SNAPS_SNAPPING_DIST]);
                }
                else
                {
                    return 5;
                }
			}
			set
			{
				OptionKeyUser[SNAPS_SNAPPING_DIST] = value;
			}
		}

		public static bool SnapHighlightRectElem
		{
			get
			{
				// Ternary with a true default: this and the next two snap flags read true until
				// false is stored.
				return OptionKeyUser.HasValue(SNAPS_HIGHLIGHT_RECTELEM, typeof(bool)) ? (bool)OptionKeyUser[SNAPS_HIGHLIGHT_RECTELEM] : true; // default: true
			}
			set
			{
				OptionKeyUser[SNAPS_HIGHLIGHT_RECTELEM] = value;
			}
		}
		public static bool SnapMatchEdgeOnly
		{
			get
			{
                return OptionKeyUser.HasValue(SNAPS_MATCHEDGE_ONLY, typeof(bool)) ? (bool)OptionKeyUser[SNAPS_MATCHEDGE_ONLY] : true; // default: true
			}
			set
			{
				OptionKeyUser[SNAPS_MATCHEDGE_ONLY] = value;
			}
		}

		public static bool SnapInSensArea
		{
			get
			{
                return OptionKeyUser.HasValue(SNAPS_SNAP_IN_SENS_AREA, typeof(bool)) ? (bool)OptionKeyUser[SNAPS_SNAP_IN_SENS_AREA] : true; // default: true
			}
			set
			{
				OptionKeyUser[SNAPS_SNAP_IN_SENS_AREA] = value;
			}
		}

        /// <summary>
        /// Underlying values are No = 0, Grid = 1, Snap = 2, and AssistPosition stores them as
        /// integers. Reordering or inserting members changes what already stored settings mean.
        /// </summary>
        public enum AssistedPositioningOption { No = 0, Grid, Snap };

        /// <summary>
        /// Stored as int and cast back without a range check; a stored 1 reads as Grid, and an
        /// unset value reads as Snap.
        /// </summary>
        public static AssistedPositioningOption AssistPosition {
            get
            {
                if (OptionKeyUser.HasValue(ASSIST_POSITION, typeof(int)))
                {
                    return (AssistedPositioningOption)OptionKeyUser[ASSIST_POSITION];
                }
                else
                {
                    return AssistedPositioningOption.Snap;
                }
            }

            set
            {
                OptionKeyUser[ASSIST_POSITION] = (int)value;
            }
        }

		/// <summary>
		/// Writes both minimized flags and the splitter ratio into a subkey of the
		/// CurrentUserThisMachine root named by persistenceGuid.ToString(), the hyphenated form
		/// without braces. The tab index is written only when a tab control is passed.
		/// </summary>
		static public void StoreSplitContainerExState(Guid persistenceGuid, SplitContainerEx splitContainer,
            TabControl tabTop)
        {
            Debug.Assert(splitContainer != null, "splitContainer != null");

            IOptionKey key = OptionKeyUserProject.CreateSubKey(persistenceGuid.ToString());
            key[PANEL1_MINIMIZED] = splitContainer.Panel1Minimized;
            key[PANEL2_MINIMIZED] = splitContainer.Panel2Minimized;
            key[RESTORED_SPLITTER_RATIO] = splitContainer.RestoredSplitterRatio;
            if (tabTop != null)
            {
                key[COMPOUND_TAB_SELINDEX] = tabTop.SelectedIndex;
            }
        }

        /// <summary>
        /// Reads back what StoreSplitContainerExState wrote, using the same unbraced subkey name.
        /// </summary>
        static public void RestoreSplitContainerExState(Guid persistenceGuid, SplitContainerEx splitContainer,
            TabControl tabTop)
        {
            Debug.Assert(splitContainer != null, "splitContainer != null");

            // HasSubKey is tested first, so a restore with no saved state does not create an empty
            // subkey.
            if (OptionKeyUserProject.HasSubKey(persistenceGuid.ToString()))
            {
                IOptionKey key = OptionKeyUserProject.OpenSubKey(persistenceGuid.ToString());
                // All three layout values must be present with their types; if any is missing, the
                // layout stays as it is, but the tab index can still be restored below.
                if (key.HasValue(PANEL1_MINIMIZED, typeof(bool)) && key.HasValue(PANEL2_MINIMIZED, typeof(bool)) && key.HasValue(RESTORED_SPLITTER_RATIO, typeof(double)))
                {
                    bool panel1Minimized = (bool) key[PANEL1_MINIMIZED];
                    bool panel2Minimized = (bool) key[PANEL2_MINIMIZED];
                    // The splitter distance is rebuilt from the ratio and the current height. A
                    // ratio of 0.25 with Height 400 gives 100; the int cast truncates, so 0.333
                    // with 400 gives 133.
                    double restoredSplitterRatio = (double)key[RESTORED_SPLITTER_RATIO];

                    // Only restore the old splitter distance.
                    splitContainer.SplitterDistance = (int) (restoredSplitterRatio * splitContainer.Height);

                    // Minimizing runs after the distance is set. Both flags may be true, in which
                    // case both calls run in order.
                    if (panel1Minimized)
                    {
                        splitContainer.MinimizePanel1();
                    }
                    if (panel2Minimized)
                    {
                        splitContainer.MinimizePanel2();
                    }
                }

                if ( tabTop != null && key.HasValue(COMPOUND_TAB_SELINDEX, typeof(int)))
                {
                    int tabIndex = (int)key[COMPOUND_TAB_SELINDEX];
                    // The index is checked against the current tab count, so a stale index is
                    // ignored: a stored 3 with two tabs keeps the current selection.
                    if ( tabIndex >= 0 && tabIndex < tabTop.TabPages.Count ){
                        tabTop.SelectedIndex = tabIndex;
                    }
                }
            }
            else if ( !splitContainer.Panel1Minimized && tabTop != null ){
                splitContainer.MinimizePanel1();
            }
        }

        /// <summary>
        /// Returns an empty array rather than null when nothing is stored; the key helper creates
        /// the subkey if it does not exist yet.
        /// </summary>
        static public string[] GetVisuNavigatorCollapsedEntries(Guid persistenceGuid)
        {
            IOptionKey key = GetVisuNavigatorCollapsedEntriesKey(persistenceGuid);
            Debug.Assert(key != null,"key != null");

            if (key.HasValue(NAVIGATOR_COLLAPSED_ENTRIES, typeof(string[])))
            {
                return (string[]) key[NAVIGATOR_COLLAPSED_ENTRIES];
            }

            return new string[0];
        }

        static public void SetVisuNavigatorCollapsedEntries(Guid persistenceGuid, string[] collapsedEntries)
        {
            // Null is rejected before the key is opened, so a null argument creates no subkey.
            if (collapsedEntries == null)
            {
                throw new ArgumentNullException("collapsedEntries");
            }

            IOptionKey key = GetVisuNavigatorCollapsedEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");

            key[NAVIGATOR_COLLAPSED_ENTRIES] = collapsedEntries;
        }

        static private IOptionKey GetVisuNavigatorCollapsedEntriesKey(Guid persistenceGuid)
        {
            // Uses ToString("B"), the braced form. This subkey is therefore distinct from the
            // unbraced one StoreSplitContainerExState uses for the same GUID in the same root.
            return OptionKeyUserProject.CreateSubKey(persistenceGuid.ToString("B"));
        }

        /// <summary>
        /// Zoom lives in the unbraced per-GUID subkey of the CurrentUserThisMachine root and
        /// defaults to 1.0 when no float is stored; the subkey is opened twice when a value exists.
        /// </summary>
        public static float GetZoomFactor(Guid guid)
        {
            string objGuidAsString = guid.ToString();
            float fZoomFactor = 1.0f;
            if (GetOptionKeyObjectGuid(objGuidAsString).HasValue(ZOOM_FACTOR, typeof(float)))
            {
                return (float)GetOptionKeyObjectGuid(objGuidAsString)[ZOOM_FACTOR];
            }
            else { return fZoomFactor; }
        }

        public static void SetZoomFactor(Guid guid, float fZoomFactor)
        {
            string objGuidAsString = guid.ToString();
            GetOptionKeyObjectGuid(objGuidAsString)[ZOOM_FACTOR] = fZoomFactor;
        }

        /// <summary>
        /// Unlike the other array getters, this one returns null when nothing is stored, so callers
        /// must handle null.
        /// </summary>
        public static int[] GetColorEditorCustomColors(Guid persistenceGuid)
        {
            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");

            if (key.HasValue( CUSTOM_COLORS, typeof(int[])))
            {
                return (int[])key[ CUSTOM_COLORS];
            }

            return null;

        }

        public static void SetColorEditorCustomColors(Guid persistenceGuid, int[] customColors)
        {
            if (customColors == null)
            {
                throw new ArgumentNullException("customColors");
            }

            IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
            Debug.Assert(key != null, "key != null");

            key[CUSTOM_COLORS] = customColors;
        }

        /// <summary>
        /// Changes the list object GetListFromSubkey returns and writes nothing back to the key; an
        /// ID already present is skipped, so adding it twice leaves one entry.
        /// </summary>
        internal static void SetHierarchicalPropertiesNodeState(Guid persistenceGuid, long nodeId)
        {
            List<long> hierarchicalNodeStates = GetListFromSubkey(persistenceGuid, HIERARCHICAL_NODES_STATES);
            if (!hierarchicalNodeStates.Contains(nodeId))
            {
                hierarchicalNodeStates.Add(nodeId);
            }
        }

        /// <summary>
        /// Replaces the contents with the distinct IDs from nodes, for example [3, 5, 3] becomes
        /// [3, 5]. nodes must not be null, since Distinct throws ArgumentNullException for a null
        /// source.
        /// </summary>
        internal static void SetHierarchicalPropertiesNodeState(Guid persistenceGuid, List<long> nodes)
        {
            List<long> hierarchicalNodeStates = GetListFromSubkey(persistenceGuid, HIERARCHICAL_NODES_STATES);
            hierarchicalNodeStates.Clear();
            hierarchicalNodeStates.AddRange(nodes.Distinct()); 
        }

        /// <summary>
        /// Removing an ID that is not in the list leaves the list unchanged.
        /// </summary>
        internal static void RemoveHierarchicalPropertiesNodeState(Guid persistenceGuid, long nodeId)
        {
            List<long> hierarchicalNodeStates = GetListFromSubkey(persistenceGuid, HIERARCHICAL_NODES_STATES);
            hierarchicalNodeStates.Remove(nodeId);
        }

        /// <summary>
        /// The first call for a GUID creates and stores an empty list, so the result is a list even
        /// when no state was saved.
        /// </summary>
        internal static List<long> GetHierarchicalPropertiesNodeStates(Guid persistenceGuid)
        {
            return GetListFromSubkey(persistenceGuid, HIERARCHICAL_NODES_STATES);
        }

        /// <summary>
        /// Opens the unbraced per-GUID subkey. If it reports no List&lt;long&gt; under the given
        /// name, it creates a subkey of that name and stores a new empty list as a value of the
        /// same name, then returns the value cast with as.
        /// </summary>
        private static List<long> GetListFromSubkey(Guid persistenceGuid, string subkey)
        {
            IOptionKey key = GetOptionKeyUserObjectGuid(persistenceGuid.ToString());
            if (!key.HasValue(subkey, typeof(List<long>)))
            {
                key.CreateSubKey(subkey);
                key[subkey] = new List<long>();
            }
            return key[subkey] as List<long>;
        }

        #region private members
        /// <summary>
        /// Opens the braced-GUID subkey under SUB_KEY_PROPERTY_VIEW in the HKCU root, creating it
        /// if needed.
        /// </summary>
        private static IOptionKey GetColorEditorCustomColorsEntriesKey(Guid persistenceGuid)
        {
            return OptionKeyUserPropertyView.CreateSubKey(persistenceGuid.ToString("B"));
        }

        /// <summary>
        /// Both helpers open the same subkey, the unbraced GUID under the CurrentUserThisMachine
        /// root, so the zoom factor and node-state lists for one GUID share it.
        /// </summary>
        private static IOptionKey GetOptionKeyObjectGuid(string stGuid){
            return OptionKeyUserProject.CreateSubKey( stGuid ); 
        }

        private static IOptionKey GetOptionKeyUserObjectGuid(string stGuid){
            return OptionKeyUserProject.CreateSubKey(stGuid);
        }

        #endregion private members
        /// <summary>
        /// Per-GUID key for other classes: HKCU root, then SUB_KEY, then the braced GUID, with each
        /// missing level created by CreateSubKey.
        /// </summary>
        public static IOptionKey GetOptionKey( Guid persistenceGuid ){
            return (APEnvironment.OptionStorage.GetRootKey( OptionRoot.HKCU ).CreateSubKey( SUB_KEY )).CreateSubKey(persistenceGuid.ToString("B"));
        }

        /// <summary>
        /// HKLM-root settings under SUB_KEY. Reopened on every access, so each property read or
        /// write opens the key again.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKLM).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// HKCU-root settings under SUB_KEY, holding most per-user options in this class.
        /// </summary>
        private static IOptionKey OptionKeyUser
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY);
            }
        }


        private static IOptionKey OptionKeyUserPropertyView
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY_PROPERTY_VIEW);
            }
        }
        
        /// <summary>
        /// CurrentUserThisMachine root under SUB_KEY. It holds the per-machine tag configuration
        /// and all per-GUID subkeys for splitter layout, collapsed entries, zoom and node states.
        /// </summary>
        private static IOptionKey OptionKeyUserProject
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserThisMachine).CreateSubKey(SUB_KEY);
            }
        }



		#endregion Property Snaps
	}
}
