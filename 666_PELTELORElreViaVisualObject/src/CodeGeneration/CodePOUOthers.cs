/*
 * Builds the language-model objects for data-type and global-variable-list POUs. Both DUT and GVL
 * turn each entry of Variables into a declaration statement through GetVariableDeclaration, wrap
 * the statements in a variable-declaration list and pass the result to CreateDeclaration. The DUT
 * additionally nests that list inside a struct declaration named after itself. AddToLanguageModel
 * then registers the finished object as a data type or as a global variable list.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class DUT : BasePOU
  {
    internal DUT(string name)
      : base(name)
    {
    }

    /// <summary>
    /// Creates the data type under the POU's name and LanguageModelGuid, copies the online-change
    /// flag and attaches the interface built by GenerateInterface.
    /// </summary>
    private ILMDataType CreateDUT(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      ILMDataType dut = lmBuilder.CreateDataType(this.Name, this.LanguageModelGuid);
      dut.InhibitOnlineChange = this.InhibitOnlineChange;
      dut.Interface = GenerateInterface(lmBuilder);
      return dut;
    }

    private ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var seqStatement = lmBuilder.CreateSequenceStatement(null);
      foreach (VarInfo v in this.Variables)
      {
        // The declaration position returned here is not used; only the statement is kept.
        IExprementPosition varDeclPosition;
        var varDeclStmt = GetVariableDeclaration(lmBuilder, v, out varDeclPosition);
        seqStatement.AddStatement(varDeclStmt);
      }
      // Members are flagged StructMember, and the list is placed in its own sequence because the
      // struct declaration takes a sequence as its body. With no variables, the struct still gets
      // an empty member list.
      var varListStmt = lmBuilder.CreateVariableDeclarationListStatement(null, VarFlag.StructMember, seqStatement);
      var seqInterface = lmBuilder.CreateSequenceStatement(null);
      seqInterface.AddStatement(varListStmt);

      var structDeclarataion = lmBuilder.CreateStructDeclaration(null, this.Name, null, null,
                                                                 seqInterface, 0);

      return CreateDeclaration(lmBuilder, structDeclarataion);
    }

    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var dut = new DUT(Name);
      DuplicateBase(lmBuilder, dut);
      return dut;
    }

    protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      Debug.Assert(languageModel != null, "languageModel != null");

      ILMDataType type = CreateDUT(lmBuilder);
      Debug.Assert(type != null, "type != null");
      languageModel.AddDataType(type);
    }
  }

  [DebuggerDisplay("GVL: {Name}")]
  internal class GVL : BasePOU
  {
    /// <summary>
    /// Unlike DUT, a GVL takes its LanguageModelGuid from the caller, and Duplicate passes the same
    /// GUID on so the copy keeps it.
    /// </summary>
    internal GVL(string name, Guid lmGuid)
      : base(name)
    {
      LanguageModelGuid = lmGuid;
    }

    internal void SetGlobalInitSlot(int slot)
    {
      // The slot is stored as decimal text under the global-init-slot attribute, and a later call
      // replaces the earlier value: calling with 3 and then 5 leaves "5".
      _attributes[CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT] = slot.ToString();
    }

    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var gvl = new GVL(Name, LanguageModelGuid);
      DuplicateBase(lmBuilder, gvl);
      return gvl;
    }

    private ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      ILMGlobVarlist gvl = lmBuilder.CreateGlobVarlist(this.Name, this.LanguageModelGuid);
      gvl.InhibitOnlineChange = this.InhibitOnlineChange;
      gvl.Interface = GenerateInterface(lmBuilder);
      return gvl;
    }

    private ISequenceStatement GenerateInterface(ILanguageModelBuilder3 lmBuilder)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      var seqStatement = lmBuilder.CreateSequenceStatement(null);
      foreach (VarInfo v in this.Variables)
      {
        IExprementPosition varDeclPosition;
        var varDeclStmt = GetVariableDeclaration(lmBuilder, v, out varDeclPosition);
        seqStatement.AddStatement(varDeclStmt);
      }
      // Variables are flagged Global, and the list goes straight to CreateDeclaration without the
      // struct wrapper that DUT adds.
      var varListStmt = lmBuilder.CreateVariableDeclarationListStatement(null, VarFlag.Global, seqStatement);
      return CreateDeclaration(lmBuilder, varListStmt);
    }

    protected override void AddToLanguageModel(ILanguageModelBuilder3 lmBuilder, ILanguageModel languageModel)
    {
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      Debug.Assert(languageModel != null, "languageModel != null");

      ILMGlobVarlist gvl = CreateGVL(lmBuilder);
      Debug.Assert(gvl != null, "gvl != null");
      languageModel.AddGlobalVariableList(gvl);
    }
  }

}
