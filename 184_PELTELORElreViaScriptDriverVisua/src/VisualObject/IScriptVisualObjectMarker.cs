namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// <para>
    /// Provides access to some properties and methods of a certain visual object.
    /// </para>
    /// </summary>
    [Extends("All script objects", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptVisualObjectMarker
    {
        /// <summary>
        /// Gets whether this instance is a visual object.
        /// </summary>
        /// <value>
        /// Read-only.
        /// </value>
        bool is_visualobject { get; }
    }

    /// <summary>
    /// <para>
    /// Provides access to some properties and methods of a certain visual object.
    /// </para>
    /// </summary>
    [Extends("All visual objects", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptVisualObject
    {
        /// <summary>
        /// Queries the container of all visual elements of this visual object.
        /// To iterate trough these elements, simply use 
        /// "for element in visual_element_list: print(element.id)".
        /// </summary>
        /// <value>
        /// The visual_element_list.
        /// </value>
        IScriptVisualElementList visual_element_list { get; }

        // The name is stored as is; frame parameters are then added with set_parameter.
        IScriptVisualFrameReference create_frame_reference(string visuName);
    }
}
