using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using static PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;



namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Abstract base class for AlarmGroupObject and its Proxy.
    /// </summary>
    internal abstract class AbstractAlarmGroupObject : AlarmConfigurationChildObject
        , IAlarmGroupObject6
        , IAlarmGroupObject5
        , IAlarmGroupObject4
        , IAlarmGroupObject3
        , IAlarmGroupObject2
        , IAlarmGroupObject
        , IFindReplace3
        , IFindReplace2
        , IFindReplace
        , ISupportsRefactoringRenameOperation
        , ISupportsRefactoringRemoveOperation
        , ISupportsGenericRefactoringOperation
        , IUpdateableGuids
    {
        #region Attributes

        /// <summary>
        /// AlarmGroup internal ID
        /// </summary>
        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue((uint)0)]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        protected uint _uiID;

        /// <summary>
        /// Deactivation
        /// </summary>
        [DefaultSerialization("Deactivation")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        protected string _stDeactivation;

        /// <summary>
        /// Persistent reference to the textlist that stores alarm texts (DINT, INT)
        /// </summary>
        [DefaultSerialization("TextListReference")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected NameGuidReference _textListReference;

        /// <summary>
        /// Alarm Storage Name that stores all Alarms which does not fulfil a set destination in Alarm Groups
        /// </summary>
        [DefaultSerialization("AlarmStorage")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected NameGuidReference _alarmStorageReference;

        /// <summary>
        /// Reference to the previous number of latch variable fields. For example the Dialog "Update Project" (Menu "Alarm/Persistent Variablen aktualisieren") provides his option value by using this attribute.
        /// </summary>
        [DefaultSerialization("PrevLatchVarCount")]
        [StorageVersion("4.8.0.0")]
        [StorageDefaultValue(0)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected int _prevLatchVarCount;

        /// <summary>
        /// Storage for the alarms (Alarm)
        /// </summary>
        [DefaultSerialization("Alarms")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected Hashtable _htAlarms = new Hashtable();

        /// <summary>
        /// Language Model Data
        /// </summary>
        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected AlarmGroupLanguageModelData _alarmGroupLanguageModelData = new AlarmGroupLanguageModelData();

        /// <summary>
        /// Textlist that stores alarm texts (DINT, INT)
        /// </summary>
        protected ITextListObject _textList;

        /// <summary>
        /// AlarmStorage that stores all Alarms which does not fulfil a set destination in Alarm Groups
        /// </summary>
        protected IAlarmStorageObject _alarmStorage;

        private readonly AlarmIdGenerator _idGen = new AlarmIdGenerator();
        protected readonly List<IAlarm> _lAlarms = new List<IAlarm>();

        protected Dictionary<uint, IAlarm> _htAlarmsByInternalID;
        protected Dictionary<IAlarm, long> _htEnumValuesByAlarms;
        #endregion


        #region Constructor / Destructor


        protected AbstractAlarmGroupObject()
        {
            // Subscribing to the global notifier means every instance reacts to text changes in
            // any text list, filtered in the handler.
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged += OnTextListRowChanged;

            _uiID = 0;
        }


        /// <summary>
        /// The finalizer unsubscribes from the static notifier, but that subscription keeps the
        /// instance reachable, so it can only run after the notifier itself is gone.
        /// </summary>
        ~AbstractAlarmGroupObject()
        {
            APEnvironment.TextListObjectChangeNotifier.TextListRowChanged -= OnTextListRowChanged;
            ClearAlarmsCache();
        }
        internal void ClearAlarmsCache()
        {
            _lAlarms.Clear();
        }

        #endregion

        protected Hashtable HtAlarms
        {
            get
            {
                if (_htAlarms == null)
                {
                    _htAlarms = new Hashtable();
                }
                return _htAlarms;
            }
        }
        /// <summary>
        /// Check if _alarmStorage or _alarmStorageReference is != null
        /// Doesn't mean that _alarmStorage is not initialized.
        /// </summary>
        /// <returns>true if _alarmStorage or _alarmStorageReference is != null</returns>
        internal bool IsAlarmStorageConfigured()
        {
            return _alarmStorageReference != null || _alarmStorage != null;
        }

        private void OnTextListRowChanged(object sender, TextListRowChangedEventArgs e)
        {
            if (e.ColumnIndex == 0 &&
                _textListReference != null && Guid.Empty != e.ObjectGuid) //A textRowChanged event from a textlist without reference that changes a text row with ID 0 may not change the alarms id.
            {
                IMetaObject refTextList = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                // Matching by name as well as GUID keeps alarms following the text list when the
                // stored GUID is stale.
                if (e.ObjectGuid.Equals(_textListReference.Guid) || refTextList.Name.Equals(_textListReference.Name))
                {
                    Guid containerObjectGuid = Guid.Empty;
                    int containerObjectProjectHandle = -1;

                    if (_metaObject != null)
                    {
                        //When a text id is deleted there can also be a text-delete-operation afterwards (the id of all alarms that reference to the deleted text must be set to an empty string).
                        //Because at this point the other delete operation has not been run, the object which contains the alarms will not be found.
                        //This is why the guid and project handle of the containing object are passed on.
                        containerObjectGuid = _metaObject.ObjectGuid;
                        containerObjectProjectHandle = _metaObject.ProjectHandle;
                    }

                    // The alarm's own ID is renamed before the references to it are updated, so
                    // both end up using the new text ID.
                    UpdateAlarmID(e);
                    UpdateHigherPrioAlarmReferences(e, containerObjectGuid, containerObjectProjectHandle);
                }
            }
        }

        internal void SetChanged()
        {
            IMetaObject changeableObject = GetChangeableObject();
            if (changeableObject != null)
            {
                APEnvironment.ObjectMgr.SetObject(changeableObject);
            }
        }

        /// <summary>
        /// Returns null when there is no meta object or it cannot be obtained for modification; any
        /// exception from the object manager is swallowed, so callers simply skip the update.
        /// </summary>
        private IMetaObject GetChangeableObject()
        {
            IMetaObject changeableObject = null;
            if (_metaObject != null)
            {
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    changeableObject = _metaObject;
                }
                else
                {
                    try
                    {
                        changeableObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                    }
                    catch
                    {
                    }
                }
            }

            return changeableObject;
        }

        private void UpdateAlarmID(TextListRowChangedEventArgs e)
        {
            IAlarm alarm = GetAlarm(e.OldValue);
            if (alarm != null)
            {
                IMetaObject changeableObject = GetChangeableObject();
                if (changeableObject != null)
                {
                    var changeableAlarmGroup = (IAlarmGroupObject)changeableObject.Object;
                    alarm = changeableAlarmGroup.GetAlarm(e.OldValue);

                    // The lookup is repeated on the object obtained for modification, because that
                    // copy can differ from this instance and may already carry the new ID.
                    if (alarm == null) //Object is already modified
                    {
                        // The object was checked out for modification, so it is handed back even
                        // though nothing changed.
                        APEnvironment.ObjectMgr.SetObject(changeableObject, false);
                        return; //Nothing to do anymore. - Text is already renamed
                    }

                    // The hashtable is keyed by ID, so the alarm must be removed under its old ID
                    // and re-added under the new one; assigning the ID in place would leave it
                    // filed under the old key.
                    changeableAlarmGroup.RemoveAlarm(alarm);
                    alarm.ID = e.NewValue;
                    changeableAlarmGroup.AddAlarm(alarm);

                    APEnvironment.ObjectMgr.SetObject(changeableObject);
                }
            }
        }

        private void UpdateHigherPrioAlarmReferences(TextListRowChangedEventArgs e,
                                                        Guid containerObjectGuid, int containerObjectProjectHandle)
        {
            var alarms = Alarms;
            if (alarms != null)
            {
                var referencesToChange = DetermineHigherPrioAlarms(e, alarms);

                if (0 < referencesToChange.Count)
                {
                    // Restores the container object captured before the delete operation, so
                    // GetChangeableObject has something to look up when _metaObject has been
                    // cleared meanwhile.
                    if ((null == _metaObject) &&
                        (Guid.Empty != containerObjectGuid) && (-1 != containerObjectProjectHandle))
                    {
                        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(containerObjectProjectHandle, containerObjectGuid);
                    }

                    IMetaObject changeableObject = GetChangeableObject();
                    if (changeableObject != null)
                    {
                        var changeableAlarmGroup = (IAlarmGroupObject)changeableObject.Object;
                        foreach (string changeableAlarmKey in referencesToChange.Keys)
                        {
                            // The keys are IDs collected from this instance; the changeable copy
                            // is assumed to hold alarms under the same IDs.
                            changeableAlarmGroup.GetAlarm(changeableAlarmKey).HigherPrioAlarm = e.NewValue;
                        }
                        APEnvironment.ObjectMgr.SetObject(changeableObject);
                    }
                }
            }
        }

        private static Dictionary<string, object> DetermineHigherPrioAlarms(TextListRowChangedEventArgs e, IAlarm[] allAlarms)
        {
            var referencesToChange = new Dictionary<string, object>();
            for (int j = 0; j < allAlarms.Length; j++)
            {
                //Determine alarms which refer to higher prio alarm
                if (!string.IsNullOrEmpty(allAlarms[j].HigherPrioAlarm) && //Renaming a textlist reference object while alarms still refer higher prio alarms may fail with a NullReferenceException
                    null != allAlarms[j].HigherPrioAlarm &&
                    e.OldValue.Equals(allAlarms[j].HigherPrioAlarm))
                {
                    // Add throws on a duplicate key, but IDs are unique here because they come
                    // from the hashtable keys.
                    referencesToChange.Add(allAlarms[j].ID, null);
                }
            }
            return referencesToChange;
        }

        private IAlarm FindAlarmByInternalID(uint id)
        {
            var items = HtAlarms.Values.Cast<IAlarm>();
            return Fun.Find<IAlarm>(alarm => alarm.InternalID == id, items);
        }

        #region properties

        /// <summary>
        /// Namespace of this object (one of the NAMESPACE_* constants)
        /// </summary>
        public abstract Guid Namespace
        {
            get;
        }

        /// <summary>
        /// Deliver the AlarmGroup internal ID
        /// Must only be unique in the context of this AlarmGroup container.
        /// </summary>
        /// <value>The internal ID</value>
        public uint InternalID
        {
            get
            {
                return _uiID;
            }

            set
            {
                _uiID = value;
            }
        }


        /// <summary>
        /// Deactivation
        /// </summary>
        /// <value>Deactivation</value>
        public string Deactivation
        {
            get
            {
                return _stDeactivation;
            }

            set
            {
                _stDeactivation = value;
            }
        }

        /// <summary>
        /// Persistent reference to the textlist that stores alarm texts (DINT, INT)
        /// </summary>
        /// <value>Alarm text</value>
        internal NameGuidReference TextListReference
        {
            get
            {
                return _textListReference;
            }
            set
            {
                _textListReference = value;
            }
        }

        /// <summary>
        /// Delivers the array of Alarms
        /// </summary>
        public IAlarm[] Alarms
        {
            get
            {
                return GetAlarms();
            }
        }

        private IAlarm[] GetAlarms()
        {
            return AlarmsFast.ToArray();
        }

        /// <summary>
        /// Add alarm
        /// </summary>
        /// <param name="alarm">Alarm</param>
        public void AddAlarm(IAlarm alarm)
        {
            // Adding an alarm whose ID is already present is silently ignored, so the existing
            // entry wins.
            if (!HtAlarms.ContainsKey(alarm.ID))
            {
                //If the alarm internalId is taken we create a new unused id
                if(alarm.InternalID == 0 || FindAlarmByInternalID(alarm.InternalID) != null)
                {
                    var buddyAlarm = alarm as Alarm;
                    // Only the concrete Alarm class allows the ID to be reassigned here; any other
                    // IAlarm implementation would throw a NullReferenceException on the next line.
                    Debug.Assert(buddyAlarm != null, "Class AlarmGroupObject needs an instance of Alarm in method AddAlarm");
                    buddyAlarm.InternalID = (uint)_idGen.GetNext(true);
                    while (FindAlarmByInternalID(buddyAlarm.InternalID) != null)
                    {
                        buddyAlarm.InternalID = (uint)_idGen.GetNext(true);
                    }
                }
                // Marks the ID as used even when it was kept from the incoming alarm, so later
                // GetNext calls do not hand it out again.
                _idGen.Use(alarm.InternalID);
                HtAlarms.Add(alarm.ID, alarm);
                ClearAlarmsCache();
                // The internal-ID dictionary is updated incrementally only once GetAlarm(uint) has
                // built it; while it is null it is built from scratch on the next lookup.
                if (null != _htAlarmsByInternalID)
                {
                    Debug.Assert(false == _htAlarmsByInternalID.ContainsKey(alarm.InternalID),
                                    "!_htAlarmsByInternalID.ContainsKey(alarm.InternalID)");
                    _htAlarmsByInternalID.Add(alarm.InternalID, alarm);
                }

                FillEnumValuesHashtable();
            }
        }

        /// <summary>
        /// Remove alarm
        /// </summary>
        /// <param name="alarm">Alarm to be removed</param>
        public void RemoveAlarm(IAlarm alarm)
        {
            if (HtAlarms.ContainsKey(alarm.ID))
            {
                HtAlarms.Remove(alarm.ID);
                ClearAlarmsCache();
                // Mirrors AddAlarm so the lazily built internal-ID dictionary stays in step with
                // the hashtable.
                if (null != _htAlarmsByInternalID)
                {
                    _htAlarmsByInternalID.Remove(alarm.InternalID);
                }

                FillEnumValuesHashtable();
            }
            else
            {
                Debug.Assert(false, string.Format("Alarm with ID '{0}' not found in hashtable", alarm.ID));
            }
        }

        /// <summary>
        /// Get alarm by its ID
        /// </summary>
        /// <param name="stID">ID of the alarm</param>
        /// <returns>The found alarm or null</returns>
        public IAlarm GetAlarm(string stID)
        {
            IAlarm alarm = null;
            if (HtAlarms.ContainsKey(stID))
            {
                alarm = (IAlarm)HtAlarms[stID];
            }
            return alarm;
        }

        /// <summary>
        /// Get alarm by its internal id.
        /// </summary>
        /// <param name="uiID"> ID of the alarm</param>
        /// <returns>The found alarm or null</returns>
        public IAlarm GetAlarm(uint uiID)
        {
            //The dictionary is filled completely on the first call of this method.
            if (null == _htAlarmsByInternalID)
            {
                _htAlarmsByInternalID = new Dictionary<uint, IAlarm>();

                //the last entry wins if there are multiple entries with the same internalID
                IAlarm[] alarms = Alarms;

                if (null != alarms)
                {
                    for (int alarmIndex = 0; alarmIndex < alarms.Length; ++alarmIndex)
                        _htAlarmsByInternalID[alarms[alarmIndex].InternalID] = alarms[alarmIndex];
                }
            }

            IAlarm alarm = null;
            _htAlarmsByInternalID.TryGetValue(uiID, out alarm);
            return alarm;
        }

        /// <summary>
        /// ITextListObject in which the texts to the values are stored
        /// </summary>
        public ITextListObject TextList
        {
            get
            {
                // A cached text list whose meta object has gone is dropped so it is resolved again
                // below.
                if (_textList != null && ((IObject)_textList).MetaObject == null)
                {
                    _textList = null;
                }

                // With no text list and no reference, the group falls back to a text list in the
                // same project that carries the group's own name, and stores a reference to it.
                if (_textList == null && _textListReference == null)
                {
                    /*
                     * previously the project weren't able to deliver _textList.
                     * using the reference is not enough to receive a valid link.
                     * The current project must returned automatically.
                     */
                    IMetaObject metaObjTextList = APEnvironment.ObjectMgrUtilities.FindObject(_metaObject.ProjectHandle, typeof(ITextListObject),
                            _metaObject.Name);
                    if (metaObjTextList != null)
                    {
                        _textListReference = new NameGuidReference(metaObjTextList.ObjectGuid, _metaObject.Name);
                    }
                }

                if (_textList == null && _textListReference != null)
                {
                    int iProjectHandle = _metaObject.ProjectHandle;
                    try
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, _textListReference.Guid);
                        _textList = (ITextListObject)metaObject.Object;
                    }
                    catch (InvalidObjectGuidException)
                    {
                        // change the reference in case the guid of the text list was changed or lost
                        string stTextListName = _textListReference.Name;
                        IMetaObject metaObj = APEnvironment.ObjectMgrUtilities.FindObject(iProjectHandle, typeof(ITextListObject), stTextListName);
                        if (metaObj == null)
                        {
                            // Throws when neither the GUID nor the name resolves, instead of
                            // returning null.
                            throw new TextListNotFoundException(stTextListName);

                        }
                        _textList = (ITextListObject)metaObj.Object;
                    }
                }
                return _textList;
            }
            set
            {
                _textList = value;
            }
        }

        /// <summary>
        /// IAlarmStorageObject that stores the alarms of this alarm group
        /// By passing the project handle it is avoided to search for it within all projects.
        /// </summary>
        /// <param name="iProjectHandle">The project handle.</param>
        /// <returns>Alarm storage object</returns>
        public IAlarmStorageObject GetAlarmStorage(int iProjectHandle)
        {
            // Resolves again when only the reference is known or when the cached storage has lost
            // its meta object.
            if ((_alarmStorage == null && _alarmStorageReference != null)
             || (_alarmStorage != null && _alarmStorage.MetaObject == null))
            {
                try
                {
                    // A reference without a usable GUID is resolved via the owning alarm
                    // configuration instead.
                    if (null != _alarmStorageReference && Guid.Empty != _alarmStorageReference.Guid)
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, _alarmStorageReference.Guid);
                        _alarmStorage = (IAlarmStorageObject)metaObject.Object;
                    }
                    else
                    {
                        _alarmStorage = FindAlarmStorageOfAlarmGroup();
                    }
                }
                catch (InvalidObjectGuidException)
                {
                    //some user actions make the Guid becoming invalid so we need to search by name
                    SetAlarmStorageByReferenceName(iProjectHandle);
                }
            }
            // Whatever path was taken, an unresolved storage falls back to the first storage of
            // the owning configuration, which may itself be null.
            if( _alarmStorage == null)
            {
                _alarmStorage = FindAlarmStorageOfAlarmGroup();
            }
            return _alarmStorage;
        }

        private void SetAlarmStorageByReferenceName(int iProjectHandle)
        {
            if (_alarmStorageReference != null)
            {
                // change the reference in case the guid of AlarmStorage was changed or lost
                string stAlarmStorageName = _alarmStorageReference.Name;
                IMetaObject metaObj = APEnvironment.ObjectMgrUtilities.FindObject(iProjectHandle, typeof(IAlarmStorageObject), stAlarmStorageName);
                if (metaObj == null)
                {
                    // The name fallback throws rather than leaving the storage unset; without a
                    // reference it does nothing.
                    throw new AlarmStorageNotFoundException(stAlarmStorageName);
                }
                _alarmStorage = (IAlarmStorageObject)metaObj.Object;
            }
        }

        /// <summary>
        /// Requires MetaObject, so it fails for groups that are not in a project.
        /// </summary>
        private IAlarmStorageObject FindAlarmStorageOfAlarmGroup()
        {
            // if not create a reference to the first AlarmStorage found in the project which contains this AlarmGroup
            IMetaObjectStub metaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle,
                                                                                                MetaObject.ObjectGuid,
                                                                                                typeof(IAlarmConfigurationObject));
            if (metaObject != null)
            {
                return AlarmCommon.FindAlarmStorage(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// Sets the IAlarmStorageObject of this alarm group and its reference
        /// </summary>
        /// <param name="value">Alarm storage object</param>
        public void SetAlarmStorage(IAlarmStorageObject value)
        {
            _alarmStorage = value;
            if (value != null)
            {
                // The reference is built from the storage's meta object, so a storage without one
                // cannot be set.
                _alarmStorageReference = new NameGuidReference(_alarmStorage.MetaObject.ObjectGuid, _alarmStorage.MetaObject.Name);
            }
            else
            {
                _alarmStorageReference = null;
            }
        }

        /// <summary>
        /// This method enables to set the textlist and the textlist reference attribute at the same time.
        /// </summary>
        /// <param name="textListObject">An <see cref="ITextListObject" /> instance.</param>
        public void SetTextList(ITextListObject textListObject)
        {
            // The reference is built before any field changes, so an argument without a meta
            // object leaves both fields untouched.
            var textListReference = new NameGuidReference(textListObject.MetaObject.ObjectGuid, textListObject.MetaObject.Name);
            _textList = textListObject;
            TextListReference = textListReference;
        }

        #endregion

        #region Implementation of IAlarmGroupObject5

        /// <summary>
        /// Get the enum value of an alarm within the current alarm group
        /// </summary>
        /// <param name="alarm"></param>
        public long GetEnumValue(IAlarm alarm)
        {
            if (null == _htEnumValuesByAlarms)
            {
                _htEnumValuesByAlarms = new Dictionary<IAlarm, long>();
                FillEnumValuesHashtable();
            }

            long value = 0;
            // An alarm not in this group yields 0, which cannot be told apart from the alarm in
            // the first position.
            _htEnumValuesByAlarms.TryGetValue(alarm, out value);
            return value;
        }

        #endregion

        public IEnumerable<IAlarm> AlarmsFast
        {
            get
            {
                // The cache is rebuilt only when it is empty and the hashtable is not, so every
                // mutation of the hashtable must call ClearAlarmsCache or callers keep seeing the
                // stale list.
                if (_lAlarms.Count == 0 && HtAlarms.Count > 0)
                {
                    int iIndex = 0;
                    foreach (IAlarm alarm in HtAlarms.Values)
                    {
                        _lAlarms.Add(alarm);
                        ++iIndex;
                    }

                    //Sort to garantue that the order of alarms is always the same. (necessary to ensure invariance of generated code )
                    _lAlarms.Sort(new AlarmComparer());
                }

                return _lAlarms;
            }
        }


        /// <summary>
        /// Computes the internal unique alarm ID of an alarm that is in the alarm group that executes this method. When the alarm belongs to
        /// an alarm instance then the group ID is added to the base alarm ID to create the unique alarm ID.
        /// </summary>
        /// <param name="alarm">The alarm item.</param>
        /// <returns>The unique alarm ID of the alarm.</returns>
        public uint GetEffectiveInternalAlarmId(IAlarm alarm)
        {
            // The effective ID depends on the group's project position, so detached groups are
            // rejected.
            if (_metaObject == null)
            {
                throw new InvalidOperationException(
                    "GetEffectiveInternalAlarmId must be called only on alarm groups belonging to a project");
            }
            return AlarmCommon.GetEffectiveInternalAlarmId(InternalID, alarm,
                _metaObject.ProjectHandle, _metaObject.ObjectGuid);
        }


        /// <summary>
        /// Retrieve the instances of alarm groups that are defined for this alarm group (that is defined in the alarm instance manager).
        /// <see cref="IAlarmConfigurationObject3.AlarmInstanceManager" />.
        /// </summary>
        /// <value>List of the defined alarm group instances.</value>
        public IEnumerable<IAlarmInstance> AlarmInstances
        {
            get
            {
                var result = new List<IAlarmInstance>();

                IMetaObject metaParentCont = APEnvironment.ObjectMgr.GetObjectToRead(this.MetaObject.ProjectHandle, this.MetaObject.ParentObjectGuid);
                // A missing parent container yields an empty list rather than an error.
                if (metaParentCont == null)
                {
                    return result;
                }

                var parentCont = metaParentCont.Object as IAlarmConfigurationObject3;
                if (parentCont != null && parentCont.AlarmInstanceManager != null)
                {
                    foreach (IAlarmInstance alarmInstance in parentCont.AlarmInstanceManager.AlarmInstances)
                    {
                        IAlarmGroupObject currentGroup = alarmInstance.GetAlarmGroupInstance(metaParentCont.ProjectHandle, metaParentCont.ObjectGuid); //get instance of alarm class
                        // Only instances that create alarms and resolve back to this very group,
                        // matched by GUID and project handle, are listed.
                        if (alarmInstance.CreateAlarm &&
                            currentGroup.MetaObject.ObjectGuid == this.MetaObject.ObjectGuid && //check if the instance of that class is again this alarm group
                            currentGroup.MetaObject.ProjectHandle == this.MetaObject.ProjectHandle)
                        {
                            result.Add(alarmInstance);
                        }
                    }
                }
                return result;
            }
        }

        private Dictionary<uint, List<IAlarm>> FillDictInternalId2AlarmsUsingThatId()
        {
            Dictionary<uint, List<IAlarm>> dictInternalId2AlarmsUsingThatId = new Dictionary<uint, List<IAlarm>>();
            foreach (IAlarm alarm in HtAlarms.Values)
            {
                List<IAlarm> alarmsUsingThatId;
                if (!dictInternalId2AlarmsUsingThatId.TryGetValue(alarm.InternalID, out alarmsUsingThatId))
                {
                    alarmsUsingThatId = new List<IAlarm>();
                    dictInternalId2AlarmsUsingThatId.Add(alarm.InternalID, alarmsUsingThatId);
                }
                alarmsUsingThatId.Add(alarm);
            }
            return dictInternalId2AlarmsUsingThatId;
        }

        internal bool ContainsAmbigousAlarmIDs()
        {
            Dictionary<uint, List<IAlarm>> dictInternalId2AlarmsUsingThatId = FillDictInternalId2AlarmsUsingThatId();
            foreach (KeyValuePair<uint, List<IAlarm>> keyValue in dictInternalId2AlarmsUsingThatId)
            {
                if (keyValue.Value.Count > 1)
                {
                    return true;
                }
            }
            return false;
        }

        internal bool ContainsAlarmID0()
        {
            bool bRunFound = false;
            foreach (IAlarm alarm in HtAlarms.Values)
            {
                bRunFound = (alarm.InternalID == 0);
                if (bRunFound)
                {
                    break;
                }
            }
            return bRunFound;
        }

        internal bool DistributeInternalAlarmIDs()
        {
            bool bAnyAlarmInternalIdChanged = false;
            Dictionary<uint, List<IAlarm>> dictInternalId2AlarmsUsingThatId = FillDictInternalId2AlarmsUsingThatId();
            // Starts from the largest InternalID in use so every newly assigned ID is above all
            // existing ones, for example IDs 2, 2, 9 become 2, 10, 9.
            uint nextAlarmInternalID = Fun.Foldl1<uint>(dictInternalId2AlarmsUsingThatId.Keys, Math.Max); //begin alarm IDs with the largest InternalID

            foreach (KeyValuePair<uint, List<IAlarm>> keyValue in dictInternalId2AlarmsUsingThatId)
            {
                if (keyValue.Value.Count > 1)
                {
                    bAnyAlarmInternalIdChanged = true;
                    //First shared alarm InternalID stays the same. All other shared alarm InternalIDs get a new unique one.
                    for (int iUsingMembers = 1; iUsingMembers < keyValue.Value.Count; iUsingMembers++)
                    {
                        Alarm changedAlarm = keyValue.Value[iUsingMembers] as Alarm;
                        Debug.Assert(changedAlarm != null, "Class AlarmGroupObject needs an instance of Alarm in method DistributeInternalAlarmIDs");
                        changedAlarm.InternalID = ++nextAlarmInternalID;
                    }
                    //After changing an internalId of an alarm within the alarm group the dictionary has to be recreated.
                    _htAlarmsByInternalID = null;
                }
            }
            //reorginize alarm array to ease at runtime internal id mapping
            ClearAlarmsCache();
            // Registers the highest ID handed out so the generator will not reissue it.
            _idGen.Use(nextAlarmInternalID);
            return bAnyAlarmInternalIdChanged;
        }

        /// <summary>
        /// We cannot used the internal ID 0 since the alarm history stores the internal ID 0 in a special context.
        /// </summary>
        internal bool EliminateInternalAlarmIDs0()
        {
            bool bIDChanged = false;
            //Iterate all alarms
            foreach (IAlarm alarm in HtAlarms.Values)
            {
                //Change the internal ID of all alarms with ID 0
                if (alarm.InternalID == 0)
                {
                    if (alarm is Alarm)
                    {
                        bIDChanged = true;
                        ((Alarm)alarm).InternalID = (uint)_idGen.GetNext(true);
                    }
                }
            }
            // Changed InternalIDs alter the sort order, so the cached list is discarded; the
            // internal-ID dictionary is not reset here.
            ClearAlarmsCache();
            return bIDChanged;
        }

        internal void ReleaseAlarmClassReferences(int nProjectHandle)
        {
            var alarms = this.Alarms;
            if (null != alarms)
            {
                for (int iIndex = 0; iIndex < alarms.Length; ++iIndex)
                {
                    Alarm alarm = alarms[iIndex] as Alarm;
                    if (null != alarm)
                    {
                        alarm.ReleaseAlarmClassReference(nProjectHandle);
                    }
                }
            }
        }


        /// <summary>
        /// This Method create a new LanguageModelData object in case it is null. Otherwise might break the bbv object due incompatible version.
        /// This happen in case of a downgrade.
        /// </summary>
        /// <value></value>
        internal AlarmGroupLanguageModelData LanguageModelData
        {
            get
            {
                // A null value is replaced on access, so callers never receive null.
                if (_alarmGroupLanguageModelData == null)
                {
                    _alarmGroupLanguageModelData = new AlarmGroupLanguageModelData();
                }
                return _alarmGroupLanguageModelData;
            }
        }

        protected override string RowIdentifierToString(int iRowIdentifier, EmbeddedSubelement subElement)
        {
            foreach (string key in HtAlarms.Keys)
            {
                // Rows are identified by the hash of the alarm ID, so two IDs with equal hashes
                // resolve to whichever the hashtable enumerates first.
                if (iRowIdentifier == key.GetHashCode())
                {
                    return string.Format(Strings.PositionTextID_Text, key);
                }
            }
            // Without a matching alarm the raw row number is shown instead of an ID.
            return string.Format(Strings.PositionTextID_Text, iRowIdentifier);
        }

        #region IFindReplace2 implementation

        /// <summary>
        /// Access all important text parts of the object
        /// </summary>
        /// <param name="nPosition">Position of the call in the object</param>
        /// <param name="nLength">Length of the call in the object</param>
        /// <returns>Array of all text blocks</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return GetSearchableTextBlocks();
        }

        private void GetSearchableTextBlocksForAlarm(IAlarm alarm, List<SearchableTextBlock> result)
        {
            // The same hash is used by DetermineAlarm and RowIdentifierToString to find the alarm
            // again, so this scheme must stay in step with them.
            int rowIdentifier = alarm.ID.GetHashCode();
            int columnIndex;
            EditorPosition editorPosition;

            if (!string.IsNullOrEmpty(alarm.ID))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Id);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, alarm.ID, editorPosition);
            }

            // Whitespace-only deactivation is skipped here, while the other fields skip only null
            // or empty.
            if (!string.IsNullOrWhiteSpace(alarm.Deactivation))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, alarm.Deactivation, editorPosition);
            }

            if (!string.IsNullOrEmpty(alarm.MinPendingTime))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.MinPendingTime);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, alarm.MinPendingTime, editorPosition);
            }

            var buddyAlarm = alarm as IAlarm5;
            if (buddyAlarm != null && !string.IsNullOrEmpty(buddyAlarm.OffDelayTime))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.OffDelayTime);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, buddyAlarm.OffDelayTime, editorPosition);
            }

            if (!string.IsNullOrEmpty(alarm.LatchVariable1))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, alarm.LatchVariable1, editorPosition);
            }

            if (!string.IsNullOrEmpty(alarm.LatchVariable2))
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                AddSearchableTextBlock(result, alarm.LatchVariable2, editorPosition);
            }

            if (alarm.ObservationType != null)
            {
                columnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.ObservationType);
                editorPosition =
                    EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, rowIdentifier, (byte)columnIndex);
                var searchableTextBlocks = alarm.ObservationType.GetSearchableTextBlocks(editorPosition);
                if (searchableTextBlocks != null && searchableTextBlocks.Length > 0)
                {
                    result.AddRange(searchableTextBlocks);
                }
            }
        }

        protected override void AddSearchableTextBlocks(List<SearchableTextBlock> result)
        {
            if (!string.IsNullOrEmpty(_stDeactivation))
            {
                AddSearchableTextBlock(result, _stDeactivation, EditorPosition.AlarmGroupDeactivation);
            }

            IAlarm[] alarms = Alarms;
            if (alarms != null && alarms.Length > 0)
            {
                for (int iIndex = 0; iIndex < alarms.Length; ++iIndex)
                {
                    GetSearchableTextBlocksForAlarm(alarms[iIndex], result);
                }
            }
        }

        /// <summary>
        /// Replace all important text parts of the object
        /// </summary>
        /// <param name="nPosition">Position of the call in the object</param>
        /// <param name="nLength">Length of the call in the object</param>
        /// <param name="stReplacement">Replacement string for the call</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            Replace2(nPosition, nLength, stReplacement);
        }

        #endregion

        #region Implementation of IUpdateableGuids

        /// <summary>
        /// Called when storing the object. UpdateGuids recreates the language model data object.
        /// </summary>
        public void UpdateGuids()
        {
            // Storing replaces the language model data with a fresh empty instance, discarding
            // what was held.
            _alarmGroupLanguageModelData = new AlarmGroupLanguageModelData();
        }

        #endregion

        #region Implementation of ISupportsRefactoringRenameOperation

        /// <summary>
        /// Edits the deactivation expression or the text list reference of this alarm group for the passed cross reference node.
        /// If the content has been changed, <c>true</c> will be returned.
        /// </summary>
        /// <param name="renameOperation">Object containing rename information.</param>
        /// <param name="node">Cross reference node.</param>
        /// <returns><c>true</c> if instance has been changed, otherwise <c>false</c> will be returned.</returns>
        protected override bool RenameIntern(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bModified = false;
            // Only the low byte of the position holds the editor position; the remaining bits are
            // not used here.
            var editorPosition = (EditorPosition)(node.Position & 0xff);

            if (EditorPosition.AlarmGroupDeactivation == editorPosition)
            {
                _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
                bModified = true;
            }
            else
                if (editorPosition == EditorPosition.TextList)
                {
                    if (null != _textListReference)
                    {
                        string stText = AlarmCommon.Replace(_textListReference.Name, renameOperation, node);
                        // The GUID is kept and only the name is replaced, so the link survives the
                        // rename.
                        _textListReference = new NameGuidReference(_textListReference.Guid, stText);
                        bModified = true;
                    }
                }

            return bModified;
        }

        /// <summary>
        /// Column-level renames are not handled by the group; this overload always reports no
        /// change.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }

        #endregion

        #region Implementation of ISupportsRefactoringRemoveOperation

        public bool Remove(IRefactoringHelper3 refactoringHelper3,
                                                            RefactoringExecutionPerformerEventArgs refactoringEvent,
                                                            ICrossRefCollection crossReferences, Guid objectGuid,
                                                            ICrossReferenceNode node, out bool bDeleteObject /* HAS TO BE false */)
        {
            // The group itself is never deleted through a remove refactoring; only its
            // deactivation text is refactored.
            bDeleteObject = false; // AlarmGroupObject cannot be deleted in any case - only the derived Alarm can be deleted
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        #endregion

        #region Implementation of ISupportsGenericRefactoringOperation

        public bool Refactor(IRefactoringHelper3 refactoringHelper3,
                                                            RefactoringExecutionPerformerEventArgs refactoringEvent,
                                                            ICrossRefCollection crossReferences, Guid objectGuid,
                                                            ICrossReferenceNode node)
        {
            bool bModified = false;

            // Only the group-level deactivation expression is refactored here; expressions of the
            // individual alarms are not touched.
            if (string.IsNullOrEmpty(_stDeactivation) == false &&
                refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid,
                                                                            node.Position, ref _stDeactivation))
            {
                bModified = true;
            }

            return bModified;
        }


        #endregion

        #region Implementation of IHasExpression

        public System.Collections.Generic.ICollection<string> DetermineExpressions()
        {
            var result = new List<string>();

            if (string.IsNullOrEmpty(_stDeactivation) == false)
            {
                result.Add(_stDeactivation);
            }

            IAlarm[] alarms = this.Alarms;
            if (alarms != null && alarms.Length > 0)
            {
                for (int iIndex = 0; iIndex < alarms.Length; ++iIndex)
                {
                    var buddy = alarms[iIndex] as IHasExpression;
                    if (buddy != null)
                    {
                        result.AddRange(buddy.DetermineExpressions());
                    }
                }
            }

            return result;
        }

        #endregion

        protected override string GetContentString(EditorPosition position)
        {
            if (EditorPosition.AlarmGroupDeactivation == position)
            {
                return _stDeactivation;
            }

            return string.Empty;
        }

        protected override string GetContentString(EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position)
        {
            string content = string.Empty;

            if (EmbeddedSubelement.Alarms == subElement)
            {
                IAlarm alarm;
                var property = DetermineAlarm(iRowIdentifier, byCol, out alarm);
                switch (property)
                {
                    // These properties have no searchable text at group level and return an empty
                    // string.
                    case AlarmProperty.Group:
                    case AlarmProperty.SetDestination:
                    case AlarmProperty.UnsetDestination:
                        break;

                    // When no alarm matches the row, DetermineAlarm returns the default property
                    // and a null alarm, so a default property that reads the alarm would throw.
                    case AlarmProperty.Id:
                        content = alarm.ID;
                        break;

                    case AlarmProperty.Deactivation:
                        content = alarm.Deactivation;
                        break;

                    case AlarmProperty.MinPendingTime:
                        content = alarm.MinPendingTime;
                        break;

                    case AlarmProperty.OffDelayTime:
                        var alarm5 = alarm as IAlarm5;
                        if (alarm5 != null)
                        {
                            content = alarm5.OffDelayTime;
                        }
                        break;

                    case AlarmProperty.LatchVariable1:
                        content = alarm.LatchVariable1;
                        break;

                    case AlarmProperty.LatchVariable2:
                        content = alarm.LatchVariable2;
                        break;

                    case AlarmProperty.ObservationType:
                        if (alarm.ObservationType != null)
                        {
                            content = alarm.ObservationType.GetContentString(position);
                        }
                        break;
                }
            }

            return content;
        }

        protected override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            // Only the group deactivation expression can be replaced at this level; other
            // positions are ignored.
            if (EditorPosition.AlarmGroupDeactivation == position)
            {
                AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
            }
            return null;
        }

        protected override IMessage Replace(long nPosition, EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            if (EmbeddedSubelement.Alarms == subElement)
            {
                IAlarm alarm = null;
                var property = DetermineAlarm(iRowIdentifier, byCol, out alarm);
                if (alarm != null)
                {
                    // Column-level replacements are delegated to the alarm, which receives the
                    // meta object for context.
                    return alarm.Replace(property, nPosition, position,
                        nPositionOffset, nLength, stReplacement, _metaObject);
                }
            }
            return null;
        }

        /// <summary>
        /// Fill the value with enumeration values.
        /// </summary>
        private void FillEnumValuesHashtable()
        {
            // The dictionary is only maintained once GetEnumValue has created it; before that,
            // this is a no-op and the values are computed lazily on first request.
            if (null != _htEnumValuesByAlarms)
            {
                _htEnumValuesByAlarms.Clear();
                IAlarm[] alarms = this.Alarms;

                if (null != alarms)
                {
                    for (int iIndex = 0; iIndex < alarms.Length; ++iIndex)
                    {
                        // The enum value is the alarm's position in the sorted array, so adding or
                        // removing any alarm can shift the values of all alarms with a larger
                        // InternalID, for example removing ID 3 from 3, 5, 7 turns 5 from value 1
                        // into value 0.
                        _htEnumValuesByAlarms.Add(alarms[iIndex], iIndex);
                    }
                }
            }
        }

        private AlarmProperty DetermineAlarm(int iRowIdentifier, byte byCol, out IAlarm alarm)
        {
            var property = default(AlarmProperty);

            alarm = null;

            foreach (string key in HtAlarms.Keys)
            {
                if (iRowIdentifier == key.GetHashCode())
                {
                    alarm = (IAlarm)HtAlarms[key];
                    break;
                }
            }

            if (alarm != null)
            {
                // The column is mapped to a property only when an alarm was found; otherwise the
                // default value is returned with a null alarm.
                property = APEnvironment.AlarmTableColumns.GetProperty(byCol);
            }

            return property;
        }

        #region Nested type: AlarmComparer

        /// <summary>
        /// This comparer compares two alarms using the InternalID.
        /// </summary>
        private class AlarmComparer : IComparer<IAlarm>
        {
            #region IComparer<IAlarm> Members

            public int Compare(IAlarm x, IAlarm y)
            {
                // Equal InternalIDs compare as equal, so their relative order after sorting is not
                // defined.
                return x.InternalID.CompareTo(y.InternalID);
            }

            #endregion
        }

        #endregion

        #region Nested type: AlarmIdGenerator

        private class AlarmIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            {
                Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return StoreToString();
            }
        }

        #endregion

        /// <summary>
        /// The generator state is persisted as a string so IDs used before saving stay reserved
        /// after loading.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        protected string AlarmIdGeneratorString
        {
            get
            {
                return _idGen.StoreToString();
            }

            set
            {
                _idGen.RestoreFromString(value);
            }
        }


        #region IAlarmGroupObject3 Members


        public int PrevLatchVarCount
        {
            get
            {
                return _prevLatchVarCount;
            }
            set
            {
                _prevLatchVarCount = value;
            }
        }

        #endregion
    }
}
