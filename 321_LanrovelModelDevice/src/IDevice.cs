/*
 * A device as a connectable project element, with its system name added.
 */
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Model.Device
{
    public interface IDevice : IConnectableElement, IProjectElement
    {
        string SystemName { get; }
    }
}
