using System;
using System.Collections.Generic;

using ELREVIA.InstallerIntegration;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Provides an IRequiredTypeGuidProvider which returns all types provided by the types which are referenced by 'static' properties in the target settings
    /// </summary>
    [TypeGuid("{3368BF2B-325E-435F-A653-5C9321154DD5}")]
    public class CompilationRelevantRequiredTypeGuidProvider : IRequiredTypeGuidProvider2
    {
        private static readonly Guid RISC_FRONTEND_GUID = Guid.Parse("901DECDD-9EB4-4a5b-951F-42FB21B27718");

        /// <summary>
        /// Returns the set of types (guids of the types) which are referenced by 'static' properties in the target settings of all device objects of the specified project:
        /// the codegenerator guid, the backend guid (if the frontend is used) and the memory allocation callback.
        /// </summary>
        public IEnumerable<Guid> GetRequiredTypeGuids(int projectHandle)
        {
            // A set, so a code generator shared by several devices is reported once.
            HashSet<Guid> hsRequiredGuids = new HashSet<Guid>();

            foreach (IObject device in APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IDeviceObject)))
            {
                GetRequiredTypeGuids(device, hsRequiredGuids);
            }

            return hsRequiredGuids;
        }

        private void GetRequiredTypeGuids(IObject obj, HashSet<Guid> hsRequiredGuids)
        {
            IDeviceIdentification devIdent = (obj as IDeviceObject)?.DeviceIdentification;
            // Objects that are not device objects, or have no identification, add nothing.
            if (devIdent == null) return;

            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
            // Devices without known target settings add nothing.
            if (ts == null) return;

            //codegeneratorguid
            string strCodegeneratorGuid = LocalTargetSettings.CodegeneratorGuid.GetStringValue(ts);
            AddGuidFromDeviceDescriptionToHashSet(strCodegeneratorGuid, hsRequiredGuids);

            // If the frontend is used, add information about required codegenerator extensions
            Guid guidCodegeneratorExtension;
            // The backend only counts when the code generator is exactly the frontend; an
            // unparseable code generator string skips this step without error.
            if (Guid.TryParse(strCodegeneratorGuid, out guidCodegeneratorExtension) && guidCodegeneratorExtension == RISC_FRONTEND_GUID)
            {
                //backendguid
                string strBackendGuid = LocalTargetSettings.BackendGuid.GetStringValue(ts);
                AddGuidFromDeviceDescriptionToHashSet(strBackendGuid, hsRequiredGuids);
            }

            //memory callback
            string strMemoryAllocationCallback = LocalTargetSettings.MemoryAllocationCallback.GetStringValue(ts);
            // The memory allocation callback is added whatever the code generator is.
            AddGuidFromDeviceDescriptionToHashSet(strMemoryAllocationCallback, hsRequiredGuids);

        }

        /// <summary>
        /// Returns the set of types (guids of the types) which are referenced by 'static' properties in the target settings of the specified device object:
        /// the codegenerator guid, the backend guid (if the frontend is used) and the memory allocation callback.
        /// </summary>
        public IEnumerable<Guid> GetRequiredTypeGuids(IObject obj)
        {
            HashSet<Guid> hsRequiredGuids = new HashSet<Guid>();

            GetRequiredTypeGuids(obj, hsRequiredGuids);

            return hsRequiredGuids;
        }

        private void AddGuidFromDeviceDescriptionToHashSet(string stGuid, HashSet<Guid> hsGuids)
        {
            // Null, empty, badly formatted and all-zero values are dropped, so the result only
            // ever holds real GUIDs.
            if (!String.IsNullOrEmpty(stGuid))
            {
                try
                {
                    Guid tmpGuid = new Guid(stGuid);
                    if (Guid.Empty != tmpGuid)
                    {
                        hsGuids.Add(tmpGuid);
                    }
                }
                catch // ignore any exceptions when we try parse the guid defined in target settings
                {
                    // wrong format in devdesc, do not log it
                }
            }
        }
    }
}
