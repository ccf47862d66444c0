namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes the parameter information level.
    /// Every parameter consists of a primary and an optional secondary parameter number.
    /// </summary>
    public enum ParameterInformation
    {
        /// <summary>
        /// Contains the primary parameter number. In case of indexed parameters the "Index value" is accessed.
        /// </summary>
        CodeOrIndexLevel = 0,

        /// <summary>
        /// Contains the secondary parameter number. In cas of indexed parameters the "SubIndex" is accessed.
        /// </summary>
        SubCodeOrSubIndexLevel = 1,

        // The names the parameter file formats use for the same two levels.
        IndexOrCode = CodeOrIndexLevel,
        Index = CodeOrIndexLevel,
        SubindexOrSubcode = SubCodeOrSubIndexLevel,
        SubIndexOrSubCode = SubCodeOrSubIndexLevel,
        Subindex = SubCodeOrSubIndexLevel
    }
}
