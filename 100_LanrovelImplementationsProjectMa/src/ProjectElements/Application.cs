/*
 * Project-tree node for a device application; adds nothing to ProjectElement.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class Application : ProjectElement, IApplication
    {
        public Application()
        {
        }
    }
}
