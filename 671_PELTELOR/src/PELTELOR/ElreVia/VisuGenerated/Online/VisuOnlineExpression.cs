/*
 * Wraps one parsed online expression for visualization use, built either from an expression string
 * or from a constant value. Construction replaces the client ID, resolves visualization parameters
 * and parses the text for the requested result type. A preparation error is recorded in
 * CreationException and reported, unless the caller asked to ignore it. If the failing text refers
 * to the visualization style, ReplaceStyleValue puts the style's value in place of the first style
 * function call and the parse is retried. Suspend, Resume, Value and State forward to the parsed
 * expression, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Online
{
  /// <summary>
  /// This class uses the external library "OnlineExpressionInterpreter.dll". 
  /// It is a wrapper for the external class <see cref="IOnlineExpression"/> that creates an ExpressionToCompile and starts it 
  /// for getting and setting the values of the online variables.
  /// </summary>
  internal sealed class VisuOnlineExpression : IDisposable
  {
    IOnlineExpression _onlineExpression = null;
    Guid _gdOnlineApplication;
    IVisualisationIEC _visualisationIEC;
    long _lSourcePosition;
    IVisuMessageManager _messageManager;
    /// <summary>
    /// Set by a preparation error that was not ignored and not cured by style replacement; State
    /// then answers Bad.
    /// </summary>
    Exception _creationException = null;
    /// <summary>
    /// Result type class passed to the parser; CreateCopy reuses it.
    /// </summary>
    TypeClass _resultType = TypeClass.UNKNOWN;
    VisualizationData _visualizationData;

    internal VisuOnlineExpression(
      Guid gdOnlineApplication,
      string stExpression,
      IVisualisationIEC visualisationIEC,
      IVisuMessageManager messageManager,
      VisualizationData visualizationData,
      long lSourcePosition,
      TypeClass resultType,
      bool bIgnoreOnlineExpressionErrors)
    {
      // The client ID is replaced in the raw text before arguments are created from it.
      stExpression = visualizationData.ReplaceCurrentClientID(stExpression);
      IOnlineVarRefCreateArguments expression = visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stExpression);
      
      Initialize(gdOnlineApplication, expression, visualisationIEC, messageManager, visualizationData, lSourcePosition, resultType, bIgnoreOnlineExpressionErrors);
    }

    /// <summary>
    /// Used only by CreateCopy, which fills the fields through Initialize.
    /// </summary>
    private VisuOnlineExpression()
    {
    }

    /// <summary>
    /// Parses a new text with this instance's application, visualization, message manager, source
    /// position and result type. Errors are always reported, and the client ID is not replaced in
    /// the new text.
    /// </summary>
    internal VisuOnlineExpression CreateCopy(string stExpression)
    {
      VisuOnlineExpression result = new VisuOnlineExpression();

      IOnlineVarRefCreateArguments expression = _visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(stExpression);

      result.Initialize(_gdOnlineApplication, expression, _visualisationIEC, _messageManager, _visualizationData, _lSourcePosition, _resultType, false);

      return result;
    }

    internal VisuOnlineExpression(object constantValue, VisualizationData visualizationData)
    {
      // Creation arguments are used directly; any other value is turned into text and parsed. No
      // provider or result type is given, and no other field is set.
      IOnlineVarRefCreateArguments constant = constantValue as IOnlineVarRefCreateArguments;
      if (constant == null)
        constant = visualizationData.GetOnlineVarRefCreateArgumentsFactory().CreateInstance(constantValue.ToString());
      _onlineExpression = PluginAccess.OnlineExpressionInterpreterAccess.Parse(constant);
    }

    private void Initialize(
      Guid gdOnlineApplication,
      IOnlineVarRefCreateArguments expression,
      IVisualisationIEC visualisationIEC,
      IVisuMessageManager messageManager,
      VisualizationData visualizationData,
      long lSourcePosition,
      TypeClass resultType,
      bool bIgnoreOnlineExpressionErrors)
    {
      _gdOnlineApplication = gdOnlineApplication;
      _visualisationIEC    = visualisationIEC;
      _messageManager      = messageManager;
      _lSourcePosition     = lSourcePosition;
      _resultType          = resultType;
      _visualizationData   = visualizationData;

      // Parameters are resolved only when the visualization offers
      // IVisualisationIECParameterAccess3.
      if (visualisationIEC != null && visualisationIEC is IVisualisationIECParameterAccess3)
        expression = ((IVisualisationIECParameterAccess3)visualisationIEC).ResolveParameters(expression);

      IOnlineVarRefProvider2 varRefProvider = visualisationIEC as IOnlineVarRefProvider2;
      OnlineExpressionException prepareException = null;
      _onlineExpression = PluginAccess.OnlineExpressionInterpreterAccess.Parse(expression, resultType, varRefProvider, out prepareException);

      if (prepareException != null && !bIgnoreOnlineExpressionErrors)
      {
        _creationException = prepareException;
        string stError;
        bool styleFailed = true;
        // Text mentioning the visualization style gets one retry with the style call replaced by
        // its value; if the retry succeeds the error is cleared and nothing is reported.
        if (expression.GetVariableName().Contains("VisuElems.g_VisualizationStyle"))
        {
          expression = ReplaceStyleValue(expression.GetVariableName());
          _onlineExpression = PluginAccess.OnlineExpressionInterpreterAccess.Parse(expression, resultType, varRefProvider, out prepareException);
          if (prepareException != null && !bIgnoreOnlineExpressionErrors)
          {
            _creationException = prepareException;
          }
          else
          {
            _creationException = null;
            styleFailed = false;
          }
        }
        if (styleFailed == true)
        {
          var invUsage = new InvalidLocalVariablesUsageChecker(expression.GetVariableName(), visualisationIEC as IVisualisationIECParameterAccess3);
          // A message from the invalid local variable usage check takes precedence over the
          // parser's own message.
          if (!invUsage.InvalidUsage(out stError))
          {
            stError = prepareException.Message;
          }
          String stMsg = String.Format(StringsVisuGenerated.InvalidExpression_Error1, expression.GetVariableName(), stError);

          Utilities.AddOnlineExpressionExceptionError(prepareException, _messageManager, stMsg, lSourcePosition);
        }
      }

      // Any expression returned is registered, including one whose preparation error was ignored.
      if (_onlineExpression != null)
      {
        OnlineUtilities.OnlineExpressionCreated(_onlineExpression, _visualizationData);
      }
    }

    /// <summary>
    /// Replaces only the first VisuElems.g_VisualizationStyle call, up to the first closing
    /// parenthesis after it. In a+VisuElems.g_VisualizationStyle.GetDINT('N',3) the pattern starts
    /// at 2, the remainder GetDINT('N',3) has its ( at 7 and its ) at 13, and the end is 2 + 13 +
    /// 31 + 1 = 47. That covers the whole call through the closing parenthesis. Text without a
    /// usable call comes back unchanged, wrapped in new creation arguments.
    /// </summary>
    internal IOnlineVarRefCreateArguments ReplaceStyleValue(string stexpressions)
    {
      string stexpression = stexpressions;
      int iBeginn = stexpression.IndexOf("VisuElems.g_VisualizationStyle.");
      string stsearchpattern = "VisuElems.g_VisualizationStyle.";
      if(iBeginn != -1)
      {
        int iBeginnOld = iBeginn;
        stexpression = stexpression.Substring(iBeginn);
        stexpression = stexpression.Remove(0, stsearchpattern.Length);
        iBeginn = stexpression.IndexOf("(");
        int iEnd = -1;
        if (iBeginn != -1)
        {
          iEnd = stexpression.IndexOf(")");
          if(iEnd != -1)
          {
            int iReplaceEnd = iBeginnOld + iEnd + stsearchpattern.Length + 1;
            string stStyleFunk = stexpression.Substring(0, iBeginn);
            stexpression = stexpression.Substring(iBeginn+1,(iEnd-iBeginn-1));
            // The argument text is scanned into tokens, skipping whitespace, to check its shape.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stexpression, false, false, false, false);
            IToken token = null;
            List<IToken> lsttoken = new List<IToken>();
            TokenType tokenType = scanner.GetNext(out token);
            while (tokenType != TokenType.EOF_TOKEN)
            {
              if (tokenType == TokenType.WhiteSpace)
              {
                tokenType = scanner.GetNext(out token);
                continue;
              }
              lsttoken.Add(token);
              tokenType = scanner.GetNext(out token);
            }
            // A replacement needs exactly three tokens, the first a string literal. Its first two
            // single quotes are removed to give the style entry name.
            if(lsttoken.Count == 3)
            {
              string stName;
              if(lsttoken[0].Type == TokenType.LexString)
              {
                stName = scanner.GetTokenText(lsttoken[0]);
                stName = stName.Remove(stName.IndexOf("'"), 1);
                stName = stName.Remove(stName.IndexOf("'"), 1);
              }
              else
              {
                return new OnlineVarRefCreateArguments(stexpressions, _gdOnlineApplication, null);
              }
              // Without a current visualization style, or for an unknown function name, the text
              // is left unchanged.
              if(_visualizationData.VisualizationStyle != null)
              {
                switch(stStyleFunk)
                {
                  case "GetDINT":
                  {
                    // Each function replaces the call only when the second token has the literal
                    // kind it expects; otherwise the text stays as it was.
                    if(lsttoken[1].Type == TokenType.LexInteger)
                    {
                      ulong ui = 0;
                      bool u;
                      Operator op;
                      bool o;
                      scanner.GetInteger(lsttoken[1], out ui, out u, out op, out o);
                      int ires = _visualizationData.VisualizationStyle.GetDINT(stName, (int)ui, null, null);
                      // The call is replaced by the decimal text of the style value, and the rest
                      // of the expression is kept.
                      stexpressions = ReplaceStringValue(iBeginnOld, (iReplaceEnd - iBeginnOld), stexpressions, ires.ToString());
                    }
                  } break;
                  case "GetString":
                  {
                    if(lsttoken[1].Type == TokenType.LexString)
                    {
                      
                      string stParam = scanner.GetSingleByteString(lsttoken[1]);
                      string sires = _visualizationData.VisualizationStyle.GetString(stName, stParam, null, null);
                      stexpressions = ReplaceStringValue(iBeginnOld, (iReplaceEnd - iBeginnOld), stexpressions, sires);
                    }
                  } break;
                  case "GetUDINT":
                  {
                    if(lsttoken[1].Type == TokenType.LexInteger)
                    {
                      ulong ui = 0;
                      bool u;
                      Operator op;
                      bool o;
                      scanner.GetInteger(lsttoken[1], out ui, out u, out op, out o);
                      long ires = _visualizationData.VisualizationStyle.GetUDINT(stName, (long)ui, null, null);
                      stexpressions = ReplaceStringValue(iBeginnOld, (iReplaceEnd - iBeginnOld), stexpressions, ires.ToString());
                    }
                  } break;
                  case "GetColor":
                  {
                    if(lsttoken[1].Type == TokenType.LexInteger)
                    {
                      ulong ui = 0;
                      bool u;
                      Operator op;
                      bool o;
                      scanner.GetInteger(lsttoken[1], out ui, out u, out op, out o);
                      long ires = _visualizationData.VisualizationStyle.GetColor(stName, (long)ui, null, null);
                      stexpressions = ReplaceStringValue(iBeginnOld, (iReplaceEnd - iBeginnOld), stexpressions, ires.ToString());
                    }
                  } break;
                }
              }
            }
          }
        }
      }
      return new OnlineVarRefCreateArguments(stexpressions, _gdOnlineApplication, null);
    }

    /// <summary>
    /// Removes iLength characters at iBeginn and inserts the replacement at the same position.
    /// </summary>
    private string ReplaceStringValue(int iBeginn, int iLength, string stoldValue, string stReplace)
    {
        stoldValue = stoldValue.Remove(iBeginn, iLength);
        stoldValue = stoldValue.Insert(iBeginn, stReplace);
        return stoldValue;
    }

    #region IOnlineExpressionWrapper Members

    internal void Suspend()
    {
      if (_onlineExpression != null)
        _onlineExpression.SuspendMonitoring();
    }

    internal bool Resume()
    {
      // Always returns true.
      bool bResult = true;

      if (_onlineExpression != null)
        _onlineExpression.ResumeMonitoring();

      return bResult;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      if (_onlineExpression != null)
      {
        _onlineExpression.Release();
      }
    }

    #endregion

    internal object Value
    {
      get
      {
        if (_onlineExpression != null)
          return _onlineExpression.Value;

        return null;
      }
    }

    public VarRefState State
    {
      get
      {
        // A recorded creation error reports Bad even when an expression object was returned.
        if (_creationException != null)
          return VarRefState.Bad;

        if (_onlineExpression != null)
          return _onlineExpression.State;

        return VarRefState.Unspecified;
      }
    }

    internal IOnlineExpression OnlineExpression
    {
      get { return _onlineExpression; }
    }

    public Exception CreationException
    {
      get { return _creationException; }
    }
  }
}
