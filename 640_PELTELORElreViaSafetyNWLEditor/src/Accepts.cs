namespace PELTELOR.ElreVia.SafetyNWLEditor {

    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Kinds of elements that can be accepted at a position
    /// </summary>
    [Flags]
    public enum Accepts {
        /// <summary>
        /// Flag values are combined with bitwise or to describe several acceptable kinds at one
        /// position.
        /// </summary>
        None = 0,
        Operand = 1,
        Contact = 2,
        Box = 4,
        Assign = 8,
        Jump = 16,
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        Return = 32,
        Branch = 64,
        Coil = 8,
        BranchStart = 256,
        BranchEnd = 512
    }
}
