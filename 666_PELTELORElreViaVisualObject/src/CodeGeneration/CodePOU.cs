/*
 * Defines the callable POU kinds that generate code: methods, properties, functions and programs,
 * all derived from GeneralPOU. Each class reports its operator through GetPOUOperator and produces
 * a copy of itself through Duplicate. Method and Function also write their return type into the
 * declaration when the interface is created. Functions and programs register themselves with the
 * language model by building their POU through CreatePou, while methods and properties skip that
 * step.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  /// <summary>
  /// Property derives from this class, so it inherits both the empty AddToLanguageModel and the
  /// optional return type handling.
  /// </summary>
  [DebuggerDisplay("Method: {Name}")]
  internal class Method : GeneralPOU
  {
    /// <summary>
    /// An optional return type.
    /// </summary>
    protected ICompiledType _optReturnType;

    /// <param name="name">The name of the POU</param>
    /// <param name="optReturnType">
    /// An optional return type of a POU; null - no return type
    /// </param>
    internal Method(string name, ICompiledType optReturnType)
      : base(name)
    {
      _optReturnType = optReturnType;
    }

    /// <summary>
    /// Builds a new Method with the same name and return type, then passes it to DuplicateBase
    /// along with the builder before returning it.
    /// </summary>
    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var method = new Method(Name, _optReturnType);
      DuplicateBase(lmBuilder, method);

      method._optReturnType = _optReturnType;
      return method;
    }

    /// <summary>
    /// Prevents the 'possible recursion' warning for this method.
    /// </summary>
    internal void PreventRecursionWarning()
    {
      // When GE_V35_15 is false, no warning is disabled and the call has no effect.
      if (CompilerVersions.GE_V35_15)
      {
        DisableWarning(298);
      }
    }

    protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
    {
      Debug.Assert(decl != null, "decl != null");
      // With a null return type the declaration's ReturnType is left as it was, so a method
      // without a return type declares none.
      if (_optReturnType != null)
      {
        decl.ReturnType = _optReturnType;
      }
    }

    protected override Operator GetPOUOperator()
    {
      return Operator.Method;
    }

    protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
    {
      // no need to add it to the Language Model because methods are added together with the parent POU.
    }
  }

  [DebuggerDisplay("Property: {Name}")]
  internal class Property : Method
  {
    /// <summary>
    /// The property attribute is added in the constructor, so every Property carries it, including
    /// the copies that Duplicate makes through this constructor.
    /// </summary>
    internal Property(string name, ICompiledType optReturnType)
      : base(name, optReturnType)
    {
      AddAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
    }

    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var property = new Property(Name, _optReturnType);
      DuplicateBase(lmBuilder, property);

      property._optReturnType = _optReturnType;
      return property;
    }

    /// <summary>
    /// Reports Operator.Method, the same operator as its base class.
    /// </summary>
    protected override Operator GetPOUOperator()
    {
      return Operator.Method;
    }

  }

  [DebuggerDisplay("Function: {Name}")]
  internal class Function : GeneralPOU
  {
    private ICompiledType _returnType;
    /// <summary>
    /// The return type is required: the constructor asserts that it is non-null, and
    /// OnInterfaceCreated always writes it to the declaration.
    /// </summary>
    internal Function(string name, ICompiledType returnType)
      : base(name)
    {
      Debug.Assert(returnType != null, "returnType != null");
      _returnType = returnType;
    }

    protected override void OnInterfaceCreated(IPOUDeclarationStatement decl)
    {
      Debug.Assert(decl != null, "decl != null");
      decl.ReturnType = _returnType;
    }

    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var func = new Function(Name, _returnType);
      DuplicateBase(lmBuilder, func);

      return func;
    }

    protected override Operator GetPOUOperator()
    {
      return Operator.Function;
    }

    /// <summary>
    /// Unlike methods, a function is registered on its own: CreatePou builds the POU from the
    /// builder and the result is added to the language model.
    /// </summary>
    protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      Debug.Assert(languageModel != null, "languageModel != null");

      var fb = CreatePou(lmBuilder);
      Debug.Assert(fb != null, "fb != null");
      languageModel.AddPou(fb);
    }
  }


  [DebuggerDisplay("Program: {Name}")]
  internal class Program : GeneralPOU
  {
    public Program(string name)
      : base(name)
    {
    }

    /// <summary>
    /// Uses the same registration path as Function; a program has no return type and does not
    /// override OnInterfaceCreated.
    /// </summary>
    protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      Debug.Assert(languageModel != null, "languageModel != null");

      var fb = CreatePou(lmBuilder);
      Debug.Assert(fb != null, "fb != null");
      languageModel.AddPou(fb);
    }

	protected override Operator GetPOUOperator()
    {
      return Operator.Program;
    }

    /// <summary>
    /// The copy is built from the name alone because Program keeps no fields of its own.
    /// </summary>
    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var prg = new Program(Name);
      DuplicateBase(lmBuilder, prg);
      return prg;
    }
  }
}
