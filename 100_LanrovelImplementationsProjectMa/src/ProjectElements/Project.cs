/*
 * Root node type; GetProject walks parents until it meets one.
 */
using Lanrovel.Engineering;

using Lanrovel.Model.ProjectManager;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class Project : ProjectElement, IProject
    {
    }
}
