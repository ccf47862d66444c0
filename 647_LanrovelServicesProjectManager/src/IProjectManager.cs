namespace Lanrovel.Services.ProjectManager {
    using Lanrovel.Engineering;
    using Lanrovel.Model.ProjectManager;
    using System;
    using System.Collections.Generic;

    [Service]
    public interface IProjectManager {
        /// <summary>
        /// The project, which is loaded currently
        /// </summary>
        IProject CurrentProject { get; set; }

		/// <summary>
		/// With includeChildren true, the result also covers elements below the given one.
		/// </summary>
		bool IsModified(IProjectElement projectElement, bool includeChildren = true);

		/// <summary>
		/// Clears the flag on the element, and on its children unless includeChildren is false.
		/// </summary>
		void ResetIsModified(IProjectElement projectElement, bool includeChildren = true);

		/// <summary>
		/// Marks the element as changed on behalf of one of its data elements, so the change is
		/// saved with the project.
		/// </summary>
		void SetIsModified(IProjectElement projectElement, IDataElement dataElement);

		/// <summary>
		/// Raised when an element's modified state changes, whether it is set or reset.
		/// </summary>
		event EventHandler<ProjectElementEventArgs> IsModifiedChanged;

		void Insert(IProjectElement parent, IProjectElement newProjectElement);

		void Remove(IProjectElement projectElement);

		/// <summary>
		/// Overload for removing several elements in one call.
		/// </summary>
		void Remove(IEnumerable<IProjectElement> projectElements);

		/// <summary>
		/// This event gets triggered, when another project gets loaded / unloaded
		/// </summary>
		event EventHandler CurrentProjectChanged;

		/// <summary>
		/// This event gets triggered, when a new project element is added
		/// </summary>
		event EventHandler<ProjectElementEventArgs> ProjectElementAdded;

		/// <summary>
		/// This event gets triggered, when several project elements are removed
		/// </summary>
		event EventHandler<ProjectElementsEventArgs> ProjectElementsRemoved;

		/// <summary>
		/// This method sets the display name of the given project element
		/// </summary>
		/// <param name="projectElement">The project element to rename</param>
		/// <param name="displayName">The new display name</param>
		void SetDisplayName(IProjectElement projectElement, string displayName);

		/// <summary>
		/// This method returns the project which owns the project element
		/// </summary>
		/// <param name="projectElement">The element, for which the project is wanted</param>
		/// <returns>The project which owns the project element</returns>
		IProject GetProject(IProjectElement projectElement);

		/// <summary>
		/// This method returns the parent of the given project element
		/// </summary>
		/// <param name="projectElement">The project element, for which to retrieve the parent</param>
		/// <returns>The parent folder of the project element given</returns>
		IProjectElement GetParent(IProjectElement projectElement);

		/// <summary>
		/// This method returns all elements of an project element folder
		/// </summary>		
		/// <param name="parent">The parent folder for which to retrieve the elements</param>
		/// <returns>A collection of project elements which are in this project element folder</returns>
		ReadOnlyCollection<IProjectElement> GetElements(IProjectElement parent);

		/// <summary>
		/// With recursive false, only the direct children of the parent are searched.
		/// </summary>
		ReadOnlyCollection<TElementType> GetElementsByType<TElementType>(IProjectElement parent, bool recursive) where TElementType : IProjectElement;

		TElementType GetElementByName<TElementType>(IProjectElement parent, string name) where TElementType : IProjectElement;

		IProjectElement GetElement(IProject project, string id);

		/// <summary>
		/// The new() constraint lets the manager create the data element when the project element
		/// has none yet.
		/// </summary>
		TDataType GetDataElement<TDataType>(IProjectElement projectElement) where TDataType : class, IDataElement, new();

		/// <summary>
		/// The key tells apart several data elements of one type on the same project element.
		/// </summary>
		TDataType GetDataElement<TDataType>(IProjectElement projectElement, string key) where TDataType : class, IDataElement, new();

		/// <summary>
		/// Returns the data element that was removed under the key.
		/// </summary>
		IDataElement RemoveDataElement(IProjectElement projectElement, string key);
	}
}
