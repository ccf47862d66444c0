/*
 * Looks up the EDS file reference that a connector's device object lists under a key, and builds
 * or fetches a CIPEDSFile for it through one cache shared by all callers.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class EDSHelper
    {
        /// <summary>
        /// Shared by every LoadEDSFile call; its timer may evict entries that have been idle for a
        /// minute.
        /// </summary>
        static EdsCache _cache = new EdsCache(TimeSpan.FromMinutes(1));

        public static bool HasEDSFile(IConnector con)
        {
            IRepositoryFileReference fileRef = null;
            IDeviceObject devObj = con.GetDeviceObject();
            if (devObj != null && devObj.DeviceInfo != null)
            {
                fileRef = devObj.DeviceInfo.AdditionalFiles["Common.File.EDS.NativeDescription"] as IRepositoryFileReference;
            }

            return fileRef != null;
        }

        public static CIPEDSFile LoadEDSFile(IConnector con)
        {
            return LoadEDSFile(con, "Common.File.EDS.NativeDescription");
        }

        public static CIPEDSFile LoadEDSFile(IConnector con, string fileKey)
        {
            CIPEDSFile eds = null;
            IDeviceObject devObj = con.GetDeviceObject();
            if (devObj != null && devObj.DeviceInfo != null)
            {
                IRepositoryFileReference2 fileRef = devObj.DeviceInfo.AdditionalFiles[fileKey] as IRepositoryFileReference2;
                // Without a repository reference there is no file path to key the cache on, so a
                // new file is built on every call.
                if (fileRef == null)
                    eds = new CIPEDSFile(con, fileKey);
                else if (!_cache.TryGetEDS(fileRef, out eds))
                {
                    eds = new CIPEDSFile(con, fileKey);
                    _cache.AddToCache(fileRef, eds);
                }
            }

            // Null when the connector has no device object or device info.
            return eds;
        }
    }
}
