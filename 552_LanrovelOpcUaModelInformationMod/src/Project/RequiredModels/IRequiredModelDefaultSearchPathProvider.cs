/*
 * A contract that returns one string: the default path searched for required models.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
    public interface IRequiredModelDefaultSearchPathProvider
    {
        string GetRequiredModelDefaultSearchPath();
    }
}
