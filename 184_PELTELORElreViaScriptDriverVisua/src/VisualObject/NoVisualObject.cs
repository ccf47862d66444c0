namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    /// <summary>
    /// Shared marker returned for script objects that are not visual objects.
    /// </summary>
    internal class NoVisualObject : IScriptVisualObjectMarker
    {
        #region Class variables

        /// <summary>
        /// Provides a singleton instance.
        /// </summary>
        internal static readonly NoVisualObject Singleton = new NoVisualObject();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NoVisualObject"/> class.
        /// Private ctor because this is a singleton.
        /// </summary>
        private NoVisualObject()
        {
        }
        #endregion

        #region IScriptVisualObjectMarker

        /// <summary>
        /// Gets whether this instance is a visual object. Read-only.
        /// </summary>
        /// <value>
        ///  Always <see langword="false"/> for this class.
        /// </value>
        public bool is_visualobject
        {
            get
            {
                // Always false, so scripts can test is_visualobject before using visual members.
                return false;
            }
        }
        #endregion
    }
}
