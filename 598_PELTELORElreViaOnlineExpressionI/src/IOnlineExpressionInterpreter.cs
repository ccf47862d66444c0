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

        /// <summary>The state of the expression: that of the first of its variables that is not good, else good (the
        /// generated visualization (671) reads it before the value).</summary>
        VarRefState State { get; }

        IExpression Expression { get; }

        /// <summary>The type the compiler gave the expression.</summary>
        ICompiledType ResultingCompiledType { get; }

        void SuspendMonitoring();

        void ResumeMonitoring();

        /// <summary>Raised when the value of one of its variables changed.</summary>
        event OnlineExpressionChangedEventHandler Changed;
    }

    /// <summary>The handler of <see cref="IOnlineExpression.Changed"/>.</summary>
    public delegate void OnlineExpressionChangedEventHandler(IOnlineExpression onlineExpression);

    public interface IOnlineExpression2 : IOnlineExpression
    {
    }

    /// <summary>An online expression whose variables are monitored and can be given their references (the generated
    /// visualization's conversions (671) read it).</summary>
    public interface IOnlineExpression3 : IOnlineExpression2
    {
        /// <summary>Reads the variable of that name through the reference given from now on.</summary>
        void SetOnlineVarRef(string stVariable, IOnlineVarRef onlineVarRef);
    }

    /// <summary>Hands out the online variable references that an expression reads.</summary>
    public interface IOnlineVarRefProvider
    {
    }

    public interface IOnlineVarRefProvider2 : IOnlineVarRefProvider
    {
        /// <summary>The online reference of the variable, or null where the provider knows none.</summary>
        IOnlineVarRef GetVarRef(string stExpression);

        /// <summary>The online reference of the variable the arguments name (the generated visualization (671) asks so).</summary>
        IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments variable);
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

        /// <summary>What kind of failure it is (the generated visualization (671) words its messages by it).</summary>
        public OnlineExpressionExceptionType Type { get; set; }
    }

    /// <summary>The kinds of <see cref="OnlineExpressionException"/>.</summary>
    public enum OnlineExpressionExceptionType
    {
        General,
        RequiresIECVariable,
        InvalidIndexAccess,
        OnlineNotSupported,
    }
}
