using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>	
    /// Interface which describes a variable in input action or input event.	
    /// </summary>	
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IInputVariable
    {

        /// <summary>
        /// returns the name of the variable
        /// </summary>
        string Name { get; }
        /// <summary>
        /// returns the required type
        /// </summary>
        IInputVariableType RequiredType { get; }
        /// <summary>
        /// gets or sets the VarRefIEC 
        /// </summary>
        IOnlineVarRef OnlineVarRef { get; set; }
        /// <summary>
        /// gets or sets the expression of the variable
        /// </summary>
        IOnlineExpression OnlineExpression { get; set; }
        /// <summary>
        /// gets the tag
        /// </summary>
        object Tag { get; }
    }
}
