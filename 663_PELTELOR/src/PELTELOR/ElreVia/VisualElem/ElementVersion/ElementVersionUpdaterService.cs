/*
 * Keeps an ordered table of known element versions, where each entry's index is the byte value
 * that the updaters and the conversion helpers work with. UpdateElementVersion finds the element's
 * index and runs every registered updater whose storage value lies in the direction of change,
 * upward or downward, and that accepts the element. It then writes back the version reached, using
 * Math.Max for upgrades and Math.Min for downgrades. IsToUpdate answers the profile-level question
 * of whether two profile versions fall into different ranges of the table. The updater list is
 * read lazily from APEnvironment and cached per instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementVersion.Impl;

namespace PELTELOR.ElreVia.VisualElem.ElementVersion
{
    [TypeGuid("{10282B0D-52EF-4F8D-BEF7-84A1804B57F8}")]
    public class ElementVersionUpdaterService : IElementVersionUpdaterService
    {
        /// <summary>
        /// Must stay sorted ascending: ToValue, ToVersion, LatestValue and IsToUpdate all treat the
        /// index as the version order, and index 0 stands for every version before the first real
        /// boundary.
        /// </summary>
        private static readonly Version[] _aVersions;

        static ElementVersionUpdaterService()
        {
            // Entries are only appended, so existing indexes keep their meaning; LatestValue
            // follows from the length.
            _aVersions = new Version[]
                            {
                                new Version( 0,  0,  0,  0), // Versions before Version 3.5.15
                                new Version( 3,  5, 15,  0)  // 3.5.15
                                // New Versions will be add here!
                            };
        }

        /// <summary>
        /// Returns early when the profile version equals the element version or is null, when
        /// upgrading an element already at the newest entry, or when the profile is below the first
        /// boundary and the element is still at index 0.
        /// </summary>
        internal void UpdateElementVersion(GenericVisualElem visualElem, Version visuProfileVersion)
        {
            Version elemVersion = visualElem.ElementVersion;
            
            // no update, nothing to do
            if (elemVersion == visuProfileVersion || visuProfileVersion == null)
                return;

            // Any case that is not an upgrade is handled as a downgrade, so updaters are then
            // asked to undo steps.
            bool incr = visuProfileVersion > elemVersion;

            // no update, nothing to do
            if (visuProfileVersion > elemVersion && elemVersion == _aVersions[LatestValue])
                return;

            // no update, nothing to do
            if (visuProfileVersion < _aVersions[1] && elemVersion == _aVersions[0])
                return;

            // An element version missing from the table maps to 0xFF here, after a Debug.Fail.
            var btElementVersion = ToValue(visualElem.ElementVersion);
            // Starts at the element's own index; each applied updater can move it toward its
            // storage value.
            var btCurrentVersion = btElementVersion;

            foreach (var elemVersionUpdater in Updater)
            {
                // Example upgrade: the element is at 0, the profile is 3.5.15 and an updater has
                // storage 1, so 1 > 0 and it runs; the current value becomes max(0,1)=1, which is
                // 3.5.15. For a downgrade from 1, storage 1 passes 1 <= 1, and the value becomes
                // min(1,0)=0.
                if (IsVersionRelevantForUpdater(btElementVersion, elemVersionUpdater.StorageValue, incr)
                    && elemVersionUpdater.IsElementToUpdate(visualElem))
                {
                    elemVersionUpdater.PerformUpdate(visualElem, incr);
                    btCurrentVersion = UpdateCurrentValue(btCurrentVersion, elemVersionUpdater.StorageValue, incr);
                }
            }

            // The result depends only on the max or min of the values applied, not on the order in
            // which the updaters are enumerated.
            visualElem.ElementVersion = ToVersion(btCurrentVersion);
        }

        /// <summary>
        /// The Cast sequence is stored, not a materialized list, so it is enumerated again on every
        /// update; an entry that is not a BaseElementVersionUpdater throws InvalidCastException
        /// during that enumeration.
        /// </summary>
        internal IEnumerable<BaseElementVersionUpdater> Updater
        {
            get
            {
                if (_updater == null)
                    _updater = APEnvironment.ElementVersionUpdaters.Cast<BaseElementVersionUpdater>();

                return _updater;
            }
        }
        private IEnumerable<BaseElementVersionUpdater> _updater;

        /// <summary>
        /// For a downgrade, btStorageValue - 1 is an int, so storage 0 gives -1, which the byte
        /// cast wraps to 255 in the default unchecked context; Math.Min then leaves the current
        /// value unchanged.
        /// </summary>
        internal static byte UpdateCurrentValue(byte btCurrentValue, byte btStorageValue, bool bIncrVersion)
        {
            if (bIncrVersion)
                return Math.Max(btCurrentValue, btStorageValue);
            else
                return Math.Min(btCurrentValue, (byte)(btStorageValue - 1));
        }

        /// <summary>
        /// Upgrades run updaters strictly above the element's index, and downgrades run those at or
        /// below it, so the step that introduced the element's own version is undone too.
        /// </summary>
        internal static bool IsVersionRelevantForUpdater(byte btElementValue, byte btStorageValue, bool bIncrVersion)
        {
            if (bIncrVersion)
                return btStorageValue > btElementValue;
            else
                return btStorageValue <= btElementValue;
        }

        /// <summary>
        /// Any index past the table, including the 0xFF from ToValue, becomes the _vsUnknown
        /// sentinel.
        /// </summary>
        internal static Version ToVersion(byte btValue)
        {
            if (btValue > _aVersions.Length - 1)
                return _vsUnknown;
            else
                return _aVersions[btValue];
        }
        private static readonly Version _vsUnknown = new Version(9999, 9999, 9999, 9999);

        /// <summary>
        /// Uses a linear search with Version equality, so only an exact four-part match is found.
        /// </summary>
        internal static byte ToValue(Version version)
        {
            for (int i = 0; i < _aVersions.Length; i++)
            {
                if (_aVersions[i] == version)
                    return (byte)i;
            }

            Debug.Fail($"Unknown version updating the element version! Version: {version}");

            return 0xFF;
        }

        internal static byte LatestValue => (byte)(_aVersions.Length - 1);

        public bool IsToUpdate(Version oldVisuProfileVersion, Version newVisuProfileVersion)
        {
            Version vNonVisuElemBaseUpd = _aVersions[1];
            if (oldVisuProfileVersion < vNonVisuElemBaseUpd
                && newVisuProfileVersion < vNonVisuElemBaseUpd)
                return false;

            Version vLatest = _aVersions[LatestValue];
            if (oldVisuProfileVersion > vLatest
                && newVisuProfileVersion > vLatest)
                return false;

            // Ordering the pair means the loop only has to locate the lower version's range; a
            // lower version at or above the last entry matches no range and yields false.
            Version versionFirst, versionSecond;
            if (oldVisuProfileVersion < newVisuProfileVersion)
            {
                versionFirst = oldVisuProfileVersion;
                versionSecond = newVisuProfileVersion;
            }
            else
            {
                versionFirst = newVisuProfileVersion;
                versionSecond = oldVisuProfileVersion;
            }

            // Versions: 0.0.0.0 | 3.5.15.0 | ...

            for (int i = 1; i < _aVersions.Length; i++)
            {
                var start = _aVersions[i - 1]; // inklusive
                var end = _aVersions[i]; // exklusive

                if (start <= versionFirst && versionFirst < end)
                {
                    // update is only needed if the other version is not also inside this range
                    if (!(start <= versionSecond && versionSecond < end))
                        return true;
                }
            }

            return false;
        }
    }
}
