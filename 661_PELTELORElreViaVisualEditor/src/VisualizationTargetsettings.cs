/*
 * Reads visualization-related target settings for a device. The constructors look up the settings
 * object for the device identification, and each getter reads from it. When no settings were
 * found, the getters fall back to an empty string, zero or Size.Empty. The display size is found
 * by walking a backslash-separated section path through nested target sections and reading the
 * width and height entries.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Object to get the TargetSettings for a IDeviceIdentification
    /// </summary>
    internal class VisualizationTargetsettings
    {
        // Strings for the TargetFile.xml
        private const string PATH_BASE = "visualization";
        /// <summary>
        /// Path segments and keys inside the target settings tree.
        /// </summary>
        private const string PATH_TARGETCONSTRAINTS = "TargetConstraints";
        private const string KEY_TARGETDISPLAYSIZE = "TargetDisplaySize";
        private const string KEY_VISUALIZATIONEDITORDEVICEIMAGENAME = "VisualizationEditorDeviceImageName";
        private const string KEY_SIZE_WIDTH = "width";
        private const string KEY_SIZE_HEIGHT = "height";

        /// <summary>
        /// Stays null when there is no parent device or no device identification; every getter
        /// checks this first.
        /// </summary>
        ITargetSettings _ts;

        public VisualizationTargetsettings(IMetaObject metaObject)
        {
            if (metaObject == null) throw new ArgumentNullException("metaObject");
            IDeviceObject device = Utilities.GetParentDevice(metaObject.Object);
            if (device != null)
            {
                // Devices implementing IDeviceObject5 are looked up by their identification
                // without simulation, others by their plain identification.
                IDeviceObject5 dev5 = device as IDeviceObject5;
                if (dev5 != null)
                { _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev5.DeviceIdentificationNoSimulation); }
                else
                { _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification); }
            }
        }

        /// <summary>Creates an instance of VisualizationTargetsettings</summary>
        /// <param name="deviceId">
        /// IDeviceIdentification to get the device specific settings
        /// If given null, the VisualizationTargetsettings contains default values</param>
        public VisualizationTargetsettings(IDeviceIdentification deviceId)
        { if (deviceId != null) _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId); }

        public string VisualizationEditorDeviceImageName
        { get { return _ts == null ? string.Empty : LocalTargetSettings.VisualizationEditorDeviceImageName.GetStringValue(_ts); } }

        public int VisualizationEditorDeviceImageOffsetX
        { get { return _ts == null ? 0 : LocalTargetSettings.VisualizationEditorDeviceImageOffsetX.GetIntValue(_ts); } }

        public int VisualizationEditorDeviceImageOffsetY
        { get { return _ts == null ? 0 : LocalTargetSettings.VisualizationEditorDeviceImageOffsetY.GetIntValue(_ts); } }

        public Size TargetDisplaySize
        {
            get
            {
                if (_ts == null) return Size.Empty;
                // Builds "visualization\TargetConstraints\TargetDisplaySize".
                string stSubKey = GetTargetConstaintsKey(KEY_TARGETDISPLAYSIZE);
                ITargetSection section = GetSectionByPath(stSubKey);

                if (section != null)
                {
                    try
                    {
                        Size settingSize;
                        settingSize = new Size();
                        // Names match case-insensitively and each value comes from the setting's
                        // default. A missing width or height stays 0, e.g. only a height of "480"
                        // gives 0x480.
                        foreach (ITargetSetting setting in section.Settings)
                        {
                            if (string.Equals(setting.Name, KEY_SIZE_WIDTH, StringComparison.OrdinalIgnoreCase))
                            { settingSize.Width = int.Parse(setting.DefaultValue.ToString()); }
                            if (string.Equals(setting.Name, KEY_SIZE_HEIGHT, StringComparison.OrdinalIgnoreCase))
                            { settingSize.Height = int.Parse(setting.DefaultValue.ToString()); }
                        }
                        return settingSize;
                    }
                    catch (Exception)
                    { }
                }
                // Reached when the section is absent or when parsing either value throws, so one
                // malformed entry discards both dimensions.
                return Size.Empty;
            }
        }
        private static string GetTargetConstaintsKey(string stKey)
        { return PATH_BASE + @"\" + PATH_TARGETCONSTRAINTS + @"\" + stKey; }

        /// <summary>
        /// Walks every segment but the last as nested sections, then looks up the last one among
        /// the final parent's subsections. For "visualization\TargetConstraints\TargetDisplaySize"
        /// that means Sections["visualization"], then its "TargetConstraints" subsection, then that
        /// subsection's "TargetDisplaySize". A missing segment returns null, and so does a
        /// one-segment path, where the loop never runs.
        /// </summary>
        private ITargetSection GetSectionByPath(string stPath)
        {
            string[] astPath = stPath.Split('\\');
            ITargetSection parent = null;
            ITargetSectionCollection child = _ts.Sections;
            int i = 0;
            for (; i < astPath.Length - 1; i++)
            {
                parent = child[astPath[i]];
                if (parent == null)
                { break; }
                child = parent.SubSections;
            }
            if (parent == null)
            { return null; }
            return parent.SubSections[astPath[i]];
        }
    }
}
