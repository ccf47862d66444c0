/*
 * Records two flags about downloading one named font and keeps all three values as fields that are
 * serialized and cloned with the object. Callers can fill it through the three-argument
 * constructor or through the properties, and both routes write the same fields. The parameterless
 * constructor leaves the name null and both flags false.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compression;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// defines if the visualization has to use a certain font. 
    /// <PersistencyVersions>
    /// <PersistencyVersion>3.5.8.0: Added</PersistencyVersion>
    /// </PersistencyVersions>
    /// </summary>

    [TypeGuid("{FC8B73D5-D39C-4626-A6F4-92AFBE1CC16C}")]
    [StorageVersion("3.5.8.0")]
    public class FontDownloadPermissionInfo : PELTELOR.ElreVia.Core.Objects.GenericObject2, IFontDownloadInfo    
    {
        #region
        [DefaultSerialization("Fontname")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _Fontname;

        [DefaultSerialization("DownloadActiv")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private bool _bDownloadActive;

        /// <summary>
        /// Kept independent of _bDownloadActive: each flag has its own constructor argument and
        /// setter, and neither one changes the other.
        /// </summary>
        [DefaultSerialization("BehaviourDefined")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private bool _bDownloadBehaviourDefined;

        #endregion
        #region c'tors

        public FontDownloadPermissionInfo() : base()
        {
        }

        /// <summary>
        /// Assigns the three arguments exactly as given, with no checks, so a null or empty font
        /// name is stored unchanged.
        /// </summary>
        public FontDownloadPermissionInfo(string stFontname, bool bDownloadActive, bool bDownloadBehaviourDefined) : base()
        {
            _Fontname = stFontname;
            _bDownloadActive = bDownloadActive;
            _bDownloadBehaviourDefined = bDownloadBehaviourDefined; 
        }
        #endregion
        #region properties

        /// <summary>
        /// Plain pass-through to _Fontname. Because reads and writes hit the persisted field
        /// directly, a value set here is what gets serialized and cloned.
        /// </summary>
        public string Fontname
        {
            get { return _Fontname; }
            set { _Fontname = value; }

        }
        public bool DownloadActiv
        {
            get { return _bDownloadActive; }
            set { _bDownloadActive = value; }
        }
        public bool BehaviourForDownloadDefined
        {
            get { return _bDownloadBehaviourDefined; }
            set { _bDownloadBehaviourDefined = value; }
        }

        #endregion
    }
}
