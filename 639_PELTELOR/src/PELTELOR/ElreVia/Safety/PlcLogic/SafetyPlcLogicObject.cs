/*
 * Defines the safety PLC logic object that sits under a device, holds safety application objects
 * and builds a language model. The relationship checks decide placement: a parent must be a device
 * that lists this type's GUID among its functional child types and has no other logic child, and
 * children must be safety application types. It cannot be renamed and has an empty Namespace, and
 * GetLanguageModel turns the parent device's identification into XML registered with the language
 * model manager.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Safety.PlcLogic
{
    /// <summary>
    /// This GUID must match the one searched for in AcceptableAsParent; changing only one of them
    /// makes every device reject this object.
    /// </summary>
    [TypeGuid("{0DC0719E-4E0C-4e69-92C3-E0DB4A7735AA}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyPlcLogicObject : AbstractSafetyObject, ISafetyPlcLogicObject 
    {
        public SafetyPlcLogicObject() 
        {
        }

        #region functional relationships

        /// <summary>
        /// Checks in order: the parent must be an IDeviceObject2, its FunctionalChildrenTypeGuids
        /// must contain this type's GUID, and no existing child may be a PLC logic or safety PLC
        /// logic object; any failed check returns false.
        /// </summary>
        static internal bool AcceptableAsParent(IObject objPotParent)
        {
            IDeviceObject2 deviceObject2 = objPotParent as IDeviceObject2;
            if(deviceObject2 == null)
                return false;

            int i = Array.IndexOf(deviceObject2.FunctionalChildrenTypeGuids, new Guid("{0DC0719E-4E0C-4e69-92C3-E0DB4A7735AA}"));
            
            if(i < 0)
                return false;

            // Each existing child is resolved through the object manager, so a device that already
            // has a logic child of either kind refuses another.
            foreach(Guid guidChild in objPotParent.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub mdStubChild = APEnvironment.ObjectMgr.GetMetaObjectStub(objPotParent.MetaObject.ProjectHandle, guidChild);

                // accept only if there are no other plclogic objects
                if(typeof(IPlcLogicObject).IsAssignableFrom(mdStubChild.ObjectType))
                    return false;

                if(typeof(ISafetyPlcLogicObject).IsAssignableFrom(mdStubChild.ObjectType))
                    return false;
            }
           return true;
        }

        static internal bool AcceptableAsChildType(Type t)
        {
            return    (t != null) 
                    && typeof(ISafetyApplicationObject).IsAssignableFrom(t);
        }

        public override bool AcceptsParentObject(IObject objPotParent) 
        {
            return AcceptableAsParent(objPotParent);
        }

        public override bool AcceptsChildObject(Type typePotObject) 
        {
            return AcceptableAsChildType(typePotObject);
        }

        /// <summary>
        /// Returns -1 when the parent is null or not an IDeviceObject and 0 otherwise; the children
        /// are not examined, and neither the functional GUID list nor existing siblings are checked
        /// here.
        /// </summary>
        public override int CheckRelationships(IObject objPotParent, IObject[] childObjects) 
        {
            if (objPotParent == null) 
            {
                return -1;
            }

            if (!(objPotParent is IDeviceObject)) 
            {
                return -1;
            }

            return 0;
        }
        #endregion //functional relationships

        #region AbstractSafetyObject
        [SuppressMessage("AP.Naming","AvoidReservedWords", MessageId = "Namespace", 
            Justification = "In accordance with specified API in interface IObject")]
        public override Guid Namespace 
        {
            get 
            {
                return Guid.Empty;
            }
        }

        public override IUniqueIdGenerator UniqueIdGenerator 
        {
            get 
            {
                return null;
            }
        }

        /// <summary>
        /// Renaming is refused: CanRename is false, HandleRenamed throws if called anyway, and
        /// CheckName accepts every name.
        /// </summary>
        public override bool CanRename 
        {
            get 
            { 
                return false; 
            }
        }

        public override bool CheckName(string stName) 
        {
            return true;
        }

        public override void HandleRenamed() 
        {
            throw new SafetyException();
        }
        #endregion //AbstractSafetyObject

        #region ISafetyPlcLogicObject

        /// <summary>
        /// Returns null when no meta object is attached or it has no parent; otherwise the parent's
        /// name, read from its meta object stub by project handle and parent GUID.
        /// </summary>
        public string SafetyDeviceName 
        {
            get 
            {
                if(_metaObject == null) 
                {
                    return null;
                }
                if(_metaObject.ParentObjectGuid == Guid.Empty) 
                {
                    return null;
                }
               
                IMetaObjectStub parentDeviceMetaObjectStub;
                parentDeviceMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                return parentDeviceMetaObjectStub.Name;
            }
        }

        public string DeviceName 
        {
            get 
            {
                return SafetyDeviceName;
            }
        }

        #endregion
        #region ILanguageModelProvider

        /// <summary>
        /// Throws without a meta object, and returns an empty string for library projects or when
        /// the parent is missing or not a device. Otherwise it writes language-model (plclogic-id)
        /// containing application (plclogic) containing device-identification (type, target-id,
        /// version), wraps it in a TempLanguageModelProvider, hands that to the language model
        /// manager and returns the provider's result.
        /// </summary>
        public string GetLanguageModel() 
        {
            if(_metaObject == null) 
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            // Checked only in debug builds; in a release build a missing project fails with a
            // NullReferenceException on the next line.
            Debug.Assert(project != null);
            if(project.Library == true) 
            {
                return string.Empty;
            }
            IDeviceObject device = null;
            if(_metaObject.ParentObjectGuid != Guid.Empty) 
            {
                IMetaObject dvcObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                device = dvcObject.Object as IDeviceObject;
            }
            if(device == null) 
            {
                return string.Empty;
            }
            IDeviceIdentification devIdent = device.DeviceIdentification;
            StringWriter settingsWriter = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(settingsWriter);
            xw.WriteStartElement("language-model");
            //  Document identification
            xw.WriteAttributeString("plclogic-id", _metaObject.ObjectGuid.ToString());
            xw.WriteStartElement("application");
            // The plclogic attribute carries the parent device's name, not this object's.
            xw.WriteAttributeString("plclogic", device.MetaObject.Name);
            xw.WriteStartElement("device-identification");
            xw.WriteAttributeString("type", devIdent.Type.ToString());
            xw.WriteAttributeString("target-id", devIdent.Id);
            xw.WriteAttributeString("version", devIdent.Version);
            // These three calls close device-identification, application and language-model in
            // that order; the writer is closed before settingsWriter is read so that everything
            // written has reached it.
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.Close();
            TempLanguageModelProvider provider = new TempLanguageModelProvider(settingsWriter.ToString());
            APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
            string result = provider.GetLanguageModel();
            return result;
        }
        #endregion
        public string LocalizedDisplayName { get { return StringsSafety.S_PLCLOGIC;} }
    }
}
