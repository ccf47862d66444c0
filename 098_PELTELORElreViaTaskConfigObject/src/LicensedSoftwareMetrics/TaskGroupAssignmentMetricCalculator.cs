/*
 * Keeps one shared set of application GUIDs that callers register with ConsiderApplication and
 * read back through AllApplications. For a project and application, it reads the first task
 * configuration object found under the application. It then derives from its task groups' Core
 * values whether the task-group assignment feature counts as in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfigObject;

namespace PELTELOR.ElreVia.TaskConfigObject.LicensedSoftwareMetrics
{
    internal class TaskGroupAssignmentMetricCalculator
    {
        internal static TaskGroupAssignmentMetricCalculator Instance { get; } = new TaskGroupAssignmentMetricCalculator();

        internal IEnumerable<Guid> AllApplications
        {
            get
            {
                return _hsApplications;
            }
        }

        /// <summary>
        /// Returns null when the application has no task configuration stub, or when the object
        /// read is not an ITaskConfigObject7. Only the first stub found is examined.
        /// </summary>
        internal TaskGroupAssignmentLicensedSoftwareMetric DetermineTaskGroupAssignmentUsageOfApplication(int projectHandle, Guid gdApplication)
        {
            IMetaObjectStub tcoStub = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(ITaskConfigObject), gdApplication).FirstOrDefault();
            if (null == tcoStub)
            {
                return null;
            }
            IObject oTco = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, tcoStub.ObjectGuid).Object;
            ITaskConfigObject7 oTargetTco = oTco as ITaskConfigObject7;
            if (null == oTargetTco)
            {
                return null;
            }

            ITaskGroup[] aTaskGroups = oTargetTco.GetTaskGroups();
            HashSet<int> hs = new HashSet<int>();
            Int32 noCoreAssignments = 0;
            // Core value -3 is counted but kept out of the distinct set. Example: cores {0, 1}
            // give hs.Count 2, so FeatureInUse is true. A single group gives false.
            foreach (Int32 o in aTaskGroups.Select(tg => tg.Core))
            {
                if (-3 == o)
                {
                    ++noCoreAssignments;
                    continue;
                }
                hs.Add(o);
            }

            TaskGroupAssignmentLicensedSoftwareMetric feature = new TaskGroupAssignmentLicensedSoftwareMetric
            {
                FeatureInUse = 1 < noCoreAssignments || 1 < hs.Count || 1 < aTaskGroups.Length,
            };
            return feature;
        }

        internal void ConsiderApplication(Guid gdApp)
        {
            // Adding the same GUID again leaves the set unchanged.
            _hsApplications.Add(gdApp);
        }

        private readonly HashSet<Guid> _hsApplications = new HashSet<Guid>();
        private TaskGroupAssignmentMetricCalculator() { }
    }
}
