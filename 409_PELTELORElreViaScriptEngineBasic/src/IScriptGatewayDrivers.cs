using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Script interface for IGatewayDescriptors which provides access to gateway drivers and its descriptions.
	/// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGatewayDrivers : IEnumerable<IScriptGatewayDriver>{
		/// <summary>
		/// Gives a IScriptGatewayDriver object for the gateway driver with the guid given as 'guid'
		/// or <c>null</c> if there is no gateway driver matching this guid.
		/// </summary>
		/// <param name="guid">The GUID of a gateway driver.</param>
		/// <returns>
		/// A IScriptGatewayDriver object for the gateway driver with the GUID <paramref name="guid"/>
		/// or <c>null</c> if there is no gateway driver matching this guid.
		/// </returns>
		IScriptGatewayDriver this[Guid guid] {
			// Returns null instead of throwing when no driver matches, so check the result.
			get;
		}

		/// <summary>
		/// Gives a IScriptGatewayDriver object for the gateway driver with the guid or name given as 'name_or_guid'
		/// or <c>null</c> if there is no gateway driver matching this guid or name.
		/// (It is allowed to have two drivers with same name, but different guid, that's why it could be that the function
		/// does not find the gateway driver which was expected.)
		/// </summary>
		/// <param name="name_or_guid">The Name or the guid of a gateway driver.</param>
		/// <returns>
		/// A IScriptGatewayDriver object for the gateway driver with the name or GUID <paramref name="name_or_guid"/>
		/// or <c>null</c> if there is no gateway driver matching this name or guid.
		/// </returns>
		IScriptGatewayDriver this[string name_or_guid] {
			// The string may hold a GUID or a name; with duplicate names only one match comes
			// back.
			get;
		}
		
        /// <summary>
		/// Find the gateway drivers with the name given as 'name'
		/// </summary>
		/// <param name="name">The Name of a gateway driver.</param>
		/// <returns>
		///<c>IEnumerable</c> of IScriptGatewayDriver objects that are holding the searched gateway drivers
		/// </returns>
        IEnumerable<IScriptGatewayDriver> find_with_name(
                string name
            );

		/// <summary>
		/// Returns default gateway driver.
		/// </summary>
        IScriptGatewayDriver default_driver
        {
			// Used by add_new_gateway when no driver is passed.
			get;
        }
    }
}
