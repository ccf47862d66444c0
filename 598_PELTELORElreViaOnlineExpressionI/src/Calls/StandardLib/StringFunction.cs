/*
 * Base for string calls evaluated while online: each subclass reads its arguments through these
 * helpers and returns the result as literal source text. Each argument is handled on its own: it
 * goes through a fresh ExpressionTreeEvaluator, and then string arguments are type-checked and
 * unquoted, while number arguments are reparsed, typified and reduced to an int. Results come back
 * either quoted with the call's own quote character or prefixed as a sized unsigned integer
 * literal.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal abstract class StringFunction : StandardLibCall
{
  /// <summary>
  /// Marks that the quote character has not been worked out yet.
  /// </summary>
  private const char NOT_ASSIGNED = '\0';

  private char _cQuote;

  /// <summary>
  /// Computed once and cached: a single quote by default, or a double quote when the call's type is
  /// WSTRING, following the IEC 61131-3 literal styles.
  /// </summary>
  protected char QuoteCharacter
  {
    get
    {
      if (_cQuote != 0)
      {
        return _cQuote;
      }
      _cQuote = '\'';
      if (_call != null && ((IExpression)_call).Type != null && ((IType)((IExpression)_call).Type).Class == TypeClass.T_WSTRING)
      {
        _cQuote = '"';
      }
      return _cQuote;
    }
  }

  protected string GetQuotedString(string stArgument)
  {
    if (stArgument == null)
    {
      throw new ArgumentNullException("stArgument");
    }
    // The string is wrapped as given; quotes inside it are not escaped.
    return string.Format("{0}{1}{0}", QuoteCharacter, stArgument);
  }

  protected string GetStringParameter(int iIndex)
  {
    IExpression rValue = _call.InputAssigns[iIndex].RValue;
    ExpressionTreeEvaluator expressionTreeEvaluator = new ExpressionTreeEvaluator(_gdOnlineApplication, rValue, _onlineVarRefs, null);
    ICompiledType typeOfExpression = expressionTreeEvaluator.GetTypeOfExpression(rValue);
    // Only STRING and WSTRING arguments are accepted; any other type raises an
    // OnlineExpressionException that names the argument's source text.
    if (TypeClass.T_STRING != ((IType)typeOfExpression).Class && TypeClass.T_WSTRING != ((IType)typeOfExpression).Class)
    {
      string expression = ((IExprement)rValue).ToString();
      throw new OnlineExpressionException(expression, string.Format(Strings.NoStringType_Error, expression));
    }
    return UnquoteString(expressionTreeEvaluator.ConstantExpression, typeOfExpression);
  }

  /// <summary>
  /// Strips at most one leading and one trailing quote, each checked on its own, so 'AB' gives AB
  /// and 'AB stays AB.
  /// </summary>
  private string UnquoteString(string stToUnquote, ICompiledType type)
  {
    string text = "'";
    if (type != null && ((IType)type).Class == TypeClass.T_WSTRING)
    {
      text = "\"";
    }
    if (stToUnquote.StartsWith(text))
    {
      stToUnquote = stToUnquote.Substring(1);
    }
    if (stToUnquote.EndsWith(text))
    {
      stToUnquote = stToUnquote.Substring(0, stToUnquote.Length - 1);
    }
    return stToUnquote;
  }

  protected int GetNumberParameter(int iIndex)
  {
    int result = 0;
    ExpressionTreeEvaluator expressionTreeEvaluator = new ExpressionTreeEvaluator(_gdOnlineApplication, _call.InputAssigns[iIndex].RValue, _onlineVarRefs, null);
    string constantExpression = expressionTreeEvaluator.ConstantExpression;
    // The constant text is parsed and typified again so that a literal value can be read from it
    // in the application's global scope.
    IExpression expression = OnlineExpressionInterpreter.ParseExpression(constantExpression);
    IExpressionTypifier2 obj = (IExpressionTypifier2)(object)((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateTypifier(_gdOnlineApplication, -1, false, false);
    obj.TypifyExpression(expression);
    IScope scope = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(_gdOnlineApplication).CreateGlobalIScope();
    ILiteralValue val = expression.Literal(scope);
    if (val == null)
    {
      throw new OnlineExpressionException(((IExprement)_call.InputAssigns[iIndex].RValue).ToString(), string.Format(Strings.EvaluateLiteral_Error, constantExpression));
    }
    // Only signed and unsigned long literals are accepted; Convert.ToInt32 throws
    // OverflowException when the value does not fit in an int.
    switch (val.KindOf)
    {
      case KindOfLiteral.SignedLong:
        result = Convert.ToInt32(val.SignedLong);
        break;
      case KindOfLiteral.UnsignedLong:
        result = Convert.ToInt32(val.UnsignedLong);
        break;
      default:
        throw new OnlineExpressionException(((IExprement)_call.InputAssigns[iIndex].RValue).ToString(), string.Format(Strings.UnexpectedLiteralType_Error, ((object)val).ToString()));
    }
    return result;
  }

  protected string GetIntReturnValue(int iValue)
  {
    string str = string.Empty;
    // Values up to 255 get the USINT# prefix and larger ones UINT#, so 300 gives UINT#300.
    if (iValue <= byte.MaxValue)
    {
      str = "USINT#";
    }
    else
    {
      str = "UINT#";
    }
    return string.Format("{0}{1}", str, iValue);
  }
}
