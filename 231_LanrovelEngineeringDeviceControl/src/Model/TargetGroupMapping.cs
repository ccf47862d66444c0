using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Target group mapping table.
    /// </summary>
    /// <remarks>
    /// This table should be populated with all target groups which are NOT equal to their target groups.
    /// </remarks>
    public class TargetGroupMapping
    {
        /// <summary>
        /// The key is the source group and the value is the target group.
        /// </summary>
        private readonly Dictionary<byte, byte> mappings = new Dictionary<byte, byte>();

        /// <summary>
        /// Adds the specified source group.
        /// </summary>
        /// <param name="sourceGroup">The source group.</param>
        /// <param name="targetGroup">The target group.</param>
        public void Add(byte sourceGroup, byte targetGroup)
        {
            // The indexer is used instead of Add, so adding an existing source group replaces its
            // target instead of throwing.
            mappings[sourceGroup] = targetGroup;
        }

        /// <summary>
        /// Gets the target group for the specified source group.
        /// </summary>
        /// <param name="sourceGroup">The source group.</param>
        /// <exception cref="System.ArgumentException">Target group {sourceGroup} is not mapped.</exception>
        public byte GetTargetGroup(byte sourceGroup)
        {
            // Source groups that are not mapped throw instead of mapping to themselves. Call
            // Contains first when an identity fallback is wanted.
            if (mappings.ContainsKey(sourceGroup))
            {
                return mappings[sourceGroup];
            }

            throw new ArgumentException($"Target group {sourceGroup} is not mapped.");
        }

        /// <summary>
        /// Determines whether the table has a mapping for the given source group.
        /// </summary>
        /// <param name="sourceGroup">The source group.</param>
        public bool Contains(byte sourceGroup)
        {
            return mappings.ContainsKey(sourceGroup);
        }
    }
}
