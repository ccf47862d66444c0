/*
 * Finds alarm groups and alarm classes whose internal IDs are duplicated in an alarm configuration
 * and gives each one a new ID. The entry method requires the configuration to be an
 * IAlarmConfigurationObject4. It collects the duplicate groups, works out which alarm classes the
 * configuration's groups use, and finds duplicates among those classes. For each duplicate,
 * UpdateInternalId takes the next ID from the configuration and saves both the changed object and
 * the configuration. The returned names are those of every object sent for renumbering.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    [TypeGuid("{D72902FC-8B90-4B4A-899E-7E9841BDC083}")]
    internal class AlarmIdGeneratorService : IAlarmIdGeneratorService
    {
        /// <summary>
        /// Returns an empty list when the object is not an IAlarmConfigurationObject4. Names are
        /// recorded with groups first and classes second, one entry per duplicate object; two
        /// objects with the same name therefore give two entries.
        /// </summary>
        public IEnumerable<string> FindAndUpdateAllDuplicateInternalIDs(IAlarmConfigurationObject alarmConfigurationObject)
        {
            List<string> duplicates = new List<string>();
            IAlarmConfigurationObject4 alarmConfigurationObject4 = alarmConfigurationObject as IAlarmConfigurationObject4;
            if (alarmConfigurationObject4 == null)
                return duplicates;

            //Get duplicate alarmgroups
            IEnumerable<AlarmConfigurationChildObject> listDuplicateAGs = DuplicateAlarmObjectFinder.FindDuplicateAlarmGroups(alarmConfigurationObject);

            //get duplicate classes used in alarmgroups
            AlarmGroupObject[] alarmGroups;
            AlarmGroupTemplateObject[] aGTs;
            // Loads the alarm groups and alarm group templates that belong to this configuration,
            // found through its project handle and object guid.
            AlarmObjectUtilities.FillAlarmGroupObjects(alarmConfigurationObject.MetaObject.ProjectHandle, alarmConfigurationObject.MetaObject.ObjectGuid, out alarmGroups, out aGTs);

            IEnumerable<AlarmClassObject> alarmClassUsed;
            IEnumerable<string> lostClasses;

            // Only the alarm classes used by the loaded alarm groups are passed on to the
            // duplicate search below.
            AlarmObjectUtilities.DetermineUsedAlarmClasses(alarmGroups, alarmConfigurationObject4, out alarmClassUsed, out lostClasses);

            IEnumerable<AlarmConfigurationChildObject> alarmClassMissingPics;
            IEnumerable<AlarmConfigurationChildObject> listDuplicateAlarmClasses;
            DuplicateAlarmObjectFinder.FindDuplicateAlarmClasses(alarmConfigurationObject4.MetaObject, alarmClassUsed.ToArray(), out listDuplicateAlarmClasses, out alarmClassMissingPics);

            //Change internal IDs of alarms with duplicate IDs
            foreach (AlarmConfigurationChildObject orgAlarmConfigurationChildObject in listDuplicateAGs)
            {
                // The name is recorded before the ID changes. Each duplicate gets its own
                // UpdateInternalId call, so each draws a separate next ID from the configuration.
                duplicates.Add(orgAlarmConfigurationChildObject.MetaObject.Name);
                UpdateInternalId(orgAlarmConfigurationChildObject.MetaObject.ProjectHandle, orgAlarmConfigurationChildObject.MetaObject.ObjectGuid);
            }

            //Change internal IDs of class alarms with duplicate IDs also
            foreach (AlarmConfigurationChildObject classAlarmConfigurationChildObject in listDuplicateAlarmClasses)
            {
                duplicates.Add(classAlarmConfigurationChildObject.MetaObject.Name);
                UpdateInternalId(classAlarmConfigurationChildObject.MetaObject.ProjectHandle, classAlarmConfigurationChildObject.MetaObject.ObjectGuid);
            }
            return duplicates;
        }


        /// <summary>
        /// The given guid is that of the alarm object. From it the owning alarm configuration is
        /// read and then opened again for modification, and the alarm object itself is opened for
        /// modification.
        /// </summary>
        private void UpdateInternalId(int projHandle, Guid alarmObjectGuid)
        {
            IAlarmConfigurationObject alarmConfigurationObject = AlarmCommon.GetAlarmConfigurationToRead(projHandle, alarmObjectGuid);
            IAlarmConfigurationObject alarmConfigurationObjectMod = AlarmCommon.GetAlarmConfigurationToModify(alarmConfigurationObject.MetaObject.ProjectHandle, alarmConfigurationObject.MetaObject.ObjectGuid);

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, alarmObjectGuid);
            if (mo != null)
            {
                // The ID is requested before the object's type is checked, so it is taken even
                // when the object turns out to be neither a group nor a class.
                uint nextID = AlarmCommon.GetNextIdWithOverflowCheck(alarmConfigurationObjectMod);

                //alarm groups
                AbstractAlarmGroupObject alarmGroupObject = mo.Object as AbstractAlarmGroupObject;
                if (alarmGroupObject != null)
                {
                    alarmGroupObject.InternalID = nextID;
                }
                else
                {
                    //alarm class: try to find alarm class comparison
                    AbstractAlarmClassObject alarmClassObj = mo.Object as AbstractAlarmClassObject;
                    if (alarmClassObj != null)
                    {
                        alarmClassObj.InternalID = nextID;
                    }
                    else
                    {
                        // The object is neither an alarm group nor an alarm class, so the method
                        // returns without saving either object.
                        return;
                    }
                }

                // The alarm object is saved before the configuration. Any exception from either
                // save is caught and dropped, and the caller still lists the name.
                try
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                    APEnvironment.ObjectMgr.SetObject(alarmConfigurationObjectMod.MetaObject, true);
                }
                catch
                {
                }
            }
        }
    }
}
