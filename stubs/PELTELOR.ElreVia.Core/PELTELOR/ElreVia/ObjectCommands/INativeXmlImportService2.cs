// Stand-in for the host's native XML import service contract (the object commands part, 229, holds
// only an implementation of it): 625's DependencyBag injects it by its specific instance id.
namespace PELTELOR.ElreVia.ObjectCommands
{
    public interface INativeXmlImportService2
    {
    }
}
