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
        // The names of another version the visual element repository (665) uses: aliases where the kind is the same, new values for a POU, a local variable, a global PLC identifier, a member and an external method.
        VAR = Variable,
        VariableName = Variable,
        VarIdentifier = Variable,
        INTERFACE = Interface,
        MethodIdentifier = Method,
        PROGRAM = 10950,
        POUIdentifier = PROGRAM,
        VARLOCAL = 10951,
        GlobalPLCIdentifier = 10952,
        Member = 10953,
        ExternalMethodName = 10954,
    }
}
