/*
 * Keeps copies of CIPEDSFile objects keyed by lower-cased file path, and clears all of them
 * whenever a device description is installed, updated or uninstalled. AddToCache arms a one-shot
 * timer at half the caching time. Each tick removes entries idle at least that long, except the
 * one last asked for through TryGetEDS, and re-arms the timer only while more than one entry
 * remains. All dictionary access locks on the dictionary, since the timer callback runs on a
 * thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class EdsCache
    {
        readonly Dictionary<string, EdsCacheInfo> _cache = new Dictionary<string, EdsCacheInfo>();
        readonly System.Threading.Timer _timer;

        bool _timerStarted;
        TimeSpan _cachingTime;

        /// <summary>
        /// Holds the reference last passed to TryGetEDS, whether hit or miss. It is compared by
        /// reference and keeps that entry from eviction.
        /// </summary>
        IRepositoryFileReference2 _lastFileRef;

        public EdsCache(TimeSpan cachingTime)
        {
            _lastFileRef = null;
            ((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionInstalled += OnDeviceRepositoryChanged;
            ((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionUpdated += OnDeviceRepositoryChanged;
            ((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionUninstalled += OnDeviceRepositoryChanged;

            _cachingTime = cachingTime;
            _timer = new System.Threading.Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        void OnTimerTick(object state)
        {
            lock (_cache)
            {
                // With one minute of caching the tick comes every 30 s, so an entry last read 45 s
                // ago survives one tick and goes at the next.
                foreach (var key in _cache.Where(pair => ((DateTime.Now.Subtract(pair.Value.LastAccess) >= _cachingTime) && (pair.Value.FileRef != _lastFileRef))).Select(pair => pair.Key).ToList())
                {
                    _cache.Remove(key);
                }

                if (_cache.Count > 1)
                {
                    _timer.Change((int)(_cachingTime.TotalMilliseconds / 2), Timeout.Infinite);
                    _timerStarted = true;
                }
                else
                {
                    // With one entry or none, the timer stays stopped until AddToCache arms it
                    // again.
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    _timerStarted = false;
                }
            }
        }

        public void AddToCache(IRepositoryFileReference2 fileRef, CIPEDSFile EDS)
        {
            // Stores a clone rather than the caller's object, and TryGetEDS likewise hands out
            // clones.
            EdsCacheInfo edsInfo = new EdsCacheInfo(fileRef, EDS.Clone() as CIPEDSFile);
            lock (_cache)
            {
                _cache[edsInfo.FileRef.GetFilePath.ToLowerInvariant()] = edsInfo;
                if(!_timerStarted)
                {
                    _timer.Change((int)(_cachingTime.TotalMilliseconds / 2), Timeout.Infinite);
                    _timerStarted = true;
                }
            }
        }

        public bool TryGetEDS(IRepositoryFileReference2 fileRef, out CIPEDSFile EDS)
        {
            bool retVal = false;
            EdsCacheInfo info = null;
            EDS = null;
            lock (_cache)
            {
                if (_cache.TryGetValue(fileRef.GetFilePath.ToLowerInvariant(), out info))
                {
                    EDS = info.EDS.Clone() as CIPEDSFile;
                    info.LastAccess = DateTime.Now;
                    retVal = true;
                }

                _lastFileRef = fileRef;
            }

            return retVal;
        }


        void OnDeviceRepositoryChanged(object sender, DeviceRepositoryEventArgs e)
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }
    }

    public class EdsCacheInfo
    {
        public EdsCacheInfo(IRepositoryFileReference2 fileRef, CIPEDSFile EDS)
        {
            LastAccess = DateTime.Now;
            this.EDS = EDS;
            
            this.FileRef = fileRef;
        }

        public DateTime LastAccess { get; set; }
        public IRepositoryFileReference2 FileRef { get; private set; }
        public CIPEDSFile EDS { get; private set; }
    }
}
