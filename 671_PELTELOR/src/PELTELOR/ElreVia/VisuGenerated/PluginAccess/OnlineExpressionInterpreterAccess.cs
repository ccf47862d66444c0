using System;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisuGenerated.PluginAccess
{
	/// <summary>
	/// Provides direct access to the online expression interpreter
	/// </summary>
	internal sealed class OnlineExpressionInterpreterAccess
	{
		/// <summary>
		/// Creates a  IOnlineExpression to access the variable given and returns the ressult.
		/// </summary>
		/// <param name="expression">The online variable to read/write.</param>
		/// <remarks>The absolute pathname of the variable below the PLC-Program-Object, e.g. "MAIN.var[1]"</remarks>
		/// <param name="resultType"> The exptected result type. </param>
		/// <param name="ex"> An exception describing the failure. Null if success.</param>
		internal static PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression Parse(IOnlineVarRefCreateArguments expression, TypeClass resultType, out OnlineExpressionException ex)
		{
			// Passes no provider, so missing type information cannot be inferred from other
			// references.
			return Parse(expression, resultType, null as IOnlineVarRefProvider2, out ex);
		}

		/// <summary>
		/// Creates a  IOnlineExpression to access the variable given and returns the result.
		/// </summary>
		/// <param name="expression">The online variable to read/write.</param>
		/// <remarks>The absolute pathname of the variable below the PLC-Program-Object, e.g. "MAIN.var[1]"</remarks>
		/// <param name="resultType"> The exptected result type. </param>
		/// <param name="onlineVarRefProvider"> Provider of OnlineVarRefs and ElementaryConstants to infer missing typing information. </param>
		/// <param name="ex"> An exception describing the failure. Null if success.</param>
		internal static PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression Parse(IOnlineVarRefCreateArguments expression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider, out OnlineExpressionException ex)
		{
			// cast to known implementation -> don't do the inefficient conversion again ...
			OnlineVarRefCreateArguments arg = (OnlineVarRefCreateArguments)expression;
			// The cast throws InvalidCastException for any other implementation of the argument
			// interface.
			string s = arg.Variable;
			Guid app = arg.Application;

			// A null reference raised while parsing is turned into an OnlineExpressionException
			// naming the variable, so callers get null plus ex instead of an exception.
			try
			{
				return APEnvironment.OnlineExpressionInterpreter.Parse(app, s, resultType, onlineVarRefProvider, out ex);
			}
            catch (System.NullReferenceException nre)
            {
                ex = new OnlineExpressionException(s, nre.Message);
                return null;
            }
		}


		/// <summary>
		/// Creates a  IOnlineExpression to access the variable given and returns the ressult.
		/// </summary>
		/// <param name="expression">The online variable to read/write.</param>
		/// <remarks>The absolute pathname of the variable below the PLC-Program-Object, e.g. "MAIN.var[1]"</remarks>
		internal static PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression Parse(IOnlineVarRefCreateArguments expression)
		{
			OnlineExpressionException ex;
			// Accepts any result type and throws the parse failure rather than returning it.
			IOnlineExpression exp = Parse(expression, TypeClass.Any, null, out ex);
			if (ex != null)
				throw ex;
			return exp;
		}

		/// <summary>
		/// Empty private ctor to prevent instantiation.
		/// </summary>
		private OnlineExpressionInterpreterAccess()
		{
		}
	}
}
