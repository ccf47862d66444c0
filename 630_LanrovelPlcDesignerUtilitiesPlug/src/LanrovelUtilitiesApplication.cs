using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Resolves the applications of a PLC device and checks whether an application is the parent of an object.
    /// </summary>
    internal class LanrovelUtilitiesApplication : ILanrovelUtilitiesApplication
    {
        /// <summary>
        /// All applications of the primary project that run on the given PLC device, in project order.
        /// </summary>
        public List<IApplicationObject> GetApplications(Guid guidPlcDevice)
        {
            List<IApplicationObject> applications = new List<IApplicationObject>();
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return applications;
            }

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (IMetaObjectStub stub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(nProjectHandle, typeof(IApplicationObject)))
            {
                IApplicationObject application = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object as IApplicationObject;
                if (application != null && application.DeviceGuid == guidPlcDevice)
                {
                    applications.Add(application);
                }
            }
            return applications;
        }

        public bool IsApplicationParent(Guid guidApplication, IMetaObject mo)
        {
            return mo != null && IsApplicationParent(guidApplication, mo.ProjectHandle, mo.ParentObjectGuid);
        }

        public bool IsApplicationParent(Guid guidApplication, IMetaObjectStub mos)
        {
            return mos != null && IsApplicationParent(guidApplication, mos.ProjectHandle, mos.ParentObjectGuid);
        }

        /// <summary>
        /// Walks up the object tree from the given parent; true when the application is met on the way.
        /// </summary>
        private static bool IsApplicationParent(Guid guidApplication, int nProjectHandle, Guid guidParent)
        {
            while (guidParent != Guid.Empty)
            {
                if (guidParent == guidApplication)
                {
                    return true;
                }
                guidParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent).ParentObjectGuid;
            }
            return false;
        }
    }
}
