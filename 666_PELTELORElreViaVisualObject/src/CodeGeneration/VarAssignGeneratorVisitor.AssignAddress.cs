namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.LanguageModelUtilities;
  using PELTELOR.ElreVia.VisualElem;
  using Utilities = PELTELOR.ElreVia.VisualObject.Utilities;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;

  /// <summary>
  /// node visitor to create the var assignment statements.
  /// </summary>
  internal partial class VarAssignGeneratorVisitor : ITypeNodeVisitor, IComplexInputsProvider
  {
    //AT-01274: Check of node and conditional overlay (TypeNode is BasicTypeNode)
    private bool CheckNodeValueIsEmptyAndConditionalOverlay(string stAttributeValue)
    {
      // The attribute value has the form "path[;Overlay]", where path is a dot-separated node
      // path. For example, "Inst.Flag;Overlay" looks up ["Inst","Flag"] and then checks the
      // overlay marker. True means the node has no usable value.
      bool bRet = false;
      // An empty attribute gives one empty part, so the lookup below is skipped and only the
      // overlay check can set the result.
      string[] stValues = stAttributeValue.Split(';');
      if (stValues.Length >= 1 && stValues[0] != String.Empty)
      {
        string[] stParts = stValues[0].Split('.');
        // The path is resolved against _tnt, the root node this visitor works on.
        ITypeNode tnChild = Utilities.FindTypeNodeByPath(_tnt, stParts);
        IBasicTypeNode ret = tnChild as IBasicTypeNode;
        // Only a basic node with a null or empty string value counts as empty. An existing
        // structured node leaves the result false.
        if (ret != null && String.IsNullOrEmpty((string)ret.Value))
        {
          // is empty => no value
          bRet = true;
        }
        // A path that resolves to nothing is treated like an empty value.
        if (tnChild == null)
        {
          // is not existent => no value
          bRet = true;
        }

      }

      //AT-01890 Handle conditional overlay.
      if (stValues.Length == 2 && stValues[1] != String.Empty && stValues[1].Equals("Overlay"))
      {
        // The overlay marker counts only when there are exactly two parts. It forces the result to
        // true whenever overlay visualisation generation is switched off, whatever the node value
        // is.
        if (!Utilities.GenerateOverlayVisu)
        {
          bRet = true;
        }
      }

      return bRet;
    }

    /// <summary>
    /// Encapsulates how to add an <see cref="IStatement"/> to an existing <see cref="ISequenceStatement"/>.
    /// </summary>
    /// <param name="stmt">The resulting code fragment.</param>
    private void AddStatement(PELTELOR.ElreVia.Core.LanguageModel.IStatement stmt, PELTELOR.ElreVia.VisualElem.ITypeNode node)
    {
      // A null statement is silently ignored, so callers can pass the result of generators that
      // return null on warnings.
      if (stmt != null)
      {
        // For omitted column assignments, the statement goes only as text into the optional queue.
        // If _optStatementQueue is null, the statement is dropped.
        if (LanguageModelUtils.MustOmitColumnVarAssign(node))
        {
          if (_optStatementQueue != null)
          {
            _optStatementQueue.Enqueue(stmt.ToString());
          }
        }
        else
        {
          bool addStatement = true;
          // Under this compiler version flag, statements are kept only while the visitor is inside
          // a selectable structured type node. Without the flag, every non-omitted statement is
          // added.
          if (CompilerVersions.GE_V35_8)
          {
            addStatement = _selectableStructuredTypeNodeStack.WithinSelectableStructuredTypeNode;
          }
          if (addStatement)
          {
            _statements.AddStatement(stmt);
          }
        }
      }
    }

    /// <summary>
    /// Returns the child <see cref="ITypeNode"/> of the given <see cref="IPointerTypeNode"/>.
    /// </summary>
    /// <param name="pnode">The pointer <see cref="IPointerTypeNode"/>.</param>
    /// <returns>The child <see cref="ITypeNode"/> of <paramref name="pnode"/>.</returns>
    private ITypeNode GetPointerChildNode(IPointerTypeNode pnode)
    {
      // The node is enumerated through the non-generic IEnumerable, and only the first element is
      // taken.
      System.Collections.IEnumerator en = ((System.Collections.IEnumerable)pnode).GetEnumerator();
      bool hasChild = en.MoveNext();
      // The debug asserts check that there is exactly one child. In release builds, any further
      // children are simply ignored.
      Debug.Assert(hasChild);  // Pointer node must only have one child.
      ITypeNode child = (ITypeNode)en.Current;
      Debug.Assert(!en.MoveNext());
      return child;
    }

    /// <summary>
    /// Finds the variables used by a <see cref="ITypeNode"/>. <br/>
    /// For &lt;tnParent&gt; being a normal <see cref="ITypeNode"/> it returns its non-empty children. 
    /// </summary>
    /// <param name="tnParent">The parent <see cref="ITypeNode"/> used to use for the variable search.</param>
    /// <returns>A list with the found <see cref="IBasicTypeNode"/>'s.</returns>
    private IEnumerable<IBasicTypeNode> FindUsedChildBasicTypenodes(ITypeNode tnParent)
    {
      Debug.Assert(tnParent != null);

      // Recursion stops at basic nodes. A leaf counts as used only when its value is non-null and
      // its text is non-empty.
      if (tnParent is IBasicTypeNode)
      {
        IBasicTypeNode tn = (IBasicTypeNode)tnParent;
        if (tn.Value != null && tn.Value.ToString().Length > 0)
        {
          return new IBasicTypeNode[] { tnParent as IBasicTypeNode };
        }
        return new IBasicTypeNode[] { };
      }
      // For a non-basic node, the children are flattened depth-first in enumeration order. For
      // example, children A="x", B="" and a nested C="y" yield [A, C].
      List<IBasicTypeNode> result = new List<IBasicTypeNode>();
      foreach (ITypeNode tnChild in tnParent)
      {
        result.AddRange(FindUsedChildBasicTypenodes(tnChild));
      }
      return result;
    }

    /// <summary>
    /// Adds a new instance variable.
    /// </summary>
    /// <param name="type">The variables type.</param>
    /// <param name="node">The type node the variable belongs to.</param>
    /// <returns>A unique engine variable name.</returns>
    private PELTELOR.ElreVia.Core.LanguageModel.IExpression AddInstanceVariable(string type, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
    {
      // Requesting the lazy type marks the current method as using instance lazies, a flag kept in
      // the visitor's shared state.
      if (type == "__LAZY")
      {
        _markMethodAsUsingInstanceLazies = true;
      }

      Debug.Assert(_location != null, "_location != null");

      //Generate unique variable name.
      string name = _location.NamesGen.GetUniqueVarName("instvar");

      // The same omission rule as AddStatement applies. Omitted nodes get a unique name but no
      // declaration, and the returned expression still refers to that name.
      if (!LanguageModelUtils.MustOmitColumnVarAssign(node))
      {
        _location.FB.DeclareVariable(VarInfo.Create(name, type));
      }
      return LMHelp.CreateVarExpr(name);
    }

    private PELTELOR.ElreVia.Core.LanguageModel.IStatement GenerateConversionAssign(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, PELTELOR.ElreVia.VisualElem.IVariableWithConversion nodeConv)
    {
      // The attribute text names the destination instance used to look up the target structured
      // node.
      string stDestOverride = node.Attributes.GetAttributeValue("AssignConversionSource");

      // An empty attribute yields a warning and a null statement, which AddStatement then skips.
      if (stDestOverride.Length == 0)
      {
        AddCompilerMessage("AssignConversionDestAttributeNoValue_Warning", false, node, node.Name);
        return null;
      }

      // The lookup is driven by the attribute value together with the "AssignConversionDest" key.
      // A failed lookup is reported as a warning, and null is returned.
      IStructuredTypeNode stnInstance = FindStructuredTypeNodeByAssignDest(node, stDestOverride, "AssignConversionDest");
      if (stnInstance == null)
      {
        AddCompilerMessage("TypeAssignmentDestinationNotFound_Warning", false, node, stDestOverride, node.Name);
        return null;
      }

      LazyDuplicateExpression curAccess;
      // Pushing the name and popping it straight away yields an access expression that includes
      // the instance name. It also leaves _instancePath as it was before.
      if (!string.IsNullOrEmpty(stnInstance.Name))
      {
        _instancePath.PushVariable(stnInstance.Name);
        curAccess = _instancePath.Pop();
      }
      else
      {
        // An unnamed instance uses the current top of the path stack without changing it.
        curAccess = _instancePath.Peek();
      }

      // The conversion name becomes the right-hand side as a plain variable expression, assigned
      // to the instance access.
      return LMBuilder.CreateAssignmentStatement(null, curAccess.DuplicatedExpression, LMHelp.CreateVarExpr(nodeConv.Conversion));
    }

    /// <summary>
    /// Generates code to assign the given value to the <see cref="IBasicTypeNode"/> using the address assignment operator (^=).
    /// lazytypeinference off is set to prevent local variables generation.
    /// </summary>
    /// <param name="node">The type node the assignment refers to.</param>
    /// <param name="curAccess">Access to the current type node (if leaf-nodes are addressed in addition e.g. '.Collapsed') for creating the LHS.</param>
    /// <param name="value">Expression that will be assigned to the type node (for creating the RHS).</param>
    /// <param name="bOnlyVarAccess">Signals whether only variable accesses are allowed as value.</param>
    /// <returns>An IStatement containing the generated code below the according error message line.</returns>
    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Needs to be fixed with an extra issue. (VIS-3901)")]
    private PELTELOR.ElreVia.Core.LanguageModel.IStatement GenerateAssignAddress(LazyDuplicateExpression curAccess, PELTELOR.ElreVia.Core.LanguageModel.IExpression value, bool bOnlyVarAccess, string stForcedType, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
    {
      Debug.Assert(curAccess != null, "curAccess != null");
      Debug.Assert(value != null, "value != null");

      PELTELOR.ElreVia.Core.LanguageModel.IExprementPosition nodePos = NodePosition(node);
      PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement seqstReturn = LMHelp.CreateSequenceStatement();

      bool bConversion = false;
      PELTELOR.ElreVia.VisualElem.IVariableWithConversion nodeConv = null;
      // A node value that carries a conversion switches every branch below to the
      // conversion-specific generators.
      if (node.Value is PELTELOR.ElreVia.VisualElem.IVariableWithConversion)
      {
        nodeConv = node.Value as PELTELOR.ElreVia.VisualElem.IVariableWithConversion;
        bConversion = true;
      }
      

      // These expression kinds denote addressable storage, so they can be bound directly with the
      // address operator.
      if (value is IVariableExpression
        || value is ICompoAccessExpression
        || value is IIndexAccessExpression
        || value is IGlobalScopeExpression
        || value is IDeRefAccessExpression)
      {
        //assign literal purpose must be var_access
        PELTELOR.ElreVia.Core.LanguageModel.IStatement typeAssert = null;
        if (stForcedType != null)
        {
          //convert all basic types to 'bool' (bool, bit) 
          PELTELOR.ElreVia.Core.LanguageModel.IExpression condExpr = null;
          string msg;
          // The bool case accepts four alternatives: BOOL, BIT, REFERENCE TO BOOL and REFERENCE TO
          // BIT, combined with Or.
          if (stForcedType.ToLowerInvariant().Equals("bool"))
          {
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckBool = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.Bool));
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckBITRefBool = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.Bit));

            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckRefBool = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO BOOL"));
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckRefBit = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO BIT"));

            PELTELOR.ElreVia.Core.LanguageModel.IExpression typeCheckBoolRef1 = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckBool, typeCheckRefBool);
            PELTELOR.ElreVia.Core.LanguageModel.IExpression typeCheckBitRef = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckBITRefBool, typeCheckRefBit);
            condExpr = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckBitRef, typeCheckBoolRef1);
          }
          else if (stForcedType.ToLowerInvariant().Equals("any_string"))
          {
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckString = null;
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckWString = null;
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckRefString = null;
            PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckRefWString = null;
            // Under this compiler version flag, the string checks test type compatibility rather
            // than exact type equality.
            if (CompilerVersions.GE_V35_9)
            {
              typeCheckString = LMBuilder.CreateHasCompatibleTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.String));
              typeCheckWString = LMBuilder.CreateHasCompatibleTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.WString));
              typeCheckRefString = LMBuilder.CreateHasCompatibleTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO STRING"));
              typeCheckRefWString = LMBuilder.CreateHasCompatibleTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO WSTRING"));
            }
            else
            {
              typeCheckString = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.String));
              typeCheckWString = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.CreateSimpleType(TypeClass.WString));
              typeCheckRefString = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO STRING"));
              typeCheckRefWString = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO WSTRING"));
            }
          PELTELOR.ElreVia.Core.LanguageModel.IExpression typeCheckStringRef = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckString, typeCheckRefString);
            PELTELOR.ElreVia.Core.LanguageModel.IExpression typeCheckWStringRef = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckWString, typeCheckRefWString);
            condExpr = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckWStringRef, typeCheckStringRef);
            // The forced type is replaced only for the error message text, so it reads
            // "STRING/WSTRING".
            stForcedType = "STRING/WSTRING";
          }
          else
          {
            // Any other forced type is a comma list. For example, "INT, DINT" becomes
            // ["INT","DINT"], and the condition is (INT or REFERENCE TO INT) or (DINT or REFERENCE
            // TO DINT).
            string[] allTypes = stForcedType.Split(',').Select(t => t.Trim()).ToArray();
            foreach (string tp in allTypes)
            {
              PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckAny = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType(tp));
              PELTELOR.ElreVia.Core.LanguageModel.IHasTypeExpression typeCheckRefAny = LMBuilder.CreateHasTypeExpression(nodePos, LMBuilder.CreateVariableReference(nodePos, value), LMBuilder.ParseType("REFERENCE TO " + tp));
              PELTELOR.ElreVia.Core.LanguageModel.IExpression typeCheckAnyRef = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, typeCheckAny, typeCheckRefAny);

              // The first type starts the condition, and each later type is Or-ed onto it, so list
              // order gives the nesting.
              if (condExpr == null) condExpr = typeCheckAnyRef;
              else condExpr = LMBuilder.CreatePragmaOperatorExpression(nodePos, Operator.Or, condExpr, typeCheckAnyRef);
            }
          }

          // The message includes the value text and the forced-type text, which may be the
          // rewritten string label.
          msg = String.Format(PELTELOR.ElreVia.VisualObject.Strings.WrongExpressionType_Error, value.ToString(), stForcedType);
          typeAssert = LMBuilder.CreatePragmaAssertion(nodePos, condExpr, msg);
        }

        // Warning C0355 is disabled only around the assignment itself. It is re-enabled before the
        // type assertion is added.
        if (CompilerVersions.GE_V35_15)
        {
          seqstReturn.AddStatement(LMHelp.Builder6.CreatePragmaStatement2(null, "warning disable C0355"));
        }

        // When property support is active for the node, assignment goes through the property-aware
        // generators instead of a direct address assignment.
        if (PropertySupportActive(node))
        {
          if (!bConversion)
          {
            GeneratePropertyAwareAssignment(curAccess, value, node, nodePos, seqstReturn);
          }
          else
          {
            GeneratePropertyAwareAssignmentWithConversion(curAccess, value, node, nodePos, seqstReturn, nodeConv);
          }
        }
        else
        {
          // Without conversion, this is a direct address assignment of the value to the current
          // access.
          if (!bConversion)
          {
            seqstReturn.AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, value, true));
          }
          else
          {
            GenerateAssignAdressForVariableWithConversion(node, ref seqstReturn, nodePos, curAccess, nodeConv, value, false);
          }
        }

        if (CompilerVersions.GE_V35_15)
        {
          seqstReturn.AddStatement(LMHelp.Builder6.CreatePragmaStatement2(null, "warning enable C0355"));
        }
        seqstReturn.AddStatement(typeAssert);
      }
      //task configuration symbolic naming
      else if (!bOnlyVarAccess)
      {
        // A non-addressable value is first stored in a new lazy instance variable, and that
        // variable is then bound by address.
        if (!bConversion)
        {
          PELTELOR.ElreVia.Core.LanguageModel.IExpression varLazy = AddInstanceVariable("__LAZY", node);

          //special case, because the capital TRUE/FALSE should not go in the instance variable twice
          PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression literalExpression = value as PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression;
          // A literal that the helper recognises as numeric 1 or 0 is replaced by an INT literal 1
          // or 0 before it is stored.
          if (literalExpression != null)
          {
            if (IsNumericLiteralOfValueAndCheckMessages(1, literalExpression, true)) { value = LMBuilder.CreateLiteralExpression(nodePos, 1L, TypeClass.Int); }
            else if (IsNumericLiteralOfValueAndCheckMessages(0, literalExpression, true)) { value = LMBuilder.CreateLiteralExpression(nodePos, 0L, TypeClass.Int); }
          }

          // The value is assigned to the lazy variable first, so that the address assignment below
          // has a variable to refer to.
          seqstReturn.AddStatement(LMBuilder.CreateAssignmentStatement(nodePos, DUP<PELTELOR.ElreVia.Core.LanguageModel.IExpression>(varLazy), DUP<PELTELOR.ElreVia.Core.LanguageModel.IExpression>(value)));
          if (CompilerVersions.GE_V35_3 
            && PropertySupportActive(node))
          {
              GeneratePropertyAwareAssignment(curAccess, DUP<PELTELOR.ElreVia.Core.LanguageModel.IExpression>(varLazy), node, nodePos, seqstReturn);
          }
          else
          {
            seqstReturn.AddStatement(LMBuilder.CreatePragmaStatement2(null, "lazytypeinference off"));
            seqstReturn.AddStatement(LMHelp.CreateAddressAssignStatment(curAccess.DuplicatedExpression, varLazy, true));
            seqstReturn.AddStatement(LMBuilder.CreatePragmaStatement2(null, "lazytypeinference on"));
          }
          // The node's type assignment is handled against the lazy variable, not against the
          // original value.
          this.HandleTypeAssignment(node, varLazy);                  
        }
        else
        {
          // The conversion generator receives true here, marking the non-variable case, whereas
          // the variable branch above passes false.
          GenerateAssignAdressForVariableWithConversion(node, ref seqstReturn, nodePos, curAccess, nodeConv, value, true);
        }
      }
      else
      {
        // When only variable accesses are allowed and the value is not variable-like, the sequence
        // contains just a precompiler error message.
        seqstReturn.AddStatement(GetCompilerMessagePrecomp("OnlyVariableAllowed_Error", true, false, node));
      }
      // Callers always get a sequence statement, even when it holds only an error message.
      return seqstReturn;
    }
  }
}
