using System;
using System.Linq;


namespace Lanrovel.Engineering.Properties
{
    /// <summary>
    /// This class/attribute will be used by resharper CodeAnalysis.UnusedMember.Global to exclude class from this warning.
    /// Only allowed in class "Lanrovel.Engineering.Properties", we have to define it again here in this project!
    /// </summary>
    [Flags]
    public enum ImplicitUseKinds
    {
        /// <summary>
        /// Default combines the Access, Assign and InstantiatedWithFixedConstructorSignature bits,
        /// which gives 0x0007.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 0x0001,
        Assign = 0x0002,
        InstantiatedWithFixedConstructorSignature = 0x0004,
        InstantiatedNoFixedConstructorSignature = 0x0008
    }

    /// <summary>
    /// This class/attribute will be used by resharper CodeAnalysis.UnusedMember.Global to exclude class from this warning.
    /// Only allowed in class "Lanrovel.Engineering.Properties", we have to define it again here in this project!
    /// </summary>
    [Flags]
    public enum ImplicitUseTargets
    {
        /// <summary>
        /// WithMembers combines Itself and Members, which gives 0x0003.
        /// </summary>
        Default = Itself,
        Itself = 0x0001,
        Members = 0x0002,
        WithMembers = Itself | Members,
    }
}
