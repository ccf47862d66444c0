/*
 * Answers tree questions for the mapping editor. It walks up the project's objects through the
 * parent guid of each meta stub until the empty guid. It finds mapping editor objects below an
 * application and the device that holds an object. From the device's description it picks the
 * additional XML files whose root is a UANodeSet and turns each model in them into a base model
 * entry with its required models. GetModelDataFromDevDesc drives that chain: file lookup, device
 * lookup, then node set check. All entry points that take no handle use the primary project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using OpcUaMappingEditor.Persistence.Implementation;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    /// <summary>
    /// Object tree lookups of the plug-in.
    /// </summary>
    internal abstract class Helper
    {
        /// <summary>
        /// Whether the object lies below the object with the given guid, at any depth.
        /// </summary>
        public static bool IsChildOfObject(Guid guidParent, IMetaObjectStub metaObjectStub)
        {
            // The walk starts at the parent, so an object is not its own child. Example: C below B
            // below A, with guidParent A, checks B and then A, and returns true.
            for (Guid guid = metaObjectStub.ParentObjectGuid; guid != Guid.Empty;
                 guid = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, guid).ParentObjectGuid)
            {
                if (guid == guidParent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The device that holds the object: the object itself or its nearest device parent; null
        /// when none is.
        /// </summary>
        public static IDeviceObject GetPlc(int projectHandle, Guid objectGuid)
        {
            // The walk starts at the object itself, so a device object returns itself. Otherwise
            // it returns the first device found going up.
            for (Guid guid = objectGuid; guid != Guid.Empty; guid = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ParentObjectGuid)
            {
                // A null read result fails the pattern, and the walk goes on to the parent.
                if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object is IDeviceObject device)
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// The mapping editor objects below the application in the primary project.
        /// </summary>
        public static List<IMappingEditorObject> GetMappingEditorObjectsFromApplication(Guid applicationGuid)
        {
            // The primary project is used whatever project holds the application.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Every stub of the type gets a full ancestor walk. Stubs that do not read as a
            // mapping editor object are dropped.
            return APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IMappingEditorObject))
                .Where(stub => IsChildOfObject(applicationGuid, stub))
                .Select(stub => APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid)?.Object as IMappingEditorObject)
                .Where(mappingEditorObject => mappingEditorObject != null)
                .ToList();
        }

        /// <summary>
        /// The information model files that the device description of the object's device offers:
        /// its additional XML files whose root is a UANodeSet. False when the object has no device.
        /// </summary>
        public static bool GetAllInfoModelFileNamesFromDevice(Guid objectGuid, out List<IRepositoryFileReference2> infoModelFileNames)
        {
            // The out list is always non-null, even when false is returned.
            infoModelFileNames = new List<IRepositoryFileReference2>();
            // No device, no device info or no additional files all lead to false.
            var files = GetPlc(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid)?.DeviceInfo?.AdditionalFiles;
            if (files == null)
            {
                return false;
            }

            // Only file references that implement the second interface and point to a node set are
            // kept.
            foreach (string key in files.FileRefKeys)
            {
                if (files[key] is IRepositoryFileReference2 file && IsNodeSetFile(file.GetFilePath))
                {
                    infoModelFileNames.Add(file);
                }
            }
            return true;
        }

        private static bool IsNodeSetFile(string path)
        {
            // The file must exist and end in ".xml" in any case.
            if (!File.Exists(path) || !string.Equals(Path.GetExtension(path), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                using (var reader = XmlReader.Create(path))
                {
                    // MoveToContent skips the declaration, comments and white space. Only the
                    // root's local name is compared, so any namespace passes, and malformed XML
                    // gives false.
                    return reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "UANodeSet";
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// The base models that the controller offers: each model of its information model files,
        /// with the models it requires.
        /// </summary>
        public static BaseModelDataControllerWithDependencies[] GetModelDataFromDevDesc(Guid objectGuid)
        {
            var result = new List<BaseModelDataControllerWithDependencies>();
            // A missing device gives an empty array rather than null.
            if (!GetAllInfoModelFileNamesFromDevice(objectGuid, out var infoModelFileNames))
            {
                return result.ToArray();
            }

            var persistence = new InformationModelPersistence();
            foreach (var file in infoModelFileNames)
            {
                // Each file is read and imported whole. A null import result contributes no
                // models.
                var nodeSet = persistence.ImportUaNodeSet(File.ReadAllText(file.GetFilePath));
                foreach (var model in nodeSet?.Models ?? Array.Empty<OpcInformationModel.ModelTableEntry>())
                {
                    // One entry is made per model in the file's model table. ModelId repeats the
                    // model uri, and the source is fixed as internal on the controller and not yet
                    // inserted.
                    result.Add(new BaseModelDataControllerWithDependencies
                    {
                        ModelId = model.ModelUri,
                        FileName = file.Name,
                        FullFileName = file.GetFilePath,
                        ModelUri = model.ModelUri,
                        Version = model.Version,
                        SourceBaseModel = BaseModelData.SourceBaseModelNodeSet.InternalOnController,
                        Using = BaseModelData.UsingSource.NotInserted,
                        RequiredModels = (model.RequiredModel ?? Array.Empty<OpcInformationModel.ModelTableEntry>())
                            .Select(required => new BaseModelDataWithDependencies.UriVersion { Uri = required.ModelUri, Version = required.Version })
                            .ToArray(),
                    });
                }
            }
            return result.ToArray();
        }
    }
}
