using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
	/// <summary>
	/// Script interface for the SettingsController.SemanticGateways object.
	/// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGateways : IEnumerable<IScriptGateway>{
		/// <summary>
		/// Gives a IScriptGateway object for the gateway with the guid given as 'guid'
		/// or <c>null</c> if there is no gateway matching this guid.
		/// </summary>
		/// <param name="guid">The GUID of a gateway.</param>
		/// <returns>
		/// A IScriptGateway object for the gateway with the GUID <paramref name="guid"/>
		/// or <c>null</c> if there is no gateway matching this guid.
		/// </returns>
        IScriptGateway this[Guid guid] {
			// Returns null for an unknown GUID rather than throwing.
			get;
		}

		/// <summary>
		/// Gives a IScriptGateway object for the gateway with the guid or name given as 'name_or_guid'
		/// or <c>null</c> if there is no gateway matching this guid or name.
		/// (It is allowed to have two gateways with same name, but different guid, that's why it could be that the function
		/// does not find the gateway which was expected.)
		/// </summary>
		/// <param name="name_or_guid">The Name or the guid of a gateway.</param>
		/// <returns>
		/// A IScriptGateway object for the gateway with the name or GUID <paramref name="name_or_guid"/>
		/// or <c>null</c> if there is no gateway matching this name or guid.
		/// </returns>
        IScriptGateway this[string name_or_guid] {
			// The text is tried as a GUID or a name; with duplicate names the result may not be
			// the gateway expected.
			get;
		}

        /// <summary> 
        /// Find the gateways with the name given as 'name'
        /// </summary>
        /// <param name="name">The Name of a gateway.</param>
        /// <returns>
        ///<c>IEnumerable</c> of IScriptGateway objects that are holding the searched gateway
        /// </returns>
        IEnumerable<IScriptGateway> find_with_name(
                string name
            );

        /// <summary>
        /// Removes the given gateway object; hold no further references to it afterwards.
        /// </summary>
        void remove_gateway(IScriptGateway gateway);

        /// <summary>
        /// Removes by GUID, for when only the stored key is known.
        /// </summary>
        void remove_gateway(Guid guid);

        /// <summary>
        /// Parameter keys may be an id, a name or a description object; with no driver the default
        /// driver is used, and a null GUID lets a new one be generated.
        /// </summary>
        IScriptGateway add_new_gateway(
            string name,
	        [TypeHint("Dict[Union(int, str, IScriptGatewayParameterDescription), object)",
	        TypingImports = "Dict, Union, Any")]
            IDictionary<object, object> parameters,
            IScriptGatewayDriver driver = null,
            Guid? gateway_guid = null);

	    /// <summary>
	    /// Converts a raw script value to the given parameter type, for example the text "5" to an
	    /// int.
	    /// </summary>
	    object convert_gateway_parameter(object parameter, ElreVia.Core.Online.ParamType paramType);
    }
}
