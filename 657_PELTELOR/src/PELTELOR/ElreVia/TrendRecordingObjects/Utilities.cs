/*
 * Helper routines shared by the trend recording objects. They convert a recording interval into a
 * cycle count, read target settings of the device that owns an object, find library versions in
 * the active visualization profile, walk the object tree up to a device or down to managers, and
 * handle a temporary folder and auth files. Most methods resolve everything through APEnvironment
 * on each call; the only cached value is the GUID naming the temporary folder. Device lookups
 * share one pattern: find the owning device, prefer DeviceIdentificationNoSimulation when the
 * device implements IDeviceObject5, then ask the target settings manager for that identification's
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal static class Utilities
    {
        /// <summary>
        /// Calculates EveryNCycles value for the given unit value and unit type.
        /// </summary>
        internal static void CalculateValueEveryNCycles(uint IntervalTimeValue,
            ETimeUnits IntervalTimeUnit,
            out uint uiNewEveryNCycles)
        {
            // The result counts 10 ms cycles: 250 ms gives 25, 2 s gives 200 and 3 min gives
            // 18000. Integer division drops remainders, so 5 ms gives 0. All arithmetic is uint,
            // so values above 497 days (8,640,000 cycles per day) exceed its range.
            switch (IntervalTimeUnit)
            {
                case ETimeUnits.etsMillisecond:
                    uiNewEveryNCycles = IntervalTimeValue / 10;
                    break;

                case ETimeUnits.etsSecond:
                    uiNewEveryNCycles = IntervalTimeValue * 100;
                    break;

                case ETimeUnits.etsMinute:
                    uiNewEveryNCycles = IntervalTimeValue * 100 * 60;
                    break;

                case ETimeUnits.etsHour:
                    uiNewEveryNCycles = IntervalTimeValue * 100 * 60 * 60;
                    break;

                case ETimeUnits.etsDay:
                    uiNewEveryNCycles = IntervalTimeValue * 100 * 60 * 60 * 24;
                    break;

                // Any other unit passes the value through unchanged.
                default:
                    uiNewEveryNCycles = IntervalTimeValue;
                    break;
            }
        }

        public static Version GetCurrentVisuElemBaseVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElemBase");
        }

        /// <summary>
        /// Returns the version of the first library in the active visualization profile whose
        /// company and title match, ignoring case. The result is null when there is no active
        /// profile or no library matches.
        /// </summary>
        internal static Version GetCurrentVisuLibVersion(string company, string title)
        {
            PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile currentVisuProfile;
            currentVisuProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            if (currentVisuProfile == null)
                return null;

            foreach (PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationLibrary lib in currentVisuProfile.Libraries)
            {
                if (lib.Company.Equals(company, StringComparison.OrdinalIgnoreCase)
                    && lib.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                    return lib.Version;
            }

            return null;
        }

        /// <summary>
        /// Returns false when trendrecording\disabled is not registered. Otherwise the answer comes
        /// from the device that owns obj, falling back to the setting's default.
        /// </summary>
        internal static bool IsTrendRecordingDisabled(IObject obj)
        {
            bool disabled = false;
            IRegisteredTargetSetting targetSetting = LocalTargetSettings.TrendRecordingDisabled;
            if (targetSetting != null)
            {
                disabled = IsTargetSettingKeySet(obj, targetSetting);
            }
            return disabled;
        }

        private static bool IsTargetSettingKeySet(IObject obj, IRegisteredTargetSetting targetSetting)
        {
            // The registered default stays the answer whenever obj has no owning device or any
            // step inside the try throws.
            bool disabled = (bool)targetSetting.DefaultValue;

            try
            {
                IMetaObjectStub parentDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle,
                    obj.MetaObject.ObjectGuid,
                    typeof(IDeviceObject));
                if (parentDevice != null)
                {
                    IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(parentDevice.ProjectHandle, parentDevice.ObjectGuid).Object;
                    IDeviceObject5 device5 = device as IDeviceObject5;
                    IDeviceIdentification devId = null;
                    // Devices implementing IDeviceObject5 supply the identification without
                    // simulation; other devices fall back to DeviceIdentification.
                    if (device5 == null)
                        devId = device.DeviceIdentification;
                    else
                        devId = device5.DeviceIdentificationNoSimulation;
                    disabled = targetSetting.GetBoolValue(APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId));
                }
            }
            catch { } // mute to ignore when TargetsetingsMgr is not attached

            return disabled;
        }

        /// <summary>
        /// Makes the same identification choice as IsTargetSettingKeySet, but without a try, so
        /// failures reach the caller.
        /// </summary>
        private static ITargetSettings GetTargetSettingsByDevice(IDeviceObject device)
        {
            IDeviceObject5 device5 = device as IDeviceObject5;
            IDeviceIdentification devId = null;
            if (device5 == null)
                devId = device.DeviceIdentification;
            else
                devId = device5.DeviceIdentificationNoSimulation;
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
        }

        /// <summary>
        /// For callers that need only the value; the comparison flag is discarded.
        /// </summary>
        internal static int GetTargetSettingIntValue(IDeviceObject device, IRegisteredTargetSetting targetSetting)
        {
            bool dummy;
            return GetTargetSettingIntValue(device, targetSetting, out dummy);
        }

        /// <summary>
        /// differentThanDefault is true when the device's value differs from the registered default
        /// cast to int, e.g. value 20 with default 10 gives true.
        /// </summary>
        internal static int GetTargetSettingIntValue(IDeviceObject device, IRegisteredTargetSetting targetSetting, out bool differentThanDefault)
        {
            int value = targetSetting.GetIntValue(GetTargetSettingsByDevice(device));
            differentThanDefault = !(value == (int)targetSetting.DefaultValue);
            return value;
        }
        /// <summary>
        /// Returns a page size only when the device and the pagesize setting exist,
        /// CompilerVersions.GE_V35_11_10 is true, and the device's settings implement
        /// ITargetSettings2. In every other case it returns null.
        /// </summary>
        internal static int? GetPageSize(IDeviceObject5 device)
        {
            int? returnSize = null;
            IRegisteredTargetSetting pagesize = LocalTargetSettings.Pagesize;
            if (device != null && pagesize != null && CompilerVersions.GE_V35_11_10)
            {
                IDeviceIdentification devId = device.DeviceIdentificationNoSimulation;
                if (devId != null)
                {
                    ITargetSettings2 customData = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId) as ITargetSettings2;
                    if (customData != null)
                    {
                        // An explicit entry in the device's settings wins: 4096 gives 4096, while
                        // 0 gives null, so zero always means no page size.
                        if (customData.HasSetting(pagesize.Path))
                        {
                            int size = pagesize.GetIntValue(customData);
                            if (size != 0)
                                returnSize = size;
                        }
                        else
                        {
                            // Without an explicit entry, the registered default is used only if it
                            // is an int and the device description's runtime version is at least
                            // the setting's RuntimeVersion.
                            Version rtsVersion = DownloadTransferHelper.GetRtsVersionFromDevdesc(device.MetaObject.ObjectGuid);
                            if (pagesize.DefaultValue != null && pagesize.DefaultValue is int 
                                && rtsVersion >= pagesize.RuntimeVersion)
                            // default present and version higher than supported version
                            {
                                int size = (int)pagesize.DefaultValue;    
                                if (size != 0)
                                    returnSize = size;
                            }
                        }
                    }
                }
            }
            return returnSize;
        }

        /// <summary>
        /// Lazy depth-first walk below parentObject, which is itself excluded. Each child is
        /// yielded before its own descendants, and the walk descends into every child whether it
        /// matches T or not. Say SubObjectGuids lists A (matching) then C (not matching), and C
        /// holds B (matching): enumeration yields A, then B. Nothing is read until enumerated, and
        /// each level adds a nested iterator.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> CollectChildObjectsOfTypeRec<T>(int projectHandle, Guid parentObject)
        {
            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObject);
            foreach (Guid childGuid in parent.SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childGuid);
                if (typeof(T).IsAssignableFrom(child.ObjectType))
                    yield return child;
                foreach (IMetaObjectStub objFromSubtree in CollectChildObjectsOfTypeRec<T>(projectHandle, childGuid))
                {
                    yield return objFromSubtree;
                }
            }
        }


        /// <summary>
        /// Copying into a list makes the whole subtree be read at call time rather than on
        /// enumeration.
        /// </summary>
        internal static IList<IMetaObjectStub> CollectPrimProjectTrendRecMgr(Guid deviceObject)
        {
            // Debug.Assert is removed in release builds, where a missing primary project throws a
            // NullReferenceException at PrimaryProject.Handle instead.
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

            return new List<IMetaObjectStub>(CollectChildObjectsOfTypeRec<TrendRecordingManagerObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObject));
        }

        /// <summary>
        /// Returns the path of the generic temporary path used for all dynamitec activities. 
        /// (Redirected by the engine API)
        /// </summary>
        private static Lazy<Guid> s_tempFolderGuid = new Lazy<Guid>(() => Guid.NewGuid());
        /// <summary>
        /// The GUID is created on first access and then reused, so every call passes the same key
        /// to GetTempFolder.
        /// </summary>
        internal static string TemporaryPath
        {
            get
            {
                return APEnvironment.Engine.TemporaryFileService.GetTempFolder(s_tempFolderGuid.Value.ToString());
            }
        }
        
        /// <summary>
        /// Deletes the authentication file from the specified path. 
        /// If the file is removed by some other thread or the path does not exist, does nothing.
        /// </summary>
        /// <param name="path">The path to the auth file.</param>
        internal static void SafeDeleteTempAuthFile(string path)
        {
            // The assert acts only in debug builds; release builds pass an empty path on to
            // AuthFile.
            Debug.Assert(!string.IsNullOrEmpty(path), "!string.IsNullOrEmpty(path)");

            try
            {
                // Exceptions from either call are swallowed, so a delete that fails for any
                // reason, not only a missing file, goes unreported.
                if (AuthFile.Exists(path))
                {
                    AuthFile.Delete(path);
                }
            }
            catch { } // must not crash, but no specific handling desired

        }

        /// <summary>
        /// Check object version in compare to FENVAVEL version for implemented functionality.
        /// </summary>
        /// <param name="info">The other object may contain the version info of this obj.</param>
        /// <param name="obj">The object we want to maybe reduce backwards compatibility for.</param>
        /// <param name="compareVersion"> The version to check against.</param>
        public static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version compareVersion)
        {
            System.Version objVersion = info != null ? info.GetTargetVersion(obj) : null;
            if (objVersion != null)
                return objVersion < compareVersion;
            return false;
        }

        /// <summary>
        /// The walk starts at the object itself, so passing a device GUID returns that device's own
        /// stub. It climbs parent links until it finds a device or reaches a root with an empty
        /// parent GUID; a root that is not a device gives null.
        /// </summary>
        public static IMetaObjectStub GetParentDeviceObjectStub(int nProjectHandle, Guid gdChildObject)
        {
            IMetaObjectStub currentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChildObject);
            while (!typeof(IDeviceObject).IsAssignableFrom(currentObject.ObjectType)
                   && (currentObject.ParentObjectGuid != Guid.Empty))
            {
                currentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, currentObject.ParentObjectGuid);
            }
            if (typeof(IDeviceObject).IsAssignableFrom(currentObject.ObjectType))
                return currentObject;
            return null;
        }

        public static IDeviceIdentification GetParentDeviceIdentification(int projectHandle, Guid childObject)
        {
            IMetaObjectStub parentDevice = GetParentDeviceObjectStub(projectHandle, childObject);
            if (parentDevice == null)
                return null;

            // The first property implementing IDeviceProperty supplies the result, even if its
            // identification is null.
            foreach (IObjectProperty property in parentDevice.Properties)
            {
                IDeviceProperty deviceProperty = property as IDeviceProperty;
                if (deviceProperty != null)
                {
                    return deviceProperty.DeviceIdentification;
                }
            }

            // this case is intended for more-core devices where the devices do not
            // result in compile. Then the the identification property remains empty. 
            // (instead the target profile is applied)
            IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(parentDevice.ProjectHandle, parentDevice.ObjectGuid).Object;
            Debug.Assert(deviceObject != null);

            // Uses the same IDeviceObject5 preference as GetTargetSettingsByDevice.
            IDeviceObject5 device5 = deviceObject as IDeviceObject5;
            if (device5 != null)
            {
                return device5.DeviceIdentificationNoSimulation;
            }

            return deviceObject.DeviceIdentification;
        }
    }
}
