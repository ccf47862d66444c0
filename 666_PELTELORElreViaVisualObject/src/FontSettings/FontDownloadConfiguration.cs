/*
 * Holds a persistable choice of font download mode together with a range string, and exposes both
 * through the IFontDownloadConfig properties. The two private fields are what gets serialized and
 * cloned. The properties read and write those fields directly, so any value set through a property
 * is exactly the value stored.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compression;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// Additional fonts defined for specific languages will downloaded!
    /// </summary>
    /// <PersistencyVersions>
    /// <PersistencyVersion>3.5.8.0: Added</PersistencyVersion>
    /// </PersistencyVersions>
    [TypeGuid("{0AC5871B-1548-415F-88D8-58BD84DCE726}")]
    [StorageVersion("3.5.8.0")]
    public class FontDownloadConfiguration : PELTELOR.ElreVia.Core.Objects.GenericObject2, IFontDownloadConfig
    {
        #region Persistent

        [DefaultSerialization("FontRange")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _FontRange;

        /// <summary>
        /// Starts at MinimalDownload, so a new instance that is never assigned reports that mode.
        /// </summary>
        [DefaultSerialization("FontDownloadType")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private FontDownloadSetting _FontDownloadType = FontDownloadSetting.MinimalDownload;
        #endregion
        #region c'tors
        public FontDownloadConfiguration()
            : base()
        {
        }
        #endregion

        #region methods

        #region IFontDownloadConfig Implementation

        public FontDownloadSetting FontDownloadSetting
        {
            get { return _FontDownloadType;}
            // Stores the value only after checking that its runtime type is FontDownloadSetting;
            // an integer cast to the enum also has that type and is stored, even when it matches
            // none of the named members.
            set { if (value.GetType() == typeof(FontDownloadSetting)) { _FontDownloadType = value; } }
        }

        public string FontDownloadRange
        {
            get { return _FontRange; }
            set { _FontRange = value; }
        }

        #endregion

        #endregion
    }
}
