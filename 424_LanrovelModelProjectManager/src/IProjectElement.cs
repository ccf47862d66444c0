/*
 * Exposes the identifier and display name that each project element provides.
 */
namespace Lanrovel.Model.ProjectManager
{
    public interface IProjectElement
    {
        string Id { get; }

        string DisplayName { get; }
    }
}
