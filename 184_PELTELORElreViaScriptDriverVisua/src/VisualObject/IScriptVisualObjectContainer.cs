namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System.Runtime.InteropServices;

    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// <para>
    /// Provides ability to create new <see cref="IScriptVisualObject"/>.
    /// </para>
    /// </summary>
    [Extends("All IScriptObject instances representing an Application object.", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptVisualObjectContainer
    {
        /// <summary>
        /// <para>
        /// Adds a new visual object to inside a project with specified name.
        /// </para>
        /// <para>NOTE: Object will not yet grant a lock on the project.</para>
        /// </summary>
        /// <param name="name">Optional name of the new object.</param>
        /// <returns></returns>
        [return: TypeHint(new System.Type[] { typeof(IScriptVisualObject) })]
        IExtendedObject<IScriptObject> create_visualobject([Optional] string name);
    }
}
