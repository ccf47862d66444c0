/*
 * Models the PLC logic node that sits directly under a device in a project tree. Its identity data
 * (application guid, device guid, name) is derived from the meta object the framework assigns and
 * from that meta object's parent, read through the object manager. Renaming, embedded objects and
 * text positions are not supported. It accepts only a device parent that allows this type and has
 * no PLC logic child yet. For normal projects it also builds an XML language model that describes
 * the parent device's identification.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System.Xml;
using System.IO;
using s = PELTELOR.ElreVia.PlcLogicObject.Strings;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    [TypeGuid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")]
    [StorageVersion("3.3.0.0")]
	internal class PlcLogicObject : GenericObject2, IPlcLogicObject, IObject, ILanguageModelProvider, IOnlineApplicationObject, IHasLocalizedDisplayName
	{
        public static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        public const string IOLIB_NAME = "IoDrvBase Lib";

        #region IObject Members
        /// <summary>
        /// Stays null until the framework assigns MetaObject, so members that need a project handle
        /// check it before using it.
        /// </summary>
        private IMetaObject _metaObject = null;
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Every name passes the check; renaming is still blocked, because CanRename is false and
        /// HandleRenamed throws.
        /// </summary>
        public bool CheckName(string stName)
        {
            return true;
        }

        public bool CanRename
        {
            get { return false; }
        }

        public void HandleRenamed()
        {
            throw new InvalidOperationException();
        }

        public string GetPositionText(long nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return "";
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[0]; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        /// <summary>
        /// Accepts only a device parent. If the parent is an IDeviceObject2, this type's guid must
        /// also be listed in its FunctionalChildrenTypeGuids. The scan of existing sub-objects then
        /// limits a device to one PLC logic object, and subclasses count too, because
        /// IsAssignableFrom is used.
        /// </summary>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            if (!(parentObject is IDeviceObject))
                return false;
            IDeviceObject2 device2 = parentObject as IDeviceObject2;
            if (device2 != null)
            {
                Guid plcLogicGuid = TypeGuidAttribute.FromObject(this).Guid;
                if (Array.IndexOf(device2.FunctionalChildrenTypeGuids, plcLogicGuid) < 0)
                    return false;
            }
            foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                if (typeof(PlcLogicObject).IsAssignableFrom(stub.ObjectType))
                    return false;
            }
            return true;
        }

        public virtual bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// Returns -1 for a missing or non-device parent and 0 otherwise; the child objects are not
        /// examined.
        /// </summary>
        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject == null)
                return -1;
            if (!(parentObject is IDeviceObject))
                return -1;
            return 0;
        }
        #endregion

        /// <summary>
        /// Null when the object is unattached or has no parent; otherwise the parent stub's name is
        /// returned, whatever type that parent has.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (_metaObject == null)
                    return null;
                if (_metaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                return APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Name;
            }
        }

        #region Members of ILanguageModelProvider
        /// <summary>
        /// Throws when the object is unattached and returns an empty string for library projects or
        /// a non-device parent. Otherwise it returns one fragment shaped like
        /// language-model(plclogic-id) &gt; application(plclogic) &gt; device-identification(type,
        /// target-id, version), in which the plclogic attribute holds the device's name.
        /// </summary>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");
            IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(prj != null);
            if (prj.Library)
                return String.Empty;    // no alias names for libraries.

            IDeviceObject device = null;
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                device = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as IDeviceObject;
            }
            if (device == null)
                return String.Empty;    // no aliasing names when this object is not a child of a device.

            Core.Device.IDeviceIdentification deviceIdent = device.DeviceIdentification;

            // No WriteStartDocument is called, so the output has no XML declaration; Close must
            // run before ToString so the buffered output reaches the StringWriter.
            StringWriter strWriter = new StringWriter();
            XmlTextWriter tw = new XmlTextWriter(strWriter);
            tw.WriteStartElement("language-model");
            tw.WriteAttributeString("plclogic-id", _metaObject.ObjectGuid.ToString());

            tw.WriteStartElement("application");
            tw.WriteAttributeString("plclogic", device.MetaObject.Name);
            tw.WriteStartElement("device-identification");
            tw.WriteAttributeString("type", deviceIdent.Type.ToString());
            tw.WriteAttributeString("target-id", deviceIdent.Id);
            tw.WriteAttributeString("version", deviceIdent.Version);
            tw.WriteEndElement();
            tw.WriteEndElement();

            tw.WriteEndElement();
            tw.Close();
            return strWriter.ToString();
        }
        #endregion

        #region Implementation of IOnlineApplicationObject
        /// <summary>
        /// The application identity is this object's own guid, or Guid.Empty while it is
        /// unattached; ParentApplicationGuid is always empty.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                return _metaObject != null ? _metaObject.ObjectGuid : Guid.Empty;
            }
        }

        public Guid ParentApplicationGuid
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the parent's guid only when the parent object is a device, and Guid.Empty in
        /// every other case.
        /// </summary>
        public Guid DeviceGuid
        {
            get
            {
                if (_metaObject == null)
                    return Guid.Empty;
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                if (mo == null || !(mo.Object is IDeviceObject))
                    return Guid.Empty;
                return mo.ObjectGuid;
            }
        }
        #endregion

        #region Implementation of IHasLocalizedDisplayName

        /// <summary>
        /// Reports the parent device's name rather than this object's own, or an empty string when
        /// it is unattached or the parent is not a device.
        /// </summary>
        public string Name
		{
			get
			{
				if (_metaObject == null)
					return string.Empty;
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				if (mo == null || !(mo.Object is IDeviceObject))
					return string.Empty;
				return mo.Name;
			}
		}

        /// <summary>
        /// An OEM customization value under PlcLogicObject/LocalizedDisplayName replaces the
        /// ObjectName resource string.
        /// </summary>
        public virtual string LocalizedDisplayName
        {
            get 
            {
                if (APEnvironment.Engine.OEMCustomization.HasValue("PlcLogicObject", "LocalizedDisplayName"))
                    return APEnvironment.Engine.OEMCustomization.GetStringValue("PlcLogicObject", "LocalizedDisplayName");
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectName");
            }
        }
        #endregion
	}
}
