/*
 * Declares four calls that create IEC members (property, method, action and transition) under a
 * script object, each returning the new member wrapped as an extended script object; the Extends
 * attribute attaches this interface to IScriptObject.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Marker interface to check if the script object holders a container to members
    /// like property, action...
    /// </summary>
    [ReleasedInterface]
    [Extends("Script objects and projects which can contain IEC language members", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptIecLanguageMemberContainer
    {
        /// <summary>
        /// The return type defaults to "int" here, while create_method leaves its return type null
        /// unless one is given.
        /// </summary>
        IExtendedObject<IScriptObject> create_property(
                string name,
                string return_type = "int",
                Guid? language = null);

        IExtendedObject<IScriptObject> create_method(
                string name,
                string return_type = null,
                Guid? language = null);

        IExtendedObject<IScriptObject> create_action(
                string name,
                Guid? language = null);

        IExtendedObject<IScriptObject> create_transition(
                string name,
                Guid? language = null);
    }
}
