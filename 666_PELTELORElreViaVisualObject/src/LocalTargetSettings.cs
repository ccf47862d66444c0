/*
 * Exposes target-setting descriptors for the visualization component as static read-only
 * properties. Each property asks APEnvironment.TargetSettingsProvider for the setting registered
 * under a fixed key path on every access, and nothing is cached. The literal keys sit under the
 * visualization, runtime_features, runtime_identification, trendrecording and alarmmanager roots.
 * Callers receive IRegisteredTargetSetting objects and read values from them themselves. The one
 * exception is SortingDisabledForHistoryHelp, which reads a boolean directly and falls back to a
 * raw key read on the given ITargetSettings when the registered lookup throws.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude />
    [TypeGuid("{8CA93816-38A2-4393-A05A-05F697DE5000}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        // Hardware - CPU
        /// <summary>
        /// Byteorder
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting ByteOrder
        {
            get
            {
                // The key comes from CGConstants.TRG_PRITATROBYTEORDER rather than a literal, so
                // its text is defined together with that shared constant; changing the constant
                // changes the setting this property returns.
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_PRITATROBYTEORDER);
            }
        }

        /// <summary>
        /// Support multicore
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportMulticore
        {
            get
            {
                // One of the few keys outside the visualization root. The doubled backslash is a
                // C# string escape, so the provider receives runtime_features\support-multicore
                // with a single separator.
                return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\support-multicore");
            }
        }


        // Visualization
        /// <summary>
        /// Visualization defaultstyle 
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DefaultStyle
        {
            // Nothing is cached in this class, so each read of DefaultStyle repeats the provider
            // lookup for visualization\defaultstyle.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\defaultstyle"); }
        }

        /// <summary>
        /// Visualization targetsupport "visualizationinplc"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting VisualizationInPlc
        {
            get
            {
                // First of the visualization\targetsupport keys. Within that segment every key is
                // lower-case except the two fontdownload entries with capitals further down.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\visualizationinplc");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_antialiasing"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetvisualizationAntialiasing
        {
            // Shares its prefix with the ..._antialiasing_default and
            // ..._antialiasing_per_single_element keys, but those are separate entries and each is
            // looked up by its own full string.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\supportslocalvisualizationfiles"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportsLocalVisualizationFiles
        {
            get
            {
                // The path is a plain string, so a misspelled key is not caught when building and
                // only shows up when the lookup runs.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\supportslocalvisualizationfiles");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\transferfilestoplc"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TransferFilesToPlc
        {
            get
            {
                // Returns the descriptor for visualization\targetsupport\transferfilestoplc; the
                // property adds no logic of its own around the lookup.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\transferfilestoplc");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualization
        {
            get
            {
                // targetvisualization is also the prefix of many longer keys here (_optional,
                // _insertbydefault, _defaultupdaterate and others), but this property passes only
                // the bare key.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_optional"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationOptional
        {
            get
            {
                // Key visualization\targetsupport\targetvisualization_optional, a separate entry
                // from the bare targetvisualization key read by TargetVisualization.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_optional");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\integratedwebserver"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting IntegratedWebserver
        {
            get
            {
                // Looks up visualization\targetsupport\integratedwebserver afresh on each access,
                // like every other getter in this class.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\integratedwebserver");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\supportshmiclient"
        /// </summary>
        internal static IRegisteredTargetSetting SupportsHMIClient
        {
            get
            {
                // Reads visualization\targetsupport\supportshmiclient; unlike most properties
                // here, its documentation carries no exclude tag.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\supportshmiclient");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\webvisualization"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting WebVisualization
        {
            get
            {
                // Bare webvisualization key; the _client, _insertbydefault and _defaultupdaterate
                // variants below are distinct keys read by their own properties.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\webvisualization_client"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting WebVisualizationClient
        {
            get
            {
                // Key visualization\targetsupport\webvisualization_client, kept apart from the
                // bare webvisualization entry.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization_client");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_insertbydefault"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationInsertByDefault
        {
            get
            {
                // Counterpart of WebVisualizationInsertByDefault: the same _insertbydefault
                // suffix, but on the targetvisualization prefix.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_insertbydefault");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\webvisualization_insertbydefault"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting WebVisualizationInsertByDefault
        {
            get
            {
                // Counterpart of TargetVisualizationInsertByDefault, using the webvisualization
                // prefix with the same _insertbydefault suffix.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization_insertbydefault");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_antialiasing_default"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationAntialiasingDefault
        {
            // The _default suffix makes this a separate key from the plain
            // targetvisualization_antialiasing entry read by TargetvisualizationAntialiasing.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing_default"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_defaultupdaterate"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationDefaultUpdaterate
        {
            // Target-side update-rate key; the web-side counterpart,
            // webvisualization_defaultupdaterate, is read by WebVisualizationDefaultUpdaterate.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_defaultupdaterate"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_supportskeyboard"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationSupportsKeyboard
        {
            // Key visualization\targetsupport\targetvisualization_supportskeyboard, looked up on
            // every get.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_supportskeyboard"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_supportsoverlay"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationSupportsOverlay
        {
            // Overlay support and the overlay default (next property) are two separate keys, so
            // each is looked up on its own.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_supportsoverlay"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_disableoverlay_by_default"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualizationDisableOverlayByDefault
        {
            // Key targetvisualization_disableoverlay_by_default, distinct from the supportsoverlay
            // key read just above.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_disableoverlay_by_default"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\webvisualization_defaultupdaterate"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting WebVisualizationDefaultUpdaterate
        {
            // Web-side update-rate key, paired with TargetVisualizationDefaultUpdaterate for the
            // target side.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization_defaultupdaterate"); }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_fontdownloadusage"
        /// </summary>
        internal static IRegisteredTargetSetting FontDownloadVisutype
        {
            get
            {
                // The property name and the key differ: FontDownloadVisutype reads the
                // targetvisualization_fontdownloadusage entry.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloadusage");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_fontdownloaddefaulttype"
        /// </summary>
        internal static IRegisteredTargetSetting FontDownloadDefaultControlValue
        {
            get
            {
                // Again the name differs from the key: FontDownloadDefaultControlValue reads
                // targetvisualization_fontdownloaddefaulttype.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloaddefaulttype");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_fontdownloadTargetFonts"
        /// </summary>
        internal static IRegisteredTargetSetting FontDownloadTargetFonts
        {
            get
            {
                // The key has capitals inside a segment (fontdownloadTargetFonts). Keep that
                // spelling exactly when editing, since the lookup uses this string. It is also a
                // different key from the TargetConstraints\TargetFonts entry read by TargetFonts.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloadTargetFonts");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_fontdownloadFontFileCreatorGuid"
        /// </summary>
        internal static IRegisteredTargetSetting FontDownloadCreatorGuid
        {
            get
            {
                // Mixed case as well, fontdownloadFontFileCreatorGuid, exposed under the shorter
                // name FontDownloadCreatorGuid.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloadFontFileCreatorGuid");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\remotetargetvisualization"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting RemoteTargetVisualization
        {
            get
            {
                // Key visualization\targetsupport\remotetargetvisualization, separate from the
                // targetvisualization entries above.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\remotetargetvisualization");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_numpad_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_NumpadPreset
        {
            get
            {
                // First of six dialogsettings keys that share the dialogsettings_ prefix and
                // _preset suffix; each preset property reads exactly one of them.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_numpad_preset");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_keypad_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_KeypadPreset
        {
            get
            {
                // Key dialogsettings_keypad_preset, one of the six dialogsettings preset entries.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_keypad_preset");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_inputlimit_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_InputWithLimitPreset
        {
            get
            {
                // The name says InputWithLimit while the key segment is inputlimit, so search by
                // the key text when tracing this setting.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_inputlimit_preset");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_login_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_LoginPreset
        {
            get
            {
                // Key dialogsettings_login_preset; each preset is a separate setting, not a field
                // of one shared entry.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_login_preset");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_changepw_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_ChangePWPreset
        {
            get
            {
                // The property name uses ChangePW; the key segment is changepw, in lower case.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_changepw_preset");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\dialogsettings_userconfig_preset"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting DialogSettings_UserConfigtPreset
        {
            get
            {
                // The property is named DialogSettings_UserConfigtPreset but reads the
                // userconfig_preset key.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_userconfig_preset");
            }
        }

        /// <summary>
        /// "visualization\TargetConstraints\TargetVisuLight"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisuLight
        {
            get
            {
                // First of the visualization\TargetConstraints keys. Note that TargetConstraints
                // is capitalised in the path, unlike targetsupport.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetVisuLight");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\MaxNumOfPolygonPoints"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting MaxNumOfPolygonPoints
        {
            get
            {
                // Polygon and polyline limits are read from two separate keys,
                // MaxNumOfPolygonPoints and MaxNumOfPolylinePoints.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\MaxNumOfPolygonPoints");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\MaxNumOfPolylinePoints"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting MaxNumOfPolylinePoints
        {
            get
            {
                // Polyline counterpart of MaxNumOfPolygonPoints, with its own key.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\MaxNumOfPolylinePoints");
            }
        }

        /// <summary>
        /// "visualization\TargetConstraints\InteriorRotationElements"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting InteriorRotationElements
        {
            get
            {
                // Key visualization\TargetConstraints\InteriorRotationElements, looked up on every
                // access.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\InteriorRotationElements");
            }
        }

        /// <summary>
        /// "visualization\TargetConstraints\TargetColorValues"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetColorValues
        {
            get
            {
                // TargetColorValues and TargetColorValuesBGR (next) are separate keys, so each is
                // read on its own.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetColorValues");
            }
        }

        /// <summary>
        /// "visualization\TargetConstraints\TargetColorValuesBGR"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetColorValuesBGR
        {
            get
            {
                // The BGR variant is its own key rather than a flag on TargetColorValues.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetColorValuesBGR");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetVisualElements\\AvailableElements"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting AvailableElements
        {
            get
            {
                // Starts a trio under the deeper TargetConstraints\TargetVisualElements path:
                // AvailableElements, AdditionalAvailableElements and NotAvailableElements.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetVisualElements\\AvailableElements");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetVisualElements\\AdditionalAvailableElements"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting AdditionalAvailableElements
        {
            get
            {
                // Second of the TargetVisualElements trio, with one more path level than most
                // TargetConstraints keys.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetVisualElements\\AdditionalAvailableElements");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetVisualElements\\NotAvailableElements"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting NotAvailableElements
        {
            get
            {
                // Third of the TargetVisualElements trio. How the three lists combine is left to
                // the code that reads these settings.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetVisualElements\\NotAvailableElements");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetImageFormats"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetImageFormats
        {
            get
            {
                // Key TargetImageFormats, separate from the ImageFormatsToConvert entry read by
                // the next property.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetImageFormats");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\ImageFormatsToConvert"
        /// </summary>
        /// <exclude/>
        internal static IRegisteredTargetSetting ImageFormatsToConvert
        {
            get
            {
                // Key visualization\TargetConstraints\ImageFormatsToConvert.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\ImageFormatsToConvert");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\MaxNumOfVisualizations"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting MaxNumOfVisualizations
        {
            get
            {
                // Limit on the number of visualizations; the per-visualization element limit is a
                // different key, read just below.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\MaxNumOfVisualizations");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\MaxNumOfElementsPerVisualization"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting MaxNumOfElementsPerVisualization
        {
            get
            {
                // Key MaxNumOfElementsPerVisualization, paired with MaxNumOfVisualizations.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\MaxNumOfElementsPerVisualization");
            }
        }


        /// <summary>
        /// Color depth
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting ColorDepth
        {
            get
            {
                // Looks up visualization\TargetConstraints\ColorDepth.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\ColorDepth");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SupportedBMPBitCounts"
        /// </summary>
        internal static IRegisteredTargetSetting SupportedBMPBitCounts
        {
            get
            {
                // Key SupportedBMPBitCounts. As with its neighbours, the lookup happens on every
                // get.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportedBMPBitCounts");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SupportedSVGProfile
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportedSVGProfile
        {
            get
            {
                // Key visualization\TargetConstraints\SupportedSVGProfile.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportedSVGProfile");
            }
        }
        
        /// <summary>
        /// "visualization\\TargetConstraints\\SupportGradientFill
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportGradientFill
        {
            get
            {
                // Key visualization\TargetConstraints\SupportGradientFill.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportGradientFill");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SupportButtonImagePosition
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportButtonImagePosition
        {
            get
            {
                // Key visualization\TargetConstraints\SupportButtonImagePosition.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportButtonImagePosition");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SupportSemiTransparentDrawing
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportSemiTransparentDrawing
        {
            get
            {
                // Key visualization\TargetConstraints\SupportSemiTransparentDrawing.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportSemiTransparentDrawing");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SupportRealPaintCommands
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SupportRealPaintCommands
        {
            get
            {
                // Key visualization\TargetConstraints\SupportRealPaintCommands.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SupportRealPaintCommands");
            }
        }

        /// <summary>
        /// "visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetvisualizationAntialiasingPerSingleElement
        {
            get
            {
                // Although it is placed among the TargetConstraints properties, this key lives
                // under visualization\targetsupport.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing_per_single_element");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TransferSvgAndConvertedImagesDefaultValue"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TransferSvgAndConvertedImagesDefaultValue
        {
            get
            {
                // Unlike the antialiasing key above it, this default-value key lives under
                // TargetConstraints.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TransferSvgAndConvertedImagesDefaultValue");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\UseUnicodeStrings"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting UseUnicodeStrings
        {
            get
            {
                // Key visualization\TargetConstraints\UseUnicodeStrings.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\UseUnicodeStrings");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SizeOfMemoryForVisu"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SizeOfMemoryForVisu
        {
            get
            {
                // Memory size for the visualization and paint buffer size (next) are separate
                // keys.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SizeOfMemoryForVisu");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\SizeOfPaintbuffer"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SizeOfPaintbuffer
        {
            get
            {
                // Key visualization\TargetConstraints\SizeOfPaintbuffer.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\SizeOfPaintbuffer");
            }
        }
        
        /// <summary>
        /// Keyboardusage Basekeys
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting BaseKeys
        {
            get
            {
                // Starts the visualization\keyboardusage keys. Two more from that group,
                // additionalkeys and notavailablekeys, appear further down the class.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\keyboardusage\\basekeys");
            }
        }

        /// <summary>
        /// "visualization\\keyboardusage\\availablemodifiers"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting AvailableModifiers
        {
            get
            {
                // Key visualization\keyboardusage\availablemodifiers.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\keyboardusage\\availablemodifiers");
            }
        }

        /// <summary>
        /// "visualization\\keyboardusage\\standardkeyboardhandlingactivebydefault"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting StandardKeyboardHandlingActiveByDefault
        {
            get
            {
                // Key visualization\keyboardusage\standardkeyboardhandlingactivebydefault.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\keyboardusage\\standardkeyboardhandlingactivebydefault");
            }
        }

        /// <summary>
        /// "visualization\\webvisualization\\includedextensions"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting WebvisuExtensions
        {
            get
            {
                // This key sits under visualization\webvisualization, a different path from the
                // targetsupport\webvisualization entries read above.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\webvisualization\\includedextensions");
            }
        }

        /// <summary>
        /// "runtime_identification\\version"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get
            {
                // Outside the visualization root: reads runtime_identification\version.
                return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetDisplaySize\\width"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetDisplaySizeWidth
        {
            get
            {
                // Width and height (next) are separate keys under the TargetDisplaySize sub-path.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetDisplaySize\\width");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetDisplaySize\\height"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetDisplaySizeHeight
        {
            get
            {
                // Height counterpart of TargetDisplaySizeWidth.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetDisplaySize\\height");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetVisualElementProperties";
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetVisualElementProperties
        {
            get
            {
                // Key visualization\TargetConstraints\TargetVisualElementProperties.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetVisualElementProperties");
            }
        }

        /// <summary>
        /// "visualization\\TargetConstraints\\TargetFonts";
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TargetFonts
        {
            get
            {
                // This TargetConstraints key is distinct from the targetsupport
                // fontdownloadTargetFonts key read by FontDownloadTargetFonts.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\TargetConstraints\\TargetFonts");
            }
        }

        /// <summary>
        /// "visualization\\keyboardusage\\additionalkeys"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting KeyboardusageAdditionalkeys
        {
            get
            {
                // Keyboardusage key kept apart from basekeys and availablemodifiers above.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\keyboardusage\\additionalkeys");
            }
        }

        /// <summary>
        /// "visualization\\keyboardusage\\notavailablekeys"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting KeyboardusageNotavailablekeys
        {
            get
            {
                // Key visualization\keyboardusage\notavailablekeys.
                return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\keyboardusage\\notavailablekeys");
            }
        }

        /// <summary>
        /// "trendrecording\\disabled"
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting TrendRecordingDisabled
        {
            get
            {
                // Outside the visualization root: reads trendrecording\disabled.
                return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\disabled");
            }
        }

        /// <summary>
        /// visualization\\targetsupport\\maximum_number_of_visualization_clients_limit
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting MaxNumberOfClientsLimit
        {
            // Passes -1 as a second argument to GetSetting. It is the only lookup in this class
            // that uses that two-argument form.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\maximum_number_of_visualization_clients_limit", -1); }
        }

#pragma warning disable 1591

        /// <summary>
        /// Held in a constant because both SortingDisabledForHistory and the fallback in
        /// SortingDisabledForHistoryHelp need the same key text.
        /// </summary>
        private const string SORTING_DISABLED_FORHISTORY = "alarmmanager\\sorting\\disabledforhistory";
        /// <summary>
        /// Needed for help output of targetprovider
        /// </summary>
        /// <exclude />
        internal static bool SortingDisabledForHistoryHelp(ITargetSettings ts)
        {
            // The registered setting is tried first. Any exception on that path is swallowed by
            // the bare catch below, including a null descriptor reaching GetBoolValue.
            try
            {
                return SortingDisabledForHistory.GetBoolValue(ts);
            }
            catch
            {
                // With a null ts the fallback answers false at once, so this path returns false
                // rather than throwing a second time.
                if (ts == null) return false;
                // The fallback reads the raw key straight from ts, passing false as the second
                // argument.
                return ts.GetBoolValue(SORTING_DISABLED_FORHISTORY, false);
            }
        }


#pragma warning restore 1591
        /// <summary>
        /// Needed for help output of targetprovider
        /// </summary>
        /// <exclude />
        internal static IRegisteredTargetSetting SortingDisabledForHistory
        {
            get
            {
                // Uses the same constant as the fallback in SortingDisabledForHistoryHelp, and
                // repeats the lookup on every get.
                return APEnvironment.TargetSettingsProvider.GetSetting(SORTING_DISABLED_FORHISTORY);
            }
        }

    }


}
