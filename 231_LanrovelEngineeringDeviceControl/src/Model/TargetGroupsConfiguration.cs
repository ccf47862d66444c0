using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Describes the controller's target groups and target group mapping configuration.
    /// </summary>
    public class TargetGroupsConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetGroupsConfiguration" /> class.
        /// </summary>
        /// <param name="targetGroups">The target groups.</param>
        /// <param name="targetGroupMapping">The target group mapping.</param>
        public TargetGroupsConfiguration(IEnumerable<TargetGroup> targetGroups, TargetGroupMapping targetGroupMapping)
        {
            // Both arguments are stored as given, with no null check. TargetGroups keeps the
            // caller's sequence object, so any later changes to it, or re-evaluation of a deferred
            // query, show through this property.
            TargetGroups = targetGroups;
            TargetGroupMapping = targetGroupMapping;
        }

        /// <summary>
        /// Gets the target groups.
        /// </summary>
        public IEnumerable<TargetGroup> TargetGroups { get; }

        /// <summary>
        /// Gets the target group mapping.
        /// </summary>
        public TargetGroupMapping TargetGroupMapping { get; }
    }
}
