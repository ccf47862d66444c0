using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Script interface for the IGateway definition.
	/// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGateway {
        /// <summary>
		/// Name of gateway (=entry name).
		/// </summary>
		string name {
			// Names need not be unique, so store guid when a gateway must be found again later.
			get;
		}
		/// <summary>
		/// GUID of gateway.
		/// </summary>
		Guid guid {
			// Stable key for lookups and for remove_gateway(Guid).
			get;
		}
		/// <summary>
		/// Gateway driver this gateway belongs to.
		/// </summary>
        IScriptGatewayDriver gateway_driver{
			get;
		}
		/// <summary>
		/// object of gateway parameters.
		/// </summary>
		object config_params {
			// Typed as object because its shape depends on the driver's parameter descriptions.
			get;
		}

	    /// <summary>
	    /// The port default of 11740 applies when the caller gives none; the name or IP is resolved
	    /// before the lookup.
	    /// </summary>
	    string find_address_by_ip(string ip_or_name, ushort port = 11740);

	    /// <summary>
	    /// Same lookup for an already parsed address, which skips name resolution.
	    /// </summary>
	    string find_address_by_ip(System.Net.IPAddress address, ushort port = 11740);

	    /// <summary>
	    /// Runs a fresh scan through this gateway, which can take noticeable time on the network.
	    /// </summary>
	    IEnumerable<IScriptScanTargetDescription> perform_network_scan();
        
	    /// <summary>
	    /// Returns the results of the last scan without a new network round trip; it may be empty
	    /// or stale.
	    /// </summary>
	    IEnumerable<IScriptScanTargetDescription> get_cached_network_scan_result();
    }
}
