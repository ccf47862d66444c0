/*
 * Namespace URIs, as constants, of the core OPC UA model, the DI companion model and the PLCopen
 * IEC 61131-3 model.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedClass]
	public static class WellKnownModelUri
	{
		public const string OPC_UA = "http://opcfoundation.org/UA/";
		public const string OPC_UA_DI = "http://opcfoundation.org/UA/DI/";
		public const string PLCOPEN_IEC61131 = "http://PLCopen.org/OpcUa/IEC61131-3/";
	}
}
