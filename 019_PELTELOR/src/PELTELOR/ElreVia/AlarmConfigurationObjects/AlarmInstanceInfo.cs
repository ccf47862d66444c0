/*
 * Holds, for one alarm variable instance, a template definition, a name-and-guid reference to an
 * alarm group, a create-alarm flag and an ordered list of base template definitions. Constructors
 * fill this state either from metadata stubs through the setter methods or from the plain values
 * of an existing IAlarmInstance. The setters rebuild definition objects and return whether
 * anything changed, keeping the current UniqueId when a template is replaced. Lookups turn stored
 * references back into live objects through APEnvironment.ObjectMgr, falling back to a name search
 * when the stored guid is no longer valid. The DEBUG define keeps the constructors' Debug.Assert
 * checks compiled in every build.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{DDAF77AB-DD19-4B2E-B257-2919FD5468EC}")]
    [StorageVersion("4.5.0.0")]
    public class AlarmInstanceInfo : GenericObject2, IAlarmInstance2
    {
        [DefaultSerialization("AlarmVariableInstance")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.duplicateByReference)]
        protected String _variableInstance;

        [DefaultSerialization("AlarmGroupTemplate")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.duplicateByReference)]
        private AlarmGroupTemplateDefinition _alarmgroupTemplate;

        /// <summary>
        /// Its Guid is tried first by GetAlarmGroupInstance, and its Name is used by the fallback
        /// search; it stays null when the first constructor gets no usable group.
        /// </summary>
        [DefaultSerialization("AlarmGroupInstance")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.duplicateByReference)]
        private NameGuidReference _alarmGroupReference;

        [DefaultSerialization("AlarmCreate")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.duplicateByReference)]
        protected Boolean _createAlarm;

        /// <summary>
        /// Compared element by element with SequenceEqual, so the order of definitions matters.
        /// </summary>
        [DefaultSerialization("AgtBaseDefinition")]
        [StorageVersion("4.5.0.0")]
        [DefaultDuplication(DuplicationMethod.duplicateByReference)]
        protected List<AlarmGroupTemplateDefinition> _agtBaseDefiniton;
        
        #region Constructor

        public AlarmInstanceInfo()
        {
        }

        /// <summary>
        /// With every field still unset, each setter takes its first-assignment branch: the
        /// template takes its id from alarmConfig, and the base list is stored even when empty.
        /// </summary>
        public AlarmInstanceInfo(String variableInstance, IMetaObjectStub alarmGroupTemplate, IAlarmGroupObject alarmGroupInstance, bool createAlarm, List<IMetaObjectStub> agtBaseDefinition, IAlarmConfigurationObject alarmConfig)
        {
            Debug.Assert(variableInstance != null, "variableInstance != null");
            Debug.Assert(alarmGroupTemplate != null, "alarmGroup != null");

            _variableInstance = variableInstance;

            SetAlarmGroupTemplateInternal(alarmGroupTemplate, alarmConfig);
            
            _createAlarm = createAlarm;

            SetAlarmGroupInstance(alarmGroupInstance);

            SetAlarmGroupTemplateBaseDefinition(agtBaseDefinition, alarmConfig);
        }

        /// <summary>
        /// The template is rebuilt from the source's guid, name and library values, while the base
        /// list starts empty and is not taken from alarmInstance.
        /// </summary>
        internal AlarmInstanceInfo(IAlarmInstance alarmInstance, IAlarmConfigurationObject alarmConfig)
        {
            Debug.Assert(alarmInstance != null, "alarmInstance != null");

            _variableInstance = alarmInstance.VariableInstance;
            _createAlarm = alarmInstance.CreateAlarm;
            CreateNewAlarmGroupTemplate(alarmInstance.AlarmGroupTemplateDefinitionGuid, alarmInstance.AlarmGroupTemplateName, alarmInstance.AlarmGroupTemplateDefinitionLibCompany, alarmInstance.AlarmGroupTemplateDefinitionLibTitle, alarmConfig);

            _alarmGroupReference = new NameGuidReference(alarmInstance.AlarmGroupGuid, alarmInstance.AlarmGroupName);

            _agtBaseDefiniton = new List<AlarmGroupTemplateDefinition>();
        }

        #endregion

        #region AlarmGroupTemplate

        /// <summary>
        /// Returns true when the field was assigned and false when the candidate equals the current
        /// one, which is then kept. The candidate carries the current UniqueId, so a replacement
        /// keeps the existing id.
        /// </summary>
        internal bool SetAlarmGroupTemplateInternal(IMetaObjectStub alarmGroupTemplate, IAlarmConfigurationObject alarmConfig)
        {
            if (_alarmgroupTemplate == null)
            {
                _alarmgroupTemplate = new AlarmGroupTemplateDefinition(alarmGroupTemplate, alarmConfig);
                return true;
            }
            AlarmGroupTemplateDefinition newValue = new AlarmGroupTemplateDefinition(alarmGroupTemplate, _alarmgroupTemplate.UniqueId);
            if (!_alarmgroupTemplate.Equals(newValue))
            {
                _alarmgroupTemplate = newValue;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Replaces unconditionally and always reports a change, with no comparison to the current
        /// template.
        /// </summary>
        internal bool CreateNewAlarmGroupTemplate(Guid gdObjectGuid, string stName, string stLibCompany, string stLibTitle, IAlarmConfigurationObject alarmConfig)
        {
            _alarmgroupTemplate = new AlarmGroupTemplateDefinition(stName, gdObjectGuid, stLibCompany, stLibTitle, alarmConfig);
            return true;
        }

        /// <summary>
        /// A null or empty input becomes an empty list. Example: stored [A, B] and input [B, A]
        /// differ under SequenceEqual, so the list is replaced and true is returned.
        /// </summary>
        internal bool SetAlarmGroupTemplateBaseDefinition(List<IMetaObjectStub> agtBaseDefinition, IAlarmConfigurationObject alarmConfig)
        {
            List<AlarmGroupTemplateDefinition> newValue = new List<AlarmGroupTemplateDefinition>();

            if (agtBaseDefinition != null && agtBaseDefinition.Count > 0)
            {
                foreach(IMetaObjectStub meta in agtBaseDefinition)
                {
                    AlarmGroupTemplateDefinition agtDefinition = new AlarmGroupTemplateDefinition(meta, alarmConfig);
                    newValue.Add(agtDefinition);
                }
            }

            if (_agtBaseDefiniton == null)
            {
                _agtBaseDefiniton = newValue;
                return true;
            }
            
            if (_agtBaseDefiniton.SequenceEqual(newValue))
            {
                return false;
            }

            _agtBaseDefiniton = newValue;
            return true;
        }

        /// <summary>
        /// Resolves each stored base definition to a live template and skips those that resolve to
        /// null; returns an empty list when none are stored.
        /// </summary>
        public List<IAlarmGroupTemplateObject> GetAlarmGroupTemplateBaseDefinition(int projectHandle, Guid objectGuid)
        {
            List<IAlarmGroupTemplateObject> agtBase = new List<IAlarmGroupTemplateObject>();

            if (_agtBaseDefiniton != null && _agtBaseDefiniton.Count > 0)
            {
                foreach (AlarmGroupTemplateDefinition def in _agtBaseDefiniton)
                {
                    IAlarmGroupTemplateObject agt = def.GetAlarmGroupTemplate(projectHandle, objectGuid);

                    // A null result casts to null without error, but a resolved template of
                    // another class throws InvalidCastException here.
                    AbstractAlarmGroupObject abs = (AbstractAlarmGroupObject)agt;
                    if (abs != null)
                    {
                        // Stamps each template with the UniqueId of its own definition, not the id
                        // of this instance's main template.
                        abs.InternalID = (UInt32)def.UniqueId;
                    }

                    if (agt != null)
                    {
                        agtBase.Add(agt); 
                    }
                }
            }
            return agtBase;
        }
        
        public string AlarmGroupTemplateName
        {
            get
            {
                // The exact type comparison makes a null field or a derived definition type yield
                // String.Empty.
                if (_alarmgroupTemplate != null && _alarmgroupTemplate.GetType() == typeof(AlarmGroupTemplateDefinition))
                {
                    return _alarmgroupTemplate.AlarmGroupTemplateName;
                }
                return String.Empty;
            }
        }

        public IAlarmGroupTemplateObject GetAlarmGroupTemplate(int projectHandle, Guid objectGuid)
        {
            // Only the exact definition type is resolved; a derived type returns null.
            if (_alarmgroupTemplate.GetType() == typeof(AlarmGroupTemplateDefinition))
            {
                return _alarmgroupTemplate.GetAlarmGroupTemplate(projectHandle, objectGuid);
            }
            return null;
        }

        /// <summary>
        /// A null group, or one without MetaObject, leaves the current reference unchanged.
        /// </summary>
        public void SetAlarmGroupInstance(IAlarmGroupObject alarmGroupInstance)
        {
            if (alarmGroupInstance != null && alarmGroupInstance.MetaObject != null)
            {
                _alarmGroupReference = new NameGuidReference(alarmGroupInstance.MetaObject.ObjectGuid, alarmGroupInstance.MetaObject.Name);
            }
        }

        /// <summary>
        /// Fetches a fresh stub for the template's project and guid, then applies the same
        /// compare-and-replace as SetAlarmGroupTemplateInternal; its change flag is discarded.
        /// </summary>
        public void SetAlarmGroupTemplate(IAlarmGroupTemplateObject alarmGroupTemplateObject, IAlarmConfigurationObject alarmConfigurationObject)
        {
            if (alarmGroupTemplateObject != null && alarmGroupTemplateObject.MetaObject != null)
            {
                IMetaObjectStub AGTDefinitionMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(alarmGroupTemplateObject.MetaObject.ProjectHandle, alarmGroupTemplateObject.MetaObject.ObjectGuid);
                SetAlarmGroupTemplateInternal(AGTDefinitionMetaObjectStub, alarmConfigurationObject);
            }
        }

        /// <summary>
        /// Passes the main template definition's UniqueId as the base id for the calculation.
        /// </summary>
        public UInt32 GetEffectiveInternalAlarmId(IAlarm alarm, int nProjectHandle, Guid objectGuid)
        {
            return AlarmCommon.GetEffectiveInternalAlarmId((UInt32)UniqueId, alarm, nProjectHandle, objectGuid);
        }
        #endregion

        #region AlarmGroupInstance

        /// <summary>
        /// Returns null when no reference is stored. Only InvalidObjectGuidException triggers the
        /// name search; other exceptions from the lookup propagate.
        /// </summary>
        public IAlarmGroupObject GetAlarmGroupInstance(int projectHandle, Guid objectGuid)
        {
            IAlarmGroupObject alarmGroup = null;
            if (_alarmGroupReference != null)
            {
                try
                {
                    alarmGroup = (IAlarmGroupObject) APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, _alarmGroupReference.Guid).Object;
                }
                catch (InvalidObjectGuidException)
                {
                    alarmGroup = FindAlarmGroupInstance(projectHandle, objectGuid);
                }
            }
            return alarmGroup;
        }

        /// <summary>
        /// Returns the first match in list order: an object that is not an alarm group template,
        /// whose parent guid equals objectGuid and whose name matches case-insensitively, so a
        /// stored "Alarms" matches "ALARMS".
        /// </summary>
        private IAlarmGroupObject FindAlarmGroupInstance(int projectHandle, Guid objectGuid)
        {
            string name = _alarmGroupReference.Name;

            List<IObject> aglist = APEnvironment.ObjectMgrUtilities.GetAllObjects(projectHandle, typeof(IAlarmGroupObject));
            if (aglist != null)
            {
                foreach (IObject aglObj in aglist)
                {
                    if (aglObj is IAlarmGroupTemplateObject)
                    {
                        continue;
                    }
                    if (aglObj.MetaObject.ParentObjectGuid == objectGuid && String.Compare(aglObj.MetaObject.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return (IAlarmGroupObject)aglObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When the group was found through the name fallback, this rewrites the reference with the
        /// live object's guid and name, so later lookups succeed by guid directly.
        /// </summary>
        internal void UpdateAlarmGroup(int projectHandle, Guid objectGuid)
        {
            IAlarmGroupObject aglUpdate = GetAlarmGroupInstance(projectHandle, objectGuid);
            if (aglUpdate != null)
            {
                SetAlarmGroupInstance(aglUpdate);
            }
        }

        /// <summary>
        /// Overwrites the reference without comparing it to the current one.
        /// </summary>
        public void CreateNewAlarmGroupInternalObject(string stName, Guid gdGuid)
        {
            _alarmGroupReference = new NameGuidReference(gdGuid, stName);
        }

        public String AlarmGroupName
        {
            get { return _alarmGroupReference.Name; }
        }

        public Guid AlarmGroupGuid
        {
            get { return _alarmGroupReference.Guid; }
        }

        #endregion

        #region User Function

        public Guid AlarmGroupTemplateDefinitionGuid
        {
            get { return _alarmgroupTemplate.AlarmGroupTemplateGuid; }
        }

        public string AlarmGroupTemplateDefinitionLibCompany
        {
            get { return _alarmgroupTemplate.AlarmGroupTemplateLibCompany; }
        }

        public string AlarmGroupTemplateDefinitionLibTitle
        {
            get { return _alarmgroupTemplate.AlarmGroupTemplateLibTitle; }
        }

        /// <summary>
        /// Builds a definition without alarmConfig and copies the previous UniqueId onto it, so the
        /// id survives the replacement.
        /// </summary>
        public void SetAlarmGroupTemplateDefinitionValues(string stName, Guid gdGuid, string stLibCompany, string stLibTitle)
        {
            int uniqueId = _alarmgroupTemplate.UniqueId;
            _alarmgroupTemplate = new AlarmGroupTemplateDefinition(stName, gdGuid, stLibCompany, stLibTitle) { UniqueId = uniqueId };
        }

        /// <summary>
        /// The candidate is built with UniqueId 0, so the result depends on how
        /// AlarmGroupTemplateDefinition.Equals treats that id; either side being null gives false.
        /// </summary>
        public bool EqualityCheckAlarmGroupTemplate(IMetaObjectStub alarmGroupTemplate)
        {
            if (_alarmgroupTemplate != null && alarmGroupTemplate != null)
            {
                AlarmGroupTemplateDefinition agt = new AlarmGroupTemplateDefinition(alarmGroupTemplate, 0);
                return _alarmgroupTemplate.Equals(agt);
            }
            return false;
        }

        /// <summary>
        /// Candidates are built with UniqueId 0. A null or empty input matches a stored empty list,
        /// and a null stored list always gives false.
        /// </summary>
        public bool EqualityCheckAlarmGroupTemplateBase(List<IMetaObjectStub> agtBaseDefinition)
        {
            List<AlarmGroupTemplateDefinition> newValue = new List<AlarmGroupTemplateDefinition>();

            if (agtBaseDefinition != null && agtBaseDefinition.Count > 0)
            {
                foreach (IMetaObjectStub meta in agtBaseDefinition)
                {
                    AlarmGroupTemplateDefinition agtDefinition = new AlarmGroupTemplateDefinition(meta, 0);
                    newValue.Add(agtDefinition);
                }
            }

            return _agtBaseDefiniton != null && _agtBaseDefiniton.SequenceEqual(newValue);
        }

        public String VariableInstance
        {
            get { return _variableInstance; }
        }

        public Boolean CreateAlarm
        {
            get { return _createAlarm; }
            set { _createAlarm = value; }
        }

        /// <summary>
        /// Taken from the main template definition; it feeds GetEffectiveInternalAlarmId.
        /// </summary>
        public int UniqueId
        {
            get { return _alarmgroupTemplate.UniqueId; }
        }
        #endregion User Function
    }
}
