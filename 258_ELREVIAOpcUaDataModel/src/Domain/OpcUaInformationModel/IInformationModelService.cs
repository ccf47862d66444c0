using System.Collections.Generic;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Service for loading OPC UA information models.</summary>
    [ReleasedInterface()]
    public interface IInformationModelService {
        /// <summary>
        /// Loads information model for the given Id.
        /// </summary>
        /// <param name="modelId">The Id of the model to load.</param>
        /// <returns>The loaded information model
        /// or null, if the model could not be loaded.</returns>
        IInformationModel LoadForUri(IOpcUaInformationModelIdentification modelId);

        /// <summary>
        /// Determines the list of referenced information models for the given root model.
        /// The list is sorted, so the deepest model ist first of the list.
        /// </summary>
        /// <param name="rootId">The root model to search referenced models.</param>
        /// <returns>The sorted list of referenced models.</returns>
        IEnumerable<IOpcUaInformationModelIdentification> ReferencedModelsSortedByDepthDesc(
            IOpcUaInformationModelIdentification rootId);

        /// <summary>
        /// Filters the list of model ids for only the newest versions
        /// per model uri.
        /// </summary>
        /// <param name="modelIds">List of model ids to filter.</param>
        /// <returns>Newest versions of the model ids.</returns>
        IEnumerable<IOpcUaInformationModelIdentification> NewestReferencedVersions(
            IEnumerable<IOpcUaInformationModelIdentification> modelIds);

        /// <summary>
        /// Determines if the given AddressSpaceNode describes an unsupported feature.
        /// </summary>
        /// <param name="model">The given information model.</param>
        /// <param name="node">The node to determine if the described feature is supported or not.</param>
        /// <returns>True if the node describes an unsupported feature; otherwise false.</returns>
        bool IsUnsupportedFeature(IInformationModel model, IAddressSpaceNode node);

        /// <summary>
        /// Provides list of all found folder candidates for import using the given
        /// IInformationModel instance.
        /// </summary>
        /// <param name="informationModel">The information model instance to extract the folder candidates from.</param>
        /// <param name="preferredDefaultFolder">The default folder chosen in the dialog.</param>
        /// <returns>A list of folder candidates.</returns>
        IEnumerable<IAddressSpaceNode> AllFolderCandidates(IInformationModel informationModel, out IAddressSpaceNode preferredDefaultFolder);

        /// <summary>
        /// Returns all model uris of the standard model and additional companion spec models that are
        /// included in the given device description (or its device instance) and its containing projects parse result.
        /// </summary>
        /// <param name="projectHandle">The projectHandle.</param>
        /// <param name="deviceChild">The child guid of the device description.</param>
        /// <returns>A list of model uris.</returns>
        IEnumerable<string> ListOfPreInstalledModelUrisOnDevice(int projectHandle, System.Guid deviceChild);
    }
}
