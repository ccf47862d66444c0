namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.VisualElem;

    [VersionHint("4.7.0.0")]
    public enum VisualElementType : int
    {
        /// <summary>
        /// The numeric values follow declaration order from 0, so inserting a member shifts all
        /// later values seen by scripts.
        /// </summary>
        Rectangle,
        RoundedRectangle,
        Ellipse,
        Polygon,
        Polyline,
        BezierCurve,
        Line,
        Button,
        Image,
        Pie,
        Frame,
        Lamp,
        RotarySwitch,
        ImageSwitcher,
        DipSwitch,
        PushSwitch,
        PushSwitchLed,
        RockerSwitch,
        /// <summary>
        /// Every member needs a case in GetElementType; an unmapped value throws ArgumentException
        /// there.
        /// </summary>
        PowerSwitch
    }

    /// <summary>
    /// Provides access to properties and methods of a certain visual element.
    /// </summary>
    [Extends("All visual elements", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptVisualElement
    {
        /// <summary>
        /// Gets the identifier (read-only).
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        int id { get; }

        /// <summary>
        /// Gets the wrapped visual element.
        /// </summary>
        IVisualElem6 ReadOnlyElement { get; }

        /// <summary>
        /// Sets the specified property in this visual element to <paramref name="value"/>.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <param name="value">The new value.</param>
        void set_property(string property, object value);

        /// <summary>
        /// Gets the property from this visual element.
        /// </summary>
        /// <param name="property">The name of the property.</param>
        /// <returns></returns>
        object get_property(string property);

        /// <summary>
        /// Sets the contained visualizations in a frame element.
        /// </summary>
        /// <param name="visuList">A collection of frame reference instances.</param>
        void set_frame_references(IEnumerable<IScriptVisualFrameReference> visuList);
    }

    /// <summary>
    /// <para>
    /// Provides ability to retrieve all entries <see cref="IScriptVisualElement"/> in a certain visual object.
    /// </para>
    /// </summary>
    public interface IScriptVisualElementList
    {
        /// <summary>
        /// Adds a new element of specified type to the visualization and returns an instance of <see cref="IScriptVisualElement"/>.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <returns></returns>
        IScriptVisualElement add_element(VisualElementType elementType);

        /// <summary>
        /// Adds a new element to the visualization, which is a clone of the specified element,
        /// and returns an instance of <see cref="IScriptVisualElement"/>.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        IScriptVisualElement add_element_copy(IScriptVisualElement element);

        /// <summary>
        /// Removes the element specified by its index from the visualization.
        /// </summary>
        /// <param name="index">Zero-based index of the element.</param>
        void remove_at(int index);

        /// <summary>
        /// Removes the element identified by its ID from the visualization.
        /// </summary>
        /// <param name="id">The ID.</param>
        void remove_id(int id);

        /// <summary>
        /// Removes the specified element from the visualization.
        /// </summary>
        /// <param name="element">The element.</param>
        void remove(IScriptVisualElement element);
    }

    /// <summary>
    /// Provides access to a visualization frame reference.
    /// </summary>
    [ExtendsAttribute("All visual frame references", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptVisualFrameReference
    {
        /// <summary>
        /// Gets the name of the frame reference.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string name { get; }

        /// <summary>
        /// Sets the parameter and its value in this frame reference.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentException">
        /// parameter is null or empty
        /// or
        /// value is null or empty
        /// </exception>
        void set_parameter(string parameter, string value);
    }
}
