using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>
    /// The RemoteAlarmObject, it represents a configuration for remote Alarms.
    /// Remote devices can be added which have their own configurations.
    /// </summary>
    [TypeGuid("{9B217275-AE08-4A18-A386-1DBFE6E8864D}")]
    [StorageVersion("3.5.16.0")]
    public class RemoteAlarmsObject : GenericObject2, IRemoteAlarmsObject, ILanguageModelProvider3
    {
        /// <summary>
        /// Assigned through the MetaObject property and null until then; PutLanguageModel and
        /// MessageGuidPragma both check for null before using it.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// The RemoteDevices setter replaces this field with a new LList built from the given
        /// sequence. The add and insert methods rebuild the field if it is null.
        /// </summary>
        [DefaultSerializationAttribute("RemoteDevices")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private LList<IRemoteDevice> _remoteDevices = new LList<IRemoteDevice>();

        /// <summary>
        /// Created when the object is constructed and never reassigned in this class; it is exposed
        /// only internally through LanguageModelData.
        /// </summary>
        [DefaultSerializationAttribute("LanguageModelData")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private RemoteAlarmsLanguageModelData _alarmConfigurationLanguageModelData = new RemoteAlarmsLanguageModelData();

        #region C'tor
        public RemoteAlarmsObject()
        {
        }
        #endregion

        #region IObject
        /// <summary>
        /// Renaming is always refused, even though CheckName accepts every name.
        /// </summary>
        public bool CanRename {
            get { return false; }
        }

        public IEmbeddedObject[] EmbeddedObjects {
            get { return null; }
        }
        public IMetaObject MetaObject {
            get { return _metaObject; }
            set { _metaObject = value; }
        }
        public Guid Namespace
        {
            get { return RemoteAlarmsObjectFactory.NAMESPACE; }
        }

        public IUniqueIdGenerator UniqueIdGenerator {
            get { return null; }
        }

        /// <summary>
        /// The rules for allowed children, allowed parents and relationships are all delegated to
        /// RemoteAlarmsCommon.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType) {
            return RemoteAlarmsCommon.AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject) {
            return RemoteAlarmsCommon.AcceptsParentObject(parentObject);
        }

        public bool CheckName(string stName) {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects) {
            return RemoteAlarmsCommon.CheckRelationships(parentObject, childObjects);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
            return null;
        }

        public string GetPositionText(long nPosition) {
            return null;
        }

        public void HandleRenamed() {
        }
        #endregion

        #region IRemoteAlarmsObject
        /// <summary>
        /// The getter returns the stored list itself. The setter wraps the given sequence in a new
        /// LList instead of keeping the caller's object.
        /// </summary>
        public IEnumerable<IRemoteDevice> RemoteDevices {
            get { return _remoteDevices; }
            set { _remoteDevices = new LList<IRemoteDevice>(value); }
        }
        
        /// <summary>
        /// The device gets only a name and no alarm configuration; it is appended at the end of the
        /// list.
        /// </summary>
        public IRemoteDevice AddRemoteDevice(string stName) {
            IRemoteDevice remoteDevice = new RemoteDevice(stName);
            if (_remoteDevices == null) { 
                _remoteDevices = new LList<IRemoteDevice>();
            }
            _remoteDevices.Add(remoteDevice);
            return remoteDevice;
        }

        /// <summary>
        /// Works like the name-only overload, but first gives the device a RemoteAlarmConfiguration
        /// built from the config info, then appends it.
        /// </summary>
        public IRemoteDevice AddRemoteDevice(string stName, IRemoteAlarmConfigInfo remoteAlarmConfigInfo)
        {
            IRemoteDevice remoteDevice = new RemoteDevice(stName);
            remoteDevice.AlarmConfiguration = new RemoteAlarmConfiguration(remoteAlarmConfigInfo);
            if (_remoteDevices == null)
            {
                _remoteDevices = new LList<IRemoteDevice>();
            }
            _remoteDevices.Add(remoteDevice);

            return remoteDevice;
        }

        /// <summary>
        /// No index check is made here; an nIndex outside the list is left to LList.Insert to
        /// handle.
        /// </summary>
        public IRemoteDevice InsertRemoteDevice(int nIndex, string stName) {
            IRemoteDevice remoteDevice = new RemoteDevice(stName);
            if (_remoteDevices == null) {
                _remoteDevices = new LList<IRemoteDevice>();
            }
            _remoteDevices.Insert(nIndex, remoteDevice);
            return remoteDevice;
        }

        /// <summary>
        /// Works like the name-only insert, but first gives the device a RemoteAlarmConfiguration
        /// built from the config info.
        /// </summary>
        public IRemoteDevice InsertRemoteDevice(int nIndex, string stName, IRemoteAlarmConfigInfo remoteAlarmConfigInfo)
        {
            IRemoteDevice remoteDevice = new RemoteDevice(stName);
            remoteDevice.AlarmConfiguration = new RemoteAlarmConfiguration(remoteAlarmConfigInfo);
            if (_remoteDevices == null)
            {
                _remoteDevices = new LList<IRemoteDevice>();
            }
            _remoteDevices.Insert(nIndex, remoteDevice);

            return remoteDevice;
        }

        /// <summary>
        /// Does no null or range check of its own; both are left to _remoteDevices and RemoveAt.
        /// </summary>
        public void RemoveRemoteDevice(int nIndex) {
            _remoteDevices.RemoveAt(nIndex);
        }

        /// <summary>
        /// Clears the devices but keeps the same list instance; if the list is null it stays null.
        /// </summary>
        public void RemoveRemoteDevices() {
            if (_remoteDevices != null) {
                _remoteDevices.Clear();
            }
        }
        #endregion IRemoteAlarmsObject

        #region ILanguageModelProvider
        /// <summary>
        /// Takes the same generation path as GetLanguageModel2, but with no list for code tables.
        /// </summary>
        public string GetLanguageModel() {
            return DoGetLanguageModel(null);
        }
        #endregion

        #region ILanguageModelProvider2
        /// <summary>
        /// codeTables always starts out as a new empty list; it is handed to the generator, which
        /// may fill it.
        /// </summary>
        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            return DoGetLanguageModel(codeTables);
        }
        #endregion
        #region ILanguageModelProvider3
        public bool NeedsContextForLanguageModelProvision
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// A new RemoteAlarmsSTCodeGenerator is created for this object on every call, so no
        /// generator state is carried from one call to the next.
        /// </summary>
        private string DoGetLanguageModel(List<List<string>> codeTables)
        {
            RemoteAlarmsSTCodeGenerator generator = new RemoteAlarmsSTCodeGenerator(this);
            string result = generator.GetLanguageModel(codeTables);
            return result;
        }

        /// <summary>
        /// Does nothing until a meta object is attached. Otherwise it hands this object to the
        /// manager through the ILanguageModelManager21 cast, passing false as the second argument.
        /// </summary>
        internal void PutLanguageModel() {
            if (_metaObject != null) {
                (APEnvironment.LanguageModelMgr as ILanguageModelManager21).PutLanguageModel(this, false);
            }
        }

        internal RemoteAlarmsLanguageModelData LanguageModelData
        {
            get
            {
                return _alarmConfigurationLanguageModelData;
            }
        }

        /// <summary>
        /// Builds a line of the form {nobp}{messageguid '&lt;guid&gt;'} ending in a newline; the
        /// doubled braces in the format string produce literal braces. Guid.Empty is used while
        /// there is no meta object.
        /// </summary>
        internal string MessageGuidPragma
        {
            get
            {
                Guid guid = Guid.Empty;
                if (_metaObject != null)
                {
                    guid = _metaObject.ObjectGuid;
                }
                return string.Format("{{nobp}}{{messageguid '{0}'}}\n", guid);
            }
        }

    }
}
