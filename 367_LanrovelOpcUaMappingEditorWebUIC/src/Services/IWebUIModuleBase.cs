/*
 * Three lifecycle calls for a UI module, and Close reports its result as a bool.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IWebUIModuleBase
    {
        void Initialize();
        void Register(IBackEndQueries backEndQueries);
        bool Close();
    }
}
