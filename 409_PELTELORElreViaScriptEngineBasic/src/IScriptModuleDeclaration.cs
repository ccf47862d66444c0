using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable marker interface for the application composer's module declaration object.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleDeclaration: IScriptApplicationComposerObjectMarker2, IEquatable<IScriptModuleDeclaration>
    {
        /// <summary>
        /// Scriptable property of the IEC declaration belonging to the module declaration.
        /// </summary>
        string decltext
        {
            // IEC declaration text of the module.
            get;

            // Writing replaces the whole declaration text.
            set;
        }
    }
}
