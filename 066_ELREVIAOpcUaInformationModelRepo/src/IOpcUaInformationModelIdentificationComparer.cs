using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaInformationModelRepository
{
	/// <summary>
	/// Orders information model identifications for display (a component that the repository provides).
	/// </summary>
	[ReleasedInterface]
	public interface IOpcUaInformationModelIdentificationComparer : IComparer<IOpcUaInformationModelIdentification>
	{
	}
}
