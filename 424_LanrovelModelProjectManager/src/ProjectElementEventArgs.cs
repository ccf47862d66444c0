/*
 * Event data carrying one project element, set in the constructor and read-only to subscribers
 * afterwards.
 */
namespace Lanrovel.Model.ProjectManager
{
    public class ProjectElementEventArgs : System.EventArgs
    {
        public ProjectElementEventArgs(IProjectElement projectElement)
        {
            ProjectElement = projectElement;
        }

        public IProjectElement ProjectElement { get; private set; }
    }
}
