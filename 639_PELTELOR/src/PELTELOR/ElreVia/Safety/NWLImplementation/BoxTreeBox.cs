using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.NWLImplementation {
	/// <summary>
	/// Implementation of the ST box
	/// </summary>
	[TypeGuid("{F0E5C6F3-BAA1-4953-9A4E-8EE17C5447F0}")]
	[StorageVersion("3.4.4.70")]
    class BoxTreeBox : AbstractNWLItem, IBoxTreeBox8, IBoxTreeBox7,
                              IBoxTreeBox6, IBoxTreeBox5, IBoxTreeBox4, IBoxTreeBox3, IBoxTreeBox2, IBoxTreeBox
                              , IBoxTree2 {
        /// <summary>
		/// Constructor
		/// </summary>
		public BoxTreeBox() {
		}

        /// <summary>
        /// Type of box call
        /// </summary>
        public string BoxType {
            get { return _stBoxType; }
            set { _stBoxType = value; }
        }
        [DefaultSerialization("BoxType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string _stBoxType = "AND";
        
		/// <summary>
		/// Type of box call
		/// </summary>
		public Operator CallType {
			get { return _opCallType; }
			set { _opCallType = value; }
		}
		[DefaultSerialization("CallType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Value)]
		Operator _opCallType;

		/// <summary>
		/// Used for complex calls for FB and struct
		/// </summary>
		public IOperand Instance {
			get { return _opInstance; }
		}
		[DefaultSerialization("Instance")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		Operand _opInstance = new Operand();

		/// <summary>
		/// Return items
		/// </summary>
		public IOutputItemList Outputs {
			get { return _outputItemList; }
		}
		[DefaultSerialization("OutputItems")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        OutputItemList _outputItemList = new OutputItemList();

		/// <summary>
		/// Input items
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns","AvoidPropertiesReturningArrays")]
		public IBoxTree[] InputItemList {
			get { return _inputItems.ToArray(); }
		}
		[DefaultSerialization("InputItems")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		LList<IBoxTree> _inputItems = new LList<IBoxTree>();

		/// <summary>
		/// Append an input
		/// </summary>
		/// <param name="ibt">tree of operands</param>
        public void AppendInputItem(IBoxTree ibt) {
			// The input flag list, when present, is kept index-aligned with the input items, so
			// every add here adds a default flag at the same position.
			_inputItems.Add(ibt);
			if (_inputFlags != null)
				_inputFlags.Add(new Flags());
		}

		/// <summary>
		/// Insert an input at position i
		/// </summary>
		/// <param name="i">position</param>
		/// <param name="ibt">tree of operands</param>
		public void InsertInputItem(int i, IBoxTree ibt) {
			// Inserting shifts later inputs, so a default flag is inserted at the same index to
			// keep per-pin flags on their pins.
			_inputItems.Insert(i, ibt);
			if (_inputFlags != null)
				_inputFlags.Insert(i, new Flags());
		}

		/// <summary>
		/// Remove an input at position
		/// </summary>
		/// <param name="i">position</param>
		public void RemoveInputItem(int i) {
			// Removing the flag at the same index keeps the remaining flags attached to their
			// inputs.
			_inputItems.RemoveAt(i);
			if (_inputFlags != null)
				_inputFlags.RemoveAt(i);
		}

		/// <summary>
		/// Input params
		/// </summary>
		public IParamList InputParams {
			get { return _plInputParams; }
		}
		[DefaultSerialization("InputParam")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        ParamList _plInputParams = new ParamList();

        /// <summary>
		/// Output params
		/// </summary>
		public IParamList OutputParams {
			get { return _plOutputParams; }
		}
		[DefaultSerialization("OutputParam")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        ParamList _plOutputParams = new ParamList();

		/// <summary>
		/// Is this element an operand tree or a box tree
		/// </summary>
		/// <returns>false</returns>
		public bool IsOperand() {
			return false;
		}

		/// <summary>
		/// Line and box flags
		/// </summary>
		public IFlags Flags {
			get { return _flags; }
		}
		[DefaultSerialization("Flags")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
        Flags _flags = new Flags();

        /// <summary>
        /// Flags for each input pin (optional)
        /// </summary>
        [DefaultSerialization("InputFlags")]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        LList<IFlags2> _inputFlags = null;


        /// <summary>
		/// Visit this item
		/// </summary>
		/// <param name="ibtv">Visitor</param>
		public void Visit(IBoxTreeVisitor ibtv) {
			ibtv.VisitBox(this);
		}

		/// <summary>
		/// Remove IDs from this tree
		/// </summary>
		public void ClearID() {
			Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}

		/// <summary>
		/// Set input tree at index
		/// </summary>
		/// <param name="iIndex">index</param>
		/// <param name="ibtTree">new tree</param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree) { 
			// Only the tree is replaced; the flag at this index stays with the pin, and the index
			// must already exist.
			_inputItems[iIndex] = ibtTree;
		}

		/// <summary>
		/// how many pins does the call require?
		/// </summary>
		public int MinInputPinCount {
			get {
                // Operator-like calls take their limit from the operator table; without an entry,
                // conversions need one pin and everything else two.
                if(Common.OperatorLikeCall(this)) {
                    OperatorInfo oper = Common.GetOperator(this);
                    if(oper != null)
                        return oper.MinInputPinCount;
                    if(Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
						return 1;
					return 2;
                } else {
					// An empty box type scans straight to end of stream and needs no pins; any
					// non-empty type needs two.
					IScanner id = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(BoxType, false, false, false, false);
					System.Diagnostics.Debug.Assert(id != null);
					IToken ipnToken;
					if(id.GetNext(out ipnToken) == TokenType.EOS)
						return 0;
                    return 2;
                }
            }
		}

		/// <summary>
		/// How many pins does the instruction
		/// support?
		/// </summary>
		/// <returns>number of pins</returns>
		public int MaxInputPinCount {
			get {
				// Conversions are capped at one pin, and an operator-like call with no table entry
				// reports a maximum of 0.
				if (Common.OperatorLikeCall(this)) {
					OperatorInfo oper = Common.GetOperator(this);
					if (oper != null)
						return oper.MaxInputPinCount;
					if (Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
						return 1;
					return 0;
				}
				// FB invocations report no positional input limit; extensible boxes and any
				// non-empty box type are unbounded.
				if (CallType == Operator.FBInvocation)
					return 0;
				if (AdVanguardBox.ContainsExtensibleInputs(this))
					return int.MaxValue;
				IScanner id = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(BoxType, false, false, false, false);
				System.Diagnostics.Debug.Assert(id != null);
				IToken ipnToken;
				if (id.GetNext(out ipnToken) == TokenType.EOS)
					return 0;
				return int.MaxValue;
			}
		}


        /// <summary>
        /// How many pins does the call provide?
		/// </summary>
		public int MinOutputPinCount {
			get {
				// Operator-like calls, conditional jumps and boolean returns must expose at least
				// one output.
				if(Common.OperatorLikeCall(this) || CallType == Operator.JMPC || CallType == Operator.RET_BOOL)
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// How many pins does the call provide?
        /// </summary>
        public int MaxOutputPinCount {
			get {
				// Operator-like calls have exactly one output, so the minimum and maximum agree.
				if(Common.OperatorLikeCall(this))
					return 1;
				if (CallType == Operator.FBInvocation)
					return 0;
				return int.MaxValue;
            	}
		}

		/// <summary>
		/// Our box supports EN and ENO
		/// </summary>
		public bool EnEnoPossible {
			get { 
				return true;
			}
		}

        /// <summary>
		/// Is EN and ENO currently set
		/// </summary>
		public bool EnEno {
			// Always reported as set; the setter discards its value.
			get { 
				return true;
			}
			set {
			}
		}

		System.Drawing.Image _image = null;

		/// <summary>
		/// Image
		/// </summary>
		public System.Drawing.Image Image {
			get { return _image; }
			set { _image = value; }
		}
		[DefaultDuplication(DuplicationMethod.Value)]
		bool _bOrdinary = false;
		/// <summary>
		/// Display as "ordinary" function call
		/// </summary>
		public bool Ordinary {
			get { return _bOrdinary; }
			set { _bOrdinary=value; }
		}

		/// <summary>
		/// Explicit EN
		/// </summary>
		public bool? En {			
			get { return _bEn; }
			set { _bEn = value; }
		}
		[DefaultSerialization("EN")]
		[StorageVersion("3.4.1.20")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Value)]
		bool? _bEn = null;

		/// <summary>
		/// Explicit ENO
		/// </summary>
		public bool? Eno {
			get { return _bEno; }
			set { _bEno = value; }
		}
		[DefaultSerialization("ENO")]
		[StorageVersion("3.4.1.20")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Value)]
		bool? _bEno = null;

		/// <summary>
		/// Flags for each input pin (optional)
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public IFlags2[] InputFlags {
			get {
				if (_inputFlags != null)
					return _inputFlags.ToArray();
				// With no stored flags, a fresh default flag per input is returned, so callers
				// always get one entry per pin and changes to it are not kept.
				var flags = new Flags[_inputItems.Count];
				for (int i = 0; i < _inputItems.Count; i++)
					flags[i] = new Flags();
				return flags;
			}
		}

        /// <summary>
        /// Set flags for input pin (optional)
        /// </summary>
        /// <param name="nIndex">index of input pin</param>
        /// <param name="flags">flags</param>
        public void SetInputFlag(int nIndex, IFlags2 flags) {

			// The flag list is only created once a non-default flag arrives and the new semantics
			// are on, and it is then padded to one entry per input. Under the old semantics such
			// flags are dropped. A null flags argument is dereferenced here before the null check
			// further down.
			if( _inputFlags==null && (flags.Modifier != FlagsModifier.None || flags.Ftrig || flags.Rtrig)) {
				if (Common.NewSemantics) {
					_inputFlags = new LList<IFlags2>();
					while (_inputFlags.Count < _inputItems.Count)
						_inputFlags.Add(new Flags());
				}
			}
			if (_inputFlags != null) {
				// nIndex must be below the input count, because the list is only padded up to that
				// count.
				if (flags != null)
					_inputFlags[nIndex] = flags;
			}
        }

        /// <summary>
        /// Replace input at location with operand tree
        /// </summary>
        /// <param name="nIndex">index to replace</param>
        /// <param name="ibt">replacement</param>
        /// <exception cref="ArgumentOutOfRangeException">index out of range</exception>
        public void ReplaceInput(int nIndex, IBoxTree ibt) {
			// Only the upper bound is checked; a negative index fails in RemoveAt instead. The
			// flags at this index are left unchanged.
			if (nIndex >= _inputItems.Count)
				throw new ArgumentOutOfRangeException("nIndex");
			_inputItems.RemoveAt(nIndex);
			_inputItems.Insert(nIndex, ibt);
		}

		/// <summary>
		/// STSnippet
		/// </summary>
		public ISTSnippet STSnippet {
			get { return _stSnippet; }
			set { _stSnippet = value; }
		}
		[DefaultSerialization("STSnippet")]
		[StorageVersion("3.5.6.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		ISTSnippet _stSnippet = null;

		/// <summary>
		/// Tells whether this element has an STSnippet set 
		/// by a custom macro or whether the snippet is generated
		/// dynamically from the defines
		/// </summary>
		public bool ProvidesSTSnippet {
			get { return false; }
		}

		/// <summary>
		/// The explicit interface member always reports false and ignores writes.
		/// </summary>
		bool IBoxTreeBox8.ProvidesSTSnippet {
			get { return false; }
			set { }
		}

        /// <summary>
		/// Get the snippet of this element
		/// </summary>
        /// <param name="impl">The implementation object that contains the element</param>
		/// <returns>The ST Snippet of this element</returns>
		public string GetLanguageModelSnippet(INWLImplementationObject impl) {
			LStringBuilder sb = new LStringBuilder();
            // The provider writes into sb as part of its construction, so the unused local is
            // still needed for the returned text.
            NWLLanguageSnippetProvider cnsp = new NWLLanguageSnippetProvider(sb, this, null, -1,  impl, true, true, true, true, false, false);
            return sb.ToString();
		}

		/// <summary>
		/// Get main output
		/// </summary>
		public int? MainOutputIndex {
            get { return Common.GetBoxMainOutputIndex(this); }
        }

        /// <summary>
        /// Get main input
        /// </summary>
        public int? MainInputIndex {
            get {
                int p = 0;
                // With no inputs there is no main input, so this returns null rather than 0.
                if(InputItemList.Length == 0)
                    return null;
                for (int i = 0; i < InputItemList.Length; i++) {
                    // a) operand boxtree of the form IBTreeBox containing derived box_ or as_var
                    IBoxTreeBox boxTreeBox = null;
                    if(InputItemList[i] is IBoxTreeBox)
                        boxTreeBox = InputItemList[i] as IBoxTreeBox;
                    else if(InputItemList[i] is IBoxTreeAssign && (((IBoxTreeAssign)InputItemList[i]).RValue) is IBoxTreeBox)
                        boxTreeBox = ((IBoxTreeAssign)InputItemList[i]).RValue as IBoxTreeBox;
                    else if(InputItemList[i] is IBoxTreeDemux)
                        return i;
                    // The first box input (direct or through an assignment) that has an unassigned
                    // output slot is taken as the main input; a demux input wins immediately. When
                    // nothing matches, this falls back to index 0.
                    if(boxTreeBox != null) {
                        for(int iOut = 0; iOut<boxTreeBox.Outputs.List.Length; ++iOut)
                            if(boxTreeBox.Outputs.List[iOut]==null)
                                return i;
                    }
                }
                return p;
            }
        }

        /// <summary>
        /// Whether the box has extensible inputs; always false here
        /// </summary>
        public bool ContainsExtensibleInputs {
            get { return false; }
            set { }
        }
    }
}
