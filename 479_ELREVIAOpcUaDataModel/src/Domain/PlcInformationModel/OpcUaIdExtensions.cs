/*
 * Formats a model id without its version: URI "U" and publisher "P" give "U, * (P)".
 */
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
	internal static class OpcUaIdExtensions
	{
		internal static string VersionFreeModelId(this IOpcUaInformationModelIdentification id)
		{
			return $"{id.ModelUri}, * ({id.Publisher})";
		}
	}
}
