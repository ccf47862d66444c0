using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary> 
    /// Script interface for IGatewayDescriptor which wraps a gateway parameter description - provides access to paremeter descriptor
    /// </summary> 
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptGatewayParameterDescriptions : IEnumerable<IScriptGatewayParameterDescription> {
		/// <summary>
        /// Gives a IScriptGatewayParameterDescription object for the parameter with the id given as 'id'
        /// or <c>null</c> if there is no parameter description matching this id.
        /// </summary>
        /// <param name="id">The id of a gateway driver parameter.</param>
        /// <returns>
        /// A IScriptGatewayParameterDescription object for the gateway driver parameter with the id <paramref name="id"/>
        /// or <c>null</c> if there is no gateway driver parameter matching this id.
        /// </returns>
        IScriptGatewayParameterDescription this[long id] {
            // Returns null for an unknown id, so check the result before reading its type.
            get;
        }

        /// <summary>
        /// Gives a IScriptGatewayParameterDescription object for the parameter with the name given as 'name'
        /// or <c>null</c> if there is no parameter description matching this name.
        /// </summary>
        /// <param name="name">The Name of a gateway driver parameter.</param>
        /// <returns>
        /// A IScriptGatewayParameterDescription object for the gateway driver parameter with the name <paramref name="name"/>
        /// or <c>null</c> if there is no gateway driver parameter matching this name.
        /// </returns>
        IScriptGatewayParameterDescription this[string name]
        {
            // Returns null for an unknown name; with a typo the caller gets null, not an
            // exception.
            get;
        }
    }
}
