using System;

using _3S.ElreVia.Safety;

namespace _3S.ElreVia.SafetyEditor.PinUtil
{
    /// <summary>
    /// Flags describing the change of a pin
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    internal enum ChangeFlags
    {
        /// <summary>
        /// Not changed
        /// </summary>
        None = 0,
        /// <summary>
        /// Changed
        /// </summary>
        Changed = 3,
        /// <summary>
        /// Added
        /// </summary>
        Added = 5,
        /// <summary>
        /// Deleted
        /// </summary>
        Deleted = 9
    }
}
