// The system interface that the project inspection plug-in registers under (SystemInterfaceName in
// PlugIn); it is named by no other part, so it carries no members.
namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin
{
    public interface IProjectInspection
    {
    }
}
