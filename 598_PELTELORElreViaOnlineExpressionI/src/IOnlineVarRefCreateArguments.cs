using System;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// The arguments from which an online variable reference is created: the generated visualization's
    /// interfaces (170) hand them to the online manager. In no part; written from its callers, which only pass it on.
    /// </summary>
    public interface IOnlineVarRefCreateArguments
    {
    }

    /// <summary>
    /// Creates <see cref="IOnlineVarRefCreateArguments"/> for an application's expressions (the generated
    /// visualization's data (170) holds one). In no part; written from its callers.
    /// </summary>
    public interface IOnlineVarRefCreateArgumentsFactory
    {
    }
}
