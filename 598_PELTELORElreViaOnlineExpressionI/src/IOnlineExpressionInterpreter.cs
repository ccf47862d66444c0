using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Evaluates online and constant watch expressions of a PLC application.
    /// </summary>
    public interface IOnlineExpressionInterpreter
    {
        IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression);

        IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType, out OnlineExpressionException ex);
    }

    public interface IOnlineExpressionInterpreter2 : IOnlineExpressionInterpreter
    {
        IOnlineExpression Parse(Guid gdOnlineApplication, string stExpression, TypeClass resultType, IOnlineVarRefProvider onlineVarRefProvider, out OnlineExpressionException ex);
    }

    public interface IOnlineExpressionInterpreter3 : IOnlineExpressionInterpreter2
    {
        IOnlineExpression Parse(Guid gdOnlineApplication, string stInstancePath, string stExpression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex);

        IOnlineExpression2 GetFlowOnlineExpression(Guid gdOnlineApplication, IExpression expression, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex);
    }

    /// <summary>
    /// A compiled watch expression; its value is computed from the online values of its variables.
    /// </summary>
    public interface IOnlineExpression
    {
        /// <summary>True when the expression needs no online variable.</summary>
        bool Constant { get; }

        TypeClass ResultingType { get; }

        /// <summary>The current value, or null while it cannot be computed (such as a division by zero).</summary>
        object Value { get; }

        void Release();
    }

    public interface IOnlineExpression2 : IOnlineExpression
    {
        IExpression Expression { get; }
    }

    /// <summary>Hands out the online variable references that an expression reads.</summary>
    public interface IOnlineVarRefProvider
    {
    }

    public interface IOnlineVarRefProvider2 : IOnlineVarRefProvider
    {
        /// <summary>The online reference of the variable, or null where the provider knows none.</summary>
        IOnlineVarRef GetVarRef(string stExpression);
    }

    /// <summary>
    /// Tells why an expression could not be compiled or evaluated.
    /// </summary>
    [Serializable]
    public class OnlineExpressionException : Exception
    {
        public OnlineExpressionException(string stExpression, string stMessage)
            : base(stMessage)
        {
            this.Expression = stExpression;
        }

        /// <summary>The text of the expression that failed.</summary>
        public string Expression { get; private set; }
    }
}
