namespace PELTELOR.ElreVia.VisualElem
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Text;
  using System.Windows.Forms;
  using System.Xml;
  using PELTELOR.ElreVia.Compiler;
  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Online;
  using PELTELOR.ElreVia.LanguageModelUtilities;
  using PELTELOR.ElreVia.ProjectCompare;
  using PELTELOR.ElreVia.Refactoring;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.VisualStyles;
  using PELTELOR.ElreVia.VisuGenerated;
  using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

  /// <summary>
  /// Implementation of the interface <see cref="IInputAction" />
  /// </summary>

  [StorageVersion("3.3.0.0")]
  [TypeGuid("{6302D3FE-6EA5-4C42-819A-A9734A133B3D}")]
  public class STSnippetInputAction : GenericObject2, IInputAction, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionSupportsGenericRefactoring, IInputActionSupportsGetContentString
  {
    #region Fields

    [DefaultSerialization("STSnippet")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
    private string _stSnippet = string.Empty;

    private string _stMessage = string.Empty;

    private Guid _guidApplication = Guid.Empty;

    #endregion

    #region Constructors

    /// <summary>
    /// Standard constructor for SerializableObjectTemplate
    /// </summary>
    public STSnippetInputAction()
    {
    }

    /// <summary>
    /// Constructor for SerializableObjectTemplate
    /// </summary>
    /// <param name="stSnippet">The snippet to be added to the callout object populated by the action.</param>
    public STSnippetInputAction(string stSnippet)
    {
      if (stSnippet == null)
      {
        throw new ArgumentNullException("stSnippet");
      }
      this._stSnippet = stSnippet;
    }

    #endregion

    #region Public methods

    #endregion

    /// <summary>
    /// Get the string representation of the object
    /// </summary>
    /// <returns>
    /// String representation of the object
    /// </returns>
    public override string ToString()
    {
      // Split always returns at least one element, so the fallback branch is never taken; an empty
      // snippet yields an empty first line.
      string[] astrLines = this._stSnippet.Split('\n');
      return astrLines.Length != 0
        ? astrLines[0]
        : this._stSnippet;
    }

    #region internal String Snippet

    /// <summary>
    /// Snippet for the action.
    /// </summary>
    /// <value>
    /// Snippet is a <see cref="string" />.
    /// </value>
    internal string Snippet
    {
      get
      {
        return this._stSnippet;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("Snippet");
        }
        this._stSnippet = value;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Generates STCode for given input data
    /// </summary>
    /// <param name="data">Additional data for the generation <see cref="IInputCodeGenerationData" /></param>
    /// <returns>ST statements (Snippet)</returns>
    public string GenerateSTCode(IInputCodeGenerationData data)
    {
      StringBuilder stGeneratedCode = new StringBuilder(100 + this._stSnippet.Length);

      stGeneratedCode.Append("{implicit on}\r\n");

      //INFO: code formatting has an additional behavior
      //      for actions, on the first line we will always have a position tag
      if (CompilerVersions.GE_3_3_2_0)
      { 
        // Double braces escape to literal braces, so a base position of 7 followed by "x := 1;"
        // yields "{p 7}x := 1;" on the same line as the first statement.
        stGeneratedCode.AppendFormat("{{p {0}}}{1}", data.BasePosition, this._stSnippet);
      }
      else
      {
        stGeneratedCode.Append(this._stSnippet);
      }
      
      stGeneratedCode.Append("{implicit off}\r\n");

      return stGeneratedCode.ToString();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Load the given GUI control with the contents of action
    /// </summary>
    /// <param name="control">control, which has to be loaded</param>
    /// <param name="elem">element providing the owning object, may be null</param>
    public void Load(Control control, IVisualElem elem)
    {
      if (control == null)
      {
        throw new ArgumentNullException("control");
      }

      // Only the control created by the factory for this action is accepted; any other control
      // type is rejected before the cast.
      if (!(control is STSnippetInputActionControl))
      {
        throw new ArgumentException("control");
      }

      STSnippetInputActionControl c = (STSnippetInputActionControl)control;
      // Without an element there is no owning object, so the control is filled with text only and
      // gets no project binding.
      if (elem != null)
      {
        int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        c.SetObject(nProjectHandle, elem.OwningObjectGuid);
      }

      c.STContent = this._stSnippet;
    }

    /// <summary>
    /// Puts the contents of the given control into this action
    /// </summary>
    /// <param name="control">control, which has to be used
    /// for storing its contents</param>
    public void Save(Control control)
    {
      if (control == null)
      {
        throw new ArgumentNullException("control");
      }

      if (!(control is STSnippetInputActionControl))
      {
        throw new ArgumentException("control");
      }

      STSnippetInputActionControl c = (STSnippetInputActionControl)control;
      this._stSnippet = c.STContent;
    }

    /// <summary>
    /// Returns the source code of the action in text blocks
    /// </summary>
    /// <returns>src code in searchable text blocks
    /// </returns>
    public SearchableTextBlock[] GetSearchableTextBlocks()
    {
      // Each line becomes one searchable block whose position ids are -1 and the zero-based line
      // index; Replace and GetContentString read that index back.
      string[] astrLines = this._stSnippet.Split('\n');

      SearchableTextBlock[] aStBlocks = new SearchableTextBlock[astrLines.Length];
      int nLine = 0;
      foreach (string line in astrLines)
      {
        aStBlocks[nLine] = new SearchableTextBlock();
        aStBlocks[nLine].Text = line;
        aStBlocks[nLine].PositionIds = new long[] { -1, nLine };
        aStBlocks[nLine].PositionOffsets = new int[2];
        nLine++;
      }
      return aStBlocks;
    }

    /// <summary>
    /// Replaces textblock at given position with new text
    /// </summary>
    /// <param name="nPosition">position for the textblock</param>
    /// <param name="nLength">length of the text</param>
    /// <param name="stReplacement">replacement text</param>
    public void Replace(long nPosition, int nLength, string stReplacement)
    {
      long nId;
      short nOffset;
      PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
      // Only the low six bits of the id are used as the row, so rows above 63 wrap around; id 65
      // selects row 1.
      int nRow = (int)(nId & 0x3F);

      string[] astrLines = this._stSnippet.Split('\n');

      string stLine = astrLines[nRow];
      // Remove and Insert throw when offset plus length runs past the end of the row, so the
      // position must come from the current text.
      stLine = stLine.Remove(nOffset, nLength);
      stLine = stLine.Insert(nOffset, stReplacement);

      StringBuilder stBuilder = new StringBuilder();

      for (int i = 0; i < astrLines.Length; i++)
      {
        if (i == nRow)
        {
          stBuilder.Append(stLine);
        }
        else
        {
          stBuilder.Append(astrLines[i]);
        }
        // A line break is appended after every line, including the last, so each replace adds one
        // trailing line break; "a\nb" becomes "a\nb\n".
        stBuilder.Append("\n");
      }

      this._stSnippet = stBuilder.ToString();
    }

    #endregion


    #region IInputAction3 Member


    private IInputVariable[] _inputVariables;
    private bool _bNotSupportedTargetVisuFeature = false;

    /// <summary>
    /// Initialize the action
    /// </summary>
    /// <param name="visualElem"></param>
    public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
      bool bSuccess = true;
      var inputVariables = new List<IInputVariable>();

      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(this._stSnippet, false, false, false, false);
      IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

      // The message and the feature flag are reset first because Available derives its result from
      // them and they would otherwise keep the outcome of an earlier run.
      this._stMessage = String.Empty;
      this._bNotSupportedTargetVisuFeature = false;
      this._guidApplication = guidApplication;

      // If we have a valid parser, parse the statements
      if (parser != null)
      {
        // Every statement is visited even after a failure, so the message that ends up shown is
        // the one from the last failing statement.
        foreach (IStatement stmt in parser.ParseStatement().Statements)
        {
          // Check if the statement is an IExpressionStatement
          if (stmt is IExpressionStatement)
          {
            // Get the expression of the statement
            IExpression expr = ((IExpressionStatement)stmt).Expr;

            // Check if it is an IAssignmentExpression
            if (expr is IAssignmentExpression)
            {
              IExpression lValue = ((IAssignmentExpression)expr).LValue;
              IExpression rValue = ((IAssignmentExpression)expr).RValue;

              if (rValue != null && lValue != null)
              {
                // Each assignment contributes an adjacent pair, target first and source second;
                // FinalCheckHasErrors and Execute step through the list two at a time and depend
                // on this order.
                inputVariables.Add(new InputVariable(lValue.ToString(), InputVariableType.AnyType, variablePreprocessor, lValue, InputVariableFlags.OUTPUTVARIABLE));
                inputVariables.Add(new InputVariable(rValue.ToString(), InputVariableType.AnyType, variablePreprocessor, rValue));
              }
              else
              {
                this._stMessage = Strings.NoValidAssignmentStatement_Error;
                bSuccess = false;
              }
            }
            else if (expr is ICallExpression)
            {
              ICallExpression funcExpr = (ICallExpression)expr;
              string call = expr.ToString();
              if (InputSTUtilityFunctions.IsInputSTFunction(funcExpr))
              {
                // Each argument of an input call is added as its own variable, and the arguments
                // stay consecutive so the call check can advance the index across them.
                InputVariable inputVariable = null;
                int nAssign = 0;
                foreach (IAssignmentExpression assignExpr in funcExpr.InputAssigns)
                {
                  if (assignExpr.RValue != null)
                  {
                    IInputVariableType type = InputVariableType.AnyType;
                    if (assignExpr.RValue.Type != null)
                    {
                      type = new InputVariableType(assignExpr.RValue.Type);
                    }
                    string stRValue = assignExpr.RValue.ToString();
                    // A password flag argument is registered under the plain name flags instead of
                    // its full assignment text.
                    if (stRValue.Equals("(flags = VisuElems.Visu_InputFlags.Password)"))
                    {
                      inputVariable = new InputVariable("flags", type, variablePreprocessor);
                    }
                    else if (stRValue.Contains("flags AND VisuElems.Visu_InputFlags"))
                    {
                      inputVariable = new InputVariable("flags", type, variablePreprocessor);
                    }
                    else if (assignExpr.RValue.IsLiteral)
                    {
                      // A literal argument is stored by its string value with the standard string
                      // type rather than by its source text.
                      inputVariable = new InputVariable(InputSTUtilityFunctions.GetStringLiteralValue(assignExpr.RValue), InputVariableType.StdLengthStringType, variablePreprocessor);
                    }
                    else
                    {
                      inputVariable = new InputVariable(stRValue, type, variablePreprocessor);
                    }

                    // the first variable carries the call for the later check and execution
                    if (nAssign == 0)
                    {
                      inputVariable.Tag = funcExpr;
                    }
                    inputVariables.Add(inputVariable);
                    nAssign++;
                  }
                }
              }
              else
              {
                this._bNotSupportedTargetVisuFeature = true;
                this._stMessage = Strings.NoAssignmentStatement_Error;
                bSuccess = false;
              }
            }
            else
            {
              this._bNotSupportedTargetVisuFeature = true;
              this._stMessage = Strings.NoAssignmentStatement_Error;
              bSuccess = false;
            }
          }
          else
          {
            this._bNotSupportedTargetVisuFeature = true;
            this._stMessage = Strings.NoAssignmentStatement_Error;
            bSuccess = false;
          }
        }
      }

      // On failure the variable array is left unchanged, so GetVariables returns whatever the last
      // successful run produced, or null if none succeeded.
      if (!bSuccess)
      {
        // The localized message is a format string whose placeholder receives the action name.
        this._stMessage = String.Format(this._stMessage, this.LocalizedName);
        return;
      }

      this._inputVariables = new IInputVariable[inputVariables.Count];
      inputVariables.CopyTo(this._inputVariables);
    }

    /// <summary>
    /// Availability <see cref="IIntegratedVisuInputAction" />
    /// </summary>
    /// <value></value>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public IIntegratedVisuInputActionAvailability Available
    {
      get
      {
        // An empty message means the last initialization succeeded; a message together with the
        // feature flag marks a statement form the target cannot run.
        if (String.IsNullOrEmpty(this._stMessage))
        {
          return IIntegratedVisuInputActionAvailability.Available;
        }
        else if (this._bNotSupportedTargetVisuFeature)
        {
          return IIntegratedVisuInputActionAvailability.NotAvailableFeatureNotSupportedByTarget;
        }

        return IIntegratedVisuInputActionAvailability.NotAvailableInitializingFailed;
      }
    }

    /// <summary>
    /// Message
    /// </summary>
    /// <value></value>
    public string Message
    {
      get
      {
        return this._stMessage;
      }
    }

    /// <summary>
    /// Gets the variables of this action
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
    {
      // The snippet is parsed again on every request, so the returned variables always follow the
      // current text.
      this.Initialize(visualElem, variablePreprocessor, guidApplication);
      return this._inputVariables;
    }
    
    #region IInputActionSupportsPeriodicExecute Members

    /// <summary>
    /// Find the vars type.
    /// </summary>
    /// <param name="variable">current<see cref="IInputVariable"/></param>
    /// <returns><see cref="ICompiledType"/></returns>
    private ICompiledType FindVariableType(IInputVariable variable)
    {
      ICompiledType typeResult = null;
      // A required type other than ANY_GENERIC is used directly; otherwise the type comes from the
      // online reference or the online expression, and null is returned when neither has one.
      if (variable.RequiredType.AllowedTypeClass != TypeClass.ANY_GENERIC)
      {
        typeResult = variable.RequiredType.Type;
      }
      else
      {
        if (variable.OnlineVarRef != null)
        {
          IOnlineVarRef onlineVarRef = variable.OnlineVarRef;
          if (onlineVarRef != null && onlineVarRef.Expression != null)
          {
            typeResult = onlineVarRef.Expression.Type;
          }
        }
        else if (variable.OnlineExpression != null)
        {
          typeResult = variable.OnlineExpression.Expression.Type;
        }
      }

      return typeResult;
    }

    /// <summary>
    /// Checks Vars for errors.
    /// </summary>
    /// <param name="variables">List of vars.</param>
    /// <param name="variablePreprocessor">the variable preprocessor <see cref="IVariablePreprocessor"/></param>
    /// <returns>Boolean</returns>
    public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
    {
      bool bHasErrors = false;

      try
      {
        // check for errors
        if (variables != null)
        {
          // The bound is Length - 1 because an assignment reads the element at i + 1; a single
          // leftover variable is never checked.
          for (int i = 0; i < variables.Length - 1; i++)
          {
            object tag = variables[i].Tag;
            if (tag != null && tag is ICallExpression && InputSTUtilityFunctions.IsInputSTFunction((ICallExpression)tag))
            {
              // The call check moves the index past the call's arguments; one step back, so that
              // the loop's increment lands on the first variable of what follows the call.
              if (!InputSTUtilityFunctions.CheckFunctionCall((ICallExpression)tag, variables, ref i))
              {
                this._stMessage = Strings.FunctionCallParameter_Error;
                this._stMessage = String.Format(this._stMessage, LocalizedName);
                bHasErrors = true;
              }
              i--;
            }
            else 
            {
              // Types are compared only when at least one side is ANY_GENERIC; an unknown type on
              // either side counts as an error.
              if (variables[i].RequiredType.AllowedTypeClass == TypeClass.ANY_GENERIC 
                  || variables[i + 1].RequiredType.AllowedTypeClass == TypeClass.ANY_GENERIC)
              {
                ICompiledType typeLValue = FindVariableType(variables[i]);
                ICompiledType typeRValue = FindVariableType(variables[i + 1]); 

                if (typeLValue == null || typeRValue == null  || this.AreTypesIncompatible(typeLValue, typeRValue))
                {
                  this._stMessage = Strings.IncompatibleAssignmentTypes_Error;
                  this._stMessage = String.Format(this._stMessage, LocalizedName);
                  bHasErrors = true;
                }
              }
              // Together with the loop increment, this skips over the source variable of the pair
              // just checked.
              i++;
            }
          }
        }
      }
      catch (Exception)
      {  
        // the type evaluation failed
        this._stMessage = Strings.TypeEvaluationError;
        this._stMessage = String.Format(this._stMessage, LocalizedName);
        bHasErrors = true;
      }
     
      return bHasErrors;
    }

    /// <summary>
    /// Checks if right var is compatible with left one.
    /// </summary>
    /// <param name="typeLValue">left var<see cref="ICompiledType"/></param>
    /// <param name="typeRValue">right var<see cref="ICompiledType"/></param>
    /// <returns><see cref="Boolean"/></returns>
    private bool AreTypesIncompatible(ICompiledType typeLValue, ICompiledType typeRValue)
    {
      Debug.Assert(typeLValue != null, "typeLValue != null");
      Debug.Assert(typeRValue != null, "typeRValue != null");

      ICompileContext cp = APEnvironment.LanguageModelMgr.GetCompileContext(this._guidApplication);
      // Without a compile context or scope the types are treated as incompatible, because the
      // method only returns false on a confirmed compatibility check.
      IScope2 scope = cp != null ? cp.CreateGlobalIScope() as IScope2 : null;

      if (scope != null && typeRValue is ICompiledType2 && ((ICompiledType2)typeRValue).IsCompatible(typeLValue, scope))
      {
        return false;
      }
        
      return true;
    }

    /// <summary>
    /// Execute the action
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
    {
      try
      {
        if (variables != null)
        {
          // Execute walks the list in the same pairs and call groups as FinalCheckHasErrors, so
          // both loops must change together with Initialize.
          for (int i = 0; i < variables.Length - 1; i++)
          {
            ICallExpression callExpr = variables[i].Tag as ICallExpression;
            if (callExpr != null && InputSTUtilityFunctions.IsInputSTFunction(callExpr))
            {
              InputSTUtilityFunctions.DoFunctionCall(arguments, callExpr, variables, ref i);
              i--;
            }
            else
            {
              IOnlineVarRef onlineVarRef = variables[i].OnlineVarRef;
              // When the source has neither an online reference nor an online expression, the
              // prepared value keeps its previous content and is still written.
              if (variables[i + 1].OnlineVarRef != null)
              {
                onlineVarRef.PreparedValue = variables[i + 1].OnlineVarRef.Value;
              }
              else if (variables[i + 1].OnlineExpression != null)
              {
                onlineVarRef.PreparedValue = variables[i + 1].OnlineExpression.Value;
              }
              
              // write the value
              ILocalVisualizationVarRef localVizVarRef = (onlineVarRef as ILocalVisualizationVarRef);
              // Variables of the local visualization are written into the generated instance's
              // global context; all others go through the online manager.
              if (localVizVarRef != null)
              {
                localVizVarRef.Variable.WriteValue(onlineVarRef.PreparedValue, arguments.GeneratedVisualizationInstance.GlobalContext);
              }
              else
              {
                onlineManager.WriteVariable(onlineVarRef);
              }

              i++;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Every failure is rethrown as the action's own exception type, keeping only the message
        // text.
        throw new IntegratedVisuInputActionException(ex.Message); 
      }
    }
    #endregion

    /// <summary>
    /// Load the given GUI control with the contents of action
    /// </summary>
    /// <param name="control">control, which has to be loaded</param>
    /// <param name="nProjectHandle">project handle</param>
    /// <param name="gdOwningObject">owning object guid</param>
    /// <param name="elem">element providing the owning object, may be null</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
    {
      // Load already binds the control to the primary project when an element is given; the
      // explicit handle and owner set next replace that binding.
      this.Load(control, elem);
      ((STSnippetInputActionControl)control).SetObject(nProjectHandle, gdOwningObject);
    }

    /// <summary>
    /// User of functions GenerateCode and GenerateExpression MUST honor this value. Throw an ArgumentException for any unexpected combination of RequiresElementInstance and visualization element.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public bool RequiresElementInstance
    {
      get { return false; }
    }

    /// <summary>
    /// Name
    /// </summary>
    /// <value></value>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public string LocalizedName
    {
      get { return Strings.STSnippetInput_Name; }
    }

    /// <summary>
    /// Appends the configuration xml snippet.
    /// </summary>
    /// <param name="visualElem">The visu element to be described.</param>
    /// <param name="xmlGenerator">The generator class for XML handling.</param>
    /// <param name="xmlwriter">The XML stream writer.</param>
    /// <returns>ICollectiion containing references to visu variables</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
    {
      List<string> variablesReferenced = new List<string>();

      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(this._stSnippet, false, false, false, false);
      IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

      // If we have a valid parser, parse the statements
      if (parser != null)
      {
        // The Snippet element is opened only when a parser exists, so without one the writer
        // receives nothing and an empty list is returned.
        xmlwriter.WriteStartElement("Snippet");

        foreach (IStatement stmt in parser.ParseStatement().Statements)
        {
          // Check if the statement is an IExpressionStatement
          if (stmt is IExpressionStatement)
          {
            // Get the expression of the statement
            IExpression expr = ((IExpressionStatement)stmt).Expr;

            // Check if it is an IAssignmentExpression
            if (expr is IAssignmentExpression)
            {
              IExpression lValue = ((IAssignmentExpression)expr).LValue;
              IExpression rValue = ((IAssignmentExpression)expr).RValue;
              if (rValue != null && lValue != null)
              {
                string stLValue = lValue.ToString();
                string stRValue = rValue.ToString();

                IWebVisualizationXmlGenerator2 webXmlGen = xmlGenerator as IWebVisualizationXmlGenerator2;
                if (webXmlGen != null)
                {
                  // The normalized target name is used both in the XML and in the returned
                  // reference list, while the source is listed exactly as written.
                  stLValue = webXmlGen.AddNormalizedComplexVariable(stLValue);
                }

                xmlwriter.WriteStartElement("IAssignmentExpression");
                xmlwriter.WriteAttributeString("LValue", stLValue);
                
                this.AppendRValueRpn(xmlGenerator, xmlwriter, stRValue);

                xmlwriter.WriteEndElement();

                variablesReferenced.Add(stLValue);
                variablesReferenced.Add(stRValue);
              }
            }
            else if (expr is ICallExpression)
            {
              ICallExpression funcExpr = (ICallExpression)expr;
              string call = expr.ToString();

              if (InputSTUtilityFunctions.IsInputSTFunction(funcExpr))
              {
                xmlwriter.WriteStartElement("ICallExpression");
                xmlwriter.WriteAttributeString("Callee", funcExpr.Callee.ToString());

                xmlwriter.WriteStartElement("InputAssigns");
                // The typifier gives each argument a type, which the Type attribute below relies
                // on.
                IExpressionTypifier2 typifier2 = (IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(xmlGenerator.OnlineApplication, -1, false, false);
                foreach (IAssignmentExpression assignExpr in funcExpr.InputAssigns)
                {
                  if (assignExpr.RValue != null)
                  {
                    string rValueToPresent = null;
                    typifier2.TypifyExpression(assignExpr.RValue);
                    // Literal arguments are written by value and are not added to the referenced
                    // variables.
                    if (assignExpr.RValue.IsLiteral)
                    {
                      rValueToPresent = InputSTUtilityFunctions.GetStringLiteralValue(assignExpr.RValue);
                    }
                    else
                    {
                      rValueToPresent = assignExpr.RValue.ToString();
                      if (rValueToPresent.Equals("(flags = VisuElems.Visu_InputFlags.Password)"))
                      {
                        rValueToPresent = "flags";
                      }
                      variablesReferenced.Add(rValueToPresent);
                    }

                    xmlwriter.WriteStartElement("InputAssign");
                    if (assignExpr.RValue.Type != null)
                    {
                      string stJavaType = xmlGenerator.GetJavaTypeForIECType(assignExpr.RValue.Type.ToString(), xmlGenerator.OnlineApplication);
                      if (stJavaType != null)
                      {
                        xmlwriter.WriteAttributeString("Type", stJavaType);
                      }
                    }
                    this.AppendRValueRpn(xmlGenerator, xmlwriter, rValueToPresent);

                    xmlwriter.WriteEndElement();
                  }
                }
                xmlwriter.WriteEndElement();

                xmlwriter.WriteEndElement();
              }
            }
          }
        }

        xmlwriter.WriteEndElement();
      }

      return variablesReferenced;
    }

    /// <summary>
    /// Requests changes on the passed refactored node.
    /// </summary>
    /// <param name="renameOperation">the rename operation.</param>
    /// <param name="node">passed refactored node.</param>
    /// <returns>True if node has been changed.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    // "IInputActionSupportsRefactoring" implementation
    public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
    {
      bool bChanged;
      // The snippet is replaced unconditionally; the output flag tells the caller whether anything
      // changed.
      this._stSnippet = Utilities.Replace(this._stSnippet, renameOperation, node, out bChanged);
      return bChanged;
    }

    /// <summary>
    /// Request changes on the passed refactored node
    /// </summary>
    /// <param name="refactoringHelper3">Reference to interface member</param>
    /// <param name="refactoringEvent">Passed refactoring event arguments.</param>
    /// <param name="crossReferences">Reference to interface member</param>
    /// <param name="objectGuid">Reference to interface member</param>
    /// <param name="node">passed refactored node.</param>
    /// <returns>True if node has been changed</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    // "IInputActionSupportsGenericRefactoring" implementation
    public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
    {
      // An empty snippet is reported as unchanged without calling the helper.
      return !string.IsNullOrEmpty(this._stSnippet)
             && refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences,
                                                                          objectGuid, node.Position,
                                                                          ref this._stSnippet);
    }

    /// <summary>
    /// Appends the RValue RPN Element to the XML file
    /// </summary>
    /// <param name="xmlGenerator">the XML generator class</param>
    /// <param name="xmlwriter">the XML writer</param>
    /// <param name="stExpression">the ST expression which will be generated in the RPN</param>
    private void AppendRValueRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stExpression)
    {
      xmlwriter.WriteStartElement("RValue");
      foreach (IXmlSnippet snippet in xmlGenerator.GetRPN(stExpression))
      {
         snippet.AppendXmlSnippet(xmlwriter);
      }
      xmlwriter.WriteEndElement();
    }

    #endregion

    #region IInputAction4 Members

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public IEnumerable<IInputCodeSnippet> STSnippets
    {
      get
      {
        if (!string.IsNullOrEmpty(this._stSnippet))
        {
            // Tag 0 is the only tag this action knows; SetSnippetValue accepts that tag alone.
            return new IInputCodeSnippet[] { new InputCodeSnippet(this._stSnippet, (byte)0, true) };
        }

        return new IInputCodeSnippet[0];
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public bool SetSnippetValue(string stSnippet, byte btTag)
    {
      if(stSnippet == null) 
      {
        throw new ArgumentNullException("stSnippet");
      }
      if(btTag == 0) 
      {
        this._stSnippet = stSnippet;
        return true;
      }
      return false;
    }

    #endregion

    #region IInputActionSupportsGetContentString Members

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      long nId;
      short nOffset;
      PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
      // The row is masked to six bits in the same way as in Replace.
      int nRow = (int)(nId & 0x3F);

      string stRetVal = this._stSnippet.Split('\n')[nRow];

      // A length of zero means the whole word under the offset is wanted; words are split on
      // single spaces, and one is added per word for its separator.
      if (nLength == 0)
      {
        string[] astrWords = stRetVal.Split(' ');
        int length = 0;
        foreach (string str in astrWords)
        {
          length += str.Length;
          // With the line "ab cd" and offset 3, the running length is 2 after "ab", 3 after its
          // separator and 5 after "cd", so "cd" is returned.
          if (length > nOffset)
          {
            stRetVal = str;
            break;
          }
          ++length;  
        }
      }
      else
      {   
        // Substring throws when the offset and length run past the end of the line.
        stRetVal = stRetVal.Substring(nOffset, nLength);
      }

      return stRetVal;
    }

    #endregion
  }
}
