/*
 * Adds lookups that identify a variable by an IOnlineVarRefCreateArguments object instead of a
 * name string, replacing the obsolete string-based members of the base interface.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Holds IInputVariables and extends it by functions.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IInputVariables2 : IInputVariables
    {
        /// <summary>
        /// These share their names with the base members, but the overload is chosen by parameter
        /// type, so a call with a string still reaches the obsolete member.
        /// </summary>
        bool ContainsVariable(IOnlineVarRefCreateArguments variable);

        IOnlineVarRef GetOnlineVarRef(IOnlineVarRefCreateArguments variable);

        IOnlineExpression GetOnlineExpression(IOnlineVarRefCreateArguments variable);
    }
}
