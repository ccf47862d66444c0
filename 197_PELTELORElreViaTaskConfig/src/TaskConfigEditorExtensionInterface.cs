using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of ITaskConfigEditorExtensionFactory
    /// <summary>
    /// Defines the factory for the extensions of the task configuration editor.
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigEditorExtensionFactory
    {
		#region Functions
        /// <summary>
        /// Creates a new instance of an extension.
        /// </summary>
        /// <param name="host">The host editor</param>
        /// <returns>The new instance</returns>
        ITaskConfigEditorExtension Create(ITaskConfigEditor host);
		#endregion
    }
	#endregion

	#region Description of ITaskConfigEditorExtension
    /// <summary>
    /// Defines the interface of a task configuration editor extension.
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigEditorExtension
    {
		#region Properties
        /// <summary>
        /// Defines the control of the extensions containing the GUI
        /// </summary>
        Control Control
        {
			// The editor places this control in its own tab.
			get;
		}
        /// <summary>
        /// Defines the text of the tab for the extension
        /// </summary>
        string Caption
        {
			get;
		}
		#endregion
		#region Functions
		/// <summary>
        /// Retrieves the visibility of the tab.
        /// </summary>
        /// <param name="projectHandle">Handle of the workspace project</param>
        /// <param name="objectGuid">Guid of the selected object in the object manager</param>
        /// <param name="tco">Object of configuration bearer</param>
        /// <param name="online"><c>true</c> if we are in online mode.</param>
        /// <returns>
        /// <c>true</c> if the tab will shown - otherwise <c>false</c>
        /// </returns>
        bool IsVisible(int projectHandle, Guid objectGuid, ITaskConfigObject tco, bool online);

        /// <summary>
        /// Sets the project handle before any functions of this extension will be called 
        /// </summary>
        /// <param name="projectHandle">Handle of the workspace project </param>
        /// <param name="objectGuid">GUID of the selected Object in the Object manager</param>
        /// <returns>
        /// <c>true</c> only by success
        /// </returns>
        bool Initialize(int projectHandle, Guid objectGuid);
		#endregion
    }
	#endregion
}
