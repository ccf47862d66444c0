/*
 * Exposes the visualization capabilities and limits of one device's target settings as typed
 * properties. A constructor or Initialize resolves an ITargetSettings for a device, either from
 * its identification or from the parent device of a project object, and stores it in _ts, which
 * every getter reads. When _ts is null, many getters return a fixed fallback instead. Simple flags
 * and numbers are read through LocalTargetSettings entries. Display size, fonts, colors and
 * element property restrictions are found by walking backslash-separated section paths under
 * visualization\TargetConstraints. Two nested helpers build font, color and image-format data
 * again on each read, and the flag set by Initialize makes several getters report a broad fixed
 * capability set.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    #region using

    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.Core.Device;

    #endregion using

    /// <summary>
    /// Implements IAvailableTargetConstraintsProvider11 on top of a single ITargetSettings
    /// instance. The only instance state is _ts and the all-targets flag, so every property reads
    /// the current settings again.
    /// </summary>
    [TypeGuid("{2DC330B9-029D-4EEE-98FD-3E4037CDD3BF}")]
    public class VisualizationTargetsettings : IAvailableTargetConstraintsProvider11
    {
        /// <summary>
        /// Section names and setting keys. GetTargetConstraintsKey joins PATH_BASE,
        /// PATH_TARGETCONSTRAINTS and a key with PATH_DELIMITER; for example, KEY_TARGETFONTS gives
        /// visualization\TargetConstraints\TargetFonts.
        /// </summary>
        internal const string PATH_BASE = "visualization";
        internal const string PATH_TARGETSUPPORT = "targetsupport";
        private const string PATH_TARGETCONSTRAINTS = "TargetConstraints";
        private const string KEY_TARGETFONTS = "TargetFonts";
        private const string KEY_TARGETCOLORS = "TargetColors";
        private const char PATH_DELIMITER = '\\';

        /// <summary>
        /// Minimum runtime version for SupportMulticore, compared against RuntimeVersion by
        /// IsSupportedByRtsVersion.
        /// </summary>
        public static System.Version s_version_351200 = new System.Version(3, 5, 12, 0);

        /// <summary>
        /// Section and setting names of the display size under TargetConstraints; width and height
        /// are matched without regard to case.
        /// </summary>
        private const string KEY_TARGETDISPLAYSIZE = "TargetDisplaySize";
        private const string KEY_SIZE_WIDTH = "width";
        private const string KEY_SIZE_HEIGHT = "height";
        /// <summary>
        /// Setting that MaxNumberOfClient reads directly from the visualization\targetsupport
        /// section.
        /// </summary>
        private const string KEY_MAX_NUM_OF_VISU_CLIENTS = "maximum_number_of_visualization_clients";

        /// <summary>
        /// Settings of the device this object describes. It is null until a constructor or
        /// Initialize resolves them, and while it is null many getters return a fixed fallback.
        /// </summary>
        ITargetSettings _ts = null;
        /// <summary>
        /// Set only by Initialize. When true, several getters report a broad fixed capability set
        /// instead of reading _ts.
        /// </summary>
        bool _bSupportAllEditorTargets = false;

        #region Constructor

        /// <summary>
        /// Leaves _ts null, so the object reports fallbacks until Initialize is called with a
        /// device.
        /// </summary>
        public VisualizationTargetsettings()
        {
        }

        /// <summary>
        /// Looks up the settings for the given device through the global target settings manager.
        /// </summary>
        public VisualizationTargetsettings(IDeviceIdentification deviceId)
        {
            if (deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }
            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        /// <summary>
        /// Resolves the parent device of the stub's object within its project and uses that
        /// device's settings.
        /// </summary>
        public VisualizationTargetsettings(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos");
            }
            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
                Utilities.GetParentDeviceIdentification(mos.ProjectHandle, mos.ObjectGuid));
        }

        /// <summary>
        /// Same resolution as the stub constructor: the parent device of the object within its
        /// project supplies the settings.
        /// </summary>
        public VisualizationTargetsettings(IMetaObject mo)
        {
            if (mo == null)
            {
                throw new ArgumentNullException("mo");
            }
            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
                Utilities.GetParentDeviceIdentification(mo.ProjectHandle, mo.ObjectGuid));
        }

        /// <summary>
        /// Wraps settings the caller has already resolved; a null argument is stored as is and
        /// gives the fallback behaviour.
        /// </summary>
        public VisualizationTargetsettings(ITargetSettings ts)
        {
            _ts = ts;
        }

        /// <summary>
        /// A null deviceId keeps the current _ts, so this call can change the flag alone. The flag
        /// is always overwritten, including back to false.
        /// </summary>
        public void Initialize(IDeviceIdentification deviceId, bool bSupportAllEditorTargets)
        {
            if (deviceId != null)
            {
                _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
            }
            _bSupportAllEditorTargets = bSupportAllEditorTargets;
        }

        #endregion Constructor

        #region IVisualizationTargetsettings

        /// <summary>
        /// A true ByteOrder setting means big-endian. No settings, or a false setting, gives
        /// little-endian.
        /// </summary>
        public ByteOrder ByteOrderDevice
        {
            get
            {
                if (_ts == null)
                {
                    return ByteOrder.LittleEndian;
                }
                if (LocalTargetSettings.ByteOrder.GetBoolValue(_ts))
                {
                    return ByteOrder.BigEndian;
                }
                return ByteOrder.LittleEndian;
            }
        }

        public bool SupportMulticore
        {
            get { return IsSupportedByRtsVersion(s_version_351200) && LocalTargetSettings.SupportMulticore.GetBoolValue(_ts); }
        }

        /// <summary>
        /// True when the width setting exists and its access is Read or None; a missing setting
        /// counts as writable.
        /// </summary>
        public bool TargetDisplaySizeWidthReadonly
        {
            get
            {
                ITargetSetting width, height;
                GetTargetDisplaySizeSettings(out width, out height);
                return TargetSettingReadonly(width);
            }
        }

        /// <summary>
        /// The out arguments are passed in swapped order, so the local named width receives the
        /// height setting, and that setting's access decides the result.
        /// </summary>
        public bool TargetDisplaySizeHeightReadonly
        {
            get
            {
                ITargetSetting width, height;
                GetTargetDisplaySizeSettings(out height, out width);
                return TargetSettingReadonly(width);
            }
        }

        /// <summary>
        /// Only Read and None count as read-only. Null returns false, so a missing setting is
        /// treated as editable.
        /// </summary>
        private bool TargetSettingReadonly(ITargetSetting targetSetting)
        {
            if (targetSetting == null) return false;
            return targetSetting.Access == TargetSettingAccess.Read
                   || targetSetting.Access == TargetSettingAccess.None;
        }

        /// <summary>
        /// Finds visualization\TargetConstraints\TargetDisplaySize and picks its width and height
        /// settings by case-insensitive name. Both outs stay null when _ts, the section or a
        /// setting is missing. If a name occurs twice, the later setting wins.
        /// </summary>
        private void GetTargetDisplaySizeSettings(out ITargetSetting targetSettingWidth,
            out ITargetSetting targetSettingHeight)
        {
            targetSettingWidth = null;
            targetSettingHeight = null;
            if (_ts == null)
            {
                return;
            }
            string stPath = GetTargetConstraintsKey(KEY_TARGETDISPLAYSIZE);
            ITargetSection targetSection = GetSectionByPath(stPath);
            if (targetSection != null)
            {
                foreach (ITargetSetting setting in targetSection.Settings)
                {
                    if (String.Equals(setting.Name, KEY_SIZE_WIDTH, StringComparison.OrdinalIgnoreCase))
                    {
                        targetSettingWidth = setting;
                    }
                    if (String.Equals(setting.Name, KEY_SIZE_HEIGHT, StringComparison.OrdinalIgnoreCase))
                    {
                        targetSettingHeight = setting;
                    }
                }
            }
        }

        /// <summary>
        /// Built from the default values of both settings; for example, defaults 800 and 480 give
        /// Size(800, 480). A missing setting, or a default that int.Parse rejects (caught below),
        /// gives Size.Empty.
        /// </summary>
        public Size TargetDisplaySize
        {
            get
            {
                ITargetSetting width, height;
                GetTargetDisplaySizeSettings(out width, out height);
                if (width == null || height == null)
                {
                    return Size.Empty;
                }

                try
                {
                    int defaultWidth = int.Parse(width.DefaultValue.ToString());
                    int defaulthHeight = int.Parse(height.DefaultValue.ToString());
                    return new Size(defaultWidth, defaulthHeight);
                }
                catch (Exception)
                {
                }
                return Size.Empty;
            }
        }

        public bool SupportsLocalVisualizationFiles
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.SupportsLocalVisualizationFiles.GetBoolValue(_ts);
            }
        }

        public bool SupportsTargetVisualization
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualization.GetBoolValue(_ts);
            }
        }

        public bool SupportsTargetVisualizationOptionally
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationOptional.GetBoolValue(_ts);
            }
        }

        public bool HasIntegratedWebServer
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.IntegratedWebserver.GetBoolValue(_ts);
            }
        }

        public bool SupportsHMIClientVisualization
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.SupportsHMIClient.GetBoolValue(_ts);
            }
        }

        public bool SupportsWebVisualization
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.WebVisualization.GetBoolValue(_ts);
            }
        }

        public bool SupportsRemoteTargetVisualization
        {
            get { return LocalTargetSettings.RemoteTargetVisualization.GetBoolValue(_ts); }
        }

        public bool WebVisualizationOnClient
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.WebVisualizationClient.GetBoolValue(_ts);
            }
        }

        public bool TargetVisualizationInsertByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationInsertByDefault.GetBoolValue(_ts);
            }
        }

        public bool WebVisualizationInsertByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.WebVisualizationInsertByDefault.GetBoolValue(_ts);
            }
        }

        public bool SupportsVisualizationInPlc
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.VisualizationInPlc.GetBoolValue(_ts);
            }
        }

        public bool SupportsTargetVisualizationAntialiasing
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetvisualizationAntialiasing.GetBoolValue(_ts);
            }
        }

        public bool AntialiasingByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationAntialiasingDefault.GetBoolValue(_ts);
            }
        }

        /// <summary>
        /// Falls back to 200 without settings, the same fallback that WebvisuUpdaterateByDefault
        /// uses.
        /// </summary>
        public int TargetvisuUpdaterateByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return 200;
                }
                return LocalTargetSettings.TargetVisualizationDefaultUpdaterate.GetIntValue(_ts);
            }
        }

        public bool TargetvisuSupportsKeyboard
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationSupportsKeyboard.GetBoolValue(_ts);
            }
        }

        public bool TargetvisuSupportsOverlay
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationSupportsOverlay.GetBoolValue(_ts);
            }
        }

        public bool TargetVisuDisableOverlayByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisualizationDisableOverlayByDefault.GetBoolValue(_ts);
            }
        }

        public bool StandardKeyboardHandlingActiveByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.StandardKeyboardHandlingActiveByDefault.GetBoolValue(_ts);
            }
        }

        public bool TargetVisuLight
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.TargetVisuLight.GetBoolValue(_ts);
            }
        }

        /// <summary>
        /// Returns -1 when no settings exist; otherwise the target's integer value.
        /// MaxNumOfPolylinePoints follows the same rule.
        /// </summary>
        public int MaxNumOfPolygonPoints
        {
            get
            {
                if (_ts == null)
                {
                    return -1;
                }
                return LocalTargetSettings.MaxNumOfPolygonPoints.GetIntValue(_ts);
            }
        }

        public int MaxNumOfPolylinePoints
        {
            get
            {
                if (_ts == null)
                {
                    return -1;
                }
                return LocalTargetSettings.MaxNumOfPolylinePoints.GetIntValue(_ts);
            }
        }

        /// <summary>
        /// Collects the string-typed settings from every subsection of
        /// visualization\TargetConstraints\TargetVisualElementProperties into one table mapping
        /// setting name to default value. Returns null without settings, when a path segment is
        /// missing, when the section is absent, or when the merge throws.
        /// </summary>
        public Hashtable NotSupportedElementProperties
        {
            get
            {
                if (_ts == null)
                {
                    return null;
                }
                // Only the segments before the last are walked below. For this path that is
                // visualization, then TargetConstraints, which leaves sections holding the
                // subsections of TargetConstraints.
                string[] pathArray = (GetTargetConstraintsKey("TargetVisualElementProperties")).Split(PATH_DELIMITER);
                ITargetSection targetSection = null;
                ITargetSectionCollection sections = _ts.Sections;
                for (int i = 0; i < (pathArray.Length - 1); i++)
                {
                    targetSection = sections[pathArray[i]];
                    if (targetSection == null)
                    {
                        break;
                    }
                    else
                    {
                        sections = targetSection.SubSections;
                    }
                }
                // Null here means the walk broke on a missing segment. The loop runs at least once
                // because the path always has three segments.
                if (targetSection == null)
                {
                    return null;
                }
                // merge all KeyWords (Settings) in on Hashtable
                targetSection = null;
                // The last segment is found by scanning with a case-sensitive Equals before
                // indexing. If no subsection matches, targetSection stays null and the property
                // returns null.
                foreach (ITargetSection targetSectionTemp in sections)
                {
                    if ((targetSectionTemp.Name).Equals("TargetVisualElementProperties"))
                    {
                        targetSection = sections["TargetVisualElementProperties"];
                    }
                }

                Hashtable htResult = null;
                if (targetSection != null)
                {
                    try
                    {
                        htResult = new Hashtable();
                        sections = targetSection.SubSections;
                        foreach (ITargetSection targetSectionTemp in sections)
                        {
                            foreach (ITargetSetting targetSetting in targetSectionTemp.Settings)
                            {
                                string stTargetProperty = targetSetting.Name;
                                if (targetSetting.Type == SettingType.String)
                                {
                                    // Only the string settings (the restricted properties) are collected. Hashtable.Add
                                    // throws when the same property name appears in two
                                    // subsections, and the catch then returns null for the whole
                                    // table instead of a partial merge.
                                    htResult.Add(stTargetProperty, targetSetting.DefaultValue);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        htResult = null;
                    }
                }
                return htResult;
            }
        }

        public int WebvisuUpdaterateByDefault
        {
            get
            {
                if (_ts == null)
                {
                    return 200;
                }
                return LocalTargetSettings.WebVisualizationDefaultUpdaterate.GetIntValue(_ts);
            }
        }

        /// <summary>
        /// In all-targets mode a fixed pipe-separated list of element names is returned instead of
        /// the target's value.
        /// </summary>
        public string InteriorRotationElements
        {
            get
            {
                if (_bSupportAllEditorTargets)
                {
                    return "Rectangle|Rounded Rectangle|Ellipse|Image";
                }
                return LocalTargetSettings.InteriorRotationElements.GetStringValue(_ts);
            }
        }

        public string DialogSettings_NumpadPreset
        {
            get { return LocalTargetSettings.DialogSettings_NumpadPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_KeypadPreset
        {
            get { return LocalTargetSettings.DialogSettings_KeypadPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_InputWithLimitPreset
        {
            get { return LocalTargetSettings.DialogSettings_InputWithLimitPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_LoginPreset
        {
            get { return LocalTargetSettings.DialogSettings_LoginPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_ChangePWPreset
        {
            get { return LocalTargetSettings.DialogSettings_ChangePWPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_UserConfigtPreset
        {
            get { return LocalTargetSettings.DialogSettings_UserConfigtPreset.GetStringValue(_ts); }
        }

        /// <summary>
        /// Returns null, not an empty string, when no settings exist.
        /// </summary>
        public string DefaultStyle
        {
            get
            {
                if (_ts == null)
                {
                    return null;
                }
                return LocalTargetSettings.DefaultStyle.GetStringValue(_ts);
            }
        }

        // Get fonts supported only by targetsystem.
        public IVisualTargetFonts TargetFonts
        {
            // A new TargetRestrictions is created on each read, so the section lookup is repeated
            // every time. TargetColors works the same way.
            get { return (new TargetRestrictions(this)).TargetFonts; }
        }

        public IVisualTargetColors TargetColors
        {
            get { return (new TargetRestrictions(this)).TargetColors; }
        }

        // Load from targetsystem all available target visual elements. This requires an targetsystem to be selected.
        public string AvailableTargetVisualElements
        {
            // Returns an empty string without settings; otherwise the target's pipe-separated
            // element list.
            get
            {
                if (_ts == null)
                {
                    return string.Empty;
                }
                return LocalTargetSettings.AvailableElements.GetStringValue(_ts);
            }
        }

        public string NotAvailableTargetVisualElements
        {
            get
            {
                if (_ts == null)
                {
                    return string.Empty;
                }
                return LocalTargetSettings.NotAvailableElements.GetStringValue(_ts);
            }
        }

        /// <summary>
        /// All-targets mode uses a fixed pattern list. In both cases each *.jpg gains a *.jpeg
        /// alternative and each *.tif a *.tiff alternative; for example, "*.bmp|*.jpg" becomes
        /// "*.bmp|*.jpg|*.jpeg".
        /// </summary>
        public string TargetImageFormats
        {
            get
            {
                string imageFormats;
                if (_bSupportAllEditorTargets)
                {
                    imageFormats = "*.bmp|*.jpg|*.emf|*.gif|*.png|*.tif|*.ico|*.svg";
                }
                else
                {
                    imageFormats = LocalTargetSettings.TargetImageFormats.GetStringValue(_ts);
                }
                imageFormats = imageFormats.Replace("*.jpg", "*.jpg|*.jpeg");
                imageFormats = imageFormats.Replace("*.tif", "*.tif|*.tiff");
                return imageFormats;
            }
        }

        // Get the maximum number of visualizations
        public int MaxNumOfVisualizations
        {
            get
            {
                if (_ts == null)
                {
                    return 0;
                }
                return LocalTargetSettings.MaxNumOfVisualizations.GetIntValue(_ts);
            }
        }

        public int MaxNumOfElementsPerVisualization
        {
            get
            {
                if (_ts == null)
                {
                    return 0;
                }
                return LocalTargetSettings.MaxNumOfElementsPerVisualization.GetIntValue(_ts);
            }
        }

        /// <summary>
        /// Pipe-separated patterns that TargetImageFormatHelper also merges into its full format
        /// set.
        /// </summary>
        internal string ImageFormatsToConvert
        {
            get
            {
                if (_ts == null)
                {
                    return string.Empty;
                }
                return LocalTargetSettings.ImageFormatsToConvert.GetStringValue(_ts);
            }
        }

        public int ColorDepth
        {
            get
            {
                if (_ts == null)
                {
                    return 0;
                }
                return LocalTargetSettings.ColorDepth.GetIntValue(_ts);
            }
        }

        internal string SupportedBMPBitCounts
        {
            get
            {
                if (_ts == null)
                {
                    return string.Empty;
                }
                return LocalTargetSettings.SupportedBMPBitCounts.GetStringValue(_ts);
            }
        }

        /// <summary>
        /// Only a setting equal to Tiny, ignoring case, gives Tiny. No settings, or any other
        /// value, gives Full.
        /// </summary>
        internal SVGProfileType SupportedSVGProfile
        {
            get
            {
                if (_ts == null)
                {
                    return SVGProfileType.Full;
                }
                return LocalTargetSettings.SupportedSVGProfile.GetStringValue(_ts).Equals("Tiny", StringComparison.OrdinalIgnoreCase)
                    ? SVGProfileType.Tiny
                    : SVGProfileType.Full;
            }
        }

        /// <summary>
        /// Without settings this is an empty sorted set; otherwise the setting string is split by
        /// Utilities.SplitWebvisuExtensionInclude.
        /// </summary>
        internal IEnumerable<string> WebvisuExtensions
        {
            get
            {
                return _ts == null
                     ? new SortedSet<string>()
                     : Utilities.SplitWebvisuExtensionInclude(LocalTargetSettings.WebvisuExtensions.GetStringValue(_ts));
            }
        }

        /// <summary>
        /// With no settings the result is Version(), which is 0.0 and below every version checked
        /// in this class. When the setting string does not parse, TryParse sets version to null,
        /// and that null is returned.
        /// </summary>
        internal Version RuntimeVersion
        {
            get
            {
                if (_ts == null)
                {
                    return new Version();
                }
                Version version;
                Version.TryParse(LocalTargetSettings.RuntimeVersion.GetStringValue(_ts), out version);
                return version;
            }
        }

        public int FontDownloadtype
        {
            get
            {
                if (_ts == null)
                {
                    return 0;
                }
                return LocalTargetSettings.FontDownloadVisutype.GetIntValue(_ts);
            }
        }

        /// <summary>
        /// Falls back to 3 without settings.
        /// </summary>
        public int FontDownloadDialogDefaultValue
        {
            get
            {
                if (_ts == null)
                {
                    return 3;
                }
                return LocalTargetSettings.FontDownloadDefaultControlValue.GetIntValue(_ts);
            }
        }

        public string FontDownloadTargetFonts
        {
            get
            {
                return _ts == null
                    ? string.Empty
                    : LocalTargetSettings.FontDownloadTargetFonts.GetStringValue(_ts);
            }
        }

        /// <summary>
        /// Without settings a fixed GUID string is returned in place of the target's value.
        /// </summary>
        public string FontDownloadCreatorGuid
        {
            get
            {
                return _ts == null
                    ? "{4ED9F310-1B27-4CD0-B043-8F7A66C3C8AB}"
                    : LocalTargetSettings.FontDownloadCreatorGuid.GetStringValue(_ts);
            }
        }

        private bool IsSupportedByRtsVersion(Version necessaryRtsVersion)
        {
            return RuntimeVersion >= necessaryRtsVersion;
        }

        /// <summary>
        /// Walks every segment but the last through nested SubSections, then looks up the last
        /// segment among the subsections of the last section found. For
        /// visualization\TargetConstraints\TargetFonts the loop finds visualization and
        /// TargetConstraints, leaves i at 2 and returns the TargetFonts subsection. A one-segment
        /// path, or a missing intermediate section, returns null. _ts must be non-null.
        /// </summary>
        private ITargetSection GetSectionByPath(string stPath)
        {
            string[] pathArray = stPath.Split(PATH_DELIMITER);
            ITargetSection targetSection = null;
            ITargetSectionCollection sections = _ts.Sections;
            int i = 0;
            for (; i < (pathArray.Length - 1); i++)
            {
                targetSection = sections[pathArray[i]];
                if (targetSection == null)
                {
                    break;
                }
                else
                {
                    sections = targetSection.SubSections;
                }
            }
            if (targetSection == null)
            {
                return null;
            }
            // i equals the last index here, because the loop only ends early when targetSection is
            // null, and that case has already returned.
            return targetSection.SubSections[pathArray[i]];
        }

        /// <summary>
        /// Builds the path that GetSectionByPath expects; stKey must not be null.
        /// </summary>
        private string GetTargetConstraintsKey(string stKey)
        {
            Debug.Assert(stKey != null);
            return string.Format("{0}\\{1}\\{2}", PATH_BASE, PATH_TARGETCONSTRAINTS, stKey);
        }

        #region TargetRestrictions

        /// <summary>
        /// Reads font and color restrictions through the parent's _ts and path helpers. Each
        /// instance is short-lived and created for a single property read.
        /// </summary>
        private sealed class TargetRestrictions
        {
            private readonly VisualizationTargetsettings _parent;

            public TargetRestrictions(VisualizationTargetsettings parent)
            {
                Debug.Assert(parent != null, "parent != null");
                _parent = parent;
            }

            /// <summary>
            /// Returns null without settings. Otherwise it wraps the TargetFonts section, which is
            /// passed on even when GetSectionByPath returned null.
            /// </summary>
            public IVisualTargetFonts TargetFonts
            {
                get
                {
                    if (_parent._ts == null)
                    {
                        return null;
                    }
                    string path = _parent.GetTargetConstraintsKey(KEY_TARGETFONTS);
                    return new VisualTargetFonts(_parent.GetSectionByPath(path));
                }
            }

            /// <summary>
            /// Prefers the TargetColors section. When it is missing, falls back to the
            /// TargetColorValues string, then the TargetColorValuesBGR string, passing true or
            /// false to VisualTargetColorValues accordingly, and returns null if neither is set.
            /// </summary>
            public IVisualTargetColors TargetColors
            {
                get
                {
                    if (_parent._ts == null)
                    {
                        return null;
                    }
                    string path = _parent.GetTargetConstraintsKey(KEY_TARGETCOLORS);
                    var targetSection = _parent.GetSectionByPath(path);
                    if (targetSection != null)
                    {
                        return new VisualTargetColors(targetSection);
                    }

                    //somtimes we can also find old targetsettings entries support for full path target colors (starting with 3.5.7.0 copy color is supported)
                    string stNewBRG = LocalTargetSettings.TargetColorValues.GetStringValue(_parent._ts);
                    if (!string.IsNullOrEmpty(stNewBRG))
                    {
                        return new VisualTargetColorValues(stNewBRG, true);
                    }
                    string stOldBRG = LocalTargetSettings.TargetColorValuesBGR.GetStringValue(_parent._ts);
                    if (!string.IsNullOrEmpty(stOldBRG))
                    {
                        return new VisualTargetColorValues(stOldBRG, false);
                    }

                    return null;
                }
            }
        }
        #endregion TargetRestrictions

        #region TargetImageFormatHelper
        /// <summary>
        /// Builds two sets of lower-case extensions from the target's pattern strings. The native
        /// set holds the native formats plus jpeg and tiff aliases. The full set adds svg when bmp
        /// or png is native, plus every convertible format. Example: native *.PNG|*.jpg and convert
        /// *.gif give native {jpeg, jpg, png} and all {gif, jpeg, jpg, png, svg}.
        /// </summary>
        private class TargetImageFormatHelper
        {
            /// <summary>
            /// Both sets stay empty when the target lists no native formats.
            /// </summary>
            private readonly SortedSet<string> _nativeFormats = new SortedSet<string>();
            private SortedSet<string> _allFormats = new SortedSet<string>();

            internal TargetImageFormatHelper(VisualizationTargetsettings ts)
            {
                Debug.Assert(ts != null, "ts != null");
                // The Debug.Assert fires only in debug builds; the throw enforces the same rule in
                // release builds.
                if (ts == null)
                {
                    throw new ArgumentNullException("ts");
                }

                string nativeFormats = LocalTargetSettings.TargetImageFormats.GetStringValue(ts._ts);
                // An empty native list returns early, so the convertible formats are skipped too
                // and both sets stay empty.
                if (nativeFormats == string.Empty)
                {
                    return;
                }

                string convertFormats = LocalTargetSettings.ImageFormatsToConvert.GetStringValue(ts._ts);

                foreach (string format in nativeFormats.Split('|'))
                {
                    // TrimStart strips leading * and . characters, and ToLowerInvariant lowers the
                    // case, turning *.PNG into png.
                    _nativeFormats.Add(format.TrimStart('*', '.').ToLowerInvariant());
                }
                if (_nativeFormats.Contains("jpg"))
                {
                    _nativeFormats.Add("jpeg");
                }
                if (_nativeFormats.Contains("tif"))
                {
                    _nativeFormats.Add("tiff");
                }

                // Copies the native set, so the aliases carry over and later additions stay out of
                // NativeFormats.
                _allFormats = new SortedSet<string>(_nativeFormats);
                // svg is added to the full set when bmp or png is native, but never to the native
                // set.
                if (_nativeFormats.Contains("bmp") || _nativeFormats.Contains("png"))
                {
                    _allFormats.Add("svg");
                }

                if (!string.IsNullOrEmpty(convertFormats))
                {
                    foreach (string format in convertFormats.Split('|'))
                    {
                        _allFormats.Add(format.TrimStart('*', '.').ToLowerInvariant());
                    }
                }

            }

            internal IEnumerable<string> AllFormats
            {
                get { return _allFormats; }
            }

            internal IEnumerable<string> NativeFormats
            {
                get { return _nativeFormats; }
            }
        }

        #endregion TargetImageFormatHelper

        #endregion IVisualizationTargetsettings

        /// <summary>
        /// A fixed list that does not depend on the target or on _ts.
        /// </summary>
        public string InverseAvailableTargetVisualElements
        {
            get { return "NativeControl|BrowserControl"; }
        }

        /// <summary>
        /// All-targets mode answers true before _ts is checked.
        /// </summary>
        public bool SupportGradientFill
        {
            get
            {
                if (_bSupportAllEditorTargets)
                {
                    return true;
                }
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.SupportGradientFill.GetBoolValue(_ts);
            }
        }

        public bool SupportButtonImagePosition
        {
            get
            {
                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.SupportButtonImagePosition.GetBoolValue(_ts);
            }
        }

        /// <summary>
        /// A new helper parses the settings on each read; without settings an empty set is
        /// returned. AllSupportedImageFormats follows the same pattern.
        /// </summary>
        public IEnumerable<string> NativelySupportedImageFormats
        {
            get
            {
                if (_ts == null)
                {
                    return new SortedSet<string>();
                }
                var helper = new TargetImageFormatHelper(this);
                return helper.NativeFormats;
            }
        }

        public IEnumerable<string> AllSupportedImageFormats
        {
            get
            {
                if (_ts == null)
                {
                    return new SortedSet<string>();
                }
                var helper = new TargetImageFormatHelper(this);
                return helper.AllFormats;
            }
        }

        /// <summary>
        /// True without reading _ts when all-targets mode is on and CompilerVersions.GE_V35_6
        /// holds. Otherwise returns the target's setting, or false without settings.
        /// </summary>
        public bool SupportSemiTransparentDrawing
        {
            get
            {
                if (_bSupportAllEditorTargets && CompilerVersions.GE_V35_6) return true;

                if (_ts == null) return false;

                return LocalTargetSettings.SupportSemiTransparentDrawing.GetBoolValue(_ts);
            }
        }

        public string AdditionalAvailableTargetVisualElements
        {
            get
            {
                if (_ts == null)
                {
                    return string.Empty;
                }
                return LocalTargetSettings.AdditionalAvailableElements.GetStringValue(_ts);
            }
        }

        /// <summary>
        /// Requires svg in the native set and a Full profile. svg is in the native set only when
        /// the target lists it itself, not through the svg added for bmp or png.
        /// </summary>
        public bool SVGFullSupported
        {
            get { return NativelySupportedImageFormats.Any(f => f == "svg") && SVGProfileType.Full == SupportedSVGProfile; }
        }

        public bool TransferSvgAndConvertedImagesDefaultValue
        {
            get
            {
                return _ts == null
                    ? false
                    : LocalTargetSettings.TransferSvgAndConvertedImagesDefaultValue.GetBoolValue(_ts);
            }
        }

        /// <summary>
        /// Same pattern as SupportSemiTransparentDrawing, gated by CompilerVersions.GE_V35_9 in
        /// all-targets mode.
        /// </summary>
        public bool SupportRealPaintCommands
        {
            get
            {
                if (_bSupportAllEditorTargets && CompilerVersions.GE_V35_9)
                {
                    return true;
                }

                if (_ts == null)
                {
                    return false;
                }
                return LocalTargetSettings.SupportRealPaintCommands.GetBoolValue(_ts);
            }
        }

        /// <summary>
        /// Unlike the other all-targets checks, all-targets mode gives false here. Otherwise the
        /// setting and CompilerVersions.GE_V35_12 must both hold.
        /// </summary>
        public bool TargetvisualizationAntialiasingPerSingleElement
        {
            get
            {
                if (_bSupportAllEditorTargets || _ts == null)
                {
                    return false;
                }

                return LocalTargetSettings.TargetvisualizationAntialiasingPerSingleElement.GetBoolValue(_ts) && CompilerVersions.GE_V35_12;
            }
        }

        /// <summary>
        /// The setting is read only when LocalTargetSettings provides an entry for it; with no
        /// entry the result is false.
        /// </summary>
        public bool UseUnicodeStrings(out bool bTargetSettingFound)
        {
            var targetSetting = LocalTargetSettings.UseUnicodeStrings;
            if (targetSetting != null)
            {
                bTargetSettingFound = true;
                return targetSetting.GetBoolValue(_ts);
            }
            bTargetSettingFound = true;
            return false;
        }

		/// <summary>
		/// Defaults to false and reads the trend-recording setting only when its entry exists.
		/// </summary>
		internal bool IsTrendRecordingDisabled
		{
			get
			{
				bool disabled = false;
				var regTargetSetting = LocalTargetSettings.TrendRecordingDisabled;
				if (regTargetSetting != null)
				{
					disabled = regTargetSetting.GetBoolValue(_ts);
				}
				return disabled;
			}
		}

        /// <summary>
        /// Returns -1 unless CompilerVersions.GE_V35_18 holds; then returns the target's limit
        /// setting.
        /// </summary>
        internal int MaxNumberOfClientLimit
        {
            get { return CompilerVersions.GE_V35_18 ? LocalTargetSettings.MaxNumberOfClientsLimit.GetIntValue(_ts) : -1; }
        }

        /// <summary>
        /// Reads maximum_number_of_visualization_clients directly from visualization\targetsupport.
        /// A default that parses as an int is returned, sets found, and sets editable only for
        /// Write access; for example, default 20 with Read access returns 20 and is not editable.
        /// Otherwise returns 100, not found and editable.
        /// </summary>
        internal int MaxNumberOfClient(out bool bTargetSettingFound, out bool bEditable)
        {
            if (_ts != null && _ts.Sections[PATH_BASE] != null)
            {
                // Each indexer result is checked for null before the next step, so a missing
                // section or setting falls through to the defaults below.
                var pSection = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
                if (pSection != null && pSection.Settings[KEY_MAX_NUM_OF_VISU_CLIENTS] != null)
                {
                    var ts = pSection.Settings[KEY_MAX_NUM_OF_VISU_CLIENTS];
                    int value;
                    // DefaultValue is read as text and parsed, so a non-numeric default is treated
                    // like a missing setting.
                    if (int.TryParse(ts.DefaultValue.ToString(), out value))
                    {
                        bTargetSettingFound = true;
                        bEditable = ts.Access == TargetSettingAccess.Write;
                        return value;
                    }
                }
            }
            bEditable = true;
            bTargetSettingFound = false;
            return 100;
        }

        /// <summary>
        /// Falls back to 400000 without settings.
        /// </summary>
        public int SizeOfMemoryForVisu
        {
            get { return _ts == null ? 400000 : LocalTargetSettings.SizeOfMemoryForVisu.GetIntValue(_ts); }
        }

        /// <summary>
        /// Falls back to 500000 without settings.
        /// </summary>
        public int SizeOfPaintbuffer
        {
            get { return _ts == null ? 500000 : LocalTargetSettings.SizeOfPaintbuffer.GetIntValue(_ts); }
        }

        public bool ConfigurableRoundRectRadius
        {
            get { return _bSupportAllEditorTargets || IsSupportedByRtsVersion(new Version(3 /*long*/, 5 /*short*/, 14 /*build*/, 0 /*revision*/)); }
        }

        /// <summary>
        /// KEY_GENERAL_PROPERTYSUPPORT, KEY_SUPPORTS_ONLY_OVERLAY and KEY_MULTITOUCH are looked up
        /// by name in the visualization\targetsupport section by the getters below.
        /// </summary>
        internal const string KEY_GENERAL_PROPERTYSUPPORT = "generalpropertysupport";
        internal const string KEY_SUPPORTS_ONLY_OVERLAY = "only_overlay";
        internal const string KEY_MULTITOUCH = "supports_multitouch";
        internal const string KEY_MAX_NUM_OF_VISU_CLIENTS_LIMIT = "maximum_number_of_visualization_clients_limit";
        internal const string KEY_DISABLE_OVERLAY_BY_DEFAULT = "targetvisualization_disableoverlay_by_default";

        /// <summary>
        /// Reads only_overlay from visualization\targetsupport. The default must parse with
        /// bool.TryParse, which accepts True or false in any case, so a value such as 1 falls back
        /// to false.
        /// </summary>
        public bool DeviceSupportsOnlyOverlay
        {
            get
            {
                if (_ts != null && _ts.Sections[PATH_BASE] != null)
                {
                    var pSection = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
                    bool value;
                    if (pSection != null
                        && pSection.Settings[KEY_SUPPORTS_ONLY_OVERLAY] != null
                        && bool.TryParse(pSection.Settings[KEY_SUPPORTS_ONLY_OVERLAY].DefaultValue.ToString(), out value))
                    { return value; }
                }
                return false;
            }
        }

        /// <summary>
        /// Same lookup for generalpropertysupport, but the fallback is true, so a target without
        /// this setting counts as supporting general properties.
        /// </summary>
        public bool GeneralPropertySupport
        {
            get
            {
                if (_ts != null && _ts.Sections[PATH_BASE] != null)
                {
                    var pSection = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
                    bool value;
                    if (pSection != null
                        && pSection.Settings[KEY_GENERAL_PROPERTYSUPPORT] != null
                        && bool.TryParse(pSection.Settings[KEY_GENERAL_PROPERTYSUPPORT].DefaultValue.ToString(), out value))
                    {
                        return value;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Same lookup for supports_multitouch, with false when the section, setting or parse is
        /// missing.
        /// </summary>
        public bool MultitouchSupport
        {
            get
            {
                if (_ts != null && _ts.Sections[PATH_BASE] != null)
                {
                    var pSection = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
                    bool value;
                    if (pSection != null
                        && pSection.Settings[KEY_MULTITOUCH] != null
                        && bool.TryParse(pSection.Settings[KEY_MULTITOUCH].DefaultValue.ToString(), out value))
                    {
                        return value;
                    }
                }
                return false;
            }
        }    

        /// <summary>
        /// Setting names for the dialog presets and the visualization dialog option, available to
        /// other classes in the assembly.
        /// </summary>
        internal const string KEY_DLG_USE_VISUDIALOGS = "dialogsettings_UseVisuDialogs";
        internal const string KEY_DLG_NUMPAD_PRESET = "dialogsettings_numpad_preset";
        internal const string KEY_DLG_KEYPAD_PRESET = "dialogsettings_keypad_preset";
        internal const string KEY_DLG_INPUTLIMIT_PRESET = "dialogsettings_inputlimit_preset";
        internal const string KEY_DLG_LOGIN_PRESET = "dialogsettings_login_preset";
        internal const string KEY_DLG_CHANGEPW_PRESET = "dialogsettings_changepw_preset";
        internal const string KEY_DLG_USERCONFIG_PRESET = "dialogsettings_userconfig_preset";
    }
}
