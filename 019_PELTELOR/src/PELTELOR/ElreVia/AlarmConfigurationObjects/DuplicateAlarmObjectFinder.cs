using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class DuplicateAlarmObjectFinder
    {
        /// <summary>
        /// Finds the duplicated alarm groups
        /// </summary>
        /// <param name="alarmConfigurationObject">Must not be null!</param>
        /// <returns>A collection with the duplicated <c>AlarmGroupObject</c>s</returns>
        internal static IEnumerable<AlarmConfigurationChildObject> FindDuplicateAlarmGroups(IAlarmConfigurationObject alarmConfigurationObject)
        {
            return DuplicateAlarmObjectFinder.FindDuplicateAlarmGroups(AlarmCommon.CollectAllAlarmGroupInstanceObject(alarmConfigurationObject.MetaObject.ProjectHandle, alarmConfigurationObject.MetaObject.ObjectGuid));
        }

        internal static IEnumerable<AlarmConfigurationChildObject> FindDuplicateAlarmGroups(IAlarmGroupObject[] alarmGroups)
        {
            // Groups sharing an InternalID count as duplicates; the first of each set is kept and
            // the rest are returned. The cast throws if an element is not an AlarmGroupObject.
            return alarmGroups.Cast<AlarmGroupObject>().GroupBy(al => al.InternalID).Where(g => g.Count() > 1).SelectMany(g => g.Skip(1)); 
        }

        /// <summary>Determines if there are alarm classes assigned more than once to alarm groups. If the alarm configuration object of the alarm class is not reachable via dependency, the alarm class will always be considered as duplicate</summary>
        /// <param name="moAlarmConfig">Meta object of the alarm configuration</param>
        /// <param name="usedAlarmClasses">Collection of the alarm classes to search within</param>
        /// <param name="duplicateClasses">Collection of the duplicate alarm classes</param>
        /// <param name="duplClassesLibrary">Collection of the alarm classes that are from library and not reachable via dependency</param>
        internal static void FindDuplicateAlarmClasses(IMetaObject moAlarmConfig, AlarmClassObject[] usedAlarmClasses, 
            out IEnumerable<AlarmConfigurationChildObject> duplicateClasses, out IEnumerable<AlarmConfigurationChildObject> duplClassesLibrary)
        {
            duplicateClasses = Enumerable.Empty<AlarmConfigurationChildObject>();
            // Root alarm classes from another project are collected here. The query is deferred,
            // so it runs again each time the result is enumerated.
            duplClassesLibrary = usedAlarmClasses.Where(cls => cls.MetaObject.ParentObjectGuid == Guid.Empty && 
                !cls.MetaObject.ProjectHandle.Equals(moAlarmConfig.ProjectHandle)); //exclude all root object which belong to the current project, because they are always referable
            // When such library classes exist, the duplicate check by InternalID is skipped and
            // duplicateClasses stays empty.
            if (!duplClassesLibrary.Any())
            {
                duplicateClasses = usedAlarmClasses.GroupBy(al => al.InternalID).Where(g => g.Count() > 1).SelectMany(g => g.Skip(1)); 
            }  
        }
    }
}
