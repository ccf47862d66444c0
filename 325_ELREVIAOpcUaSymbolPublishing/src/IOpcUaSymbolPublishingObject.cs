/*
 * Project object for symbol publishing that exposes which OPC UA information model it is bound to.
 */
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedInterface]
	public interface IOpcUaSymbolPublishingObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		IOpcUaInformationModelIdentification InformationModelId { get; }
	}
}
