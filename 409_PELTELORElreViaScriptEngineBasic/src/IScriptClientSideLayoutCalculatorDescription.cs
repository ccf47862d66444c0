namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Provide information about model client side layout calculators (CSLC)
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptClientSideLayoutCalculatorDescription
    {
        /// <summary>
        /// Represents the GUID of a CSLC
        /// </summary>
        Guid type_guid { get; }

        /// <summary>
        /// Represents the Name of a CSLC
        /// </summary>
        string name { get; }

        /// <summary>
        /// Represents a Description of a CSLC
        /// </summary>
        string description { get; }

    }
}
