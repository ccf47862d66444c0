/*
 * Event data carrying a collection of project elements; the other two constructors wrap their
 * input and chain to the collection constructor, so the property is set in one place.
 */
using Lanrovel.Engineering;
using System.Collections.Generic;

namespace Lanrovel.Model.ProjectManager
{
    public class ProjectElementsEventArgs : System.EventArgs
    {
        public ProjectElementsEventArgs(ReadOnlyCollection<IProjectElement> projectElements)
        {
            ProjectElements = projectElements;
        }

        public ProjectElementsEventArgs(IEnumerable<IProjectElement> projectElements) 
            : this(new ReadOnlyCollection<IProjectElement>(projectElements))
        {
        }

        /// <summary>
        /// Wraps the single element in a one-item array, so handlers treat one element and many
        /// alike.
        /// </summary>
        public ProjectElementsEventArgs(IProjectElement projectElement) 
            : this(new ReadOnlyCollection<IProjectElement>(new[] { projectElement }))
        {
        }
        
        public ReadOnlyCollection<IProjectElement> ProjectElements { get; private set; }
    }
}
