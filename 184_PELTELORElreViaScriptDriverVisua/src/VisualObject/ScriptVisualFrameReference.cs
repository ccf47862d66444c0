namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides access to a visualization frame reference.
    /// </summary>
    internal class ScriptVisualFrameReference : IScriptVisualFrameReference
    {
        /// <summary>
        /// The name
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Parameters keyed by name; setting the same name again overwrites the earlier value.
        /// </summary>
        private readonly Dictionary<string, object> _htFrameParameters = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptVisualFrameReference"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        internal ScriptVisualFrameReference(string name)
        {
            _name = name;
        }

        internal Dictionary<string, object> Parameters
        {
            get { return _htFrameParameters; }
        }

        /// <summary>
        /// Gets the name of the frame reference.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string name
        {
            get { return _name; }
        }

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
        public void set_parameter(string parameter, string value)
        {
            if (string.IsNullOrWhiteSpace(parameter))
            {
                throw new System.ArgumentException(Strings.ParameterNotNullOrEmpty);
            }
            // Only non-blank strings are stored, so every value later written to the frame is a
            // non-empty string.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new System.ArgumentException(Strings.ValueNotNullOrEmpty);
            }
            _htFrameParameters[parameter] = value;
        }
    }
}
