using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary> 
    /// Script interface for IGatewayDescriptor which wraps a gateway driver - provides access to the gateway parameters, guid and name.
    /// </summary> 
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGatewayDriver{
	    /// <summary>
		/// GUID of gateway driver.
		/// </summary>
		Guid guid{
			// Unique key of the driver; pass it to the Guid indexer or to add_new_gateway.
			get;
		}
		/// <summary>
		/// Name of gateway driver (=entry name).
		/// </summary>
		string name {
			// Names can repeat across drivers, so prefer guid for exact selection.
			get;
		}
		/// <summary>
		/// Object of gateway parameters defined by the driver.
		/// </summary>
        IScriptGatewayParameterDescriptions gateway_parameters{
            // Lists the parameters that gateways built on this driver accept, keyed by id or name.
            get;
		}
    }
}
