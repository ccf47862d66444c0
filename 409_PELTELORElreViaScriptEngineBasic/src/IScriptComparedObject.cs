namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface can be obtained from IScriptCompareResult. It describes
    /// two objects in a pair of compared projects. Either the left object, the
    /// right object - or both - is None.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptComparedObject
    {
        /// <summary>
        /// Returns the object in the left (old) project or None if none exists there.
        /// </summary>
        IExtendedObject<IScriptObject> left_object { get; }

        /// <summary>
        /// Returns the object in the right (new) project or None if none exists there.
        /// </summary>
        IExtendedObject<IScriptObject> right_object { get; }

        /// <summary>
        /// The comparison result of the two corresponding objects. ObjectDifferences
        /// can be compared more efficiantly.
        /// </summary>
        ObjectDifferences differences { get; }

    }
}
