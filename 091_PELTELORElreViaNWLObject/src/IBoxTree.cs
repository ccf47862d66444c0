using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This is the base node of a box tree; Visit dispatches to the visitor method that matches the
	/// concrete node kind.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTree : INWLItem
	{	
		/// <summary>Fires a visit() to one of the _BoxtreeVisitor implementations</summary>
		void Visit(IBoxTreeVisitor ibtv);

		/// <summary>
		/// Assignment and call nodes return false; only operand-like nodes return true.
		/// </summary>
		bool IsOperand();										// Returns whether the box tree is an operand (not Assignment, Call)
		IFlags Flags { get; }									// Returns flags of treenode
		/// <summary>
		/// Resets the IDs of the whole subtree, so a copied tree does not share IDs with its
		/// source.
		/// </summary>
		void ClearID();											// Sets INWLItem::ID recursively all Ids to 0

		/// <summary>Sets the <paramref name="iIndex"/>-th box operand tree node to substitute <paramref name="ibtTree"/></summary>
		void SetInputTree(int iIndex, IBoxTree ibtTree);
	}


	/// <summary>
	/// Adds language model generation to a tree node; the implementation object supplies the
	/// context.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTree2 : IBoxTree
	{
		/// <summary>Returns a language model snippet for this tree.</summary>
		string GetLanguageModelSnippet(INWLImplementationObject impl);
	}


	/// <summary>
	/// Terminates a tree; Input is the single subtree it closes.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeTerminator : IBoxTree
	{
		IBoxTree Input { get; }
	}

	
	/// <summary>
	/// Combines several subtrees according to Mode; positions are zero-based and Insert shifts
	/// later elements up.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeParallel : IBoxTree
	{
		IBoxTree[] Trees { get; }								// Returns all nodes that are connected in parallel
		OperationMode Mode { get; set; }						// Returns combination mode of all linked elements
		IBoxTree Input { get; }									// Returns the tree that contains all parallel trees
		IBoxTree GetTree(int i);								// Returns the i-th parallel element
		void Set(int i, IBoxTree ibt);							// Sets the i-th parallel element to ibt
		void Append(IBoxTree ibt);								// Appends a parallel element
		void Insert(int i, IBoxTree ibt);						// Inserts a parallel element at position i
		void Remove(int i);										// Removes the i-th parallel element
		void RemoveAll();										// Removes all elements
	}

	/// <summary>
	/// A leaf node that wraps exactly one operand.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeOperand : IBoxTree
	{
		IOperand Operand { get; }
	}

	/// <summary>
	/// Outputs receive the value of RValue, so replacing RValue changes what every output is
	/// assigned.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeAssign : IBoxTree
	{
		IOutputItemList Outputs { get; }
		IBoxTree RValue { get; set; }					// This property is the complete assignment, hence the exact rvalue of the RValue is dependent on the Outputs objects
	}

	/// <summary> This interface describes the operator associated with a <see cref="_BoxTreeBox"/>.</summary>
	[ReleasedInterface]
	public interface IBoxTreeBox : IBoxTree
	{
		/// <summary>Gets the symbolic name of the the box</summary>
		string BoxType { get; set; }

		/// <summary>Gets the call type of the box</summary>
		Operator CallType { get; set; }

		/// <summary>Gets the instance name of the the box</summary>
		IOperand Instance { get; }
		/// <summary>
		/// Output operands of the box; the list may contain gaps for pins that are not connected.
		/// </summary>
		IOutputItemList Outputs { get; }
		/// <summary>
		/// Index i in this array corresponds to the i-th input pin of the box.
		/// </summary>
		IBoxTree[] InputItemList { get; }						// Returns the list of input box tree nodes
		void AppendInputItem(IBoxTree ibt);
		void InsertInputItem(int i, IBoxTree ibt);
		void RemoveInputItem(int i);
		/// <summary>
		/// Parameter names and types are kept parallel: Names[i] belongs to Types[i].
		/// </summary>
		IParamList InputParams { get; }
		IParamList OutputParams { get; }

	}

	/// <summary>
	/// Pin limits come from the operator; a maximum of -1 means there is no upper limit.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeBox2 : IBoxTreeBox
	{
		/// <summary>Gets the minimum number of input pins for this operator (e.g. AND 1, OR 1)</summary>
		int MinInputPinCount { get; }
		/// <summary>Gets the maximum number of input pins for this operator (e.g. AND 30, OR none(-1))</summary>
		int	MaxInputPinCount { get; }
		/// <summary>Gets the minimum number of output pins for this operator (e.g. 1)</summary>
		int MinOutputPinCount { get; }
		/// <summary>Gets the maximum number of output pins for this operator (e.g. 1)</summary>
		int MaxOutputPinCount { get; }
		/// <summary>Gets whether the available input and output pin count can be adjusted (e.g. FUNCTION)</summary>
		bool EnEnoPossible { get; }
		/// <summary>Gets or sets whether the available input and output pin count is adjusted</summary>
		bool EnEno { get; set; }
	}


	/// <summary>
	/// Image may be null, because a picture is optional.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeBox3 : IBoxTreeBox2
	{
		System.Drawing.Image Image { get; set; }				// Optional picture that represents this box
	}


	[ReleasedInterface]
	public interface IBoxTreeBox4 : IBoxTreeBox3
	{
		/// <summary>
		/// Ordinary boxes are plain boolean operators, so their inputs can be extended.
		/// </summary>
		bool Ordinary { get; set; }								// Returns whether this box is an ordinary boolean operator
	}


	[ReleasedInterface]
	public interface IBoxTreeBox5 : IBoxTreeBox4
	{
		/// <summary>
		/// A null value means the enable input is implicitly true, which is different from an
		/// explicit false.
		/// </summary>
		bool? En { get; set; }									// Explicit enable input (null means implicit boolean true)
		/// <summary>
		/// A null value means there is no enable output pin, which is different from an explicit
		/// false.
		/// </summary>
		bool? Eno { get; set; }									// Explicit enable output (null means no explicit eno output)
	}


	[ReleasedInterface]
	public interface IBoxTreeBox6 : IBoxTreeBox5
	{
		/// <summary>
		/// Holds one flags entry per input item, using the same index as InputItemList.
		/// </summary>
		IFlags2[] InputFlags { get; }							// Returns flags for individual input items
		void SetInputFlag(int nIndex, IFlags2 flags);			// Sets flags  for the individual input items
		
		/// <summary>Replaces or inserts an input tree at the given index, depending on ordinary and extensible input status.</summary>
		void ReplaceInput(int nIndex, IBoxTree ibt);			// Replaces or inserts an input tree at the given index, depending on ordinary and extensible input status.
	}

	[ReleasedInterface]
	public interface IBoxTreeBox7 : IBoxTreeBox6, IBoxTree2
	{
		/// <summary>
		/// Null means the box has no ST alternative.
		/// </summary>
		ISTSnippet STSnippet { get; set; }						// Get the ST alternative for this box or null
		/// <summary>
		/// This stays true while a snippet is still loading, so it can be true while STSnippet is
		/// null.
		/// </summary>
		[System.Obsolete("Use IBoxTreeBox8.ProvidesSTSnippet instead.")]
		bool ProvidesSTSnippet{ get; }							// This property is true if it STSnippet is not null or null, but is being loaded now.
		/// <summary>
		/// Null means the box has no main input to use for checking and diagnostics.
		/// </summary>
		int? MainInputIndex { get; // Index of main input used for checking and diagnostics
		}
		int? MainOutputIndex { get; // Index of sole output used for checking and diagnostics
		}
	}

	/// <summary>
	/// Redeclares ProvidesSTSnippet with a setter, which hides the obsolete read-only member.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeBox8 : IBoxTreeBox7
	{
		/// <summary>
		/// Tells ReplaceInput whether to insert a new input or overwrite an existing one.
		/// </summary>
		bool ContainsExtensibleInputs { get; set; }
		
		new bool ProvidesSTSnippet { get; set; }
	}

	/// <summary>
	/// Splits the value of the variable identified by VarId; it pairs with IBoxTreeMux.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeDemux : IBoxTree
	{
		int VarId { get; set; }
		IBoxTree Input { get; }
	}

	/// <summary>
	/// Merges the value of VarId into the input of Merger at InputIndex.
	/// </summary>
	[ReleasedInterface]
	public interface IBoxTreeMux : IBoxTree
	{
		int VarId { get; set; }
		IBoxTreeBox Merger { get; }
		int InputIndex { get; }
	}
}
