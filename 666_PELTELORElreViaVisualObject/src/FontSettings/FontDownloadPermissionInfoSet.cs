/*
 * Collects font download infos in one dictionary keyed by a font key string, and that dictionary
 * is serialized and cloned with the object. AddInfo and AddRange only ever add: a key that is
 * already present keeps its first info, and later infos for it are dropped without notice.
 * AddRange calls AddInfo for each pair in the input's enumeration order. FontDownloadInfos exposes
 * the dictionary's live values collection, and TryGetValue does keyed lookups.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compression;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// Set containing the the DownloadInfos for all defined fonts including additional languages!
    /// </summary>
    /// <PersistencyVersions>
    /// <PersistencyVersion>3.5.8.0: Added</PersistencyVersion>
    /// </PersistencyVersions>
    [TypeGuid("{852EFE54-CFCC-477C-985E-179EB4452B38}")]
    [StorageVersion("3.5.8.0")]
    public class FontDownloadPermissionInfoSet : PELTELOR.ElreVia.Core.Objects.GenericObject2, IFontDownloadInfoSet
    {
        #region
        [DefaultSerialization("DownloadInfos")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Dictionary<string, IFontDownloadInfo> _DownloadInfos = new Dictionary<string, IFontDownloadInfo>();
        #endregion

        #region c'tors
        public FontDownloadPermissionInfoSet() : base()
        {
        }

        #endregion

        #region methods

        #region IFontDownloadInfoSet Implementations
        public void AddInfo(string stFontKey, IFontDownloadInfo info)
        {
            // Example: AddInfo("Arial", a) followed by AddInfo("Arial", b) leaves a stored. A null
            // key throws ArgumentNullException from ContainsKey.
            if (!_DownloadInfos.ContainsKey(stFontKey))
            {
                _DownloadInfos.Add(stFontKey, info);
            }
        }

        public void AddRange(Dictionary<string, IFontDownloadInfo> infoRange)
        {
            foreach (KeyValuePair<string, IFontDownloadInfo> kvp in infoRange)
            {
                AddInfo(kvp.Key, kvp.Value);
            }
        }

        public System.Collections.Generic.ICollection<IFontDownloadInfo> FontDownloadInfos
        {
            get { return _DownloadInfos.Values; }
        }

        public bool TryGetValue(string stkey, out IFontDownloadInfo value)
        {
            // Returns false and sets value to null when the key is absent.
            return _DownloadInfos.TryGetValue(stkey, out value);
        }

        #endregion

        #endregion
    }
}
