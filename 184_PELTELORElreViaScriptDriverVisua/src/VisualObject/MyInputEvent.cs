namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using PELTELOR.ElreVia.VisualElem;

    /// <summary>
    /// Minimal event used only to name a new event; it has no actions and no method.
    /// </summary>
    internal sealed class MyInputEvent : IInputEvent
    {
        #region Fields

        /// <summary>
        /// The event name
        /// </summary>
        private readonly string _eventName;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MyInputEvent"/> class.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        internal MyInputEvent(string eventName)
        {
            _eventName = eventName;
        }

        #endregion

        #region IInputEvent Members

        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <value>
        /// The actions.
        /// </value>
        public IInputAction[] Actions
        {
            // A new empty array each call, so callers cannot alter shared state.
            get { return new IInputAction[0]; }
        }

        /// <summary>
        /// Gets the name of the method.
        /// </summary>
        /// <value>
        /// The name of the method.
        /// </value>
        public string MethodName
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <value>
        /// The name of the event.
        /// </value>
        public string EventName
        {
            get { return _eventName; }
        }
        #endregion
    }
}
