/*
 * Collects the schema updaters for one trend storage file and hands them out sorted by target
 * version. Updaters tied to a version are kept at most once per version through a dictionary, and
 * the first one added wins. Updaters that report Undefined are added every time. Callers add
 * updaters, can fill in the skipped versions with AddMissingUpdaters and then call SortUpdates
 * before reading Updates.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    internal sealed class TrendStorageUpdaterBundle
    {
        
        /// <summary>
        /// Orders updaters by their TargetVersion enum value.
        /// </summary>
        private sealed class TrendStorageUpdaterComparer : IComparer<StorageUpdater.ITrendStorageUpdater>
        {
            public int Compare(StorageUpdater.ITrendStorageUpdater x, StorageUpdater.ITrendStorageUpdater y)
            {
                return x.TargetVersion.CompareTo(y.TargetVersion);
            }
        }

        private List<StorageUpdater.ITrendStorageUpdater> _lstUpdater;
        /// <summary>
        /// Maps each defined target version to the first updater added for it, so duplicates can be
        /// rejected.
        /// </summary>
        private Dictionary<ETrendStorageVersions, StorageUpdater.ITrendStorageUpdater> _htVersionModifyingUpdater;
        private string _stTrendStorageFileName;
        /// <summary>
        /// Only Debug.Assert checks this flag, so only debug builds detect a second call.
        /// </summary>
        private bool _bTblTrendDataEnlargerAdded;

        internal TrendStorageUpdaterBundle(string stTrendStorageFileName)
        {
            _lstUpdater = new List<StorageUpdater.ITrendStorageUpdater>();
            _htVersionModifyingUpdater = new Dictionary<ETrendStorageVersions, StorageUpdater.ITrendStorageUpdater>();
            _stTrendStorageFileName = stTrendStorageFileName;
        }

        /// <summary>
        /// A version below Version3_TblTrendConfiguration fails the assertion in debug builds; when
        /// the factory returns null, nothing is added.
        /// </summary>
        internal void Add(ETrendStorageVersions eTargetVersion)
        {
            Debug.Assert(ETrendStorageVersions.Version3_TblTrendConfiguration <= eTargetVersion, string.Format("{0}: unsupported version", eTargetVersion));
            StorageUpdater.ITrendStorageUpdater trendStorageUpdater = StorageUpdater.TrendStorageUpdaterFactory.Instance.CreateInstance(eTargetVersion, _stTrendStorageFileName);

            if (null != trendStorageUpdater)
            {
                Add(trendStorageUpdater);
            }
        }

        internal void AddTblTrendDataEnlarger(int iCountColumnsCurr, int iCountColumnsMax)
        {
            // !!!important: this may only be called once!!!
            Debug.Assert(!_bTblTrendDataEnlargerAdded, "AddTblTrendDataEnlarger can be only called once");

            StorageUpdater.ITrendStorageUpdater trendStorageUpdater = StorageUpdater.TrendStorageUpdaterFactory.Instance.CreateInstance(_stTrendStorageFileName, iCountColumnsCurr, iCountColumnsMax);
            Add(trendStorageUpdater);

            _bTblTrendDataEnlargerAdded = true;
        }

        internal void AddTblVersionUpdater()
        {
            StorageUpdater.ITrendStorageUpdater trendStorageUpdater = StorageUpdater.TrendStorageUpdaterFactory.Instance.CreateVersionUpdater(_stTrendStorageFileName);
            Add(trendStorageUpdater);
        }

        private void Add(StorageUpdater.ITrendStorageUpdater trendStorageUpdater)
        {
            bool bAddUpdate = false;

            ETrendStorageVersions eTargetVersion = trendStorageUpdater.TargetVersion;

            // Undefined updaters are not deduplicated and are never entered in the dictionary.
            if (ETrendStorageVersions.Undefined == eTargetVersion)
            {
                bAddUpdate = true;
            }
            else
            {
                // A second updater for a version that is already present is silently dropped.
                bAddUpdate = !_htVersionModifyingUpdater.ContainsKey(eTargetVersion);
            }

            if (bAddUpdate)
            {
                _lstUpdater.Add(trendStorageUpdater);
                if (ETrendStorageVersions.Undefined != eTargetVersion)
                {
                    _htVersionModifyingUpdater.Add(eTargetVersion, trendStorageUpdater);
                }
            }
        }

        // ensures that all updaters up to and including the newest are added
        internal void AddMissingUpdaters(ETrendStorageVersions versionCurrent)
        {
            // Gaps are filled only when at least one updater is already present, so an empty
            // bundle stays empty and the file is left unchanged.
            if (ContainsUpdates)
            {
                ETrendStorageVersions versionNewest = ETrendStorageVersions.Version6_TblTrendConfiguration;
                if (versionCurrent < versionNewest)
                {
                    // Steps the enum value by one from the version after versionCurrent up to
                    // Version6_TblTrendConfiguration and requests each value that has no updater
                    // yet; with versionCurrent at Version6 or above, nothing is added.
                    for (ETrendStorageVersions version = versionCurrent + 1; version <= versionNewest; version++)
                    {
                        if (!_htVersionModifyingUpdater.ContainsKey(version))
                        {
                            this.Add(version);
                        }
                    }
                }
            }
        }

        internal bool ContainsUpdates
        {
            get
            {
                return 0 < _lstUpdater.Count;
            }
        }

        internal void SortUpdates()
        {
            if (ContainsUpdates)
            {
                // List.Sort is not stable, so updaters with the same TargetVersion, such as
                // several Undefined ones, may not keep the order they were added in.
                _lstUpdater.Sort(new TrendStorageUpdaterComparer());
            }
        }

        internal ICollection<StorageUpdater.ITrendStorageUpdater> Updates
        {
            get
            {
                // Returns the internal list itself, so changes the caller makes to the collection
                // change the bundle.
                return _lstUpdater;
            }
        }
    }
}
