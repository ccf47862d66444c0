/*
 * Contract for the models one information model depends on. It covers listing them and their
 * dependents, adding and removing them, and resolving a target model against a directory's XML
 * files. It also checks versions and whether a model file exists.
 */
using System.Collections.Generic;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
    /// <summary>
    /// Keeps the required models of one information model (implemented by RequiredModelsManager).
    /// </summary>
    public interface IRequiredModelsManager
    {
        IEnumerable<RequiredModelInfo> GetAvailableRequiredModelInfos();

        IEnumerable<RequiredModelInfo> GetRequiredModelsDependedOn(RequiredModelInfo requiredModelInfo);

        bool AddRequiredModels(IEnumerable<RequiredUaModel> requiredModelsToAdd);

        bool RemoveRequiredModels(IEnumerable<RequiredModelInfo> requiredModelInfos);

        /// <summary>
        /// Besides the returned bool, it reports the resolved models and whether every one was
        /// resolved through out parameters.
        /// </summary>
        bool ResolveRequiredModels(string targetModelFullName, IEnumerable<string> allXmlFilesInDirectory, out IEnumerable<RequiredUaModel> resolvedUaRequiredModels, out bool allResolved);

        bool SameOrNewerVersionAlreadyExists(RequiredUaModel requiredUaModel);

        ExistenceCheckResult CheckRequiredModelExistence(string modelFileFullName);
    }
}
