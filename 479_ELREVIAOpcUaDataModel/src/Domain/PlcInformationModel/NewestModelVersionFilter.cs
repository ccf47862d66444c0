/*
 * For each model URI reachable from the given root models through their required models, picks the
 * version with the latest publication date. The dependency closures of all roots are first
 * collected into one set of versions per URI. Those sets are then reduced to one id per URI.
 */
using ELREVIA.OpcUaInformationModelRepository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
	internal class NewestModelVersionFilter
	{
		private readonly IEnumerable<IOpcUaInformationModelIdentification> _rootModelIds;

		/// <summary>
		/// Maps a model URI to every distinct version reached. Which ids count as distinct depends
		/// on the id type's Equals.
		/// </summary>
		private readonly Dictionary<string, HashSet<IOpcUaInformationModelIdentification>> _modelVersionsByUri =
			new Dictionary<string, HashSet<IOpcUaInformationModelIdentification>>();

		internal NewestModelVersionFilter(IEnumerable<IOpcUaInformationModelIdentification> rootModelIds)
		{
			_rootModelIds = rootModelIds;
		}

		internal IEnumerable<IOpcUaInformationModelIdentification> NewestReferencedVersions()
		{
			// A repeated call adds the same ids to the existing sets again, which leaves the
			// result unchanged.
			CollectAllReferencedModelVersions();
			if (!_modelVersionsByUri.Any())
			{
				return Array.Empty<IOpcUaInformationModelIdentification>();
			}

			// The selection is lazy and runs again on each enumeration over the dictionary as it
			// is at that moment. When publication dates tie, the stable sort keeps the first tied
			// id in set order.
			return _modelVersionsByUri.Select(kv =>
			{
				IOpcUaInformationModelIdentification newestModelVersion = kv.Value
					.OrderByDescending(modelId => modelId.PublicationDate)
					.First();
				return newestModelVersion;
			});
		}

		private void CollectAllReferencedModelVersions()
		{
			foreach (IOpcUaInformationModelIdentification rootModelId in _rootModelIds)
			{
				var collector = new ReferencedModelsCollector(rootModelId);
				foreach (IOpcUaInformationModelIdentification modelId in
					collector.AllReferencedModelVersions())
				{
					if (!_modelVersionsByUri.TryGetValue(modelId.ModelUri, out var modelVersionsOfUri))
					{
						modelVersionsOfUri = new HashSet<IOpcUaInformationModelIdentification>();
						_modelVersionsByUri[modelId.ModelUri] = modelVersionsOfUri;
					}

					modelVersionsOfUri.Add(modelId);
				}
			}
		}
	}
}
