/*
 * The outcomes of checking a model file against the models that already exist. The default zero
 * value is InvalidModelFilePath, not NotFound.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
    public enum ExistenceCheckResult
    {
        InvalidModelFilePath,
        ModelFileDoesNotExist,
        CanNotLoadProvidedModel,
        NotFound,
        SameOrNewerVersionExists,
        OlderVersionExists
    }
}
