/*
 * Holds one alarm's stored settings and resolves the alarm class it names. The settings are its
 * ID, observation type, alarm class reference, deactivation, timing and latch expressions, and
 * extra latch variables and message IDs. The class is stored as a guid-plus-name reference and is
 * looked up only when asked for. The live object is cached in _alarmClass and dropped again
 * whenever the referenced object is modified, re-pointed or released. Rename, Remove, Refactor and
 * Replace find the edited text field by alarm-table column or property and rewrite its string in
 * place. DetermineExpressions gathers those same strings for expression analysis.
 * NameGuidReference is the serializable guid-and-name pair behind the class reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    #region Alarm
    /// <summary>
    /// Alarm identity for Equals and GetHashCode is the string ID alone. The alarm class is
    /// persisted as a NameGuidReference plus company, title and full name, and the resolved class
    /// object is cached and never stored. Latch variables are numbered from 1: numbers 1 and 2 live
    /// in their own fields and numbers from 3 up live in _latchVariables. Extra message numbers
    /// start at 2 and map into _messages.
    /// </summary>
    [TypeGuid("{24DB3D30-991E-4330-9002-3D2815BBA445}")]
    [StorageVersion("3.4.3.0")]
    sealed class Alarm : GenericObject2, IAlarm5, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportsGenericRefactoringOperation, IHasExpression
    {
        /// <summary>
        /// Numeric internal ID, reset to 0 by the constructor and set only through InternalID.
        /// </summary>
        [DefaultSerialization("InternalID"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private UInt32 _uiID = 0;

        /// <summary>
        /// String alarm ID; the only field compared by Equals and hashed by GetHashCode, and
        /// Replace refuses to edit it.
        /// </summary>
        [DefaultSerialization("ID"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stID = null;

        /// <summary>
        /// Deep-duplicated, so a copied alarm gets its own observation type; Replace and
        /// DetermineExpressions delegate to it when it is set.
        /// </summary>
        [DefaultSerialization("ObservationType"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private IObservationType _observationType = null;

        /// <summary>
        /// Persisted link to the alarm class: the guid is tried first, and the name is the fallback
        /// used by FindAlarmClassByName and in AlarmClassNotFoundException.
        /// </summary>
        [DefaultSerialization("AlarmClass"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private NameGuidReference _alarmClassReference = null;

        /// <summary>
        /// Filled only by SetAlarmLib from the library's display name, and set to empty for any
        /// other class; TryFindNameGuidReference passes it along with the title when resolving the
        /// guid.
        /// </summary>
        [DefaultSerialization("AlarmClassCompany"), StorageVersion("4.5.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
        private string _alarmClassCompany = null;

        /// <summary>
        /// Library title parsed alongside the company in SetAlarmLib; empty when the class is not
        /// from a library.
        /// </summary>
        [DefaultSerialization("AlarmClassTitle"), StorageVersion("4.5.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
        private string _alarmClassTitle = null;

        /// <summary>
        /// Class name as shown, prefixed with "placeholder." when SetAlarmLib finds a placeholder
        /// for a library class; for example placeholder "Lib" and class "Errors" give "Lib.Errors".
        /// </summary>
        [DefaultSerialization("FullAlarmClassName"), StorageVersion("4.5.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
        private string _fullAlarmClassName = null;

        /// <summary>
        /// Expression text edited by Replace, Rename, Remove and Refactor and reported by
        /// DetermineExpressions when not empty.
        /// </summary>
        [DefaultSerialization("Deactivation"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stDeactivation = null;

        /// <summary>
        /// Text value changed only by the setter and by Replace; it is not part of
        /// DetermineExpressions.
        /// </summary>
        [DefaultSerialization("MinPendingTime"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stMinPendingTime = null;

        // attention: added in sample Version 4.6.0, no new version introduce
        [DefaultSerialization("OffDelayTime"), StorageVersion("4.6.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stOffDelayTime = null;

        /// <summary>
        /// Latch variable number 1; Remove blanks it to an empty string instead of deleting
        /// anything.
        /// </summary>
        [DefaultSerialization("LatchVariable1"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stLatchVariable1 = null;

        /// <summary>
        /// Latch variable number 2, handled the same way as number 1.
        /// </summary>
        [DefaultSerialization("LatchVariable2"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stLatchVariable2 = null;

        /// <summary>
        /// Plain stored text; Replace leaves it untouched for AlarmProperty.HigherPrioAlarm.
        /// </summary>
        [DefaultSerialization("HigherPrioAlarm"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stHigherPrioAlarm = null;

        /// <summary>
        /// Latch variables numbered 3 and up, stored as strings at index number minus 3; null until
        /// AddLatchVariable first runs.
        /// </summary>
        [DefaultSerialization("AdditionalLatchVariables"), StorageVersion("3.5.8.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _latchVariables = null;

        /// <summary>
        /// Message IDs numbered 2 and up, stored at index number minus 2; null until AddMessage
        /// first runs. CountMessages always adds one for message number 1, which is not held here.
        /// </summary>
        [DefaultSerialization("AdditionalMessageIDs"), StorageVersion("3.5.8.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _messages = null;

        /// <summary>
        /// Runtime cache of the resolved alarm class with no serialization attribute; it is cleared
        /// whenever the reference changes or the referenced object is modified, so the next
        /// GetAlarmClass call resolves it again.
        /// </summary>
        private IAlarmClassObject _alarmClass = null;

        /// <summary>
        /// Weak references to every constructed alarm, so the one static event subscription does
        /// not keep alarms alive; dead entries are pruned on each event.
        /// </summary>
        private static readonly List<WeakReference> s_liveAlarms = new List<WeakReference>();
        /// <summary>
        /// Guarded by locking s_liveAlarms, so the shared handler is attached to ObjectModified at
        /// most once per process.
        /// </summary>
        private static bool s_bSubscribed = false;

        /// <summary>
        /// Subscribing and registering under one lock keeps two alarms constructed on different
        /// threads from both attaching the handler.
        /// </summary>
        public Alarm()
        {
            // The alarm is registered weakly with one shared handler, which keeps the cached alarm
            // class in step with changes to the referenced object while the alarm is alive.
            lock (s_liveAlarms)
            {
                if (!s_bSubscribed)
                {
                    APEnvironment.ObjectMgr.ObjectModified += OnObjectMgr_ObjectModifiedShared;
                    s_bSubscribed = true;
                }
                s_liveAlarms.Add(new WeakReference(this));
            }

            _uiID = 0;
        }

        /// <summary>
        /// Snapshots the live alarms inside the lock and notifies them after releasing it, so the
        /// per-alarm handler can call into the object manager without holding the list lock.
        /// Entries whose targets were collected are removed first.
        /// </summary>
        private static void OnObjectMgr_ObjectModifiedShared(object sender, ObjectModifiedEventArgs e)
        {
            List<Alarm> alarms = new List<Alarm>();
            lock (s_liveAlarms)
            {
                s_liveAlarms.RemoveAll(w => !w.IsAlive);
                foreach (WeakReference w in s_liveAlarms)
                {
                    Alarm alarm = w.Target as Alarm;
                    if (alarm != null)
                    {
                        alarms.Add(alarm);
                    }
                }
            }
            foreach (Alarm alarm in alarms)
            {
                alarm.OnObjectMgr_ObjectModified(sender, e);
            }
        }

        /// <summary>
        /// Reacts only when the modified object's guid equals the referenced class guid. It then
        /// drops the cached class and, if the owning alarm configuration object is found and
        /// provides a language model, hands that model back to the LanguageModelMgr so it is
        /// rebuilt against the changed class.
        /// </summary>
        private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (_alarmClassReference != null)
            {
                if (e.ObjectGuid.Equals(_alarmClassReference.Guid))
                {
                    _alarmClass = null;

                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, _alarmClassReference.Guid, typeof(IAlarmConfigurationObject));
                    if (metaObjectStub != null)
                    {
                        IObject owner = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object;
                        if (owner is ILanguageModelProvider)
                        {
                            ILanguageModelProvider provider = (ILanguageModelProvider)owner;
                            APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts a 1-based latch number of 3 or more into an index into _latchVariables, for
        /// example 3 becomes 0 and 5 becomes 2. It throws ArgumentException when the list was never
        /// created, when the number is below 3, or when number minus 3 exceeds the list count.
        /// </summary>
        private int GetEffectiveLatchVarIndex(int iWhichLatchVariable)
        {
            if (_latchVariables == null) throw new System.ArgumentException();

            if (iWhichLatchVariable < 3) throw new System.ArgumentException();
            int effectiveIndex = iWhichLatchVariable - 3;
            if (iWhichLatchVariable - 3 > _latchVariables.Count) throw new System.ArgumentException();

            return effectiveIndex;
        }

        /// <summary>
        /// Converts a message number of 2 or more into an index into _messages, for example 2
        /// becomes 0 and 4 becomes 2. It throws ArgumentException when the list is null, the number
        /// is below 2, or number minus 2 exceeds the list count.
        /// </summary>
        private int GetEffectiveMessageIndex(int iWhichMessage)
        {
            if (_messages == null) throw new System.ArgumentException();

            if (iWhichMessage < 2) throw new System.ArgumentException();
            int effectiveIndex = iWhichMessage - 2;
            if (iWhichMessage - 2 > _messages.Count) throw new System.ArgumentException();

            return effectiveIndex;
        }

        #region IAlarm Members
        public UInt32 InternalID
        {
            set
            {
                _uiID = value;
            }
            get
            {
                return _uiID;
            }
        }

        public string ID
        {
            set
            {
                _stID = value;
            }
            get
            {
                return _stID;
            }
        }

        public IObservationType ObservationType
        {
            set
            {
                _observationType = value;
            }
            get
            {
                return _observationType;
            }
        }

        /// <summary>
        /// Resolves the class again when nothing is cached but a reference exists, when the cached
        /// class has no MetaObject, or when its project handle no longer maps to a loaded project;
        /// otherwise the cached object is returned as is. Resolution tries the guid with company
        /// and title first, then a name search over the whole project, and throws
        /// AlarmClassNotFoundException with the reference name when both fail. With no reference
        /// and no cache the result is null.
        /// </summary>
        public IAlarmClassObject GetAlarmClass(int iProjectHandle)
        {
            if ((_alarmClass == null && _alarmClassReference != null) || (_alarmClass != null && _alarmClass.MetaObject == null) || ((_alarmClass != null && _alarmClass.MetaObject != null && APEnvironment.Engine.Projects.GetProjectByHandle(_alarmClass.MetaObject.ProjectHandle) == null)))
            {
                _alarmClass = TryFindNameGuidReference(iProjectHandle);
                if (_alarmClass != null)
                {
                    return _alarmClass;
                }

                _alarmClass = FindAlarmClassByName(iProjectHandle);
                if (_alarmClass == null)
                {
                    throw new AlarmClassNotFoundException(_alarmClassReference.Name);
                }
            }
            return _alarmClass;
        }

        /// <summary>
        /// Searches every alarm class object in the project, skips templates, and returns the first
        /// one whose name matches the reference name under invariant, case-insensitive comparison,
        /// so "Errors" matches "ERRORS". Returns null when nothing matches or the object list is
        /// null.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "Code has been generatet from project generator")]
        private IAlarmClassObject FindAlarmClassByName(int iProjectHandle)
        {
            string name = _alarmClassReference.Name;

            List<IObject> alarmClassObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmClassObject));
            if (alarmClassObjects != null)
            {
                foreach (IObject alarmClassObject in alarmClassObjects)
                {
                    // a template is no valid alarm class - templates are placeholders for alarm class definitions
                    if (alarmClassObject is IAlarmClassTemplateObject)
                    {
                        continue;
                    }

                    if (string.Compare(alarmClassObject.MetaObject.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return (IAlarmClassObject)alarmClassObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same name search as the project-wide overload, but limited to the objects of the given
        /// application when appGuid is set, or to the POU objects when it is Guid.Empty.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "Code has been generatet from project generator")]
        private IAlarmClassObject FindAlarmClassByName(int iProjectHandle, Guid appGuid)
        {
            string name = _alarmClassReference.Name;

            List<IObject> alarmClassObjects;
            if (appGuid != Guid.Empty)
            {
                alarmClassObjects = APExtensionMethods.ObjectMgrExtensions.GetAllObjectsOfApplication(APEnvironment.ObjectMgr, iProjectHandle, typeof(IAlarmClassObject), appGuid, true);
            }
            else
            {
                alarmClassObjects = APExtensionMethods.ObjectMgrExtensions.GetAllObjectsOfPOUS(APEnvironment.ObjectMgr, iProjectHandle, typeof(IAlarmClassObject));
            }
            if (alarmClassObjects != null)
            {
                foreach (IObject alarmClassObject in alarmClassObjects)
                {
                    // a template is no valid alarm class - templates are placeholders for alarm class definitions
                    if (alarmClassObject is IAlarmClassTemplateObject)
                    {
                        continue;
                    }

                    if (string.Compare(alarmClassObject.MetaObject.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return (IAlarmClassObject)alarmClassObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Passes -1 and Guid.Empty for the alarm group location, which SetAlarmLib needs for
        /// library classes in order to build a placeholder-qualified name.
        /// </summary>
        public void SetAlarmClass(IAlarmClassObject value)
        {
            SetAlarmClass(value, -1, Guid.Empty);
        }

        /// <summary>
        /// Hint: ProjectHandle and AppGuid of alarm group are only needed to create a qualified name.
        /// In this case the alarm class object is part of a library.
        /// </summary>
        /// <param name="project">According to defining equalset.</param>
        /// <param name="projectHandleAlarmGroup">project handle where the alarm group that contains this alarm should be located in.
        /// It is needed to find the default path for the library (\placeholder-folder) and creates the qualified name.</param>
        /// <param name="appGuidAlarmGroup">appGuid where the alarm group that contains this alarm should be located in.
        /// It is needed to create the qualified name.</param>
        private void SetAlarmLib(IProject project, int projectHandleAlarmGroup, Guid appGuidAlarmGroup)
        {
            // Needs _alarmClass to be the newly assigned class, because it compares that class's
            // project handle and guid against each collected alarm class to find its placeholder.
            // If several collected entries match, the last placeholder found wins; if none match,
            // the full name stays unqualified.
            System.Diagnostics.Debug.Assert(projectHandleAlarmGroup != -1, @"projectHandleAlarmGroup != -1");

            string titel, strVersion, strCompany;
            string placeholder = string.Empty;

            APEnvironment.LibraryLoader.ParseDisplayName(project.Id, out titel, out strVersion, out strCompany);
            _alarmClassCompany = strCompany;
            _alarmClassTitle = titel;

            IAlarmGroupTemplateCollector templateCollector = new AlarmGroupTemplateCollector();
            List<IMetaObjectStub> alarmClassList = new List<IMetaObjectStub>(templateCollector.GetAllAlarmClassObject(projectHandleAlarmGroup, appGuidAlarmGroup));
            foreach (IMetaObjectStub msAlarmClass in alarmClassList)
            {
                if (_alarmClass.MetaObject.ProjectHandle == msAlarmClass.ProjectHandle
                    && _alarmClass.MetaObject.ObjectGuid == msAlarmClass.ObjectGuid)
                {
                    placeholder = templateCollector.GetPlaceholder(msAlarmClass);
                }
            }

            _fullAlarmClassName = _alarmClass.MetaObject.Name;
            if (!string.IsNullOrEmpty(placeholder))
            {
                _fullAlarmClassName = string.Format("{0}.{1}", placeholder, _fullAlarmClassName);
            }
        }

        /// <summary>
        /// Rebuilds the persisted reference and the company, title and full-name fields from the
        /// new class, then clears the cache so the next GetAlarmClass resolves through the stored
        /// reference. A null value clears only the cache and keeps the old reference and names. If
        /// the class's project is not loaded, the reference and plain name are still stored but the
        /// library fields stay empty.
        /// </summary>
        public void SetAlarmClass(IAlarmClassObject value, int projectHandleAlarmGroup, Guid appGuidAlarmGroup)
        {
            _alarmClass = value;
            if (value != null)
            {
                _alarmClassReference = new NameGuidReference(_alarmClass.MetaObject.ObjectGuid, _alarmClass.MetaObject.Name);

                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(value.MetaObject.ProjectHandle);
                _alarmClassCompany = string.Empty;
                _alarmClassTitle = string.Empty;
                _fullAlarmClassName = _alarmClass.MetaObject.Name;
                if (project == null)
                {
                    _alarmClass = null;
                    return;
                }
                if (project.Library)
                {
                    // Must run before _alarmClass is cleared on the next line, because SetAlarmLib
                    // reads the class's MetaObject through that field.
                    SetAlarmLib(project, projectHandleAlarmGroup, appGuidAlarmGroup);
                }
                _alarmClass = null;
            }
        }

        public string FullAlarmClassName
        {
            get
            {
                return _fullAlarmClassName;
            }
        }

        public string Deactivation
        {
            set
            {
                _stDeactivation = value;
            }
            get
            {
                return _stDeactivation;
            }
        }

        public string MinPendingTime
        {
            set
            {
                _stMinPendingTime = value;
            }
            get
            {
                return _stMinPendingTime;
            }
        }

        public string LatchVariable1
        {
            set
            {
                _stLatchVariable1 = value;
            }
            get
            {
                return _stLatchVariable1;
            }
        }

        public string LatchVariable2
        {
            set
            {
                _stLatchVariable2 = value;
            }
            get
            {
                return _stLatchVariable2;
            }
        }

        public string HigherPrioAlarm
        {
            set
            {
                _stHigherPrioAlarm = value;
            }
            get
            {
                return _stHigherPrioAlarm;
            }
        }

        /// <summary>
        /// Splices the replacement text into the field selected by prop, at nPositionOffset over
        /// nLength characters. The alarm ID cannot be replaced; asking for it returns an error
        /// message located at the alarm group. Observation type edits are delegated and return its
        /// message. Any other property, and all text edits, return null and change nothing beyond
        /// the target field.
        /// </summary>
        public IMessage Replace(AlarmProperty prop, long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            IMessage message = null;
            switch (prop)
            {
                case AlarmProperty.Id:
                    message = new AlarmManagementMessage(Strings.NoReplaceAlarmID_Error, 
                                                         moAlarmGroup.ProjectHandle, moAlarmGroup.ObjectGuid, nPosition, Severity.Error);
                    break;

                case AlarmProperty.Deactivation:
                    AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
                    break;

                case AlarmProperty.MinPendingTime:
                    AlarmCommon.Replace(ref _stMinPendingTime, nPositionOffset, nLength, stReplacement);
                    break;

                // attention: added in sample Version 4.6.0, no new version introduce
                case AlarmProperty.OffDelayTime:
                    AlarmCommon.Replace(ref _stOffDelayTime, nPositionOffset, nLength, stReplacement);
                    break;

                case AlarmProperty.LatchVariable1:
                    AlarmCommon.Replace(ref _stLatchVariable1, nPositionOffset, nLength, stReplacement);
                    break;

                case AlarmProperty.LatchVariable2:
                    AlarmCommon.Replace(ref _stLatchVariable2, nPositionOffset, nLength, stReplacement);
                    break;

                case AlarmProperty.ObservationType:
                    if (_observationType != null)
                    {
                        message = _observationType.Replace(nPosition, position, nPositionOffset, nLength, stReplacement, moAlarmGroup);
                    }
                    break;

                case AlarmProperty.AlarmFriendlyName:
                case AlarmProperty.AlarmClass:
                case AlarmProperty.HigherPrioAlarm:
                    break;
            }
            return message;
        }
        #endregion

        #region IRefactoringOperationSource Members
        /// <summary>
        /// Always answers false; renaming is handled per column by the overload that takes byCol.
        /// </summary>
        public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
        {
            // hint: all references will be renamed by Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, byte byCol)
            // return with false means no additional renaming will be done
            return false;
        }

        /// <summary>
        /// Maps byCol to a field by asking AlarmTableColumns for the column index of each property,
        /// and rewrites only that field's text through AlarmCommon.Replace. Returns true when a
        /// column matched, even if the text did not change.
        /// </summary>
        public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, byte byCol)
        {
            bool bRenamed = false;

            int byDeactivationCol = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int byLatchVar1Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int byLatchVar2Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            if (byCol == byDeactivationCol)
            {
                _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
                bRenamed = true;
            }
            else if (byCol == byLatchVar1Col)
            {
                _stLatchVariable1 = AlarmCommon.Replace(_stLatchVariable1, renameOperation, node);
                bRenamed = true;
            }
            else if (byCol == byLatchVar2Col)
            {
                _stLatchVariable2 = AlarmCommon.Replace(_stLatchVariable2, renameOperation, node);
                bRenamed = true;
            }
            else
            { // additional latch vars available?
                // Latch numbers 3 through CountLatchVariables are checked in order, and the first
                // whose property column equals byCol is rewritten.
                int iCountLatchVars = this.CountLatchVariables;
                if (iCountLatchVars > 2)
                {
                    for (int iWhichLatchVariable = 3; iWhichLatchVariable <= iCountLatchVars; ++ iWhichLatchVariable)
                    {
                        if (APEnvironment.AlarmTableColumns.GetColumnIndex(this.GetPropertyForLatchVariable(iWhichLatchVariable)) == byCol)
                        {
                            string stVariable = AlarmCommon.Replace(this.GetLatchVariable(iWhichLatchVariable), renameOperation, node);
                            this.SetLatchVariable(iWhichLatchVariable, stVariable);
                            bRenamed = true;
                            break;
                        }
                    }
                }
            }

            return bRenamed;
        }
        #endregion

        #region implementation of IAlarm2
        /// <summary>
        /// New latch variables start as empty strings at the end of the list, so the new entry gets
        /// the number CountLatchVariables after the call, assuming the default count stays the
        /// same.
        /// </summary>
        public void AddLatchVariable()
        {
            if (_latchVariables == null)
            {
                _latchVariables = new ArrayList();
            }
            _latchVariables.Add(string.Empty);
        }

        /// <summary>
        /// Removing shifts later entries down, so latch number 5 becomes 4 after number 4 is
        /// removed.
        /// </summary>
        public void RemoveLatchVariable(int iWhichLatchVariable)
        {
            int effectiveIndex = GetEffectiveLatchVarIndex(iWhichLatchVariable);
            _latchVariables.RemoveAt(effectiveIndex);
        }

        /// <summary>
        /// Numbers 1 and 2 read their own fields; any other number goes through
        /// GetEffectiveLatchVarIndex and throws for numbers of 0 or less, or when the extra list is
        /// missing.
        /// </summary>
        public string GetLatchVariable(int iWhichLatchVariable)
        {
            string latchVariable = null;
            switch (iWhichLatchVariable)
            {
                case 1:
                    latchVariable = _stLatchVariable1;
                    break;
                case 2:
                    latchVariable = _stLatchVariable2;
                    break;
                default:
                    int effectiveIndex = GetEffectiveLatchVarIndex(iWhichLatchVariable);
                    latchVariable = _latchVariables[effectiveIndex] as string;
                    break;
            }
            return latchVariable;
        }

        /// <summary>
        /// Same number mapping as GetLatchVariable; it overwrites an existing slot and never grows
        /// the list, so call AddLatchVariable first for a new number.
        /// </summary>
        public void SetLatchVariable(int iWhichLatchVariable, string stVariable)
        {
            switch (iWhichLatchVariable)
            {
                case 1:
                    _stLatchVariable1 = stVariable;
                    break;
                case 2:
                    _stLatchVariable2 = stVariable;
                    break;
                default:
                    int effectiveIndex = GetEffectiveLatchVarIndex(iWhichLatchVariable);
                    _latchVariables[effectiveIndex] = stVariable;
                    break;
            }
        }

        /// <summary>
        /// Default latch count from AlarmCommon plus the extra entries; for example a default of 2
        /// and three extra entries gives 5.
        /// </summary>
        public int CountLatchVariables
        {
            get
            {
                int defaultNumberLatchVars = AlarmCommon.GetDefaultNumberLatchVars();
                if (_latchVariables != null)
                {
                    defaultNumberLatchVars += _latchVariables.Count;
                }
                return defaultNumberLatchVars;
            }
        }

        /// <summary>
        /// Maps latch numbers 1 to 10 onto their AlarmProperty columns; any number outside that
        /// range falls back to LatchVariable1.
        /// </summary>
        public AlarmProperty GetPropertyForLatchVariable(int iWhichLatchVariable)
        {
            AlarmProperty alarmProperty = AlarmProperty.LatchVariable1;
            switch (iWhichLatchVariable)
            {
                case 1:
                    alarmProperty = AlarmProperty.LatchVariable1;
                    break;
                case 2:
                    alarmProperty = AlarmProperty.LatchVariable2;
                    break;
                case 3:
                    alarmProperty = AlarmProperty.LatchVariable3;
                    break;
                case 4:
                    alarmProperty = AlarmProperty.LatchVariable4;
                    break;
                case 5:
                    alarmProperty = AlarmProperty.LatchVariable5;
                    break;
                case 6:
                    alarmProperty = AlarmProperty.LatchVariable6;
                    break;
                case 7:
                    alarmProperty = AlarmProperty.LatchVariable7;
                    break;
                case 8:
                    alarmProperty = AlarmProperty.LatchVariable8;
                    break;
                case 9:
                    alarmProperty = AlarmProperty.LatchVariable9;
                    break;
                case 10:
                    alarmProperty = AlarmProperty.LatchVariable10;
                    break;
            }
            return alarmProperty;
        }
        #endregion

        #region implementation of IAlarm3
        /// <summary>
        /// New message IDs are appended as empty strings; the first one added is message number 2.
        /// </summary>
        public void AddMessage()
        {
            if (_messages == null)
            {
                _messages = new ArrayList();
            }
            _messages.Add(string.Empty);
        }

        /// <summary>
        /// Removing shifts the following message numbers down by one.
        /// </summary>
        public void RemoveMessage(int iWhichMessage)
        {
            int effectiveIndex = GetEffectiveMessageIndex(iWhichMessage);
            _messages.RemoveAt(effectiveIndex);
        }

        /// <summary>
        /// Works only for numbers of 2 or more; message number 1 is not stored by this class, so
        /// asking for it throws ArgumentException.
        /// </summary>
        public string GetMessageID(int iWhichMessage)
        {
            int effectiveIndex = GetEffectiveMessageIndex(iWhichMessage);
            return _messages[effectiveIndex] as string;
        }

        public void SetMessageID(int iWhichMessage, string stID)
        {
            int effectiveIndex = GetEffectiveMessageIndex(iWhichMessage);
            _messages[effectiveIndex] = stID;
        }

        /// <summary>
        /// Starts at 1 to count message number 1, then adds the extra IDs; with two extra entries
        /// the result is 3.
        /// </summary>
        public int CountMessages
        {
            get
            {
                int occupiedArraySize = 1;
                if (_messages != null)
                {
                    occupiedArraySize += _messages.Count;
                }
                return occupiedArraySize;
            }
        }
        #endregion

        #region implementation ISupportsRefactoringRemoveOperation
        /// <summary>
        /// Decodes the node's position into a column and acts only on three columns. Deactivation
        /// is edited by the refactoring helper at that offset; latch variables 1 and 2 are cleared
        /// to empty strings. Any other column returns false, and bDeleteObject is always false, so
        /// the alarm itself is never removed.
        /// </summary>
        public bool Remove(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent,
                           PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node, 
                           out bool bDeleteObject)
        {
            bool bModified = false;
            bDeleteObject = false;

            int byDeactivationCol = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int byLatchVar1Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int byLatchVar2Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            EmbeddedSubelement subelement;
            int iWhichLatchVariable;
            byte byCol;
            long refactoringOffset = ((IMessage)node).Position;

            // The node is cast to IMessage for its position, which also encodes the editor column;
            // only byCol is used afterwards.
            CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)refactoringOffset, out subelement, out iWhichLatchVariable, out byCol);
            if (byCol == byDeactivationCol)
            {
                bModified = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refactoringOffset, ref _stDeactivation);
            }
            else if (byCol == byLatchVar1Col)
            {
                _stLatchVariable1 = string.Empty;
                bModified = true;
            }
            else if (byCol == byLatchVar2Col)
            {
                _stLatchVariable2 = string.Empty;
                bModified = true;
            }

            return bModified;
        }
        #endregion

        #region implementation ISupportsRefactoringRemoveOperation
        /// <summary>
        /// Uses the same column decoding as Remove, but hands the deactivation and latch 1 and 2
        /// fields to the helper's standard text-snippet operation, and only when the field is not
        /// empty. Other columns, and empty fields, return false unchanged.
        /// </summary>
        public bool Refactor(PELTELOR.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, PELTELOR.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent,
                             PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
        {
            bool bModified = false;

            int byDeactivationCol = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Deactivation);
            int byLatchVar1Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable1);
            int byLatchVar2Col    = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.LatchVariable2);

            EmbeddedSubelement subelement;
            int iWhichLatchVariable;
            byte byCol;
            long refactoringOffset = ((IMessage)node).Position;

            CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)refactoringOffset, out subelement, out iWhichLatchVariable, out byCol);
            if (byCol == byDeactivationCol)
            {
                if (!string.IsNullOrEmpty(_stDeactivation))
                {
                    bModified = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refactoringOffset, ref _stDeactivation);
                }
            }
            else if (byCol == byLatchVar1Col)
            {
                if (!string.IsNullOrEmpty(_stLatchVariable1))
                {
                    bModified = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refactoringOffset, ref _stLatchVariable1);
                }
            }
            else if (byCol == byLatchVar2Col)
            {
                if (!string.IsNullOrEmpty(_stLatchVariable2))
                {
                    bModified = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refactoringOffset, ref _stLatchVariable2);
                }
            }

            return bModified;
        }
        #endregion

        #region IHasExpression implementation
          /// <summary>
          /// Collects the non-empty expression texts in a fixed order: deactivation, latch 1, latch
          /// 2, the extra latch variables by index, then whatever the observation type reports if
          /// it implements IHasExpression. Duplicates are kept, and a fully empty alarm yields an
          /// empty list.
          /// </summary>
          public ICollection<string> DetermineExpressions()
          {
              List<string> expressions = new List<string>();
              if (!string.IsNullOrEmpty(_stDeactivation))
              {
                  expressions.Add(_stDeactivation);
              }
              if (!string.IsNullOrEmpty(_stLatchVariable1))
              {
                  expressions.Add(_stLatchVariable1);
              }
              if (!string.IsNullOrEmpty(_stLatchVariable2))
              {
                  expressions.Add(_stLatchVariable2);
              }
              if (_latchVariables != null)
              {
                  int limit = _latchVariables.Count;
                  for (int i = 0; i < limit; ++i)
                  {
                      string latchVariable = _latchVariables[i] as string;
                      if (!string.IsNullOrEmpty(latchVariable))
                      {
                          expressions.Add(latchVariable);
                      }
                  }
              }

              IHasExpression observation = _observationType as IHasExpression;
              if (observation != null)
              {
                  expressions.AddRange(observation.DetermineExpressions());
              }

              return expressions;
          }
          #endregion

        #region Overrides
        /// <summary>
        /// Two alarms are equal when their IDs are equal as ordinal strings, whatever their other
        /// settings; two alarms whose IDs are both null are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Alarm)
            {
                Alarm alarm = (Alarm)obj;
                return string.Equals(_stID, alarm._stID);
            }
            return false;
        }

        /// <summary>
        /// Matches Equals by hashing only the ID, with 0 for a null ID.
        /// </summary>
        public override int GetHashCode()
        {
		    return _stID == null ? 0 : _stID.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Gives other code in the assembly the persisted reference without touching the cached
        /// class or triggering resolution.
        /// </summary>
        internal NameGuidReference AlarmClassReference
        {
            get
            {
                return _alarmClassReference;
            }
        }

        // attention: added in sample Version 4.6.0, no new version introduce
        #region IAlarm4, IAlarm5 Implementation
        public string OffDelayTime
        {
            // Stored text edited by the setter and by Replace; it is not part of
            // DetermineExpressions.
            set
            {
                _stOffDelayTime = value;
            }
            get
            {
                return _stOffDelayTime;
            }
        }
        #endregion

        /// <summary>
        /// Replace the internal alarm class reference by one with an empty guid that only keeps the name of the instanced alarmclassobject.
        /// </summary>
        internal void ReleaseAlarmClassReference(int nProjectHandle)
        {
            // With a null reference nothing happens. Otherwise the name comes from the object the
            // guid points to now, falling back to the stored name if the lookup throws for any
            // reason. The guid is then replaced by Guid.Empty and the cache cleared, so later
            // resolution can only match by name.
            if (_alarmClassReference != null)
            {
                string alarmClassObjectIs = _alarmClassReference.Name;
                try
                {
                    alarmClassObjectIs = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _alarmClassReference.Guid).Name;
                }
                catch (Exception)
                {
                }
                NameGuidReference objReference = new NameGuidReference(Guid.Empty, alarmClassObjectIs);
                _alarmClassReference = objReference;
                _alarmClass = null;
            }
        }

        /// <summary>
        /// Same resolution and cache rules as GetAlarmClass, except that the name fallback is
        /// limited to the given application, or to POUs when applicationGuid is Guid.Empty.
        /// </summary>
        public IAlarmClassObject GetAlarmClass2(int iProjectHandle, Guid applicationGuid)
        {
            if ((_alarmClass == null && _alarmClassReference != null) || (_alarmClass != null && _alarmClass.MetaObject == null) || ((_alarmClass != null && _alarmClass.MetaObject != null && APEnvironment.Engine.Projects.GetProjectByHandle(_alarmClass.MetaObject.ProjectHandle) == null)))
            {
                _alarmClass = TryFindNameGuidReference(iProjectHandle);
                if (_alarmClass != null)
                {
                    return _alarmClass;
                }

                _alarmClass = FindAlarmClassByName(iProjectHandle, applicationGuid);
                if (_alarmClass == null)
                {
                    throw new AlarmClassNotFoundException(_alarmClassReference.Name);
                }
            }
            return _alarmClass;
        }

        /// <summary>
        /// Resolves the stored guid through AlarmCommon, also passing company and title so a class
        /// inside a library can be matched; the found stub is then opened for reading. Returns null
        /// when no stub is found, which leads the callers to try the name search.
        /// </summary>
        private IAlarmClassObject TryFindNameGuidReference(int iProjectHandle)
        {
            int handle;
            IMetaObjectStub msAlarmClassObject = AlarmCommon.FindNameGuidReferenceWithCompanyAndTitle(iProjectHandle, _alarmClassReference.Guid, _alarmClassReference,
                                                     _alarmClassCompany, _alarmClassTitle,
                                                     out handle);
            if (msAlarmClassObject != null)
            {
                return (IAlarmClassObject)APEnvironment.ObjectMgr.GetObjectToRead(msAlarmClassObject.ProjectHandle, msAlarmClassObject.ObjectGuid).Object;
            }
            return null;
        }
    }
    #endregion

    #region NameGuidReference
    /// <summary>
    /// Serializable pair of an object guid and a display name. Alarm uses it as its persisted class
    /// reference, and the guid is Guid.Empty after ReleaseAlarmClassReference. Both values are
    /// read-only outside the internal constructor.
    /// </summary>
    [TypeGuid("{23323108-D8B8-4620-8B35-6925A5D5DE21}")]
    [StorageVersion("3.4.3.0")]
    sealed class NameGuidReference : GenericObject2
    {
        [DefaultSerialization("Guid"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid _gdObject = Guid.Empty;

        [DefaultSerialization("Name"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stName = null;

        public NameGuidReference()
        {
        }

        /// <summary>
        /// Stores both values as given, including an empty guid or a null name.
        /// </summary>
        internal NameGuidReference(Guid gdObject, string stName)
        {
            _gdObject = gdObject;
            _stName = stName;
        }

        internal Guid Guid
        {
            get
            {
                return _gdObject;
            }
        }

        internal string Name
        {
            get
            {
                return _stName;
            }
        }
    }
    #endregion
}
