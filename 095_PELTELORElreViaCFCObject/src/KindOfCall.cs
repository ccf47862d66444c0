namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// The numeric values are stored, so existing numbers must never change; new kinds get new
    /// numbers.
    /// </summary>
    [Core.Components.TypeGuid("{77F43DFE-CA6A-4869-828F-7609D8ED6EA6}")]
    public enum KindOfCall
    {
        [Core.Components.ReleasedEnumMember]
        None = 0,
        [Core.Components.ReleasedEnumMember]
        Operator = 1,
        [Core.Components.ReleasedEnumMember]
        Program = 2,
        [Core.Components.ReleasedEnumMember]
        FunctionBlock = 3,
        [Core.Components.ReleasedEnumMember]
        Function = 4,
        [Core.Components.ReleasedEnumMember]
        ProgramAction = 5,
        /// <summary>
        /// Action kinds are split by owner: program, function block or local.
        /// </summary>
        [Core.Components.ReleasedEnumMember]
        FunctionBlockAction = 6,
        [Core.Components.ReleasedEnumMember]
        LocalAction = 7,
        [Core.Components.ReleasedEnumMember]
        Method = 8,
        /// <summary>
        /// LocalMethod is kept apart from Method, in the same way LocalAction is kept apart from
        /// the other actions.
        /// </summary>
        [Core.Components.ReleasedEnumMember]
        LocalMethod = 9,
        [Core.Components.ReleasedEnumMember]
        Base = 10,
        // Kinds that the machine-module tool (572) compares a CFC element's call with, declared by no part:
        // a call of a POU or action, a plain call, and a machine-module instance of the module tree.
        [Core.Components.ReleasedEnumMember]
        POUorActionCall = 4600,
        [Core.Components.ReleasedEnumMember]
        Call = 4601,
        [Core.Components.ReleasedEnumMember]
        MMTInstance = 4602
    }
}
