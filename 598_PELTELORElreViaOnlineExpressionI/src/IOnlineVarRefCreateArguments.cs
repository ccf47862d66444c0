using System;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// The arguments from which an online variable reference is created: the generated visualization's
    /// interfaces (170) hand them to the online manager. In no part; written from its callers and its implementer (671's).
    /// </summary>
    public interface IOnlineVarRefCreateArguments
    {
        /// <summary>The variable or expression text the reference is created for.</summary>
        string GetVariableName();

        /// <summary>The text parsed into an expression.</summary>
        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression();
    }

    /// <summary>
    /// Creates <see cref="IOnlineVarRefCreateArguments"/> for an application's expressions (the generated
    /// visualization's data (170) holds one). In no part; written from its callers and its implementer (671's).
    /// </summary>
    public interface IOnlineVarRefCreateArgumentsFactory
    {
        /// <summary>The application whose variables the arguments name.</summary>
        void Initialize(Guid gdApplication);

        IOnlineVarRefCreateArguments CreateInstance(string stVariable);

        IOnlineVarRefCreateArguments CreateInstance(string stExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType resultType);
    }
}
