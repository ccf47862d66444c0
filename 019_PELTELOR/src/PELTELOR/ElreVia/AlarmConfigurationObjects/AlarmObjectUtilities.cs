/*
 * Finds which alarm class objects are actually in use under an alarm configuration, each paired
 * with a namespace placeholder, and loads that configuration's alarm groups and alarm group
 * templates. DetermineUsedAlarmClasses first indexes every alarm class object the collector finds,
 * by guid and by name. It then walks the alarms of the given groups and of the templates reached
 * through alarm instances, resolving each alarm's class. Classes mapped from remote devices are
 * added last, with an empty namespace. A SortedDictionary keyed by AlarmClassObjectKey removes
 * duplicates and sets the output order. FillAlarmGroupObjects separates plain groups from
 * templates and returns both as arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Utilities class for common task that are used by diferent components
    /// </summary>
    internal static class AlarmObjectUtilities
    {
        /// <summary>
        /// Determines all AlarmClass objects that are activly used and their associated namespaces
        /// </summary>
        /// <param name="_alarmGroups"><see cref="AlarmGroupObject"/>[] Alarm groups of current <see cref="AlarmConfigurationObject"/></param>
        /// <param name="_alarmConfigurationObject"><see cref="AlarmConfigurationObject"/> existing once per project</param>
        /// <param name="activeAlarmClasses"><see cref="IEnumerable{AlarmClassObject}"/> that is actively used</param>
        /// <param name="namespaces"><see cref="IEnumerable{String}"/> that maps to the <paramref name="activeAlarmClasses"/></param>
        internal static void DetermineUsedAlarmClasses(AlarmGroupObject[] _alarmGroups, IAlarmConfigurationObject4 _alarmConfigurationObject, out IEnumerable<AlarmClassObject> activeAlarmClasses, out IEnumerable<string> namespaces)
        {
            // Index of alarm class objects by object guid. On a duplicate guid the first object
            // seen is kept.
            Dictionary<Guid, AlarmClassObject> alarmClassGuidObjectDict = new Dictionary<Guid, AlarmClassObject>();
            // Index of alarm class objects by name. On a duplicate name the first object seen is
            // kept, so name lookups below return that first class.
            Dictionary<string, AlarmClassObject> alarmClassNameObjectDict = new Dictionary<string, AlarmClassObject>();
            // The parameterless AlarmClassObjectKey instance acts only as the comparer. The
            // SortedDictionary treats two keys as the same entry when Compare returns 0, and does
            // not use Equals or GetHashCode.
            SortedDictionary<AlarmClassObjectKey, AlarmClassObject> alarmClassesDict = new SortedDictionary<AlarmClassObjectKey, AlarmClassObject>(new AlarmClassObjectKey());

            int iProjectHandle = _alarmConfigurationObject.MetaObject.ProjectHandle;
            Guid gdAlarmConfigurationObject = _alarmConfigurationObject.MetaObject.ObjectGuid;
            // Passed to GetAlarmClass2 so that alarms with the newer interface resolve their class
            // relative to the hosting application.
            Guid guidOfAppThatHosts = AlarmCommon.GetApplicationGuid(_alarmConfigurationObject.MetaObject.ProjectHandle, _alarmConfigurationObject.MetaObject.ObjectGuid);

            var collector = new AlarmGroupTemplateCollector();

            // The same collector instance is reused later to read namespace placeholders from meta
            // object stubs.
            foreach (var metaObj in collector.GetAllAlarmObject<IAlarmClassObject>(_alarmConfigurationObject.MetaObject.ProjectHandle, _alarmConfigurationObject.MetaObject.ObjectGuid))
            {
                // The assertion only runs in debug builds. Objects that are not AlarmClassObject
                // are skipped by the null check below.
                var meta = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);

                Debug.Assert(meta != null, "meta != null");
                var alarmClassObject = meta.Object as AlarmClassObject;

                if (null != alarmClassObject)
                {
                    if (false == alarmClassGuidObjectDict.ContainsKey(alarmClassObject.MetaObject.ObjectGuid))
                    {
                        alarmClassGuidObjectDict.Add(alarmClassObject.MetaObject.ObjectGuid, alarmClassObject);
                    }

                    if (false == alarmClassNameObjectDict.ContainsKey(alarmClassObject.MetaObject.Name))
                    {
                        alarmClassNameObjectDict.Add(alarmClassObject.MetaObject.Name, alarmClassObject);
                    }
                }
            }

            // Alarms of plain groups and of instance templates are scanned in one pass. The cast
            // when adding a template throws InvalidCastException if it is not an
            // AbstractAlarmGroupObject.
            var allAlarmConfigs = new List<AbstractAlarmGroupObject>();
            allAlarmConfigs.AddRange(_alarmGroups);

            if (null != _alarmConfigurationObject.AlarmInstanceManager)
            {
                foreach (var instance in _alarmConfigurationObject.AlarmInstanceManager.AlarmInstances)
                {
                    // Templates the instance cannot provide come back null and are left out.
                    IAlarmGroupTemplateObject alarmGroupTemplateObject = instance.GetAlarmGroupTemplate(iProjectHandle, gdAlarmConfigurationObject);
                    if (alarmGroupTemplateObject != null)
                    {
                        allAlarmConfigs.Add((AbstractAlarmGroupObject)alarmGroupTemplateObject);
                    }
                }
            }

            // Both indexes are filled in the same loop, so when this count is zero both are empty.
            // In that case no alarm can be matched, and the remote mapping step further down adds
            // nothing either.
            if (0 < alarmClassGuidObjectDict.Count)
            {
                for (int index = 0; index < allAlarmConfigs.Count; index++)
                {
                    var alarmGroup = allAlarmConfigs[index];
                    // Each group's own project handle is used to resolve its alarms, which can
                    // differ from the configuration's iProjectHandle.
                    var iProjectHandleInner = allAlarmConfigs[index].MetaObject.ProjectHandle;

                    if (alarmGroup.Alarms != null)
                    {
                        for (var i = 0; i < alarmGroup.Alarms.Length; i++)
                        {
                            Alarm alarm = alarmGroup.Alarms[i] as Alarm;

                            if (null != alarm)
                            {
                                AlarmClassObject alarmClassObject = null;

                                NameGuidReference alarmClassReference = alarm.AlarmClassReference;
                                string stAlarmClassNamespacePlaceholder = String.Empty;
                                IAlarmClassObject stAlarmClass;
                                // A class that cannot be found leaves stAlarmClass null. The alarm
                                // then falls back to its AlarmClassReference lookups below.
                                try
                                {
                                    IAlarm4 alarm4 = alarm as IAlarm4;
                                    if (alarm4 != null) 
                                    { 
                                        // if possible use the newer API to support global alarm classes from within libraries
                                        stAlarmClass = alarm4.GetAlarmClass2(iProjectHandleInner, guidOfAppThatHosts);
                                    }
                                    else
                                    {  
                                        stAlarmClass = alarm.GetAlarmClass(iProjectHandleInner); 
                                    }
                                }
                                catch (AlarmClassNotFoundException)
                                {
                                    stAlarmClass = null;
                                }

                                // Only a concrete AlarmClassObject is taken directly. Another
                                // IAlarmClassObject implementation still supplies a placeholder
                                // but must be matched through the indexes.
                                if (null != stAlarmClass && stAlarmClass is AlarmClassObject)
                                {
                                    alarmClassObject = stAlarmClass as AlarmClassObject;
                                }

                                if (null != stAlarmClass)
                                {
                                    // The placeholder comes from the resolved class's meta object
                                    // stub. When the class was not resolved it stays String.Empty.
                                    IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(stAlarmClass.MetaObject.ProjectHandle, stAlarmClass.MetaObject.ObjectGuid);
                                    stAlarmClassNamespacePlaceholder = collector.GetPlaceholder(meta);
                                }

                                if (null != alarmClassReference)
                                {
                                    // A name match is only accepted for a class in the same
                                    // project as the group. Since the name index holds unique
                                    // names, at most one key can match.
                                    if ((null == alarmClassObject) && (false == String.IsNullOrEmpty(stAlarmClassNamespacePlaceholder)))
                                    {
                                        // we have to check all AC's not only the local project since their could be global alarm classes that having placeholders
                                        foreach (string alarmClassToTest in alarmClassNameObjectDict.Keys)
                                        {
                                            if (alarmClassReference.Name.Equals(alarmClassToTest) && (alarmClassNameObjectDict[alarmClassToTest].MetaObject.ProjectHandle == iProjectHandleInner))
                                            {
                                                alarmClassObject = alarmClassNameObjectDict[alarmClassToTest];
                                                break;
                                            }
                                        }
                                    }

                                    // When no object has been chosen yet, the guid is tried first
                                    // and then the name. A failed TryGetValue sets the out value
                                    // to null, so the name lookup runs on a null object.
                                    if ((null == alarmClassObject) && (false == alarmClassGuidObjectDict.TryGetValue(alarmClassReference.Guid, out alarmClassObject)))
                                    {
                                        alarmClassNameObjectDict.TryGetValue(alarmClassReference.Name, out alarmClassObject);
                                    }
                                }

                                if (null != alarmClassObject)
                                {
                                    // The same class seen under two different placeholders gives
                                    // two entries. A repeat of the same name and placeholder is
                                    // ignored.
                                    if (false == alarmClassesDict.ContainsKey(new AlarmClassObjectKey(alarmClassObject, stAlarmClassNamespacePlaceholder)))
                                    {
                                        alarmClassesDict.Add(new AlarmClassObjectKey(alarmClassObject, stAlarmClassNamespacePlaceholder), alarmClassObject);
                                    }
                                }
                            }
                        }
                    }
                } // end for
            } // end if


            RemoteAlarmsObject remoteAlarmsObject = null;

            // The remote alarms object is only used when exactly one is found under the
            // configuration. Zero or several leave it null and skip this step.
            List<IObject> objects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms.IRemoteAlarmsObject), gdAlarmConfigurationObject);
            if (1 == objects.Count)
            {
                remoteAlarmsObject = objects[0] as RemoteAlarmsObject;
            }

            if (null != remoteAlarmsObject && null != remoteAlarmsObject.RemoteDevices)
            {
                foreach (IRemoteDevice remoteDevice in remoteAlarmsObject.RemoteDevices)
                {
                    // Only AlarmClasses is null-checked; AlarmConfiguration itself is read
                    // directly from each device.
                    if (null != remoteDevice.AlarmConfiguration.AlarmClasses)
                    {
                        foreach (IRemoteAlarmClass remoteAlarmClass in remoteDevice.AlarmConfiguration.AlarmClasses)
                        {
                            // Remote classes with an empty or whitespace mapping are ignored. The
                            // others are matched to local classes by name only.
                            if (false == String.IsNullOrWhiteSpace(remoteAlarmClass.MappedLocalAlarmClass))
                            {
                                AlarmClassObject alarmClassObject;

                                alarmClassNameObjectDict.TryGetValue(remoteAlarmClass.MappedLocalAlarmClass, out alarmClassObject);

                                // Remote mappings always use an empty namespace, so a class
                                // already added with an empty placeholder is not added twice.
                                if (null != alarmClassObject && false == alarmClassesDict.ContainsKey(new AlarmClassObjectKey(alarmClassObject, "")))
                                {
                                    alarmClassesDict.Add(new AlarmClassObjectKey(alarmClassObject, ""), alarmClassObject);
                                }
                            }
                        }
                    }
                }
            }

            // Values and keys both follow the sorted key order, so the n-th namespace belongs to
            // the n-th active alarm class. Namespaces is a deferred Select over the same Keys
            // collection and is evaluated when enumerated.
            activeAlarmClasses = alarmClassesDict.Values;
            namespaces = alarmClassesDict.Keys.Select(key => key.Namespace);
        }

        /// <summary>
        /// Fills the alarm group objects based on their types.
        /// </summary>
        /// <param name="iProjectHandle">Project handle containing the alarm config objects</param>
        /// <param name="gdAlarmConfigurationObject">The Guid of the alarm configuration object whose alarm group children are to be retreived.</param>
        /// <param name="alarmGroups">The alarm group objects.</param>
        /// <param name="alarmGroupTemplates">The alarm group template objects.</param>
        internal static void FillAlarmGroupObjects(int iProjectHandle, Guid gdAlarmConfigurationObject, out AlarmGroupObject[] alarmGroups, out AlarmGroupTemplateObject[] alarmGroupTemplates)
        {
            // Returns every IAlarmGroupObject below the configuration, templates included; they
            // are filtered out next.
            var alarmGroupObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), gdAlarmConfigurationObject);
            if (alarmGroupObjects.Count == 0)
            {
                alarmGroups = new AlarmGroupObject[0];
            }
            else
            {
                var alarmGroupTemplatesList = new List<AlarmGroupObject>();
                for (int i = 0; i < alarmGroupObjects.Count; i++)
                {
                    // Objects that also implement IAlarmGroupTemplateObject are excluded, so the
                    // list holds only plain groups. Each remaining object is cast to
                    // AlarmGroupObject, and any other implementation would throw
                    // InvalidCastException.
                    if (!(alarmGroupObjects[i] is IAlarmGroupTemplateObject))
                    {
                        alarmGroupTemplatesList.Add((AlarmGroupObject)alarmGroupObjects[i]);
                    }
                }

                alarmGroups = alarmGroupTemplatesList.ToArray();
            }

            // A configuration object that does not implement IAlarmConfigurationObject3, or has no
            // instance manager, yields an empty template array rather than null.
            IAlarmConfigurationObject3 alarmConfigurationObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdAlarmConfigurationObject).Object as IAlarmConfigurationObject3;
            if (alarmConfigurationObject != null && alarmConfigurationObject.AlarmInstanceManager != null)
            {
                alarmGroupTemplates = AlarmGroupTemplateCollector.GetAllAlarmGroupTemplateObjectsFromAlarmInstances(alarmConfigurationObject.AlarmInstanceManager, iProjectHandle, gdAlarmConfigurationObject);
            }
            else
            {
                alarmGroupTemplates = new AlarmGroupTemplateObject[0];
            }
        }

        /// <summary>
        /// A key made from an AlarmClass and its associated namespace.
        /// </summary>
        private class AlarmClassObjectKey : IComparer<AlarmClassObjectKey>
        {
            /// <summary>
            /// The alarm class.
            /// </summary>
            public string AlarmClass { get; } = string.Empty;

            /// <summary>
            /// The namespace associated with <see cref="AlarmClass"/>.
            /// </summary>
            public string Namespace { get; } = string.Empty;

            /// <summary>
            /// Default constructor for the comparer.
            /// </summary>
            internal AlarmClassObjectKey()
            {
                // For comparsion only
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AlarmClassObjectKey"/> class.
            /// </summary>
            /// <param name="alarmClass">The alarm class</param>
            /// <param name="stNamespace">The namespace associated with <paramref name="alarmClass"/></param>
            internal AlarmClassObjectKey(AlarmClassObject alarmClass, string stNamespace)
            {
                // Only the class name is stored, not its guid. Two different class objects with
                // the same name and namespace therefore produce equal keys.
                AlarmClass = alarmClass.MetaObject.Name;
                Namespace = stNamespace;
            }

            /// <summary>
            /// Compares both <see cref="AlarmClassObjectKey"/>s depending on their <see cref="Namespace"/> and <see cref="AlarmClass"/>.
            /// </summary>
            /// <param name="x">Alarm class x</param>
            /// <param name="y">Alarm class y</param>
            /// <returns><c>-1</c> if <paramref name="x"/> is smaller than <paramref name="y"/>; <c>1</c> if <paramref name="x"/> is greater than <paramref name="y"/>; else <c>0</c></returns>
            public int Compare(AlarmClassObjectKey x, AlarmClassObjectKey y)
            {
                // Namespace and class name are concatenated before comparing. For example, an
                // empty namespace with class "Err" gives "Err", and namespace "Lib" with class
                // "Warn" gives "LibWarn". "Err" sorts before "LibWarn".
                string strX = x.Namespace + x.AlarmClass;
                string strY = y.Namespace + y.AlarmClass;

                // String.CompareTo is culture-sensitive. A zero result is what makes the sorted
                // dictionary in DetermineUsedAlarmClasses treat two keys as duplicates.
                return strX.CompareTo(strY);
            }

            /// <summary>
            /// Checks equality between <c>this</c> and <paramref name="obj"/>
            /// </summary>
            /// <param name="obj">The other object to compare</param>
            /// <returns><c>True</c> if both objects are equal; otherwise <c>false</c></returns>
            public override bool Equals(object obj)
            {
                AlarmClassObjectKey alarmClassObjectKey = obj as AlarmClassObjectKey;
                // Compares both fields with the string == operator, which is ordinal, separately
                // from the concatenated culture-sensitive order used by Compare.
                return null != alarmClassObjectKey && alarmClassObjectKey.AlarmClass == this.AlarmClass && alarmClassObjectKey.Namespace == this.Namespace;
            }

            /// <summary>
            /// Calculates the hash code
            /// </summary>
            /// <returns>A hash code for this object</returns>
            public override int GetHashCode()
            {
                // Uses the same two fields as Equals, so equal keys give equal hash codes. A key
                // built with a null namespace would throw here.
                return this.AlarmClass.GetHashCode() ^ this.Namespace.GetHashCode();
            }
        }
    }
}
