using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// IdentifierType
    /// </summary>
    public enum IdentifierType
    {
        /// <summary>
        /// Identifier types.
        /// </summary>
        [ReleasedEnumMember]
        Variable,
        /// <summary>
        /// Marks a named constant.
        /// </summary>
        [ReleasedEnumMember]
        Constant,
        [ReleasedEnumMember]
        Class,
        [ReleasedEnumMember]
        Interface,
        [ReleasedEnumMember]
        Method,
        /// <summary>
        /// Marks a constant the translator already knows, not one declared in the program.
        /// </summary>
        [ReleasedEnumMember]
        PredefinedConstant,
        [ReleasedEnumMember]
        Predefined,
        /// <summary>
        /// Used when the kind of identifier cannot be determined.
        /// </summary>
        [ReleasedEnumMember]
        Unknown,
    }
}
