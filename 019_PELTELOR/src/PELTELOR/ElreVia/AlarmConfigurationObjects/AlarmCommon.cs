using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class AlarmCommon
    {
        internal const int MaxRetryCountRename = 100;

        /// <summary>
        /// Determines whether the specified object can be assigned to an alarm configuration object as a sub object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <returns>
        ///     <c>true</c> if the specified object can be assigned to an alarm configuration object; otherwise, <c>false</c>.
        /// </returns>
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IAlarmConfigurationObject;
        }

        /// <summary>
        /// Returns global unique id or id if no unique ids are used in alarm config
        /// </summary>
        /// <param name="id"></param>
        /// <param name="alarm"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal static uint GetEffectiveInternalAlarmId(uint id, IAlarm alarm, int nProjectHandle, Guid objectGuid)
        {
            if (alarm == null)
            {
                throw new ArgumentNullException("alarm", "alarm");
            }

            IAlarmConfigurationObject3 parentAlarmConfig = GetParentAlarmConfigurationIf(nProjectHandle, objectGuid);

            if (parentAlarmConfig != null && parentAlarmConfig.GlobalUniqueAlarmIds)
            {
                // With global unique ids the id goes in the upper 16 bits and the alarm's own id
                // in the lower 16, e.g. id 3 and InternalID 5 give 0x00030005. Bits of InternalID
                // above 16 overlap the id bits, and id bits above 16 are shifted out of the uint.
                return (id << 16) | alarm.InternalID;
            }

            return alarm.InternalID;
        }

        /// <summary>
        /// Returns alarmconfig of object or null if parent is not an alarmconfig 
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal static IAlarmConfigurationObject3 GetParentAlarmConfigurationIf(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

            if (mosParent == null)
            {
                throw new InvalidOperationException("GetParentAlarmConfigurationIf must be called only on alarm groups belonging to a project");
            }

            if (mosParent.ParentObjectGuid == Guid.Empty)
            {
                return null;
            }

            IMetaObjectStub mosAlarmConfigObjOfAlarmGroup = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);

            if (!typeof(IAlarmConfigurationObject3).IsAssignableFrom(mosAlarmConfigObjOfAlarmGroup.ObjectType))
            {
                return null;
            }

            return (IAlarmConfigurationObject3)APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, mosParent.ParentObjectGuid).Object;
        }

        /// <summary>
        /// Find a name guid reference with company and title
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="objectReference"></param>
        /// <param name="stCompany"></param>
        /// <param name="stTitle"></param>
        /// <param name="outProjectHandle"></param>
        /// <returns></returns>
        internal static IMetaObjectStub FindNameGuidReferenceWithCompanyAndTitle(int projectHandle, Guid objectGuid, NameGuidReference objectReference, string stCompany, string stTitle, out int outProjectHandle)
        {
            outProjectHandle = projectHandle;

            // Only when both company and title are given is the object looked up in a library
            // project; otherwise the caller's project handle is used.
            if (!String.IsNullOrEmpty(stTitle) && !String.IsNullOrEmpty(stCompany))
            {
                // The referenced object is in a library and not in the primary project
                bool found = false;
                FindProject(objectReference, stCompany, stTitle, out outProjectHandle, out found);

                if (!found)
                {
                    // The project of the referenced object can not be found
                    return null;
                }
            }

            IMetaObjectStub result = null;

            try
            {
                result = APEnvironment.ObjectMgr.GetMetaObjectStub(outProjectHandle, objectReference.Guid);   // MetaObjectStub contains AdditionalObjectData and without definition the standard object can not be calculated
            }
            catch (InvalidObjectGuidException)
            {
                result = null;
            }

            return result;
        }

        internal static uint GetNextIdWithOverflowCheck(IAlarmConfigurationObject alarmConfig)
        {
            AlarmConfigurationObject obj = (AlarmConfigurationObject)alarmConfig;

            uint id = (uint)obj.GetChildElementUniqueIdGenerator().GetNext(true);

            // Ids above 65535 no longer fit the 16-bit field used when GetEffectiveInternalAlarmId
            // combines ids, so the configuration is flagged, but the id is still returned
            // unchanged.
            if (id > ushort.MaxValue)
            {
                obj.IdGenOverflow = true;      // not critical, we just do some housekeeping here
            }

            return id;
        }

        /// <summary>
        /// Gets the application that contains the object with specified <paramref name="objectGuid"/>.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuid">The GUID of the object.</param>
        /// <returns>The guid of the object's application.</returns>
        internal static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            // An empty guid is returned as is without looking anything up.
            if (objectGuid == Guid.Empty)
            {
                return objectGuid;
            }

            IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            Guid applicationGuid = Guid.Empty;
            if (typeof(IApplicationObject).IsAssignableFrom(mosObject.ObjectType))
            {
                applicationGuid = objectGuid;
            }

            // The object itself counts as its application; only otherwise are its owners searched.
            if (applicationGuid == Guid.Empty)
            {
                IMetaObjectStub applicationObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, objectGuid, typeof(IApplicationObject));
                if (applicationObject != null)
                    applicationGuid = applicationObject.ObjectGuid;
            }

            return applicationGuid;
        }

        /// <summary>
        /// Finds all alarm groups inside of the same application with the same name.
        /// </summary>
        internal static IMetaObjectStub FindObjectWithDuplicateNameInApplication(int nProjectHandle, List<IMetaObjectStub> mosList, Guid gdApp, Guid gdObject, string stName)
        {
            foreach (IMetaObjectStub objMos in mosList)
            {
                // The name match ignores case and excludes the object itself; a match counts only
                // when it belongs to the same application.
                if (objMos.Name.Equals(stName, StringComparison.OrdinalIgnoreCase)      // first approach: just the name  // StringComparison.Ordinal, causes exception in net core
                 && (objMos.ObjectGuid != gdObject))                                    // second approach, but not the object itself
                {
                    IMetaObjectStub objApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, objMos.ObjectGuid, typeof(IApplicationObject));
                    if ((objApp != null) && (objApp.ObjectGuid == gdApp))    // third approach: same application
                    {
                        return objMos;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Handles the into latchVar1 created var will be an input and must be different to varible choosen from user to bind
        /// </summary>
        /// <param name="stLatchVar"></param>
        internal static void HandleLatchVar1ForAlarmGroupTemplate(IAlarmGroupObject ago, int iLatchVarIndex, ref string stLatchVar)
        {
            // For templates the first latch variable is bound to the instance path, so it stays
            // separate from the variable chosen by the user.
            if (ago is IAlarmGroupTemplateObject && (iLatchVarIndex == 1)) //default var
            {
                stLatchVar = "instPath";
            }
        }

        /// <summary>
        /// Determines whether alarm instances should be checked during compilation.
        /// </summary>
        internal static bool CheckCheckedAlarmInstanceDuringCompilation(IAlarmConfigurationObject alarmConfiguration)
        {
            IAlarmConfigurationObject3 alarmConfigurationObject3 = alarmConfiguration as IAlarmConfigurationObject3;

            // Checking is on by default: without IAlarmConfigurationObject3 or an instance manager
            // the answer is true.
            return (alarmConfigurationObject3 == null || alarmConfigurationObject3.AlarmInstanceManager == null || alarmConfigurationObject3.AlarmInstanceManager.AlarmInstanceCheckDuringCompilation);
        }

        /// <summary>
        /// Determine all alarm groups within the specified alarm configuration and search for the AlarmGroup with the most latch variables. So we will create the message configuration for all Alarm Groups with the same size.
        /// Not only the message configurations in the alarm groups should be counted. We must set also the latch variables to the test mechanism (remote alarms and alarm groups templates)
        /// </summary>
        /// <param name="alarmConfiguration">The alarm configuration. Within the alarm configuration all alarm groups should be determined.</param>
        /// <param name="iMaxCountMessages">the maximun count of messages for all alarmgroups</param>
        /// <returns>maximum count of latch variables for all alarm grouprs and alarm templates in the alarm configuration</returns>
        internal static int CountAllMaxLatchVariables(IAlarmConfigurationObject alarmConfiguration, out int iMaxCountMessages)
        {
            int iMaxUsedLatchVarIndex = 0;
            iMaxUsedLatchVarIndex = CountLatchVariablesInAlarmGroups(alarmConfiguration, iMaxUsedLatchVarIndex, out iMaxCountMessages);
            int iRemoteMaxUsedLatchVarIndex = 0;
            int iMaxCount;
            iRemoteMaxUsedLatchVarIndex = CountMaxLatchVariablesRemoteAlarms(alarmConfiguration, iRemoteMaxUsedLatchVarIndex, out iMaxCount);
            iMaxCountMessages = Math.Max(iMaxCountMessages, iMaxCount);

            int iMaxCountInAlarmTemplates;
            iMaxUsedLatchVarIndex = CountMaxLatchVariablesInAlarmTemplates(alarmConfiguration, iMaxUsedLatchVarIndex, out iMaxCountInAlarmTemplates);
            iMaxCountMessages = Math.Max(iMaxCountMessages, iMaxCountInAlarmTemplates);
            // Remote alarms are raised to at least the default latch count, so the overall result
            // below is never less than 2.
            iRemoteMaxUsedLatchVarIndex = Math.Max(iRemoteMaxUsedLatchVarIndex, AlarmCommon.GetDefaultNumberLatchVars()); // these are the latch variables in ewery alarm group
            // Local groups and templates are sized to at least the largest remote device, so every
            // alarm group gets message configurations of the same width.
            iMaxUsedLatchVarIndex = Math.Max(iRemoteMaxUsedLatchVarIndex, iMaxUsedLatchVarIndex); // the number of latch variables should be at least the same size as the latch variables on the remote alarms

            return iMaxUsedLatchVarIndex;
        }

        private static int CountMaxLatchVariablesInAlarmTemplates(IAlarmConfigurationObject alarmConfiguration, int iMaxCountLatchVariables, out int iMaxCountMessages)
        {
            iMaxCountMessages = 0;
            IAlarmConfigurationObject3 aco3 = alarmConfiguration as IAlarmConfigurationObject3;
            if ((aco3 != null) && (aco3.AlarmInstanceManager != null))
            {
                foreach (IAlarmInstance alarmInstance in aco3.AlarmInstanceManager.AlarmInstances)
                {
                    int iMaxCountMessagesAlarmGroup;
                    iMaxCountLatchVariables = Math.Max(AlarmCommon.CountLatchVariablesForAlarmGroup(alarmInstance.GetAlarmGroupTemplate(aco3.MetaObject.ProjectHandle, aco3.MetaObject.ObjectGuid), out iMaxCountMessagesAlarmGroup), iMaxCountLatchVariables);
                    iMaxCountMessages = Math.Max(iMaxCountMessages, iMaxCountMessagesAlarmGroup);
                }
            }
            return iMaxCountLatchVariables;
        }

        private static int CountMaxLatchVariablesRemoteAlarms(IAlarmConfigurationObject alarmConfiguration, int iRemoteMaxUsedLatchVarIndex, out int iMaxCountMessages)
        {
            iMaxCountMessages = 0;
            List<IObject> remoteAlarmObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(alarmConfiguration.MetaObject.ProjectHandle, typeof(RemoteAlarms.IRemoteAlarmsObject), alarmConfiguration.MetaObject.ObjectGuid);

            foreach (IObject remoteAlarm in remoteAlarmObjects)
            {
                RemoteAlarms.IRemoteAlarmsObject remoteAlarmsObject = remoteAlarm as RemoteAlarms.IRemoteAlarmsObject;
                if ((remoteAlarmsObject != null) && (remoteAlarmsObject.RemoteDevices != null))
                {
                    foreach (RemoteAlarms.IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                    {
                        if (remoteDevice != null)
                        {
                            iRemoteMaxUsedLatchVarIndex = Math.Max(iRemoteMaxUsedLatchVarIndex, remoteDevice.AlarmConfiguration.CountLatchVariables);
                            iMaxCountMessages = Math.Max(iMaxCountMessages, remoteDevice.AlarmConfiguration.CountAlarmMessages);
                        }
                    }
                }
            }
            return iRemoteMaxUsedLatchVarIndex;
        }

        private static int CountLatchVariablesInAlarmGroups(IAlarmConfigurationObject alarmConfiguration, int iMaxCountLatchVariables, out int iMaxCountMessages)
        {
            iMaxCountMessages = 0;
            List<IObject> alarmGroupObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(alarmConfiguration.MetaObject.ProjectHandle, typeof(IAlarmGroupObject), alarmConfiguration.MetaObject.ObjectGuid);
            foreach (IObject alarmGroupObject in alarmGroupObjects)
            {
                int iMaxCountMessagesAlarmgroup;
                iMaxCountLatchVariables = Math.Max(CountLatchVariablesForAlarmGroup(alarmGroupObject as IAlarmGroupObject, out iMaxCountMessagesAlarmgroup), iMaxCountLatchVariables);
                iMaxCountMessages = Math.Max(iMaxCountMessages, iMaxCountMessagesAlarmgroup);
            }
            return iMaxCountLatchVariables;
        }

        /// <summary>
        /// Determines a project by it's title and company
        /// </summary>
        /// <param name="objectReference">Object reference</param>
        /// <param name="stCompany">Company description</param>
        /// <param name="stTitle">Title description</param>
        /// <param name="nProjectHandle">Output parameter with the project handle</param>
        /// <param name="projectFound"></param>        
        internal static void FindProject(NameGuidReference objectReference, string stCompany, string stTitle, out int nProjectHandle, out bool projectFound)
        {
            nProjectHandle = 0;
            projectFound = false;

            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.Library)
                {
                    string stVersion, stTitleCurr, stCompanyCurr;
                    APEnvironment.LibraryLoader.ParseDisplayName(project.Id, out stTitleCurr, out stVersion, out stCompanyCurr);

                    // Title and company are compared ignoring case, and the version from the
                    // display name is not compared, so any loaded version can match.
                    if (string.Compare(stTitle, stTitleCurr, true) == 0 &&
                         string.Compare(stCompany, stCompanyCurr, true) == 0)
                    {
                        projectFound = true;
                        nProjectHandle = project.Handle;

                        // A library with a matching title and company is remembered even if it
                        // lacks the object, so the handle of the last match is kept when none
                        // holds it. The loop stops at the first match that contains the object.
                        if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, objectReference.Guid))
                        {
                            break;
                        }
                    }
                }
            }
        }

        internal static void AddObject<T>(int iProjectHandle, Func<T> creatorFunc, Guid gdParent, string stObjectName) where T : IObject
        {
            T obj = creatorFunc();
            APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdParent, Guid.NewGuid(), obj, stObjectName, -1);
        }

        internal static void Replace(ref string stString, Int16 nPositionOffset, int nLength, string stReplacement)
        {
            // Remove then Insert at the same offset; both throw if the offset or length run past
            // the end of the string.
            stString = stString.Remove(nPositionOffset, nLength);
            stString = stString.Insert(nPositionOffset, stReplacement);
        }

        internal static string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            string stOldName = string.Empty;
            string stNewName = string.Empty;

            // Shadow matches take the old and new text from the node itself; other match types
            // leave both names empty.
            if (CrossReferenceMatchType.Shadow == node.MatchType)
            {
                ICrossReferenceNode2 shadowNode = node as ICrossReferenceNode2;
                if (shadowNode != null)
                {
                    stOldName = shadowNode.ShadowedOldText;
                    stNewName = shadowNode.ShadowedNewText;
                }
            }
            else if (CrossReferenceMatchType.Exact == node.MatchType)
            {
                stOldName = renameOperation.OldName;
                stNewName = renameOperation.NewName;
            }

            int nOldNameLength = stOldName.Length;            
            string stOldNameInExpression = string.Empty;

            // The old name is only compared when it fits inside the expression at the node offset;
            // otherwise the empty string is compared, which only matches when no old name was
            // found.
            if (stExpression.Length >= node.PositionOffset + nOldNameLength)
            {
                stOldNameInExpression = stExpression.Substring(node.PositionOffset, nOldNameLength);
            }

            //the newName can be null

            if (stOldNameInExpression.Equals(stOldName, StringComparison.OrdinalIgnoreCase)) // StringCompairson.Ordinal for net core deprecated
            {
                // Text before and after the old name is kept; only the old name's span is swapped
                // for the new one. A null new name concatenates as empty, which removes the
                // identifier.
                return stExpression.Substring(0, node.PositionOffset) + stNewName + stExpression.Substring(node.PositionOffset + nOldNameLength);
            }

            return stExpression;
        }

        /// <summary>
        /// Gets a value indicating whether the target setting is set for the device of the object.
        /// </summary>
        /// <param name="obj">The object that should be checked for the target setting.</param>
        /// <param name="targetSetting">The target setting.</param>
        internal static bool IsTargetSettingKeySet(IObject obj, IRegisteredTargetSetting targetSetting)
        {
            // The registered default is the result when no owning device exists or reading its
            // settings throws.
            bool isSet = (bool)targetSetting.DefaultValue;

            IMetaObjectStub mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(DeviceObject.IDeviceObject));

            if (mos != null)
            {
                try
                {
                    DeviceObject.IDeviceObject deviceObject = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    DeviceObject.IDeviceObject5 deviceObject5 = deviceObject as DeviceObject.IDeviceObject5;

                    IDeviceIdentification devID = null;

                    if (deviceObject5 == null)
                    {
                        devID = deviceObject.DeviceIdentification;
                    }
                    else
                    {
                        devID = deviceObject5.DeviceIdentificationNoSimulation;
                    }

                    isSet = targetSetting.GetBoolValue(APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devID));
                }
                catch
                {
                    // Ignore exceptions
                }
            }
            return isSet;
        }

        /// <summary>
        /// Gets the device id for a given object.
        /// </summary>
        internal static IDeviceIdentification GetDeviceId(IObject obj)
        {
            IDeviceIdentification devID = null;
            if (null != obj && null != obj.MetaObject)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(DeviceObject.IDeviceObject));

                if (mos != null)
                {
                    DeviceObject.IDeviceObject deviceObject = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
                    DeviceObject.IDeviceObject5 deviceObject5 = deviceObject as DeviceObject.IDeviceObject5;

                    if (deviceObject5 == null)
                    {
                        devID = deviceObject.DeviceIdentification;
                    }
                    else
                    {
                        devID = deviceObject5.DeviceIdentificationNoSimulation;
                    }
                }
            }

            return devID;
        }

        /// <summary>
        /// Gets the target settings for a given object.
        /// </summary>
        internal static ITargetSettings GetTargetSettings(IObject obj)
        {
            Debug.Assert(obj != null, "obj != null");

            IDeviceIdentification deviceId = GetDeviceId(obj);

            Debug.Assert(deviceId != null, "deviceId != null");

            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        internal static int AppendToStringBuilder(StringBuilder sb, string stTextToAppend, int iAppendCounter, params string[] stTexts)
        {
            if (stTextToAppend != null)
            {
                sb.Append(stTextToAppend);
            }

            if (stTexts != null)
            {
                foreach (string txt in stTexts)
                {
                    sb.Append(txt);
                }
            }

            // The counter is incremented once per call, however many texts were appended.
            return iAppendCounter + 1;
        }

        internal static int GetDefaultNumberLatchVars()
        {
            return 2; // we create always input/output2 latch variables for every alarm group
        }

        internal static IAlarmStorageObject FindAlarmStorage(int projectHandle, Guid gdAlarmConfigurationObject)
        {
            IEnumerable<IMetaObjectStub> childObjectsOfType = CollectChildObjectsOfTypeRec<IAlarmStorageObject>(projectHandle, gdAlarmConfigurationObject);
            LList<IMetaObjectStub> llist = childObjectsOfType.ToLList();

            // Zero or more than one alarm storage below the configuration is treated as no
            // storage.
            if (llist.Count != 1)
            {
                return null;
            }

            return (IAlarmStorageObject)APEnvironment.ObjectMgr.GetObjectToRead(llist[0].ProjectHandle, llist[0].ObjectGuid).Object;
        }

        internal static IEnumerable<IMetaObjectStub> CollectChildObjectsOfTypeRec<T>(int projectHandle, Guid parentObject)
        {
            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObject);

            // Depth-first and lazy: a match is yielded before its own children are searched, and
            // the object tree is read only as the caller enumerates.
            foreach (Guid childGuid in parent.SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childGuid);
                if (typeof(T).IsAssignableFrom(child.ObjectType))
                {
                    yield return child;
                }

                foreach (var x in CollectChildObjectsOfTypeRec<T>(projectHandle, childGuid))
                {
                    yield return x;
                }
            }
        }

        internal static IEnumerable<IMetaObjectStub> CollectPrimProjectAlarmConfigs(Guid deviceObject)
        {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
            return CollectChildObjectsOfTypeRec<AlarmConfigurationObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObject);
        }

        internal static void CopyStream(Stream sourceStream, Stream destStream)
        {
            Debug.Assert(sourceStream != null);
            Debug.Assert(destStream != null);

            int nReadBytes;
            byte[] aBuffer = new byte[4096];
            // Copies in 4096-byte blocks until Read returns 0; neither stream is closed or
            // rewound.
            while ((nReadBytes = sourceStream.Read(aBuffer, 0, aBuffer.Length)) > 0)
            {
                destStream.Write(aBuffer, 0, nReadBytes);
            }
        }

        internal static string TemporaryPath
        {
            get
            {
                // The same folder name is used for the whole process lifetime, because the guid is
                // created once on first access.
                return APEnvironment.Engine.TemporaryFileService.GetTempFolder(sm_temporaryPath.Value.ToString());  }
            
        }

        private static System.Lazy<Guid> sm_temporaryPath = new Lazy<Guid>(() => { return Guid.NewGuid(); });

        internal static void SafeDeleteTempAuthFile(string path)
        {
            Debug.Assert(!String.IsNullOrEmpty(path), "!string.IsNullOrEmpty(path)");

            try
            {
                // Deletion failures are swallowed so clean-up never interrupts the caller.
                if (AuthFile.Exists(path))
                {
                    AuthFile.Delete(path);
                }
            }
            catch
            {
            }
        }

        internal static ITargetSettings GetTargetSettingsFromActiveApplication()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            Guid activeApplicationGuid = primaryProject.ActiveApplication;

			return GetTargetSettings(APEnvironment.ObjectMgr.GetObjectToRead(primaryProject.Handle, activeApplicationGuid).Object);
        }

        internal static IAlarmGroupObject GetDefaultAlarmInstanceAlarmGroupObject(IAlarmConfigurationObject3 alarmConfigurationObject3, out bool bAlarmGroupAdded)
        {
            bAlarmGroupAdded = false;

            if (alarmConfigurationObject3 == null)
            {
                return null;
            }

            foreach (IAlarmGroupObject ago in CollectAllAlarmGroupInstanceObject(alarmConfigurationObject3.MetaObject.ProjectHandle, alarmConfigurationObject3.MetaObject.ObjectGuid))
            {
                // The default group is found by exact, case-sensitive name; if none exists a
                // predefined one is added and reported through bAlarmGroupAdded.
                if (ago.MetaObject.Name == AlarmGroupDefaultName)
                {
                    return ago;
                }
            }

            //not found, create new one

            Guid gdResult = alarmConfigurationObject3.AddPredefinedAlarmGroup(AlarmGroupDefaultName);

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(alarmConfigurationObject3.MetaObject.ProjectHandle, gdResult);

            // If the newly added object is not an alarm group, null is returned and
            // bAlarmGroupAdded stays false.
            if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
            {
                bAlarmGroupAdded = true;
                return (IAlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(alarmConfigurationObject3.MetaObject.ProjectHandle, gdResult).Object;
            }
            return null;

        }

        internal static string AlarmGroupDefaultName { get { return "AlarmGroupInstance"; } }

        internal static IAlarmGroupObject[] CollectAllAlarmGroupInstanceObject(int projectHandle, Guid alarmConfigObjectGuid)
        {
            IMetaObject moAlarmConfigurationObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, alarmConfigObjectGuid);

            List<IAlarmGroupObject> agos = new List<IAlarmGroupObject>();
            // Only direct children are searched, not nested folders.
            foreach (Guid gd in moAlarmConfigurationObjectToRead.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, (Guid)gd);

                if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
                {
                    IMetaObject moAGO = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, gd);

                    agos.Add((IAlarmGroupObject)moAGO.Object);
                }
            }
            return agos.ToArray();
        }

        internal static string GetQualifiedLibraryName(IAlarmGroupTemplateObject agto, int projectHandle, Guid applicationGuid)
        {
            if (agto == null)
            {
                return string.Empty;
            }

            string stLibraryNameSpace = agto.GetLibraryNameSpace(projectHandle, applicationGuid);

            string stQualifiedLibraryName;

            // Without a library namespace the bare template name is used, e.g. "AGT1"; with one it
            // becomes "Lib.AGT1".
            if (string.IsNullOrEmpty(stLibraryNameSpace))
            {
                stQualifiedLibraryName = agto.MetaObject.Name;
            }
            else
            {
                stQualifiedLibraryName = stLibraryNameSpace + "." + agto.MetaObject.Name;
            }

            return stQualifiedLibraryName;
        }

        internal static int CountLatchVariablesForAlarmGroup(IAlarmGroupObject alarmGroupObject, out int iMaxCountMessages)
        {
            int iMaxCountLatchVariables = 0;
            iMaxCountMessages = 0;
            IAlarmGroupObject4 ago4 = alarmGroupObject as IAlarmGroupObject4;

            if (ago4 != null)
            {
                IEnumerable<IAlarm> alarmsFast = ago4.AlarmsFast;

                if (alarmsFast != null)
                {
                    IAlarmGroupObject6 ago6 = alarmGroupObject as IAlarmGroupObject6;
                    if (ago6 != null && !alarmsFast.Any())
                    {
                        // in this case (e.g. uniqueids) we have no message config, but need to use latch vars of previous count or default
                        return Math.Max(iMaxCountLatchVariables, Math.Max(ago6.PrevLatchVarCount, 2));
                    }

                    // Only the first alarm is read: all alarms of a group are taken to share one
                    // message layout, so its counts stand for the whole group.
                    IAlarm3 firstAlarm3 = alarmsFast.FirstOrDefault() as IAlarm3;

                    if (firstAlarm3 != null)
                    {
                        iMaxCountMessages = Math.Max(iMaxCountMessages, firstAlarm3.CountMessages);

                        return Math.Max(iMaxCountLatchVariables, firstAlarm3.CountLatchVariables);
                    }

                    // There are alarms but the first does not expose IAlarm3, so no message count
                    // can be read and the default two latch variables are used.
                    return Math.Max(iMaxCountLatchVariables, 2);   // no possibility for an alarm message
                }
            }

            // Groups without IAlarmGroupObject4 or with a null alarm list add no latch variables,
            // and the message count stays 0.
            return 0;
        }

        internal static void GenerateAlarmInstanceIds(IMetaObject moAlarmConfigurationObjectToRead)
        {
            foreach (Guid gdAlarmGroupObject in moAlarmConfigurationObjectToRead.SubObjectGuids)
            {
                IMetaObjectStub mosAlarmGroupObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(moAlarmConfigurationObjectToRead.ProjectHandle, gdAlarmGroupObject);
                
                // We are going through all AlarmGroups and search for childobjects with alarm instance ids. Did I mentioned, that this would need language model updates?
                if (typeof(IAlarmGroupObject).IsAssignableFrom(mosAlarmGroupObjectStub.ObjectType))
                {
                    IMetaObject moAlarmGroupObject = APEnvironment.ObjectMgr.GetObjectToRead(moAlarmConfigurationObjectToRead.ProjectHandle, gdAlarmGroupObject);
                    ILanguageModelProvider lmpAlarmGroupObject = moAlarmGroupObject.Object as ILanguageModelProvider;
                    
                    if (lmpAlarmGroupObject != null) // null could happen, if we cancel an alarm object dialog
                    {
                        // passing models is O(n^2) :( n = count(mosChildobjects)
                        APEnvironment.LanguageModelMgr.PutLanguageModel(lmpAlarmGroupObject, false);
                    }
                }
            }
        }

        internal static void PerformAlarmInstanceCheck(int projectHandle, Guid alarmConfigurationObjectGuid)
        {
            IAlarmInstanceCheck alarmInstanceCheck = new Utilities.AlarmInstanceCheck();
            // A fresh checker is used for each call, and its messages are cleared before the
            // template validity check runs.
            alarmInstanceCheck.ClearMessage();
            alarmInstanceCheck.CheckAlarmGroupTemplateValidity(projectHandle, alarmConfigurationObjectGuid);
        }


        /// <summary>
        /// Gets the alarm configuration of the given meta object for read (the parent is found internally if needed).
        /// </summary>
        /// <param name="projHandle">The handle of the project.</param>
        /// <param name="alarmObject">The object for which the alarm configuration should be found.</param>
        /// <returns>The corresponding alarm configuration or null.</returns>
        internal static IAlarmConfigurationObject GetAlarmConfigurationToRead(int projHandle, Guid alarmObject)
        {
            IMetaObjectStub mosAlarmGroup = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, alarmObject);
            if (mosAlarmGroup == null)
                return null;

            if (typeof(IAlarmGroupObject).IsAssignableFrom(mosAlarmGroup.ObjectType) || typeof(IAlarmClassObject).IsAssignableFrom(mosAlarmGroup.ObjectType))
            {
                if (mosAlarmGroup.ParentObjectGuid == Guid.Empty)
                {
                    // No parent: search for all alarm configuration objects for read (Normally only one exist in a project, but there can be several, when a library was imported.)
                    List<IObject> alarmConfigObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmConfigurationObject), Guid.Empty);
                    // Without a parent, an alarm configuration is returned only when exactly one
                    // exists in the project, since imported libraries can add more.
                    if ((alarmConfigObjects != null) && (alarmConfigObjects.Count == 1))
                    {
                        return (IAlarmConfigurationObject)alarmConfigObjects[0];
                    }
                }
                else
                {
                    // Search for an alarm config as a parent
                    IMetaObjectStub mosAlarmConfigObjOfAlarmGroup = APEnvironment.ObjectMgrUtilities.FindOwningObject(projHandle, alarmObject, typeof(IAlarmConfigurationObject));
                    IMetaObject moAlarmConfigObjOfAlarmGroup = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, mosAlarmConfigObjOfAlarmGroup.ObjectGuid);
                    if (moAlarmConfigObjOfAlarmGroup != null)
                    {
                        return (IAlarmConfigurationObject)moAlarmConfigObjOfAlarmGroup.Object;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the alarm configuration of the given meta object for modification.
        /// </summary>
        /// <param name="projHandle">The handle of the project.</param>
        /// <param name="alarmConfigObject">The object for which the alarm configuration should be found.</param>
        /// <returns>The corresponding alarm configuration for modification or null.</returns>
        internal static IAlarmConfigurationObject GetAlarmConfigurationToModify(int projHandle, Guid alarmConfigObject)
        {
            IMetaObject moAlarmConfig = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, alarmConfigObject);
            if (moAlarmConfig == null)
                return null;

            // An object already opened for modification is returned directly; otherwise it is
            // opened for modification, and any failure gives null.
            if (moAlarmConfig.IsToModify)
                return (IAlarmConfigurationObject)moAlarmConfig.Object;

            try
            {
                IMetaObject moTmp = APEnvironment.ObjectMgr.GetObjectToModify(moAlarmConfig.ProjectHandle, moAlarmConfig.ObjectGuid);
                if (moTmp != null)
                    return (IAlarmConfigurationObject)moTmp.Object;
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns an unique key which identifies the type (library name and type name). This is used internally to store the type as dictionary key.
        /// </summary>
        /// <param name="typeDefinition">The type definition.</param>
        internal static string GetAlarmGroupTemplateObjectTypeDefinitionKey(IAlarmGroupTemplateObjectTypeDefinition typeDefinition)
        {
            // Without a library id the type name alone is the key, so equal type names from
            // unknown libraries share one key.
            if (string.IsNullOrEmpty(typeDefinition.LybrarieId))
            {
                // Could not find the corresponding library. We should just return the type name.
                return typeDefinition.TypeName;
            }
            else
            {
                return typeDefinition.LybrarieId + "." + typeDefinition.TypeName;
            }
        }

        internal static string GetTypeOfAlarmGroupTemplate(IMetaObjectStub mos)
        {
            IAlarmGroupTemplateObject aGTemplateObject = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
            if (aGTemplateObject != null)
            {
                return aGTemplateObject.TypeForAlarmDefinition;
            }
            return "";
        }

        internal static bool CheckCreateDefaultValue(IVariable variable, ISignature alarmDefinitionFB)
        {
            foreach (string attr in variable.Attributes)
            {
                if (attr == Utilities.AlarmCreationAttribute.AlarmCreationDefault)
                {
                    // A value other than TRUE or FALSE on the variable stops its search and defers
                    // to the function block's attribute.
                    if (string.Compare(variable.GetAttributeValue(attr).ToUpper(), "FALSE") == 0)
                    {
                        return false; // no alarm
                    }
                    else if (string.Compare(variable.GetAttributeValue(attr).ToUpper(), "TRUE") == 0)
                    {
                        return true; // alarm
                    }
                    else
                    {
                        break; // other value (maybe from parent) -> check afterwards
                    }

                }
            }

            foreach (string attr in alarmDefinitionFB.Attributes)
            {
                if (attr == Utilities.AlarmCreationAttribute.AlarmCreationDefault)
                {
                    // On the function block only FALSE disables creation; any other value, or no
                    // attribute, allows it.
                    if (string.Compare(alarmDefinitionFB.GetAttributeValue(attr).ToUpper(), "FALSE") == 0)
                    {
                        return false; // no alarm
                    }
                    else
                    {
                        break; // other value (maybe from parent) -> check afterwards
                    }
                }
            }

            // Default: an alarm is created when neither side says FALSE.
            return true;
        }

        internal static bool CheckAlarmCreationAttribute(IVariable variable, ISignature alarmDefinitionFB, Utilities.AlarmInstanceAttribute alarmInstanceAttribute)
        {
            // Regular or static variable instance:
            if (variable != null)
            {
                foreach (string attr in variable.Attributes)
                {
                    // The variable is checked before the function block; either one carrying the
                    // attribute is enough.
                    if (CheckAttributeValue(attr, alarmInstanceAttribute))
                    {
                        return true;
                    }
                }
            }

            if (alarmDefinitionFB != null)
            {
                foreach (string attr in alarmDefinitionFB.Attributes)
                {
                    if (CheckAttributeValue(attr, alarmInstanceAttribute))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool CheckImplicitName(string instancePath)
        {
            // Instance paths containing a double underscore are treated as implicitly named.
            return instancePath.Contains("__");
        }

        // This could be a bug: Because we only check the last versions of our language models for valid alarm instances, we will loose
        // some valid alarm instances, when checking such a project.
        internal static bool CheckAllowToCreateInstance(string instance, ISignature signFound, IVariable var)
        {
            // check the attributes
            if (CheckAlarmCreationAttribute(var, signFound, Utilities.AlarmInstanceAttribute.AlarmCreationDisable))
            {
                // creation of the alarm instance is disabled
                return false;
            }

            if (CheckImplicitName(instance) && (!CheckAlarmCreationAttribute(var, signFound, Utilities.AlarmInstanceAttribute.AlarmCreationAcceptImplicitName)))
            {
                // accept implicit names is not activated
                return false;
            }

            return true;
        }

        internal static bool CheckAttributeValue(string attribute, Utilities.AlarmInstanceAttribute alarmInstanceAttribute)
        {
            if ((alarmInstanceAttribute == Utilities.AlarmInstanceAttribute.AlarmCreationDisable)
                && (attribute == Utilities.AlarmCreationAttribute.AlarmCreationDisable))
            {
                return true;
            }
            if ((alarmInstanceAttribute == Utilities.AlarmInstanceAttribute.AlarmCreationInheritanceDisable)
                && (attribute == Utilities.AlarmCreationAttribute.AlarmCreationInheritanceDisable))
            {
                return true;
            }
            if ((alarmInstanceAttribute == Utilities.AlarmInstanceAttribute.AlarmCreationAcceptImplicitName)
                && (attribute == Utilities.AlarmCreationAttribute.AlarmCreationAcceptImplictName))
            {
                return true;
            }

            return false;
        }

        internal static T GetObject<T>(int nProj, Guid gdObj)
        {
            // Missing objects and objects of another type both give default(T) instead of
            // throwing.
            if (!APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj))
            {
                return default(T);
            }
            IMetaObject moTmp = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj);
            if (moTmp.Object is T)
                return (T)moTmp.Object;

            return default(T);
        }

        /// <summary>
        /// Scans backwards from a given object until an application or a device object has been found or end of tree has been reached.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuid"></param>
        /// <param name="appGuid">the Application object that was found</param>
        /// <param name="devGuid"></param>
        internal static void GetDeviceAndAppGuid(int projectHandle, Guid objectGuid, out Guid appGuid, out Guid devGuid)
        {
            appGuid = Guid.Empty;
            devGuid = Guid.Empty;

            if (objectGuid == Guid.Empty)
            {
                return;
            }

            Guid appGuidOfObject = GetApplicationGuidOfObject(projectHandle, objectGuid);
            if (appGuidOfObject == Guid.Empty)
            {
                return;
            }

            IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, appGuidOfObject);

            Debug.Assert(moApp != null);

            if (moApp.Object is IApplicationObject)
            {
                appGuid = moApp.ObjectGuid;

                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);

                IMetaObjectStub mosParentOfApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mosApp.ParentObjectGuid);

                // An application may sit directly under a device or under a PLC logic object under
                // the device; only these two layouts yield a device guid.
                if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(mosParentOfApp.ObjectType))
                {
                    IMetaObjectStub mosParentOfApp2 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mosParentOfApp.ParentObjectGuid);

                    if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(mosParentOfApp2.ObjectType))
                    {
                        devGuid = mosParentOfApp2.ObjectGuid;
                        return;
                    }
                }
                else if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom(mosParentOfApp.ObjectType))
                {
                    devGuid = mosParentOfApp.ObjectGuid;
                    return;
                }
            }
            else if (moApp.Object is PlcLogicObject.IPlcLogicObject)
            {
                devGuid = moApp.ObjectGuid;
            }
        }

        internal static Guid GetApplicationGuidOfObject(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // Starts at the object's parent, so an application passed in itself is not returned;
            // the walk climbs to the root and returns empty if none is found.
            while (moParent != null && moParent.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub moGrandParent = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, moParent.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(moGrandParent.ObjectType))
                {
                    return moGrandParent.ObjectGuid;
                }

                moParent = moGrandParent;
            }

            return Guid.Empty;
        }

        internal static bool ContainsVisuClientInApplication(Guid gdApp)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }

            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            //find all ViewsXYInterface objects
            List<IMetaObjectStub> objectList = new List<IMetaObjectStub>();
            objectList.AddRange(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nHandle, typeof(VisualObject.ITargetVisualizationObject)));
            objectList.AddRange(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nHandle, typeof(VisualObject.IWebVisualizationObject)));
            objectList.AddRange(APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(nHandle, typeof(VisualObject.IRemoteTargetVisualizationObject)));

            foreach (IMetaObjectStub objMos in objectList)
            {
                // Each visualization object's owning application is compared with gdApp.
                if ((APEnvironment.ObjectMgrUtilities.FindOwningObject(nHandle, objMos.ObjectGuid, typeof(ApplicationObject.IApplicationObject)).ObjectGuid == gdApp))
                {
                    return true;
                }
            }

            return false;
        }

        internal static Dictionary<string, string> CollectLatestSavedAlarmInstances(IAlarmInstanceManager aim, int projectHandle, Guid alarmconfigObjGuid, Guid applicationGuid)
        {
            Dictionary<string, string> htNew = new Dictionary<string, string>();
            foreach (IAlarmInstance ai in aim.AlarmInstances)
            {
                string stQualifiedLibraryName = GetQualifiedLibraryName(ai.GetAlarmGroupTemplate(projectHandle, alarmconfigObjGuid), projectHandle, applicationGuid);
                // Templates that cannot be resolved get a name made from the template name,
                // "_obsolet" and the instance's unique id, so instances stay distinguishable.
                if (string.IsNullOrEmpty(stQualifiedLibraryName))
                {
                    //AGT was not found, could be deleted or just not available in the current project/library configuration (version switch -> VDU or version)
                    stQualifiedLibraryName = ai.AlarmGroupTemplateName + "_obsolet" + ai.UniqueId.ToString();
                }
                // Add throws if two instances share one variable instance path.
                htNew.Add(ai.VariableInstance, stQualifiedLibraryName);
            }
            return htNew;
        }
    }
}
