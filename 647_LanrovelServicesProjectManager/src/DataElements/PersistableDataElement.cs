namespace Lanrovel.Services.ProjectManager.DataElements {
    using Lanrovel.Engineering;
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// This data element can store any value and can be serialized/deserialized with the project.
    /// </summary>
    public class PersistableDataElement : IDataElement {
        /// <summary>
        /// The project element this data element is connected to.
        /// </summary>
        public IProjectElement ProjectElement {
            get; private set;
        }

        /// <summary>
        /// Initializes the data element to point to the responsible project element.
        /// </summary>
        /// <param name="projectElement"></param>
        public virtual void Initialize(IProjectElement projectElement) {
            // Must run before SetIsModified, which passes this element to the project manager.
            ProjectElement = projectElement;
        }
       
        /// <summary>
        /// Sets this data element to modified, so that the surrounding document gets saved when the main
        /// application window saves all open documents.
        /// </summary>
        public virtual void SetIsModified() {
            // The project manager is looked up on every call, and ProjectElement is null until
            // Initialize has run.
            SystemManager.GetService<IProjectManager>().SetIsModified(ProjectElement, this);
        }
    }
}
