// The alarm instance manager the alarm configuration stores (AlarmConfigurationObject's "AlarmInstance"; in this namespace,
// since the name AlarmInstanceManager in the part's root namespace is the mapping manager's namespace) and its
// alarm instances: in no part, written from their callers (AlarmConfigurationObject, AlarmInstanceService,
// AlarmCommon, the instances editor page of 018).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    /// <summary>
    /// The alarm group instances (variable instances of alarm group templates) of an alarm configuration.
    /// </summary>
    [TypeGuid("{6D0C2F54-5B8E-4B7A-9E63-2C1A7F4E4710}")]
    [StorageVersion("4.5.0.0")]
    sealed class AlarmInstanceManager : GenericObject2, IAlarmInstanceManager2, IAlarmInstanceProjectCompareManager
    {
        /// <summary>
        /// Instances are kept in the order they were added, and lookups by variable instance
        /// compare names ignoring case and take the first match in this order.
        /// </summary>
        [DefaultSerialization("AlarmInstances")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<AlarmInstance> _instances = new List<AlarmInstance>();

        /// <summary>
        /// The id counter is handed out and then incremented on each add and is never lowered, so
        /// removed ids are not reused: after ids 1, 2 and 3, removing 2 and adding again gives 4.
        /// </summary>
        [DefaultSerialization("NextId")]
        [StorageVersion("4.5.0.0")]
        private int _nextId = 1;

        [DefaultSerialization("CheckDuringCompilation")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(false)]
        private bool _checkDuringCompilation;

        /// <summary>
        /// Stays 0 until a caller sets it; nothing in this class reads it.
        /// </summary>
        [DefaultSerialization("MaximumNumberOfLatchVariables")]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue(0)]
        private int _maximumNumberOfLatchVariables;

        /// <summary>
        /// The setter replaces null with a new empty dictionary, so a caller that assigns null
        /// still reads back an empty mapping.
        /// </summary>
        [DefaultSerialization("AlarmClassIdMapping")]
        [StorageVersion("4.5.0.0")]
        private Dictionary<string, int> _alarmClassIdMapping = new Dictionary<string, int>();

        /// <summary>
        /// Not serialized: it counts how deeply BeginUpdate calls are nested in the current session
        /// only.
        /// </summary>
        private int _updateCount;

        /// <summary>
        /// A deferred view over the live list, so adding or removing instances while a caller
        /// enumerates it makes that enumeration throw.
        /// </summary>
        public IEnumerable<IAlarmInstance> AlarmInstances => _instances.Cast<IAlarmInstance>();

        /// <summary>
        /// The template is set before the alarm group, and a null template or group leaves those
        /// fields unset, while a null base definition gives an empty base guid array; the returned
        /// value is the id just taken from the counter.
        /// </summary>
        public int AddAlarmInstance(string variableInstance, IMetaObjectStub alarmgroupTemplate, IAlarmGroupObject alarmGroupInstance, bool createAlarm, List<IMetaObjectStub> agtBaseDefinition, IAlarmConfigurationObject alarmConfig)
        {
            AlarmInstance instance = new AlarmInstance(variableInstance, _nextId++, createAlarm);
            instance.SetTemplate(alarmgroupTemplate, agtBaseDefinition);
            instance.SetAlarmGroupInstance(alarmGroupInstance);
            _instances.Add(instance);
            return instance.UniqueId;
        }

        /// <summary>
        /// Copies the template values, including library company and title, and the alarm group
        /// name and guid from the given instance, but the copy gets a fresh id from this manager
        /// rather than the source's UniqueId.
        /// </summary>
        public int AddAlarmInstanceViaProjectCompare(IAlarmInstance alarmInstance, IAlarmConfigurationObject alarmConfig)
        {
            AlarmInstance instance = new AlarmInstance(alarmInstance.VariableInstance, _nextId++, alarmInstance.CreateAlarm);
            instance.SetAlarmGroupTemplateDefinitionValues(alarmInstance.AlarmGroupTemplateName, alarmInstance.AlarmGroupTemplateDefinitionGuid,
                alarmInstance.AlarmGroupTemplateDefinitionLibCompany, alarmInstance.AlarmGroupTemplateDefinitionLibTitle);
            instance.CreateNewAlarmGroupInternalObject(alarmInstance.AlarmGroupName, alarmInstance.AlarmGroupGuid);
            _instances.Add(instance);
            return instance.UniqueId;
        }

        /// <summary>
        /// Removes every instance whose name matches ignoring case; no match leaves the list
        /// unchanged and does not throw.
        /// </summary>
        public void RemoveAlarmInstance(string variableInstance)
        {
            _instances.RemoveAll(instance => string.Equals(instance.VariableInstance, variableInstance, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// uniqueId is -1 only when no instance matches; a matching instance reports its id even
        /// when the method returns false.
        /// </summary>
        public bool UpdateAlarmInstance(string variableInstance, IMetaObjectStub alarmgroupTemplate, List<IMetaObjectStub> agtBaseDefinition, int projectHandle, Guid objectGuid, IAlarmConfigurationObject alarmConfig, out int uniqueId)
        {
            AlarmInstance instance = _instances.FirstOrDefault(i => string.Equals(i.VariableInstance, variableInstance, StringComparison.OrdinalIgnoreCase));
            uniqueId = instance?.UniqueId ?? -1;
            // False means nothing changed: either there is no instance, or both the template (guid
            // and name) and the ordered base guid list already match.
            if (instance == null || (instance.EqualityCheckAlarmGroupTemplate(alarmgroupTemplate) && instance.EqualityCheckAlarmGroupTemplateBase(agtBaseDefinition)))
            {
                return false;
            }
            // With a null template this keeps the old template name and guid but still replaces
            // the base guids.
            instance.SetTemplate(alarmgroupTemplate, agtBaseDefinition);
            return true;
        }

        /// <summary>
        /// Returns null for an id that no current instance has, including ids of removed instances.
        /// </summary>
        public IAlarmInstance FindById(int id) => _instances.FirstOrDefault(instance => instance.UniqueId == id);

        /// <summary>
        /// Set by BeginUpdate and EndUpdate but also writable directly, which bypasses the nesting
        /// count.
        /// </summary>
        public bool UpdatingAlarmInstances { get; set; }

        public bool AlarmInstanceCheckDuringCompilation
        {
            get { return _checkDuringCompilation; }
            set { _checkDuringCompilation = value; }
        }

        public int MaximumNumberOfLatchVariables
        {
            get { return _maximumNumberOfLatchVariables; }
            set { _maximumNumberOfLatchVariables = value; }
        }

        public Dictionary<string, int> AlarmClassIdMapping
        {
            get { return _alarmClassIdMapping; }
            set { _alarmClassIdMapping = value ?? new Dictionary<string, int>(); }
        }

        /// <summary>
        /// The alarm configuration that stores this manager; set by the configuration when it hands the manager out.
        /// </summary>
        public IAlarmConfigurationObject AlarmConfiguration { get; set; }

        /// <summary>
        /// Counts only instances with CreateAlarm set: three instances with one set to false give
        /// 2.
        /// </summary>
        public int AllAlarmsCount => _instances.Count(instance => instance.CreateAlarm);

        public void BeginUpdate()
        {
            // Each BeginUpdate needs a matching EndUpdate; Begin, Begin, End leaves the flag true
            // until the second End.
            _updateCount++;
            UpdatingAlarmInstances = true;
        }

        public void EndUpdate()
        {
            // An EndUpdate without a matching BeginUpdate leaves the count at 0 and does not touch
            // the flag.
            if (_updateCount > 0 && --_updateCount == 0)
            {
                UpdatingAlarmInstances = false;
            }
        }
    }

    /// <summary>
    /// One alarm group instance: a variable instance of an alarm group template, and the alarm group made for it.
    /// </summary>
    [TypeGuid("{6D0C2F54-5B8E-4B7A-9E63-2C1A7F4E4711}")]
    [StorageVersion("4.5.0.0")]
    sealed class AlarmInstance : GenericObject2, IAlarmInstance2
    {
        [DefaultSerialization("VariableInstance")]
        [StorageVersion("4.5.0.0")]
        private string _variableInstance;

        [DefaultSerialization("UniqueId")]
        [StorageVersion("4.5.0.0")]
        private int _uniqueId;

        [DefaultSerialization("CreateAlarm")]
        [StorageVersion("4.5.0.0")]
        private bool _createAlarm;

        [DefaultSerialization("TemplateName")]
        [StorageVersion("4.5.0.0")]
        private string _templateName;

        [DefaultSerialization("TemplateGuid")]
        [StorageVersion("4.5.0.0")]
        private Guid _templateGuid;

        [DefaultSerialization("TemplateLibCompany")]
        [StorageVersion("4.5.0.0")]
        private string _templateLibCompany;

        [DefaultSerialization("TemplateLibTitle")]
        [StorageVersion("4.5.0.0")]
        private string _templateLibTitle;

        [DefaultSerialization("TemplateBaseGuids")]
        [StorageVersion("4.5.0.0")]
        private Guid[] _templateBaseGuids = new Guid[0];

        [DefaultSerialization("AlarmGroupName")]
        [StorageVersion("4.5.0.0")]
        private string _alarmGroupName;

        [DefaultSerialization("AlarmGroupGuid")]
        [StorageVersion("4.5.0.0")]
        private Guid _alarmGroupGuid;

        /// <summary>
        /// All fields keep their defaults here, with an empty base guid array and id 0.
        /// </summary>
        public AlarmInstance()
        {
        }

        internal AlarmInstance(string variableInstance, int uniqueId, bool createAlarm)
        {
            _variableInstance = variableInstance;
            _uniqueId = uniqueId;
            _createAlarm = createAlarm;
        }

        /// <summary>
        /// The current library company and title are passed back in, so changing the template only
        /// changes its name and guid.
        /// </summary>
        internal void SetTemplate(IMetaObjectStub template, List<IMetaObjectStub> baseDefinition)
        {
            if (template != null)
            {
                SetAlarmGroupTemplateDefinitionValues(template.Name, template.ObjectGuid, _templateLibCompany, _templateLibTitle);
            }
            // Guid order follows the base definition list, which matters because
            // EqualityCheckAlarmGroupTemplateBase compares sequences in order.
            _templateBaseGuids = (baseDefinition ?? new List<IMetaObjectStub>()).Select(stub => stub.ObjectGuid).ToArray();
        }

        public string VariableInstance => _variableInstance;

        public bool CreateAlarm
        {
            get { return _createAlarm; }
            set { _createAlarm = value; }
        }

        public int UniqueId => _uniqueId;

        public string AlarmGroupTemplateName => _templateName;

        public Guid AlarmGroupTemplateDefinitionGuid => _templateGuid;

        public string AlarmGroupTemplateDefinitionLibCompany => _templateLibCompany;

        public string AlarmGroupTemplateDefinitionLibTitle => _templateLibTitle;

        public string AlarmGroupName => _alarmGroupName;

        public Guid AlarmGroupGuid => _alarmGroupGuid;

        public void SetAlarmGroupTemplateDefinitionValues(string stName, Guid gdGuid, string stLibCompany, string stLibTitle)
        {
            _templateName = stName;
            _templateGuid = gdGuid;
            _templateLibCompany = stLibCompany;
            _templateLibTitle = stLibTitle;
        }

        /// <summary>
        /// Returns null when the stored template guid is empty, no such object exists in the
        /// project, or the object is not an alarm group template.
        /// </summary>
        public IAlarmGroupTemplateObject GetAlarmGroupTemplate(int projectHandle, Guid objectGuid) => ReadObject(projectHandle, _templateGuid) as IAlarmGroupTemplateObject;

        public IAlarmGroupObject GetAlarmGroupInstance(int projectHandle, Guid objectGuid) => ReadObject(projectHandle, _alarmGroupGuid) as IAlarmGroupObject;

        /// <summary>
        /// A null group or one without a MetaObject leaves the stored name and guid unchanged.
        /// </summary>
        public void SetAlarmGroupInstance(IAlarmGroupObject alarmGroupInstance)
        {
            if (alarmGroupInstance?.MetaObject != null)
            {
                CreateNewAlarmGroupInternalObject(alarmGroupInstance.MetaObject.Name, alarmGroupInstance.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// Only stores the name and guid; no project object is read or created here.
        /// </summary>
        public void CreateNewAlarmGroupInternalObject(string stName, Guid gdGuid)
        {
            _alarmGroupName = stName;
            _alarmGroupGuid = gdGuid;
        }

        /// <summary>
        /// Guids whose objects are missing or are not templates are skipped, so the list can be
        /// shorter than the stored base guids.
        /// </summary>
        public List<IAlarmGroupTemplateObject> GetAlarmGroupTemplateBaseDefinition(int projectHandle, Guid objectGuid)
        {
            return _templateBaseGuids.Select(guid => ReadObject(projectHandle, guid) as IAlarmGroupTemplateObject).Where(template => template != null).ToList();
        }

        /// <summary>
        /// Both guid and name must match, so a renamed template counts as changed and
        /// UpdateAlarmInstance rewrites it.
        /// </summary>
        public bool EqualityCheckAlarmGroupTemplate(IMetaObjectStub alarmGroupTemplate) => alarmGroupTemplate != null && alarmGroupTemplate.ObjectGuid == _templateGuid && alarmGroupTemplate.Name == _templateName;

        /// <summary>
        /// Order-sensitive: the same guids in another order are unequal, and a null list is treated
        /// as empty, so it matches an instance with no base guids.
        /// </summary>
        public bool EqualityCheckAlarmGroupTemplateBase(List<IMetaObjectStub> agtBaseDefinition)
        {
            return (agtBaseDefinition ?? new List<IMetaObjectStub>()).Select(stub => stub.ObjectGuid).SequenceEqual(_templateBaseGuids);
        }

        /// <summary>
        /// Unlike SetTemplate, this leaves the base guids and library fields as they are.
        /// </summary>
        public void SetAlarmGroupTemplate(IAlarmGroupTemplateObject alarmGroupTemplateObject, IAlarmConfigurationObject alarmConfigurationObject)
        {
            if (alarmGroupTemplateObject?.MetaObject != null)
            {
                SetAlarmGroupTemplateDefinitionValues(alarmGroupTemplateObject.MetaObject.Name, alarmGroupTemplateObject.MetaObject.ObjectGuid, _templateLibCompany, _templateLibTitle);
            }
        }

        /// <summary>
        /// The alarm's own internal id, made unique among the instances by this instance's id in the upper half.
        /// </summary>
        public uint GetEffectiveInternalAlarmId(IAlarm alarm, int nProjectHandle, Guid objectGuid) => ((uint)_uniqueId << 16) | (alarm.InternalID & 0xFFFF);

        private static IObject ReadObject(int projectHandle, Guid guid)
        {
            // The empty-guid test comes first, so no existence lookup is made for an instance
            // whose template or group was never set.
            if (guid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
            {
                return null;
            }
            return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object;
        }
    }
}
