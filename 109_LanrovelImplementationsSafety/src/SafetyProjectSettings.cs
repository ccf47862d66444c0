using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.Safety
{
	/// <summary>
	/// Settings that are being stored with the project.
	/// </summary>
    public class SafetyProjectSettings : IDataElement
    {
		/// <summary>
		/// Default constructor.
		/// </summary>
        public SafetyProjectSettings()
        {
            // Starts as an empty string, so a new project never holds a null password.
            this.EditPassword = string.Empty;
        }

		/// <summary>
		/// Gets or sets the edit password.
		/// </summary>
		/// <value>The edit password.</value>
        public string EditPassword { get; set; }

		/// <summary>
		/// Initializes the specified project element.
		/// </summary>
		/// <param name="projectElement">The project element.</param>
        public void Initialize(IProjectElement projectElement)
        {
        }
    }
}
