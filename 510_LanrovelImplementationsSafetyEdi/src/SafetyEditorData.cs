namespace Lanrovel.Implementations.SafetyEditorController
{
    using System.IO;

    using Model.ProjectManager;

    using Safety.Integration.Adapters;
    using Safety.Integration.EditorFactory;

    /// <summary>
    /// Contains inital data of the safety editor
    /// </summary>
    internal class SafetyEditorData : IDataElement
    {
        FileInfo safetyDescriptionFile;

        /// <summary>
        /// Gets or sets the reference to the device descriptor file
        /// </summary>
        public FileInfo SafetyDescriptionFile
        {
            get
            {
                return this.safetyDescriptionFile;
            }

            set
            {
                this.safetyDescriptionFile = value;
                // Any assignment, including null, marks the data as initialized; only Reset clears
                // the flag.
                this.Initialized = true;
            }
        }

        /// <summary>
        /// Resets the data element to its orinial state
        /// </summary>
        public void Reset()
        {
            // Reset leaves SafetyEditorState as it is, so the editor state survives a reset of the
            // description file.
            this.safetyDescriptionFile = null;
            this.Initialized = false;
        }

        /// <summary>
        /// Gets a value indicating whether a description file is loaded from the database
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Gets or sets a serializable data structure containing the editor state
        /// </summary>
        public SafetyEditorState SafetyEditorState { get; set; }

        /// <summary>
        /// Is called when loaded. Seems not to be called by now.
        /// </summary>
        public void Initialize(IProjectElement projectElement)
        {
        }
    }
}
