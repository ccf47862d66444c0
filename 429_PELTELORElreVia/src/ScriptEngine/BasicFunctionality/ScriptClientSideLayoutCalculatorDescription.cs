using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Access to client-side layout calculator description object
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptClientSideLayoutCalculatorDescription
    {
        /// <summary>
        /// The component's guid
        /// </summary>
        Guid type_guid { get; }

        /// <summary>
        /// Name to be show in UI markers near by some checkbox who selects the layout calculator
        /// </summary>
        string name { get; }

        /// <summary>
        /// Description to display as tool tip or show near by
        /// </summary>
        string description { get; }
    }

    /// <summary>
    /// Access to client-side layout calculator description object collection
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptClientSideLayoutCalculatorDescriptionCollection : IEnumerable<IScriptClientSideLayoutCalculatorDescription>
    {
        /// <summary>
        /// Number of objects in the collection
        /// </summary>
        /// <returns>Number of objects in the collection</returns>
        int __len__();
    }
}
