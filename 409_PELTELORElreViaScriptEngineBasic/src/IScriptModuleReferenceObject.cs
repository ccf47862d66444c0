using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface for the application composer's reference object.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleReferenceObject : IScriptApplicationComposerObjectMarker, IEquatable<IScriptModuleReferenceObject>
    {
        /// <summary>
        /// Referenced object.
        /// </summary>
        IExtendedObject<IScriptObject> target
        {
            // Resolved target object.
            get;
        }

        /// <summary>
        /// Path of the referenced object.
        /// </summary>
        string target_path
        {
            // Path of the target.
            get;
        }
    }
}
