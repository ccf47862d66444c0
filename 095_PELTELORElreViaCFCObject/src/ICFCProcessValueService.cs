using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Handles objects with process value support.
    /// Use the <see cref="Core.Components.ComponentManager.QueryInterface{T}"/> to get the service.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCProcessValueService
    {
        /// <summary>
        /// Determines whether CFC element represented by the implementation object and the connection
        /// has boolean process value and returns a mapped expression for it.
        /// </summary>
        /// <param name="impl">CFC element</param>
        /// <param name="connection">Connection</param>
        /// <param name="pcc">Pre compile context</param>
        /// <param name="expression">Resulting Structured language expression.</param>
        /// <returns><c>true</c> if CFC element represented by the implementation object and <paramref name="connection"/>
        /// has boolean process value and <paramref name="expression"/> contains the result, otherwise <c>false</c></returns>
        bool HasBooleanProcessValue(ICFCImplementationObject impl, ICFCConnection connection, IPreCompileContext pcc, out string expression);
    }
}
