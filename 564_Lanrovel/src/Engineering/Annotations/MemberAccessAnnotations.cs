using System;

namespace Lanrovel.Engineering.Annotations
{
    /// <summary>
    /// Defines to which members an annotation applies.
    /// </summary>
    [Flags]
    internal enum MemberAccessTarget
    {
        /// <summary>
        /// Default target.
        /// </summary>
        Default = 1,

        /// <summary>
        /// The annotated member itself.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// The members of the annotated member.
        /// </summary>
        Members = 2,

        /// <summary>
        /// The annotated member with its members.
        /// </summary>
        WithMembers = 3
    }

    /// <summary>
    /// Defines how a member is used.
    /// </summary>
    [Flags]
    internal enum MemberAccessUsage
    {
        /// <summary>
        /// Default usage.
        /// </summary>
        Default = 7,

        /// <summary>
        /// The member is accessed.
        /// </summary>
        Access = 1,

        /// <summary>
        /// The member is assigned.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// The type is instantiated with a fixed constructor signature.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// The type is instantiated without a fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }
}
