namespace PELTELOR.ElreVia.TaskConfigObject.LicensedSoftwareMetrics
{
    /// <summary>
    /// Whether an application assigns its tasks to more than one task group or core.
    /// </summary>
    internal class TaskGroupAssignmentLicensedSoftwareMetric
    {
        internal bool FeatureInUse { get; set; }
    }
}
