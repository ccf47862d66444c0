using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  /// <summary>
  /// Creates an instance of a GeneralPOU derived class from a snippet.
  /// </summary>
  /// <remarks>
  /// No representation in the project tree
  /// </remarks>
  internal static class POUFactory
  {
    /// <summary>
    /// Creates a "fake" POU object from a declaration snippet.
    /// </summary>
    /// <remarks>
    /// This method only parses the portion up to the "END_FOO"/"END_METHOD" part.
    /// Thus the result shouldn't be used for building a language module.
    /// (The created POU object is not related to a project tree element.)
    /// </remarks>
    /// <param name="lmBuilder">The language model builder.</param>
    /// <param name="decl">The declaration snippet (FUNCTION_BLOCK or METHOD).</param>
    /// <param name="bAllowMultipleUnderlines">Whether multiple successive underlines are deemed one identifier delimiter(TRUE) or false.</param>
    /// <returns>A POU of the same type as the snippet.</returns>
    internal static GeneralPOU CreatePOUFromDeclarationSnippet(ILanguageModelBuilder3 lmBuilder, string decl, bool bAllowMultipleUnderlines)
    {
      if (lmBuilder == null)
        throw new ArgumentNullException("lmBuilder");

      if (decl == null)
        throw new ArgumentNullException("decl");

      // The scanner is created before the parser so the underline setting is in place before any
      // token is read.
      var scanner = APEnvironment.LanguageModelMgr.CreateScanner(decl, false, false, true, false);
      if (bAllowMultipleUnderlines)
        scanner.AllowMultipleUnderlines = true;
      var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
      var interfaceParser = (IParser3)parser;
      // Only the interface part of the snippet is parsed; a body after it is not read.
      var sign = interfaceParser.ParseInterface();
      System.Diagnostics.Debug.Assert(sign != null, "sign != null");

      GeneralPOU pou = null;
      // A snippet of any other kind throws, so the attribute and variable steps below always have
      // a POU to fill.
      if (sign.POUType == Operator.FunctionBlock)
      {
        pou = CreateFunctionBlockFromSignature(sign);
      }
      else if (sign.POUType == Operator.Method)
      {
        pou = CreateMethodFromSignature(sign);
      }
      else
      {
        throw new ArgumentException("Only Functionblock and Method declarations are supported");
      }

      // Attributes are copied after the POU exists because they are stored on the POU object
      // itself.
      foreach (var attrName in sign.Attributes)
      {
        pou.AddAttribute(attrName, sign.GetAttributeValue(attrName));
      }

      // Variables are added last, so declaration order follows the order of the signature.
      AddVariablesFromSignature(pou, sign);

      return pou;
    }

    /// <summary>
    /// Creates a FB from  the Signature.
    /// </summary>
    /// <param name="sign">The signature.</param>
    /// <returns>The FunctionBlock that was generated from the signature.</returns>
    private static FunctionBlock CreateFunctionBlockFromSignature(ISignature sign)
    {
      System.Diagnostics.Debug.Assert(sign != null, "sign != null");
      System.Diagnostics.Debug.Assert(sign.POUType == Operator.FunctionBlock, "sign.POUType == Operator.FunctionBlock");

      var fb = new FunctionBlock(sign.OrgName);

      // Base and interface expressions are only available through ISignature2; with a plain
      // ISignature the block has neither.
      var sign2 = sign as ISignature2;
      if (sign2 != null)
      {
        if (sign2.BaseExpression != null)
          fb.BaseExpression = sign2.BaseExpression;

        foreach (var ie in sign2.InterfaceExpressions)
          fb.AddInterface(ie);

      }

      return fb;
    }

    /// <summary>
    /// Creates a Method from  the Signature.
    /// </summary>
    /// <param name="sign">The signature.</param>
    /// <returns>The Method that was generated from the signature.</returns>
    private static Method CreateMethodFromSignature(ISignature sign)
    {
      System.Diagnostics.Debug.Assert(sign != null, "sign != null");
      System.Diagnostics.Debug.Assert(sign.POUType == Operator.Method, "sign.POUType == Operator.Method");
      ICompiledType returnType = null;
      // The first output is taken as the method's return type; with no outputs the method has no
      // return type.
      if (sign.Outputs.Length > 0)
      {
        returnType = sign.Outputs[0].CompiledType;
      }
      return new Method(sign.OrgName, returnType);
    }

    /// <summary>
    /// Copies all variables from the signature into the <see cref="GeneralPOU"/> object.
    /// </summary>
    /// <remarks>
    /// Constants are treated as such, but otherwise no other special handling takes place.
    /// </remarks>
    /// <param name="pou">The POU where to add the variables.</param>
    /// <param name="sign">The signature holding the variables.</param>
    private static void AddVariablesFromSignature(GeneralPOU pou, ISignature sign)
    {
      System.Diagnostics.Debug.Assert(pou != null, "pou != null");
      System.Diagnostics.Debug.Assert(sign != null, "sign != null");

      foreach (var v in sign.All)
      {
        // Each signature variable becomes a new VarInfo, so the POU shares no variable objects
        // with the signature.
        var var = VarInfo.Create();
        var.name = v.OrgName;
        var.type = v.Type.ToString();
        if (v.Initial != null)
          var.InitValueExpr = v.Initial;
        else
          var.InitValueExpr = null;
        var.address = v.Address;
        // Only the constant flag is read from the variable flags; the var kind comes from
        // OperatorFromVar.
        var.constant = v.HasFlag(VarFlag.Constant);
        var.vartype = VarInfo.OperatorFromVar(v);

        foreach (var attrName in v.Attributes)
        {
          var.AddAttribute(attrName, v.GetAttributeValue(attrName));
        }

        pou.DeclareVariable(var);
      }
    }
  }
}
