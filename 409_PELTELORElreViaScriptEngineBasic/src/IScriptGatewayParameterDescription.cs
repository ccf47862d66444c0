using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary> 
    /// Script interface for IGatewayDescriptor which wraps a gateway parameter descriptor - provides access to id, name, description and parameter type.
    /// </summary> 
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGatewayParameterDescription{
	    /// <summary>
	    /// Id of parameter.
	    /// </summary>
        long id{
			// Numeric key used by the long indexer of the descriptions collection.
			get;
        }
	    /// <summary>
	    /// Name of parameter.
	    /// </summary>
        string name {
			// Resolved by the string indexer; it may also serve as a dictionary key in
			// add_new_gateway.
			get;
		}
		/// <summary>
		/// Description of parameter.
		/// </summary>
        string description{
            get;
		}
		/// <summary>
		/// Type of the parameter {int or str}.
		/// </summary>
        PELTELOR.ElreVia.Core.Online.ParamType parameter_type
        {
            // Only int and str are described; values must fit this type before validate accepts
            // them.
            get;
        }

	    /// <summary>
	    /// Default value of parameter.
	    /// </summary>
        object default_value{
            // Its runtime type follows parameter_type.
            get;
		}

        /// <summary>
        /// Call before building a gateway to find a bad value early instead of at creation.
        /// </summary>
        void validate(object value);
    }
}
