using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The options that name the styles' utilities and the visual manager's background images.
    /// </summary>
    internal partial class VisualOptionsWatcher
    {
        private const string BACK_IMAGE_CONFIGURATION = "BackImageConfiguration";

        /// <summary>
        /// The style a new visualization gets, as the styles' option page chose it: the style used
        /// last, an explicit style, or the default style for the device (with or without gradients).
        /// </summary>
        internal string StyleForNewVisualizations(bool bGradientSupported)
        {
            int iMode = OptionKeyUser.HasValue(NEW_STYLESELECTION_MODE, typeof(int)) ? (int)OptionKeyUser[NEW_STYLESELECTION_MODE] : NEW_STYLE_USE_LAST_STYLE;
            string stStyle = null;
            if (iMode == NEW_STYLE_USE_LAST_STYLE)
                stStyle = GetString(OptionKeyUser, LAST_USED_VISUALIZATIONSTYLE);
            else if (iMode == NEW_STYLE_USE_EXPLICIT_STYLE)
                stStyle = GetString(OptionKeyUser, NEW_STYLESELECTION_EXPLICIT_STYLE);
            if (string.IsNullOrEmpty(stStyle))
                stStyle = APEnvironment.StyleUtilities.GetDefaultStyleDisplayNameDeviceDependent(bGradientSupported);
            return stStyle;
        }

        /// <summary>The background images configured per device (user option); a new, empty storage is stored on first use.</summary>
        internal BackImageStorage BackImageConfiguration
        {
            get
            {
                BackImageStorage storage = OptionKeyUser.HasValue(BACK_IMAGE_CONFIGURATION, typeof(BackImageStorage))
                    ? (BackImageStorage)OptionKeyUser[BACK_IMAGE_CONFIGURATION]
                    : null;
                if (storage == null)
                {
                    storage = new BackImageStorage();
                    OptionKeyUser[BACK_IMAGE_CONFIGURATION] = storage;
                }
                return storage;
            }
            set { OptionKeyUser[BACK_IMAGE_CONFIGURATION] = value; }
        }
    }
}
