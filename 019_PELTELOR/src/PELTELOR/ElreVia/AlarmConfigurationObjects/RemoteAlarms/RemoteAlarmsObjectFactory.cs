/*
 * Provides the factory for the remote alarms object, which may only be created under an alarm
 * configuration object. Its parent must not already hold one, and at least one data source object
 * must exist next to that parent. After creation, if the wizard option is set, ObjectCreated reads
 * the last browse results of each data source and builds one RemoteDevice per source, with its
 * alarm classes and groups sorted by name. It stores these devices on the new object and warns
 * about sources it could not use. Finally it adds an "AlarmStorage" database file storage object
 * when the Storage target setting is on and none exists yet. RemoteAlarmsCommon holds the static
 * counting and lookup helpers that these checks share.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    [TypeGuid("{44C78967-7768-4560-BB8A-3C2958ACF2DF}")]
	public class RemoteAlarmsObjectFactory : IObjectFactory2
	{
        /// <summary>
        /// One wizard page instance serves as WizardPage and ObjectNameControl, and it supplies the
        /// batch arguments for the parameterless ObjectCreated, so its AddAllRemoteAlarms state at
        /// that moment decides whether devices are filled in.
        /// </summary>
        private RemoteAlarmsWizardPage _wizard = new RemoteAlarmsWizardPage();

        #region IObjectFactory Members 

        public string Description
		{
			get { return Strings.RemoteAlarmsObjectDescription; }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.DistributedAlarmsLarge.ico"); }
        }

		public string Name
		{
			get { return Strings.RemoteAlarmsObjectName; }
		}

		public Guid Namespace
		{
			get { return NAMESPACE; }
		}

		public string ObjectBaseName
		{
			get { return "Remote Alarms"; }//not translated	
		}

		public Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}

		public Type ObjectType
		{
			get { return typeof(RemoteAlarmsObject); }
		}

		public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.DistributedAlarmsSmall.ico"); }
        }

		public Control WizardPage
		{
			get { return _wizard; }
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return RemoteAlarmsCommon.AcceptsParentObject(parentObject);
		}

		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
			
		}

		public IObject Create()
		{
			return new RemoteAlarmsObject();
		}

		/// <summary>
		/// Batch arguments are ignored here; the only argument produced, the add-all flag, is
		/// evaluated later in ObjectCreated.
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return this.Create();
		}

		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
            if (wizardPage == null)
            {
                throw new ArgumentNullException("wizardPage");
            }
            // The cast throws InvalidCastException if any control other than
            // RemoteAlarmsWizardPage is passed.
            RemoteAlarmsWizardPage wizard = (RemoteAlarmsWizardPage)wizardPage;
			// Produces exactly one argument, bool.ToString() of the option, that is "True" or
			// "False", which ObjectCreated parses back with Boolean.TryParse.
			return new string[]{ wizard.AddAllRemoteAlarms.ToString() };
		}

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            this.ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizard));
        }

        /// <summary>
        /// An empty or unparsable first argument leaves addRemoteAlarms false, so only the storage
        /// check at the end runs; for example "True" enables the device scan and "yes" does not.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            bool addRemoteAlarms = false;
            if (stsArguments.Length > 0) 
            {
                Boolean.TryParse(stsArguments[0], out addRemoteAlarms);
            }

            if (addRemoteAlarms)
            {
                IMetaObject metaRemoteAlarms = null;
                bool changed = false;
                try
                {
                    // The object is taken for modification and must be handed back with SetObject,
                    // which the finally block does.
                    metaRemoteAlarms = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
                    RemoteAlarmsObject remoteAlarmsObject = (RemoteAlarmsObject)metaRemoteAlarms.Object;

                    // metaApp is the stub of this object's parent, and the data sources object is
                    // looked up among the children of that parent's parent.
                    IMetaObjectStub metaApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaRemoteAlarms.ParentObjectGuid);
                    IDataSourcesObject dataSourcesObject = RemoteAlarmsCommon.GetDataSourcesObject(nProjectHandle, metaApp.ParentObjectGuid);

                    LList<IRemoteDevice> remoteDevices = new LList<IRemoteDevice>();
                    LList<string> errorRemoteAlarms = new LList<string>();
                    foreach (Guid subObjectGuid in dataSourcesObject.MetaObject.SubObjectGuids)
                    {
                        IDataSourceObject dataSourceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, subObjectGuid).Object as IDataSourceObject;
                        if (dataSourceObject == null)
                        {
                            continue;
                        }

                        // A data source with no browse result yet is reported in the warning
                        // instead of being skipped silently.
                        if (dataSourceObject.LastAdditionalBrowseInfoResult == null)
                        {
                            errorRemoteAlarms.Add(dataSourceObject.MetaObject.Name);
                            continue;
                        }

                        // Only the first IAlarmConfigInfo entry of each data source is used: both
                        // branches below end with break.
                        foreach (IAdditionalBrowseInfo additionalBrowseInfo in dataSourceObject.LastAdditionalBrowseInfoResult)
                        {
                            IAlarmConfigInfo alarmConfigInfo = additionalBrowseInfo as IAlarmConfigInfo;
                            if (alarmConfigInfo == null)
                            {
                                continue;
                            }

                            LList<IRemoteAlarmClass> remoteAlarmClasses = new LList<IRemoteAlarmClass>();
                            LList<IRemoteAlarmGroup> remoteAlarmGroups = new LList<IRemoteAlarmGroup>();
                            IAlarmConfigInfo2 alarmConfigInfo2 = null;
                            IAlarmClassInfo[] alarmClassInfos = alarmConfigInfo.GetAlarmClasses();
                            IAlarmGroupInfo[] alarmGroupInfos = alarmConfigInfo.GetAlarmGroups();
                            if (alarmClassInfos != null)
                            {
                                foreach (IAlarmClassInfo alarmClassInfo in alarmClassInfos)
                                {
                                    remoteAlarmClasses.Add(new RemoteAlarmClass(alarmClassInfo.Name));
                                }
                                // Sorting by name yields a new list, so the classes reach the
                                // configuration in alphabetical order, for example "Error",
                                // "Info", "Warning"; the mapped local class stays empty.
                                remoteAlarmClasses = remoteAlarmClasses.OrderBy(x => x.Name).ToLList();
                            }
                            if (alarmGroupInfos != null)
                            {
                                foreach (IAlarmGroupInfo alarmGroupInfo in alarmGroupInfos)
                                {
                                    remoteAlarmGroups.Add(new RemoteAlarmGroup(alarmGroupInfo.Name, alarmGroupInfo.CountAlarms));
                                }
                                remoteAlarmGroups = remoteAlarmGroups.OrderBy(x => x.Name).ToLList();
                            }

                            alarmConfigInfo2 = alarmConfigInfo as IAlarmConfigInfo2;
                            // If the remote side reports neither classes nor groups, the data
                            // source is dropped without a device and without a warning.
                            if (remoteAlarmClasses.Count <= 0 && remoteAlarmGroups.Count <= 0)
                            {
                                break;
                            }
                            else
                            {
                                // The configuration constructor copies its transition and historic
                                // expressions from StateTransitionInfo, so a source lacking
                                // IAlarmConfigInfo2 or that info is listed as an error.
                                if (alarmConfigInfo2 != null && alarmConfigInfo2.StateTransitionInfo != null)
                                {
                                    IRemoteAlarmConfiguration alarmConfiguration = new RemoteAlarmConfiguration(alarmConfigInfo2, remoteAlarmClasses, remoteAlarmGroups);

                                    IRemoteDevice remoteDevice = new RemoteDevice(dataSourceObject.MetaObject.Name, alarmConfiguration);
                                    remoteDevices.Add(remoteDevice);
                                }
                                else
                                {
                                    errorRemoteAlarms.Add(dataSourceObject.MetaObject.Name);
                                }
                                break;
                            }
                        }
                    }

                    // The device list is assigned only when at least one device was built, and
                    // only then is the object marked as changed.
                    if (remoteDevices.Count > 0)
                    {
                        remoteAlarmsObject.RemoteDevices = remoteDevices.OrderBy(x => x.Name);
                        changed = true;
                    }
                    if (errorRemoteAlarms.Count > 0)
                    {
                        // The failing data source names are joined with ", ", for example "PLC1,
                        // PLC2", into one warning.
                        APEnvironment.MessageService.Warning(string.Format(Strings.RemoteAlarmsAddAlarmClassesAndGroups_Error, String.Join(", ", errorRemoteAlarms)), "WarningRemoteAlarmsAddAlarmClassesAndGroups");
                    }
                }
                finally
                {
                    // SetObject runs even when the scan throws; changed is then false unless the
                    // devices were already assigned.
                    if (metaRemoteAlarms != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(metaRemoteAlarms, changed);
                    }
                }
            }

            // The storage check reads the object again and runs whether or not the device scan
            // took place.
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);

            if (AlarmCommon.IsTargetSettingKeySet(metaObject.Object, LocalTargetSettings.Storage))
            {
                IList<IObject> databaseFileAlarmStoages = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(IDatabaseFileAlarmStorageObject), metaObject.ParentObjectGuid);
                // A database file alarm storage object named "AlarmStorage" is added only if none
                // of that type is found for the parent, so repeated creation does not duplicate
                // it.
                if (databaseFileAlarmStoages.Count == 0)
                {
                    AlarmCommon.AddObject<IDatabaseFileAlarmStorageObject>(nProjectHandle, APEnvironment.CreateDatabaseFileAlarmStorageObject, metaObject.ParentObjectGuid, "AlarmStorage");
                }
            }
        }

        #endregion

        /// <summary>
        /// Fixed namespace guid returned by the Namespace property.
        /// </summary>
        internal static readonly Guid NAMESPACE = new Guid("{BE8AC535-CC93-4F26-940A-445D9DBCB0E3}");
    }

    internal static class RemoteAlarmsCommon
	{
        /// <summary>
        /// Always false, so the remote alarms object accepts no children.
        /// </summary>
        internal static bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Requires zero existing remote alarms objects under the parent, which allows at most one
        /// per alarm configuration, and at least one data source object.
        /// </summary>
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject != null && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IAlarmConfigurationObject).FullName) && GetRemoteAlarmsObjectCount(parentObject) == 0 && GetDataSourceObjectCount(parentObject) > 0;
        }

        /// <summary>
        /// Returns 0 when valid and -1 otherwise. Unlike AcceptsParentObject, it requires exactly
        /// one remote alarms child, because the checked object itself is already among the
        /// children; with two children it returns -1.
        /// </summary>
        internal static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null)
            {
                if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IAlarmConfigurationObject).FullName)
                    || GetRemoteAlarmsObjectCount(parentObject) != 1
                    || GetDataSourceObjectCount(parentObject) <= 0)
                {
                    return -1;
                }

                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Counts the parent's direct children whose type implements IRemoteAlarmsObject, matched
        /// by full interface name; it returns 0 when the parent has no children list.
        /// </summary>
        internal static int GetRemoteAlarmsObjectCount(IObject parentObject)
        {
            int count = 0;

            if (parentObject.MetaObject.SubObjectGuids != null)
            {
                foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
                {
                    IMetaObjectStub metaSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                    if (ReflectionHelper.CheckImplementsInterface(metaSubObject.ObjectType, typeof(IRemoteAlarmsObject).FullName))
                    {
                        ++count;
                    }
                }
            }

            return count;
        }

        internal static int GetDataSourceObjectCount(IObject parentObject)
        {
            int count = 0;

            // Data sources are searched among the siblings of the parent, that is, the children of
            // the parent's parent.
            IMetaObjectStub apMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ParentObjectGuid);

            if (apMeta.SubObjectGuids != null)
            {
                foreach (Guid apSubObjectGuid in apMeta.SubObjectGuids)
                {
                    IMetaObjectStub metaSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, apSubObjectGuid);
                    if (typeof(IDataSourcesObject).IsAssignableFrom(metaSubObject.ObjectType))
                    {
                        foreach (Guid dupSubObjectGuid in metaSubObject.SubObjectGuids)
                        {
                            IMetaObjectStub metaDataSourceObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, dupSubObjectGuid);
                            if (typeof(IDataSourceObject).IsAssignableFrom(metaDataSourceObject.ObjectType))
                            {
                                ++count;
                            }
                        }
                        // Only the first data sources object is counted; any further one is
                        // ignored.
                        break;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the first child of the given object whose type is assignable to
        /// IDataSourcesObject, opened for reading, or null when there is no such child or no child
        /// list.
        /// </summary>
        internal static IDataSourcesObject GetDataSourcesObject(int projectHandle, Guid guidApp)
        {
            IMetaObjectStub metaApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidApp);

            if (metaApp.SubObjectGuids != null)
            {
                foreach (Guid apSubObjectGuid in metaApp.SubObjectGuids)
                {
                    IMetaObjectStub metaSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, apSubObjectGuid);
                    if (typeof(IDataSourcesObject).IsAssignableFrom(metaSubObject.ObjectType))
                    {
                        return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, apSubObjectGuid).Object as IDataSourcesObject;
                    }
                    
                }
            }

            return null;
        }
    }
}
