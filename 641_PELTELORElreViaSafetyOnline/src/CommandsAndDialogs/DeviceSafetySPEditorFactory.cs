/*
 * Device editor factory that claims any device object with at least one sub-object whose type
 * implements ISafetyPlcLogicObject. GetMatch and Create both run the same sub-object scan.
 * GetMatch reports a match score, and Create builds a SafetySPConnectorEditor for a matching
 * device or returns null.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs
{
    [TypeGuid("{E721FA00-CFE1-4dbd-A848-1CEB3350B218}")]
    public class DeviceSafetySPEditorFactory : IDeviceEditorFactory
    {

        public DeviceSafetySPEditorFactory()
        {
        }

        /// <summary>
        /// Scores 1000 for a safety PLC device and -1 for any other device.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject)
        {
            var mo = ((IObject)deviceObject).MetaObject;
            if (IsSafetyPlcDevice(((IObject)deviceObject).MetaObject))
            {
                return 1000;
            }
            return -1;
        }

        /// <summary>
        /// Returns null for devices that GetMatch would score -1. The paramFilter is passed on to
        /// the editor.
        /// </summary>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            if (IsSafetyPlcDevice(((IObject)deviceObject).MetaObject))
            {
                return new SafetySPConnectorEditor(deviceObject, paramFilter);
            }

            return null;
        }

        /// <summary>
        /// Walks the device's sub-object GUIDs, loads each stub from the object manager and checks
        /// its type by interface full name. A null sub-object array gives false. A device with two
        /// matching sub-objects counts 2 and still returns true.
        /// </summary>
        private static bool IsSafetyPlcDevice(IMetaObject moDev)
        {
            Debug.Assert(moDev != null);

            Guid[] subObjects = moDev.SubObjectGuids;

            int safetyPLCInside = 0;
            if (subObjects != null)
            {
                foreach (Guid subObject in subObjects)
                {
                    IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moDev.ProjectHandle, subObject);
                    Debug.Assert(subStub != null);
                    if (ReflectionHelper.CheckImplementsInterface(subStub.ObjectType, typeof(PELTELOR.ElreVia.Safety.ISafetyPlcLogicObject).FullName))
                    {
                        safetyPLCInside++;
                    }
                }
            }
            return safetyPLCInside != 0;
        }
    }
}
