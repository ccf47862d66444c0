using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	#region BoxTreeBox

	/// <summary>
	/// Represents a network box (with Inputs and Outputs, Name (Boxtype) and 
	/// Flags for 'Negation', 'Edge evaluation', 'EN'/'ENO').
	/// 
	/// For a 'real' box, Ordinary is true and the Boxtype denotes the box (which might be a multiplexer box).
	/// For an element of the list of boxes for an OR-Operator, Ordinary is false, and the Boxtype string is used as a discriminator to distinguish between 'AND' and 'OR'.
	/// 
	/// Also see <see cref="IBoxTreeBox"/>
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}")]
	[TypeGuid("{ACFC6F68-8E3A-4af5-BF81-3DD512095A46}")]
	[StorageVersion("3.3.0.0")]
	public class BoxTreeBox : AbstractNWLItem, IBoxTreeBox8
	{
        /// <summary>
        /// Gets/sets the image for the box (or NULL if we have to use the default one).
        /// Only needed during editing (to show the images) and thus not serialized.
        /// </summary>
        Image _image;
        /// <summary>
        /// Ordinary is true for a 'real' Box, false for an element of the list of boxes for an OR-Operator.
        /// This flag is needed because the Boxtype string is used as a discriminator to distinguish between 'AND' and 'OR'
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bOrdinary = false;
        /// <summary>
        /// For STSnippets (or Execute-Boxes), a flag whether the inputs can be extended by the user (in the implementation). This is typically possible for Execute, too.
        /// </summary>
        [DefaultSerialization("ContainsExtensibleInputs")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bContainsExtensibleInputs = false;
        /// <summary>
        /// For STSnippets (or Execute-Boxes), a flag whether they can also provide an ST implementation. This is typically possible for Execute, too.
        /// </summary>
        [DefaultSerialization("ProvidesSTSnippet")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bProvidesSTSnippet = false;

        #region Serialized Variables
        /// <summary>
        /// Name of the box (or 'And'/'Or').
        /// For Conditions, this should be 'JMPC'.
        /// For Jumps, this should be 'JMP'.
        /// For returns, this should be 'RETURN'.
        /// </summary>
        [DefaultSerialization("BoxType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stBoxType = "AND";
        /// <summary>
        /// For boxes from function block instances, the instance name (as an <see cref="IOperand"/> object).
        /// This Operand object must be empty (<see cref="M:PELTELOR.ElreVia.NWLObject.Operand.OperandExpr" /> == "")
        /// for anything but a function block call.
        /// </summary>
        [DefaultSerialization("Instance")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        Operand _opInstance = new Operand();
        /// <summary>
        /// Output items of the box.
        /// </summary>
        [DefaultSerialization("OutputItems")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        OutputItemList _outputItemList = new OutputItemList();
        /// <summary>
        ///  Flags of the box (like edge evaluation ...)
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        Flags _flags = new Flags();
        /// <summary>
        /// Input Tree-Elements (multiple boxes), or Input Pins.
        /// </summary>
        [DefaultSerialization("InputItems")]
        [StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        LList<IBoxTree> _inputItems = new LList<IBoxTree>();
        /// <summary>
        /// Flags of the inputs (e.g. negation or edge evaluation per input pin)
        /// </summary>
        [DefaultSerialization("InputFlags")]
        [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        LList<IFlags3> _inputFlags = null;
        /// <summary>
        /// Name of the inputs (formal parameters for e.g. function calls, pin names for others) (e.g. for function call)
        /// </summary>
        [DefaultSerialization("InputParam")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        ParamList _plInputParams = new ParamList();
        /// <summary>
        /// Name of the outputs (formal parameters for e.g. function calls, pin names for others)  (e.g. for function call)
        /// </summary>
        [DefaultSerialization("OutputParam")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        ParamList _plOutputParams = new ParamList();
        /// <summary>
        /// The type of the box/operator.
        /// </summary>
        [DefaultSerialization("CallType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Operator _opCallType = 0;
        /// <summary>
        /// EN pin is present even when not required.
        /// </summary>
        [DefaultSerialization("EN")]
        [StorageVersion("3.4.1.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Nullable<Boolean> _bEn = null;
        /// <summary>
        /// ENO pin is present even when not required.
        /// </summary>
        [DefaultSerialization("ENO")]
        [StorageVersion("3.4.1.20")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        Nullable<Boolean> _bEno = null;
        /// <summary>
        /// Field for an ST snippet.
        /// </summary>
        [DefaultSerialization("STSnippet")]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        ISTSnippet _stSnippet = null;

        #endregion

        #region Properties

        /// <summary>
        /// The type of the box/operator - ('AND', 'OR', Name for Box, '', 'JMPC', 'JUMP', 'RETURN')
        /// </summary>
        public string BoxType
        {
            get { return _stBoxType; }
            set { _stBoxType = value; }
        }

        /// <summary>
        /// The type of the box/operator.
        /// <see cref="P:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.CallType"/>
        /// </summary>
        public Operator CallType
        {
            get { return _opCallType; }
            set { _opCallType = value; }
        }

        /// <summary>
        /// For boxes from function block instances, the instance name.
        /// For any other box, this is empty.
        /// </summary>
        public IOperand Instance
        {
            get { return _opInstance; }
        }

        /// <summary>
        /// Gets the concrete reference to the <see cref="T:PELTELOR.ElreVia.NWLObject.IOutputItemList"/> implementing the outputs of this box.
        /// </summary>
        /// <value>The <see cref="IOutputItemList"/> containing the outputs of this box.</value>
        public IOutputItemList Outputs
        {
            get { return _outputItemList; }
        }

        /// <summary>
        /// Gets the list of Input Tree-Items of the box.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
        public IBoxTree[] InputItemList
        {
            get { return _inputItems.ToArray(); }
        }

        /// <summary>
        /// Appends an input IBoxTree element.
        /// </summary>
        /// <param name="ibt">The <see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> to append</param>
        /// <remarks>
        /// <para>This method appends the specified InputBoxTree at
        /// end of the list of each input Items of this box.</para>
        /// </remarks>
        /// <seealso cref="M:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.InsertInputItem(System.Int32,PELTELOR.ElreVia.NWLObject.IBoxTree)">Insert the InputBoxTree item to an arbitrary Index-Position</seealso>
        public void AppendInputItem(IBoxTree ibt)
        {
            _inputItems.Add(ibt);
            if (_inputFlags != null)
            {
                _inputFlags.Add(new Flags());
            }
        }

        /// <summary>
        /// Inserts a IBoxTree element.
        /// </summary>
        /// <param name="i">The Index where the IBoxTree will be inserted on.</param>
        /// <param name="ibt">The <see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> to insert</param>
        /// <remarks>
        /// <para>This method inserts the specified InputBoxTree at
        /// the specified Index-Position in the list of the Input Items of this Box.</para>
        /// </remarks>
        /// <seealso cref="M:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.AppendInputItem(PELTELOR.ElreVia.NWLObject.IBoxTree)">Appends the InputBoxTree item to the end of the list</seealso>
        public void InsertInputItem(int i, IBoxTree ibt)
        {
            _inputItems.Insert(i, ibt);
            if (_inputFlags != null)
            {
                _inputFlags.Insert(i, new Flags());
            }
        }

        /// <summary>
        /// Removes the input IBoxTree element.
        /// </summary>
        /// <param name="i">The Index of the IBoxTree to remove.</param>
        public void RemoveInputItem(int i)
        {
            _inputItems.RemoveAt(i);
            if(_inputFlags != null)
            {
                _inputFlags.RemoveAt(i);
            }
        }

        /// <summary>
        /// Returns a reference to the <see cref="T:PELTELOR.ElreVia.NWLObject.IParamList"/> implementing the input parameter names and types of the box.
        /// </summary>
        /// <value>A <see cref="IParamList"/> containing the input parameter names and types of the box.</value>
        /// <remarks>
        /// <para>Using the input parameter arrays is somewhat complicated:</para>
		/// <list type="bullet">
		///	<item>You have to keep to array lengths (<see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> elements that is) in synchronization when adding or removing
        /// elements at different places, e.g. first you add an <see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> element, and then you set the name of it
        /// (or vice versa).</item>
        /// <item>The element types are optional. You can only set them for the last
        /// element in the array (if there is an element at all in the array).</item>
		/// </list>
        /// <para>Also see <see cref="P:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.OutputParams"/></para>
        /// </remarks>
        public IParamList InputParams
        {
            get { return _plInputParams; }
        }

        /// <summary>
        /// Provides access to the output Parameter Names and Types List.
        /// </summary>
        /// <value>The output parameter names and types list.</value>
        /// <remarks>Also see <see cref="P:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.InputParams"/> 
        /// this is same stuff only for the other side</remarks>
        public IParamList OutputParams
        {
            get { return _plOutputParams; }
        }

        /// <summary>
        /// Returns false since boxes are not contained in local variables
        /// </summary>
        public bool IsOperand()
        {
            return false; // boxes are not contained in local variables
        }

        /// <summary>
        /// Gets the flags of the box.
        /// </summary>
        /// <value>A <see cref="T:PELTELOR.ElreVia.NWLObject.IFlags"/> reference with box-specific flags.</value>
        public IFlags Flags
        {
            get { return _flags; }
        }

        #endregion

        #region internal

        /// <summary>
        /// Inits a new instance of the <see cref="BoxTreeBox"/> class.
        /// </summary>
        public BoxTreeBox()
        {
        }

        #endregion

		#region IBoxTree Members

		/// <summary>
		/// Calls the visit method.
		/// </summary>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			ibtv.VisitBox(this);
		}

		/// <summary>
		/// Clears all the id's of the Boxtree itself and all its underlying structures.
		/// </summary>
		public void ClearID()
		{
			this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}

		/// <summary>
		/// [Internal use only!]Sets the InputTree element at the specified Index.
		/// </summary>
		public void SetInputTree(int iIndex, IBoxTree ibtTree)
		{
			this._inputItems[iIndex] = ibtTree;
		}


		/// <summary>
		/// Calculates the exepcted number of input pins for a box
		/// </summary>
		/// <value>For an operator -1 if not known, for anything calculate the expected number of box</value>
		public int MinInputPinCount
		{
			get
			{
				if (Common.OperatorLikeCall(this))
				{
					OperatorInfo operatorInfo = Common.GetOperator(this);
					if (operatorInfo != null) return operatorInfo.MinInputPinCount;
					if (Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
						return 1;
					return 2;
				}
				else
				{
					var scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(this.BoxType, false, false, false, false);
					Debug.Assert(scanner != null);
					IToken token;
					if (scanner.GetNext(out token) == TokenType.EOS) return 0;
					return 2;
				}
			}
		}

		/// <summary>
		/// Calculates the maximum number of input pins for a block
		/// </summary>
		/// <value>For an operator -1 if not known, for anything calculate the expected number of box</value>
		public int MaxInputPinCount
		{
			get
			{
				if (Common.OperatorLikeCall(this))
				{
					OperatorInfo opInfo = Common.GetOperator(this);
					if (opInfo != null)
						return opInfo.MaxInputPinCount;
					else
					{
						if (Common.IsConversionOperator(this) || Common.IsOverloadedConversionOperator(this))
							return 1;
						else
							return 0;
					}
				}
				else
				{
					if (CallType == Operator.Call)
						return 0;
					if (ContainsExtensibleInputs)
						return int.MaxValue;
					var scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(this.BoxType, false, false, false, false);
					Debug.Assert(scanner != null);
					IToken token;
					if (scanner.GetNext(out token) == TokenType.EOS) return 0;
					return int.MaxValue;
				}
			}
		}

		/// <summary>
		/// Calculates the minimum number of output pins for a block
		/// </summary>
		/// <value>For an operator -1 if not known, for anything calculate the expected number of box</value>
		public int MinOutputPinCount
		{
			get
			{
				if (Common.OperatorLikeCall(this))
					return 1;
				if (CallType == Operator.JMPC || CallType == Operator.JMP)
					return 1;
				return 0;
			}
		}

		/// <summary>
		/// Calculates the maximum number of output pins for a block
		/// </summary>
		/// <value>For an operator -1 if not known, for anything calculate the expected number of box</value>
		public int MaxOutputPinCount
		{
			get
			{
				if (Common.OperatorLikeCall(this))
					return 1;
				if (CallType == Operator.Call)
					return 0;
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Returns true if box can have an EN or ENO Pin
		/// </summary>
		public bool EnEnoPossible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// If true EN/ENO is being used
		/// </summary>
		public bool EnEno
		{
			get
			{
				return true;
			}

			set
			{
			}
		}

        /// <summary>
        /// Gets or sets the image of the box.
        /// </summary>
        /// <value>The <see cref="Image"/> for the box (or NULL if we have to use the standard image.</value>
        /// <remarks>This is only use during Network Editing (to show all the boxes). 
        /// It will not be serialized and is not available after loading and when the Boxes are displayed outside the Network Editor.</remarks>
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the box is a ordinary box.
        /// </summary>
        /// <value><c>true</c> if ordinary box; otherwise <c>false</c> if it belongs to an OR- or an And-Operator.</value>
        /// <remarks>This is used to distinguish between And/Or-Boxes in the implementation part of a network (not from the library).</remarks>
        public bool Ordinary
        {
            get
            {
                return _bOrdinary;
            }
            set
            {
                _bOrdinary = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the EN pin is present even when not required.
        /// </summary>
        public Nullable<Boolean> En
        {
            get { return _bEn; }
            set { _bEn = value; }
        }

        /// <summary>
        /// Gets or sets whether the ENO pin is present even when not required.
        /// </summary>
        public Nullable<Boolean> Eno
        {
            get { return _bEno; }
            set { _bEno = value; }
        }

        /// <summary>
        /// Gets the flags belonging to to inputs of the box.
        /// </summary>
        /// <value>A <see cref="T:PELTELOR.ElreVia.NWLObject.Flags"/> reference with input-specific flags.</value>
        /// <remarks>Some networks (like Execute-Boxes) have flags on input parameters. If there are no flags, this list will contain empty <see cref="Flags"/> elements for each input parameter.</remarks>
        /// <seealso cref="M:PELTELOR.ElreVia.NWLObject.IBoxTreeBox.SetInputFlag(System.Int32,PELTELOR.ElreVia.NWLObject.IFlags2)">Allows to set the flags</seealso>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
        public IFlags2[] InputFlags
        {
            get
            {
                if (_inputFlags != null)
                {
                    // return actual Flags
                    return _inputFlags.ToArray();
                }
                else
                {
                    // return empty Flags
                    
                    Flags[] emptyFlags = new Flags[_inputItems.Count];
                    for (int i = 0; i < _inputItems.Count; i++)
                    {
                        emptyFlags[i] = new Flags();
                    }
                    return emptyFlags;
                }
            }
        }
        /// <summary>
        /// Sets the input flags for a given input of the box.
        /// </summary>
        /// <param name="nIndex">The index of the the input parameter</param>
        /// <param name="flags">The flags belonging to the indexns box.</param>
        /// <remarks>The input of the box is relevant in conjunction with the Boxtype. If this is a jump-call the input refers to a jumplabel.
        /// Normally, when the inputs are flagged (e.g. 'negated'), the output of the box may no longer be later manipulated by flags.</remarks>
        public void SetInputFlag(int nIndex, IFlags2 flags)
        {
            if (_inputFlags == null)
            {
                bool needsInputFlags = flags != null && (flags.Modifier != FlagsModifier.None || flags.Ftrig || flags.Rtrig);
                if (needsInputFlags)
                {
                    if (Common.NewSemantics)
                    {
                        _inputFlags = new LList<IFlags3>();
                        while (_inputFlags.Count < _inputItems.Count)
                        {
                            _inputFlags.Add(new Flags());
                        }
                    }
                }
            }
            if (_inputFlags != null)
            {
                Flags fTemp = new Flags();
                if (flags != null)
                {
                    fTemp.CopyFrom(flags);
                    _inputFlags[nIndex] = fTemp;
                }
            }
        }

        /// <summary>
        /// Replaces an input with another input.
        /// </summary>
        /// <param name="nIndex">The index to replace.</param>
        /// <param name="ibt">The <see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> to replace the index.</param>
        public void ReplaceInput(int nIndex, IBoxTree ibt)
        {
            if (nIndex >= _inputItems.Count)
                throw new ArgumentOutOfRangeException("nIndex");
            _inputItems.RemoveAt(nIndex);
            _inputItems.Insert(nIndex, ibt);
        }

        /// <summary>
        /// Gets or sets the ST-snippet.
        /// </summary>
        /// <value>The ST snippet of the box.</value>
        public ISTSnippet STSnippet
        {
            get { return _stSnippet; }
            set { _stSnippet = value; }
        }

        /// <summary>
        /// Gets a flag indicating whether the box provides an ST snippet (typically, because it's an Execute box)
        /// </summary>
        public bool ProvidesSTSnippet
        {
            get
            {
                return string.Equals(_stBoxType, "execute", StringComparison.OrdinalIgnoreCase);
            }
        } // ProvidesSTSnippet


        /// <summary>
        ///  Try to determine a scanned ST snippet while exporting.
        /// </summary>
        /// <param name="impl"></param>
        /// <returns></returns>
        public string GetLanguageModelSnippet(INWLImplementationObject impl)
        {
            LStringBuilder lsb = new LStringBuilder();
            new NWLLanguageSnippetProvider(lsb, this, null, -1, impl, true, true, true, true, false, false);
            return lsb.ToString();
        }

        /// <summary>
        /// Gets the output index of the connection which is the value to return if the box is returned from conversion operator
        /// </summary>
        /// <value>The output index of the main output or <c>null</c> if the box is not a return value from a conversion operator.</value>
        public Nullable<int> MainOutputIndex
        {
            get 
            {
                return Common.GetBoxMainOutputIndex(this);
            } 
        }

        /// <summary>
        /// Gets the input index of the connection which is the value to be converted if the box is an argument of a conversion operator.
        /// </summary>
        /// <value>The input index of the main input or <c>null</c> if the box has no inputs.</value>
        public Nullable<int> MainInputIndex
        {
            get 
            {
                int nIndex = 0;
                if (InputItemList.Length == 0)
                    return null;
                for (int i = 0; i < InputItemList.Length; i++)
                {
                    IBoxTreeBox bb = null;
                    IBoxTree ibtList = InputItemList[i];
                    if (ibtList is IBoxTreeBox)
                        bb = ibtList as IBoxTreeBox;
                    else if ((ibtList is IBoxTreeAssign) && ((IBoxTreeAssign)ibtList).RValue is IBoxTreeBox)
                        bb = ((IBoxTreeAssign)ibtList).RValue as IBoxTreeBox;
                    else if (ibtList is IBoxTreeDemux)
                        return i;
                    if (bb != null)
                    {
                        for (int k = 0; k < bb.Outputs.List.Length; k++)
                        {
                            if (bb.Outputs.List[k] == null)
                                return i;
                        }
                    }
                }
                return nIndex;
            } 
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the box contains extensible inputs (typically, because it's an Execute or STSnippet).
        /// </summary>
        /// <value><c>true</c> if the box has extensible inputs; otherwise, <c>false</c>.</value>
        public bool ContainsExtensibleInputs
        {
            get { return _bContainsExtensibleInputs; }
            set { _bContainsExtensibleInputs = value; }
        }

        bool IBoxTreeBox8.ProvidesSTSnippet
        {
            get
            {
                // a box also provides an ST snippet if it already holds one
                return _bProvidesSTSnippet || (_stSnippet != null);
            }
            set
            {
                _bProvidesSTSnippet = value;
            }
        }


        #endregion

        #region ToString

        /// <summary>
        /// Returns representation as string of the box.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder stb = new StringBuilder();
            if (this.Ordinary)
            {
                stb.Append("[" + this.BoxType);
                if (this.Instance?.OperandExpr?.Length > 0)
                {
                    stb.Append(String.Format(" ^{0}", this.Instance));
                }
                if (this._bEn.HasValue && this._bEn.Value && this._bEno.HasValue && this._bEno.Value)
                {
                    stb.Append(" ENENO");
                }
                else if (this._bEn.HasValue && this._bEn.Value)
                {
                    stb.Append(" EN");
                }
                else if (this._bEno.HasValue && this._bEno.Value)
                {
                    stb.Append(" ENO");
                }
                for (int i = 0; i < this.InputItemList.Length; i++)
                {
                    IBoxTree ibt = this.InputItemList[i];
                    String stName = String.Empty;
                    IFlags ifTemp = this.InputFlags[i];
                    if (i < this.InputParams.Names.Length)
                    {
                        stName = this.InputParams.Names[i];
                    }
                    stb.Append(String.Format(" In:{0}{1}:-{2}", ifTemp, stName, ibt));
                }
                for (int i = 0; i < this.Outputs.List.Length; i++)
                {
                    IOperand iop = this.Outputs.List[i];
                    String stNeg = (iop != null) ? "!" : String.Empty;
                    String stName = String.Empty;
                    if (i < this.OutputParams.Names.Length)
                    {
                        stName = this.OutputParams.Names[i];
                    }
                    stb.Append(String.Format(" Out:{0}:{1}{2}", stName, stNeg, iop));
                }
                stb.Append("]");
            }
            else if (this.BoxType.ToUpperInvariant() == "OR")
            {
                stb.Append("{{");
                String[] arString = new String[InputItemList.Length];
                for (int i = 0; i < InputItemList.Length; i++)
                {
                    String stInput = InputItemList[i].ToString();
                    if (!stInput.StartsWith("-"))
                        stInput = stInput.Insert(0, "-");
                    arString[i] = stInput; 
                }
                stb.Append(String.Join(",", arString));
                stb.Append("}}");
            }
            else if (this.BoxType.ToUpperInvariant() == "AND")
            {
                for (int i = 0; i < this.InputItemList.Length; i++)
                {
                    IBoxTree ibt = this.InputItemList[i];
                    stb.Append(String.Format("-{0}", ibt));
                }
            }
            return stb.ToString();
        }

        #endregion
	}

	#endregion


	#region BoxTreeAssign

	/// <summary>
	/// Represents an Assignment Box (with RValue and Outputs and the Flags for 'Negation', 'Edge evaluation', 'Set'/'Reset')
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}")]
	[TypeGuid("{9873C309-1F09-4ebf-9078-42D8057EF11B}")]
	[StorageVersion("3.3.0.0")]
	public class BoxTreeAssign : AbstractNWLItem, IBoxTreeAssign
	{
		/// <summary>
		///  RValue Tree-Element of the box.
		/// </summary>
        [DefaultSerialization("RValue")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		IBoxTree _ibtRValue;
		/// <summary>
		///  Output items of the box.
		/// </summary>
        [DefaultSerialization("OutputItems")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		OutputItemList _outputItemList = new OutputItemList();
		/// <summary>
		///  Flags of the box (like edge evaluation ...)
		/// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		Flags _flags = new Flags();

		#region internal

		/// <summary>
		/// Default c'tor
		/// </summary>
		public BoxTreeAssign()
		{
		}
		#endregion

		#region Properties
        /// <summary>
        /// Gets or sets the r-value tree-element of the box.
        /// </summary>
		public IBoxTree RValue
		{
			get { return this._ibtRValue; }
			set { this._ibtRValue = value; }
		}

		/// <summary>
        /// Gets the output items (see <see cref="BoxTreeBox.Outputs"/>) of the box.
        /// </summary>
		public IOutputItemList Outputs { get { return this._outputItemList; } }

		#endregion

		#region IBoxTree Members

		/// <summary>
		/// Returns false since boxes are not contained in local variables
		/// </summary>
		public bool IsOperand()
		{
			return false; // boxes are not contained in local variables
		}

        /// <summary>
        /// Gets the flags of the box.
        /// </summary>
        /// <value>A <see cref="T:PELTELOR.ElreVia.NWLObject.IFlags"/> reference with box-specific flags.</value>
        public IFlags Flags { get { return this._flags; } }

		/// <summary>
		/// Calls the visit method.
		/// </summary>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			ibtv.VisitAssign(this);
		}


		/// <summary>
		/// Clears all the id's of the Boxtree itself and all its underlying structures.
		/// </summary>
		public void ClearID()
		{
			this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}

		/// <summary>
		/// [Internal use only!]Sets the InputTree element at the specified Index.
		/// </summary>
		public void SetInputTree(int iIndex, IBoxTree ibtTree)
		{
			this.RValue = ibtTree;
		}

		#endregion

		#region ToString

		/// <summary>
		/// Returns representation as string of the assing box.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder stb = new StringBuilder();
			string stPrefix = (RValue == null) ? String.Empty : 
													((RValue is IBoxTreeBox8 && !((IBoxTreeBox8)RValue).Ordinary && ((IBoxTreeBox8)RValue).BoxType.ToUpperInvariant() == "AND") || RValue is IBoxTreeTerminator) ? String.Empty : "-";
			if (RValue != null)
				stb.Append(String.Format("{0}{1}", stPrefix, RValue));
			if (Outputs.List.Length > 0)
			{
				stb.Append("-");
				IOperand iop = Outputs.List[0];
				if (iop.Flags.Jump)
					stb.Append(String.Format(">{0}", iop));
				else if (iop.Flags.Return)
				{
					if ((iop.Flags as IFlags2).Negation2)
						stb.Append("<!RETURN>");
					else
						stb.Append("<RETURN>");
				}
				else if (iop.Type == "BOOL")
					stb.Append(String.Format("({0})", iop));
				else
					stb.Append(String.Format("!{0}", iop));
			}
			return stb.ToString();
		}
		#endregion
	}

	#endregion

	#region BoxTreeTerminator

	/// <summary>
	/// Represents a terminator in the boxtree, only existing within a network and is considered an IBoxTree itself
	/// </summary>
	/// <seealso cref="T:PELTELOR.ElreVia.NWLObject.IBoxTreeTerminator"/>
	[DebuggerDisplay("{ToString(),nq}")]
	[TypeGuid("{5F9848D3-568D-4CC5-9E31-8E28E9607FF1}")]
    [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
    public class BoxTreeTerminator : AbstractNWLItem, IBoxTreeTerminator
	{
        /// <summary>
        /// Input Pin for the terminator.
        /// </summary>
        [DefaultSerialization("Input")]
        [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        IBoxTree _ibtInput;
        /// <summary>
        /// Flags on the input pin, just like for an assignment..
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        Flags _flags = new Flags();

		#region Properties

		/// <summary>
		/// Gets the input tree-element (value for which output is calculated) of the terminator.
		/// </summary>
		public IBoxTree Input
		{
			get { return _ibtInput; }
		}

		#endregion

		#region internal

		/// <summary>
		/// Default c'tor
		/// </summary>
		public BoxTreeTerminator()
		{
		}

		#endregion

		#region IBoxTree Members

		/// <summary>
		/// Returns false since terminators are not contained in local variables
		/// </summary>
		public bool IsOperand()
		{
			return false; // terminators are not contained in local variables
		}


		/// <summary>
		/// Gets the flags of the terminator box.
		/// </summary>
		/// <value>A <see cref="T:PELTELOR.ElreVia.NWLObject.IFlags"/> reference with box-specific flags.</value>
		/// <remarks>Flags of a terminator are only used to render the terminator in a network editor differently (e.g. if a negated output is wired 
		/// as an assignment).</remarks>
		public IFlags Flags
		{
			get { return _flags; }
		}


		/// <summary>
		/// Calls the visit method.
		/// </summary>
		public void Visit(IBoxTreeVisitor ibtv)
		{
			IBoxTreeVisitor3 v3 = ibtv as IBoxTreeVisitor3;
			if (v3 != null)
			{
				v3.Visit(this);
			}
		}

		/// <summary>
		/// Clears all the id's of the Boxtree itself and all its underlying structures.
		/// </summary>
		public void ClearID()
		{
			this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
		}

		/// <summary>
		/// [Internal use only!]Sets the InputTree element at the specified Index.
		/// </summary>
		/// <param name="iIndex">The index to set the InputTree node</param>
		/// <param name="ibtTree">The <see cref="T:PELTELOR.ElreVia.NWLObject.IBoxTree"/> to set.</param>
		public void SetInputTree(int iIndex, IBoxTree ibtTree)
		{
			this._ibtInput = ibtTree;
		}

		#endregion

		#region ToString

		/// <summary>
		/// Returns representation as string of the terminator.
		/// </summary>
		/// <returns>Returns the representation as string of the terminator.</returns>
		public override string ToString()
		{
			return String.Empty;
		}

		#endregion

	}

	#endregion


	#region ParamList

	/// <summary>
	/// The Parameter list has a pair list of strings (names) and string (types) and has a last typed value constraint. 
	/// </summary>
	[TypeGuid("{71496971-9E0C-4677-A832-B9583B571130}")]
	[StorageVersion("3.3.0.0")]
	public class ParamList : GenericObject2, IParamList
	{
		#region Member Variables
		/// <summary>
        /// Input/Output boxparameter names as in function prototype
        /// </summary>
        [DefaultSerialization("Names")] 
        [StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")] 
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		LList<string> _names = new LList<string>();

		/// <summary>
        /// Input/Output boxparameter types as in function prototype
        /// </summary>
        [DefaultSerialization("Types")] 
        [StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")] 
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		LList<string> _types = new LList<string>();
		#endregion

		#region Properties
		/// <summary>
		/// Gets all paramater names.
		/// </summary>
		/// <value>All paramater names.</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
		public string[] Names
		{
			get { return _names.ToArray(); }
		}

		/// <summary>
		/// Gets all parameter types.
		/// </summary>
		/// <value>All parameter types.</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
		public string[] Types
		{
			get { return _types.ToArray(); }
		}
		#endregion

		#region internal

		/// <summary>
		/// Used for serialization only
		/// </summary>
		public ParamList()
		{
		}
		#endregion

		#region Methods
        /// <summary>
        /// Sets the type for the parameter <paramref name="st"/>.
        /// </summary>
        /// <param name="st">The parameter to set the type.</param>
        /// <param name="stType">The type for the parameter <paramref name="st"/></param>
        /// <returns>
        /// <c>True</c> if success; otherwise the parameter name doesn't exists and the type couldn't be set.
        /// </returns>
		public bool SetType(String st, String stType)
		{
			for (int i = 0; i < _names.Count; i++)
			{
				if (_names[i].ToLowerInvariant() == st.ToLowerInvariant())
				{
					while (_types.Count <= i)
					{
						_types.Add(null);
					}
					_types[i] = stType;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Appends a param value.
		/// </summary>
		/// <param name="st">The value to append.</param>
		/// <param name="stType">The type for <paramref name="st"/>.</param>
		/// <remarks>
        /// <para>If previous values of 'Typs' exist, these are kept too.</para></remarks>
		public void AppendParam(String st, String stType)
		{
			_names.Add(st);
			while (_types.Count < _names.Count)
			{
				_types.Add(null);
			}
			_types[_names.Count - 1] = stType;
		}

		/// <summary>
		/// Inserts a param value at the specified index.
		/// </summary>
		/// <param name="i">The index the param should be inserted.</param>
		/// <param name="st">The param value to insert.</param>
		/// <param name="stType">The type for <paramref name="st"/> to insert.</param>
		public void InsertParam(int i, String st, String stType)
		{
			while (_names.Count < i)
			{
				_names.Add(null); 
			}
			_names.Insert(i, st);
			while (_types.Count < i)
			{
				_types.Add(null); 
			}
			_types.Insert(i, stType);
		}

		/// <summary>
		/// Removes the param value at the specified index.
		/// </summary>
		/// <param name="i">The index of the param value to remove.</param>
		public void RemoveParam(int i)
		{
			_names.RemoveAt(i);
			_types.RemoveAt(i);
		}
		#endregion
	}
	#endregion

	#region OutputItemList

	/// <summary>
	/// The output item list is a valve of sequential linvked list of output items and is contained per box. If an element is not set the list entry is null. 
	/// </summary>
	[TypeGuid("{F40D3E09-C02C-4522-A88C-DAC23558CFC4}")]
	[StorageVersion("3.3.0.0")]
	public class OutputItemList : GenericObject2, IOutputItemList
	{
		#region Member Variables

		/// <summary>
        /// The <see cref="OutputItemList"/> contains the output of a box.
        /// </summary>		
        [DefaultSerialization("OutputItems")] 
        [StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")] 
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
		LList<IOperand> _outputItems = new LList<IOperand>();

		#endregion

		#region internal

		/// <summary>
		/// Used for serialization only
		/// </summary>
		public OutputItemList()
		{
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the list of the complete output items of a box.
		/// </summary>
		/// <value>the list of the complete output items of a box</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Required by interface")]
		public IOperand[] List { get { return _outputItems.ToArray(); } }
		#endregion
		
		#region Methods

		/// <summary>
		/// Appends an output value at the end.
		/// </summary>
		/// <param name="iop">The <see cref="T:PELTELOR.ElreVia.NWLObject.IOperand"/> value to append.</param>
		public void AppendOutputItem(IOperand iop)
		{
			_outputItems.Add(iop);
		}
		
		/// <summary>
		/// Inserts an output value at the specified index.
		/// </summary>
		/// <param name="i">The index to insert the output value.</param>
		/// <param name="iop">The <see cref="T:PELTELOR.ElreVia.NWLObject.IOperand"/> value to insert.</param>
		public void InsertOutputItem(int i,IOperand iop)
		{
			_outputItems.Insert(i,iop);
		}
		
		/// <summary>
		/// Removes an output value at the specified index.
		/// </summary>
		/// <param name="i">The index of the output value to remove.</param>
		public void RemoveOutputItem(int i)
		{
			_outputItems.RemoveAt(i);
		}
		#endregion
	}
	#endregion

}
