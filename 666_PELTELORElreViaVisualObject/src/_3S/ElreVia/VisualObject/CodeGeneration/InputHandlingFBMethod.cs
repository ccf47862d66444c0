/*
 * Wraps a Method of an input handling function block and gathers code for it in two forms:
 * statements for every element, and per-element statements keyed by an element index or ID.
 * FillUnderlyingMethod then writes the declarations from the InputHandlingMethodVariables passed
 * to DeclareVariables. After that it builds the body: the shared statements come first, followed
 * by a CASE over the element number variable with one branch per key in ascending order.
 * Declarations are written only if DeclareVariables received an object before FillUnderlyingMethod
 * runs.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Diagnostics;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.VisualElem;

  [DebuggerDisplay("InputHandlingFBMethod: {_baseMethod.Name}")]
  internal class InputHandlingFBMethod
  {
    Method _baseMethod;
    InputHandlingMethodVariables _variables;
    /// <summary>
    /// SortedList keeps the element keys in ascending order, so the CASE branches come out sorted
    /// whatever order AddElementCode was called in.
    /// </summary>
    SortedList<int, ISequenceStatement2> _content = new SortedList<int, ISequenceStatement2>();
    List<IStatement> _codeForAll = new List<IStatement>();


    public InputHandlingFBMethod(Method m)
    {
      Debug.Assert(m != null, "m != null");
      _baseMethod = m;
      if(CompilerVersions.GE_V35_8)
        m.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
    }

    /// <summary>
    /// Die Methode, an der der Code erzeugt/geändert werden soll.
    /// </summary>
    internal Method Method { get { return _baseMethod; } }
    #region Code Management

    internal void AddCodeForAllElements(IStatement statement)
    {
      if (statement == null)
        throw new ArgumentNullException("statement");

      _codeForAll.Add(statement);
    }

    /// <summary>
    /// Statements for the same key are appended to one sequence created on first use. For example,
    /// two calls with key 3 yield a single CASE branch 3 holding both statements in call order.
    /// </summary>
    internal void AddElementCode(int iElementIndexOrID, ILanguageModelBuilder builder, IStatement statement)
    {
      if (builder == null) throw new ArgumentNullException("builder");

      if (statement == null)
        throw new ArgumentNullException("statement");

      ISequenceStatement2 sequ;
      if (!_content.TryGetValue(iElementIndexOrID, out sequ))
      {
        sequ = builder.CreateSequenceStatement(null);
        _content.Add(iElementIndexOrID, sequ);
      }
      sequ.AddStatement(statement);
    }
    /// <summary>
    /// True once DeclareVariables has received a non-null object.
    /// </summary>
    internal bool AlreadyDeclared
    {
      get { return this._variables != null; }
    }
    internal void DeclareVariables(InputHandlingMethodVariables mthVars)
    {
      this._variables = mthVars;
    }

    internal void FillUnderlyingMethod(LanguageModelHelper lmHelp, bool useInstanceLazies)
    {
      Debug.Assert(lmHelp != null, "lmHelp != null");

      // Attribute erzeugen
      if (useInstanceLazies)
        _baseMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

      


      // Variablendeklaration erzeugen
      FillUnderlyingDeclarations();

      // Implementierung erzeugen
      FillUnderlyingImplementation(lmHelp);
    }

    private void FillUnderlyingImplementation(LanguageModelHelper lmHelp)
    {
      Debug.Assert(lmHelp != null, "lmHelp != null");

      // Rumpf dazugeben
      _baseMethod.AssureImplementation(lmHelp.Builder);

      // Code ohne Switch
      foreach (IStatement stmt in this._codeForAll)
        ((ISequenceStatement)_baseMethod.Implementation).AddStatement(stmt);

      // Without per-element code no CASE statement is generated, so the body holds only the shared
      // statements.
      if (_content.Count > 0)
      {
        // Switch erzeugen, mit dem mehrere Elemente bedient werden können
        List<ICase> cases = new List<ICase>();
        foreach (KeyValuePair<int, ISequenceStatement2> kvp in _content)
          cases.Add(lmHelp.CreateSingleIntegralCase(kvp.Key, kvp.Value));

        ISequenceStatement2 default_part = null;

        //Auf 3.5.16.30 gucken, da "ELSE" nicht in .NETVisual gesetzt wird.
        if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 30) && _baseMethod.Name.StartsWith("ExecuteMouse"))
        {
          IVariableExpression2 variabeAccess = lmHelp.Builder.CreateVariableExpression(null, _baseMethod.Name);
          ILiteralExpression literalExpression = lmHelp.Builder.CreateLiteralExpression(null, true);
          _baseMethod.Implementation.AddStatement(lmHelp.Builder.CreateAssignmentStatement(null, variabeAccess, literalExpression));
          literalExpression = lmHelp.Builder.CreateLiteralExpression(null, false);
          List<IStatement> lstStatement = new List<IStatement>();
          lstStatement.Add(lmHelp.Builder.CreateAssignmentStatement(null, variabeAccess, literalExpression));
          default_part = lmHelp.Builder.CreateSequenceStatement(null, lstStatement);
        }


        // The CASE selects on the template's element number variable, and each branch label is a
        // key from _content.
        IExpression exprCaseVar = lmHelp.Builder.CreateVariableExpression(null, FunctionBlockTemplates.InputHandlingTemplate.ElemNrVar);
        _baseMethod.Implementation.AddStatement(lmHelp.Builder.CreateCaseStatement(null, exprCaseVar, cases, default_part));
      }
    }

    private void FillUnderlyingDeclarations()
    {
      if (_variables != null)
      {
        foreach (IVariableToDeclare varDecl in _variables.AllVariablesToDeclare)
        {
          if (varDecl.ArrayDeclaration == InputHandlingArrayDeclaration.UsesArrayDeclarationSignal)
            continue;   // ^ wird in FillUnderlyingImplementation entsprechend abgefrühstückt

          string[] initials = varDecl.InitialValues;

          // Each entry must supply exactly Count names and, if it has initial values, exactly
          // Count of those. Otherwise it throws before any of its variables are declared.
          if (varDecl.VariableNames.Length != varDecl.Count
            ||
            ((initials != null) && (initials.Length != varDecl.Count))
            )
            throw new ArgumentException("Invalid IVariableToDeclare. See specification of the interface");

          for (int i = 0; i < varDecl.Count; i++)
          {
            VarInfo info = VarInfo.Create();
            info.name = varDecl.VariableNames[i];
            info.type = varDecl.Type;
            info.vartype = Operator.VarTemp;
            if (initials != null)
            {
              // A null initial value throws, while an empty string leaves the variable without an
              // initial value.
              if (initials[i] == null)
                throw new ArgumentNullException("initials", "Invalid IVariableToDeclare. See specification of the interface");
              if (initials[i].Equals(string.Empty) == false)
                info.InitValueString = initials[i];
            }

            _baseMethod.DeclareVariable(info);
          }
        }

        foreach (InputHandlingArrayDeclaration ahDecl in _variables.ArrayDeclarations)
        {
          VarInfo info = VarInfo.Create();
          info.name = ahDecl.VariableName;
          // Bounds are inserted as given. For example, LowerBound 1, UpperBound 5 and BaseType INT
          // give ARRAY[1..5] OF INT, declared as a temporary.
          info.type = string.Format("ARRAY[{0}..{1}] OF {2}", ahDecl.LowerBound, ahDecl.UpperBound, ahDecl.BaseType);
          info.vartype = Operator.VarTemp;
          _baseMethod.DeclareVariable(info);
        }

        // #471 (V35 only)
        if (CompilerVersions.GE_V35_9)
          _baseMethod.DisableWarning(394);
      }
    }
    #endregion // helpers
  }


}
