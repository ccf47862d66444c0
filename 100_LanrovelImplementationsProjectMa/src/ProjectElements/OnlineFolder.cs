/*
 * Online folder node with no behavior beyond ProjectElement.
 */
using Lanrovel.Model.ProjectManager;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class OnlineFolder : ProjectElement, IOnlineFolder
    {
    }
}
