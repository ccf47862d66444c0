namespace Lanrovel.Oscilloscope2.Implementations.Model.Annotations
{
    #region Using

    using System;

    #endregion

    [Flags]
    public enum ImplicitUseKinds
    {
        /// <summary>
        /// Combines Access, Assign and fixed-signature instantiation; the value is 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 1,
        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 2,
        /// <summary>Indicates implicit instantiation of a type with fixed constructor signature. That means any unused constructor parameters won't be reported as such.</summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>Indicates implicit of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargets
    {
        /// <summary>
        /// Itself, with value 1.
        /// </summary>
        Default = Itself,
        /// <summary>
        /// Values are distinct bits, so WithMembers equals 3.
        /// </summary>
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,
        /// <summary> Entity marked with attribute and all its members considered used.</summary>
        WithMembers = Itself | Members
    }
}
