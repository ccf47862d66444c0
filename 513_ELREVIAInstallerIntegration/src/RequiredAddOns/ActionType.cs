using System;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
    /// <summary>
    /// Enum marking accomplished changes to a watched project object
    /// </summary>
    internal enum ActionType
    {
        /// <summary>
        /// Members take implicit values from zero in order, so reordering renumbers them.
        /// </summary>
        ObjectAdded,
        ObjectModified,
        ObjectRemoved,
        ExternalType,
        ObjectUnknown
    }
}
