/*
 * Base for trend recording objects that keeps the owning meta object and looks up the application
 * and device above it in the project tree.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>
    /// Abstract base class that carries out the logic for the individual object classes.
    /// </summary>
    internal abstract class AbstractTrendRecordingObject: GenericObject2
    {

        #region Properties
        protected IMetaObject _metaObject;

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// MetaObject must be set first, because both lookups start from its project handle and
        /// guid. The outputs stay Guid.Empty and null when no owning device or application is
        /// found.
        /// </summary>
        protected void GetParentObjects(out Guid deviceGuid, out IMetaObjectStub mosAppl)
        {
            deviceGuid = Guid.Empty;
            mosAppl = null;

            mosAppl = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));

            IMetaObjectStub mosDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IDeviceObject));

            if (mosDevice != null)
            {
                deviceGuid = mosDevice.ObjectGuid;
            }
        }
        #endregion

    }
}
