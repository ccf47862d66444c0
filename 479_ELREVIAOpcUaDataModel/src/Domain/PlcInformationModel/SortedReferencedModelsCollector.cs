/*
 * Orders a root model and every model it requires by their greatest distance from the root,
 * deepest first. For requirement graphs without cycles, this places a model after the models it
 * requires. Versions are merged by URI and publisher: there is one entry per version-free id,
 * holding the version met at the greatest depth. A set of ids on the current recursion path stops
 * requirement cycles.
 */
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
	internal class SortedReferencedModelsCollector
	{
		private readonly IOpcUaInformationModelIdentification _rootModelId;

		private readonly Dictionary<string, DepthOfId> _referencedModelIds =
			new Dictionary<string, DepthOfId>();

		/// <summary>
		/// Version-free ids on the current recursion path, used to cut cycles.
		/// </summary>
		private readonly HashSet<string> _modelIdsInProgress = new HashSet<string>();

		public SortedReferencedModelsCollector(IOpcUaInformationModelIdentification rootModelId)
		{
			_rootModelId = rootModelId;
		}

		internal IEnumerable<IOpcUaInformationModelIdentification> ReferencedModelsSortedByDepthDescending()
		{
			AddReferencedModelsRecursive(_rootModelId, 0);
			// Depths tie for models at the same level, and then dictionary order decides.
			return _referencedModelIds
				.OrderByDescending(pair => pair.Value.Depth)
				.Select(pair => pair.Value.Id);
		}

		private void AddReferencedModelsRecursive(IOpcUaInformationModelIdentification modelId, int depth)
		{
			string modelIdWithoutVersion = modelId.VersionFreeModelId();
			// A model already on the current path of requirements is not walked again.
			if (_modelIdsInProgress.Contains(modelIdWithoutVersion))
			{
				return;
			}
			// A model is walked again only when reached at a strictly greater depth. Example: root
			// R requires B, then A, and A requires B. B is stored at depth 1, then reached through
			// A at depth 2. That replaces the entry and walks B's requirements again one level
			// deeper.
			if (_referencedModelIds.TryGetValue(modelIdWithoutVersion, out DepthOfId entry)
				&& depth <= entry.Depth)
			{
				// Entry is in with higher depth or with smaller depth anyway.
				return;
			}

			// The stored version is the one from the deepest path so far, which may differ from a
			// version stored earlier under the same key.
			_referencedModelIds[modelIdWithoutVersion] = new DepthOfId(modelId, depth);

			IOpcUaInformationModel informationModel =
				InformationModelService.Instance.TryLoadInformationModel(
					modelId, out IRepositorySource repositorySource);
			if (informationModel == null)
			{
				return;
			}

			// The mark is held only while requirements are walked. The finally block removes it
			// even if a nested load throws.
			_modelIdsInProgress.Add(modelIdWithoutVersion);
			try
			{
				foreach (IOpcUaInformationModelIdentification refModelId in informationModel.RequiredModels)
				{
					AddReferencedModelsRecursive(refModelId, depth + 1);
				}
			}
			finally
			{
				_modelIdsInProgress.Remove(modelIdWithoutVersion);
			}
		}

		/// <summary>
		/// Pairs an id with the depth at which it was last stored.
		/// </summary>
		internal struct DepthOfId
		{
			internal IOpcUaInformationModelIdentification Id;
			internal int Depth;

			internal DepthOfId(IOpcUaInformationModelIdentification id, int depth)
			{
				Id = id;
				Depth = depth;
			}
		}
	}
}
