/*
 * Collects a root model id and every model id reachable through RequiredModels, walking
 * depth-first and loading each model through the information model service. Each distinct id is
 * loaded at most once. A model that fails to load still stays in the result, but its requirements
 * are not followed.
 */
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
	internal class ReferencedModelsCollector
	{
		private readonly IOpcUaInformationModelIdentification _rootModelId;

		private readonly HashSet<IOpcUaInformationModelIdentification> _referencedModelIds;

		public ReferencedModelsCollector(IOpcUaInformationModelIdentification rootModelId)
		{
			_rootModelId = rootModelId;
			_referencedModelIds = new HashSet<IOpcUaInformationModelIdentification>();
		}

		internal IEnumerable<IOpcUaInformationModelIdentification> AllReferencedModelVersions()
		{
			AddReferencedModelsRecursive(_rootModelId);
			// The result holds the root plus its closure. A repeated call reuses the same set.
			return _referencedModelIds;
		}

		private void AddReferencedModelsRecursive(IOpcUaInformationModelIdentification modelId)
		{
			if (!_referencedModelIds.Add(modelId))
			{
				// Prevents infinite recursion.
				return;
			}

			// Only RequiredModels of the loaded model are used. The repository source is ignored.
			IOpcUaInformationModel informationModel =
				InformationModelService.Instance.TryLoadInformationModel(modelId, out IRepositorySource repositorySource);
			if (informationModel == null)
			{
				return;
			}

			foreach (IOpcUaInformationModelIdentification refModelId in informationModel.RequiredModels)
			{
				AddReferencedModelsRecursive(refModelId);
			}
		}
	}
}
