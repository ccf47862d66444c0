/*
 * Represents one CSV file identified by its name in the project tree. It finds the external file
 * objects with that name under an application's PLC device and checks whether a changed object
 * corresponds to such a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatOptDevices
{
    internal class ExternalCsvFile
    {
        public ExternalCsvFile(string nameInTree)
        {
            this.NameInTree = nameInTree;
        }

        public string NameInTree { get; }

        /// <summary>
        /// Finds the PLC device for the application, then keeps every external file object below it
        /// whose tree name matches; stubs that cannot be read are dropped.
        /// </summary>
        public List<IExternalFileObject> GetExternalsOfApplication(Guid appId, int projectHandle)
        {
            Guid plcDeviceId = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(appId).MetaObject.ObjectGuid;

            return APEnvironment.ObjectManagerUtilities
                                .GetAllMetaObjectStubs(projectHandle, typeof(IExternalFileObject), plcDeviceId)
                                .Where(e => e.Name == this.NameInTree)
                                .Select(stub => APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)?.Object)
                                .OfType<IExternalFileObject>()
                                .ToList();
        }

        /// <summary>
        /// Reads the changed object's tree name, then returns true if any external file object in
        /// the whole project carrying this file's tree name has a file ID equal to that name; a
        /// missing object or a blank name gives false.
        /// </summary>
        public bool IsSameCsvFile(Guid objectGuid, int projectHandle)
        {
            IExternalFileObject objectToCheck = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)?.Object as IExternalFileObject;

            if (objectToCheck == null)
            {
                return false;
            }

            string otherName = objectToCheck.MetaObject?.Name;

            if (string.IsNullOrWhiteSpace(otherName))
            {
                return false;
            }

            return APEnvironment.ObjectManagerUtilities
                                .GetAllMetaObjectStubs(projectHandle, typeof(IExternalFileObject))
                                .Where(e => e.Name == this.NameInTree)
                                .Select(stub => APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)?.Object)
                                .OfType<IExternalFileObject>()
                                .Select(e => (e.FileReference as IFileReference4)?.FileId)
                                .Where(e => !string.IsNullOrWhiteSpace(e))
                                .ToList()
                                .Any(e => e == otherName);
        }
    }
}
