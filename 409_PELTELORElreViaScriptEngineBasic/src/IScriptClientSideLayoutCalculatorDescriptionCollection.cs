namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// A collection of client side layout calculator descriptions.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptClientSideLayoutCalculatorDescriptionCollection : IEnumerable<IScriptClientSideLayoutCalculatorDescription>
    {
        /// <summary>
        /// Returns the number of descriptions in the collection.
        /// </summary>
        int __len__();
    }
}
