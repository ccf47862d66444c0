namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System.Collections;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface represents the result of a structural project comparison
    /// between an old and a new project.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.12.0")]
    public interface IScriptComparisonResult : IEnumerable<IScriptComparedObject>
    {
        /// <summary>
        /// Returns the left (old) project of the comparison.
        /// </summary>
        IExtendedObject<IScriptProject> left_project { get; }

        /// <summary>
        /// Returns the right (new) project of the comparison.
        /// </summary>
        IExtendedObject<IScriptProject> right_project { get; }

        /// <summary>
        /// Returns the complete set of all compared objects
        /// </summary>
        IEnumerable<IScriptComparedObject> get_changed_objects(ObjectDifferences state = ObjectDifferences.ANY_CHANGES);

        /// <summary>
        /// Returns the complete set of all compared objects with a certain difference
        /// flags. state can be a combination of several differences.
        /// </summary>
        IEnumerable<IScriptComparedObject> this[ObjectDifferences state] { get; }

        /// <summary>
        /// The comparison result of an arbitrary object, which can only be obtained
        /// for non changed objects.
        /// </summary>
        IScriptComparedObject get_diff_state(IExtendedObject<IScriptObject> script_object);

        /// <summary>
        /// The comparison result of an arbitrary object, which can only be obtained
        /// for non changed objects.
        /// </summary>
        IScriptComparedObject this[IExtendedObject<IScriptObject> script_object] { get; }
    }
}
