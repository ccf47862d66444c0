/*
 * Describes the node tree of a graphical network as a family of interfaces. A tree is built from
 * operand, box, assignment, demux, mux, parallel and terminator nodes, and each of them derives
 * from IBoxTree. Visit takes an IBoxTreeVisitor. IBoxTreeVisitor2 to 4 derive from it and add
 * methods for demux, mux, terminator and parallel nodes, so one class implementing
 * IBoxTreeVisitor4 has a method for every node kind declared here. Each numbered box interface
 * extends the one before it, so code that holds an older version must cast to reach newer members.
 * IFlags and FlagsModifier carry the markers set on a node or an input.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;

  [ReleasedInterface]
  public interface IBoxTree : INWLItem
  {
    /// <summary>
    /// The parameter is typed as the base visitor. An implementation can reach VisitDemux,
    /// VisitMux, or the terminator and parallel overloads only by casting the visitor to the
    /// derived interfaces.
    /// </summary>
    void Visit(IBoxTreeVisitor ibtv);

    bool IsOperand();

    IFlags Flags { get; }
    void ClearID();

    void SetInputTree(int iIndex, IBoxTree ibtTree);
  }

  [ReleasedInterface]
  public interface IBoxTree2 : IBoxTree
  {
    /// <summary>
    /// The owning implementation object is passed in because no member of the node interfaces holds
    /// a reference to it.
    /// </summary>
    string GetLanguageModelSnippet(INWLImplementationObject impl);
  }

  [ReleasedInterface]
  public interface IBoxTreeAssign : IBoxTree, INWLItem
  {
    IOutputItemList Outputs {get;}
    IBoxTree RValue { get; set; }
  }

  [ReleasedInterface]
  [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public interface IBoxTreeBox : IBoxTree
  {
    string BoxType { get; set; }

    PELTELOR.ElreVia.Core.LanguageModel.Operator CallType { get; set; }

    IOperand Instance { get; }

    IOutputItemList Outputs { get; }

    IBoxTree[] InputItemList { get; }

    /// <summary>
    /// Inputs are changed by position through these three methods, while InputItemList only reads
    /// them.
    /// </summary>
    void AppendInputItem(IBoxTree ibt);

    void InsertInputItem(int i, IBoxTree ibt);

    void RemoveInputItem(int i);

    IParamList InputParams { get; }
    IParamList OutputParams { get; }
  }

  [ReleasedInterface]
  public interface IBoxTreeBox2 : IBoxTreeBox
  {
    /// <summary>
    /// These are the lower and upper bounds on the box's pin counts. Where a minimum equals its
    /// maximum, that side of the box has a fixed number of pins.
    /// </summary>
    int MinInputPinCount { get; }
    int MaxInputPinCount { get; }
    int MinOutputPinCount { get; }
    int MaxOutputPinCount { get; }
    bool EnEnoPossible { get; }
    bool EnEno { get; set; }
  }

  [ReleasedInterface]
  public interface IBoxTreeBox3 : IBoxTreeBox2
  {
    Image Image { get; set; }
  }

  [ReleasedInterface]
  public interface IBoxTreeBox4 : IBoxTreeBox3
  {
    bool Ordinary { get; set; }
  }

  [ReleasedInterface]
  public interface IBoxTreeBox5 : IBoxTreeBox4
  {
    /// <summary>
    /// These are nullable, so besides true and false a box can hold no value for the EN and ENO
    /// pins.
    /// </summary>
    bool? En { get; set; }
    bool? Eno { get; set; }
  }

  [ReleasedInterface]
  [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public interface IBoxTreeBox6 : IBoxTreeBox5
  {
    IFlags2[] InputFlags { get; }

    /// <summary>
    /// Flags are set one input at a time by index, and ReplaceInput swaps one input tree at a given
    /// index.
    /// </summary>
    void SetInputFlag(int nIndex, IFlags2 flags);

    void ReplaceInput(int nIndex, IBoxTree ibt);
  }

  [ReleasedInterface]
  public interface IBoxTreeBox7 : IBoxTreeBox6, IBoxTree2
  {
    ISTSnippet STSnippet { get; set; }

    [Obsolete("Use IBoxTreeBox8.ProvidesSTSnippet instead.")]
    bool ProvidesSTSnippet { get; }

    /// <summary>
    /// These are nullable, so a box can report that it has no main input or no main output.
    /// </summary>
    int? MainInputIndex { get; }
    int? MainOutputIndex { get; }
  }

  [ReleasedInterface]
  public interface IBoxTreeBox8 : IBoxTreeBox7
  {
    bool ContainsExtensibleInputs { get; set; }

    /// <summary>
    /// This redeclares the member with new and adds a setter. One public read-write property in an
    /// implementing class satisfies both this member and the obsolete getter in IBoxTreeBox7. A
    /// caller typed as IBoxTreeBox7 still binds to the obsolete member.
    /// </summary>
    new bool ProvidesSTSnippet { get; set; }
  }

  [ReleasedInterface]
  public interface IBoxTreeDemux : IBoxTree
  {
    int VarId { get; set; }
    IBoxTree Input { get; }
  }

  [ReleasedInterface]
  public interface IBoxTreeMux : IBoxTree
  {
    int VarId { get; set; }

    IBoxTreeBox Merger { get; }

    int InputIndex { get; }
  }

  [ReleasedInterface]
  public interface IBoxTreeOperand : IBoxTree
  {
    IOperand Operand { get; }
  }

  [ReleasedInterface]
  [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Interface cannot be changed due to consistency with standard code base")]
  [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public interface IBoxTreeParallel : IBoxTree
  {
    /// <summary>
    /// Trees returns all branches at once. GetTree, Set, Append, Insert, Remove and RemoveAll read
    /// and change the branches one index at a time.
    /// </summary>
    IBoxTree[] Trees { get; }
    OperationMode Mode { get; set; }
    IBoxTree Input { get;}
    IBoxTree GetTree(int i);

    void Set(int i, IBoxTree ibt);

    void Append(IBoxTree ibt);

    void Insert(int i, IBoxTree ibt);

    void Remove(int i);

    void RemoveAll();
  }

  [ReleasedInterface]
  public interface IBoxTreeTerminator : IBoxTree
  {
    IBoxTree Input { get; }
  }

  [ReleasedInterface]
  public interface IBoxTreeVisitor
  {
    /// <summary>
    /// The base visitor names a method for each node kind. IBoxTreeVisitor3 and IBoxTreeVisitor4
    /// instead add overloads of Visit, so a class implementing both resolves each call by the
    /// static type of the argument.
    /// </summary>
    void VisitOperand(IBoxTreeOperand ibto);
    void VisitBox(IBoxTreeBox ibtb);
    void VisitAssign(IBoxTreeAssign ibta);
  }

  [ReleasedInterface]
  public interface IBoxTreeVisitor2 : IBoxTreeVisitor
  {
    void VisitDemux(IBoxTreeDemux ibtdm);

    void VisitMux(IBoxTreeMux ibtm);
  }

  [ReleasedInterface]
  public interface IBoxTreeVisitor3 : IBoxTreeVisitor2
  {
    void Visit(IBoxTreeTerminator ibtt);
  }

  [ReleasedInterface]
  public interface IBoxTreeVisitor4 : IBoxTreeVisitor3
  {
    void Visit(IBoxTreeParallel ibtp);
  }

  [ReleasedInterface]
  [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public interface IFlags
  {
    [Obsolete("Use Negation2 instead.")]
    bool Negation { get; set; }

    [Obsolete("Use Set2 instead.")]
    bool Set { get; set; }

    bool Jump { get; set; }

    bool Return { get; set; }

    bool Rtrig { get; set; }

    bool Ftrig { get; set; }
  }

  [ReleasedInterface]
  public interface IFlags2 : IFlags
  {
    bool Negation2 { get; set; }

    bool Set2 { get; set; }

    bool Reset { get; set; }

    /// <summary>
    /// It takes the base IFlags, so flags can be copied from an object that implements only the
    /// first version.
    /// </summary>
    void CopyFrom(IFlags flags);

    FlagsModifier Modifier { get; set; }
  }

  [ReleasedInterface]
  public interface IFlags3 : IFlags2
  {
    bool Extensible { get; set; }
  }

  [ReleasedInterface]
  public interface IILStatement : INWLItem
  {
    string Operator { get; set; }
    string PreFix { get; set; }
    IOperand Operand { get; set; }
    string PostFix { get; set; }
  }

  [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public enum FlagsModifier : int
  {
    [ReleasedEnumMember()]
    None = 0,

    [ReleasedEnumMember()]
    Negation = 1,

    [ReleasedEnumMember()]
    Set = 2,

    /// <summary>
    /// Reset is the last of the values 0 to 3. Normal reuses 0, the value of None, so a switch
    /// cannot list both as case labels without a compile error. The later members use values well
    /// apart from 0 to 3.
    /// </summary>
    [ReleasedEnumMember()]
    Reset = 3,

    /// <summary>The name the safety network (639) gives the state with neither set nor reset.</summary>
    Normal = None,

    /// <summary>A falling edge on the item, which the safety type provider (639) tells from the others.</summary>
    EdgeFalling = 5100,
    // The names the safety NWL editor (640) reads.
    MemberSetAndNegation = 7500,
    MemberSet = 7501,
    MemberNegation = 7502,
    Negated = 7503,
  }

}
