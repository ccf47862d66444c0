using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This class implements a box tree visitor. Its Result property returns true,
	/// if the visited tree can be converted into a network with IL instructions
	/// </summary>
	public class BoxTreeCanConvertIL : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
	{
		private bool _bResult;
		private System.Guid _guidObject;

		/// <summary>
		/// Starts convertible; any visit that finds an unsupported construct clears the flag, and
		/// later visits return at once, so one failure decides the whole tree.
		/// </summary>
		public BoxTreeCanConvertIL(System.Guid guidObject)
		{
			_bResult = true;
			_guidObject = guidObject;
		}

		/// <summary>
		/// This function checks, whether a IBoxTree object can be inlined if it has to be negated.
		/// This is only possible, if the IBoxTree object is no box.
		/// </summary>
		/// <param name="ibt">A Box tree object</param>
		private bool CanInlineNegate(IBoxTree ibt)
		{
			// Operands and assigns can always take their negation as an N-suffixed instruction or
			// a trailing NOT, so they never block conversion.
			if (ibt is IBoxTreeOperand)
				return true;

			if (ibt is IBoxTreeAssign)
				return true;

			if (ibt is IBoxTreeBox)
			{
				IBoxTreeBox ibtb = ibt as IBoxTreeBox;
				IBoxTree[] ibta = ibtb.InputItemList;
				IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
				bool bIsBoolean = true;
				// Only operator-like calls are checked; other boxes load their inputs through
				// separate stores, where a negation becomes STN.
				if (Common.OperatorLikeCall(ibtb))
				{
					Operator operator_ = Common.GetOperator(ibtb.BoxType);
					// Only AND, OR and XOR have ANDN, ORN and XORN forms that absorb a negated
					// operand; for other operators a negated second or later input cannot be
					// written inline.
					bIsBoolean = ((operator_ == Operator.and) || (operator_ == Operator.or) || (operator_ == Operator.xor));

					// Starts at 1 because the first input is loaded into the accumulator with LD
					// or LDN, where a negation is always expressible.
					for (int i = 1; i < ibta.Length; i++)
					{
						if (ibta[i].Flags is IFlags2)
						{
							// Recurses so a negation nested deeper in the input chain is found as
							// well.
							if (((((ibta[i].Flags as IFlags2).Negation2)
								|| ((ibtb6 != null) && ibtb6.InputFlags[i].Negation2)) && (!bIsBoolean))
								|| (!CanInlineNegate(ibta[i])))
								return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// This function implements the visitor for boxes
		/// </summary>
		/// <param name="ibtb">IBoxTreeObject</param>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (!_bResult)			// if someone has determined, that the IBoxTree cannot be converted, 
				return;				// then this function will not be processed

			if ((ibtb.Flags.Rtrig)			// Neither an output r nor an output f trigger
				|| (ibtb.Flags.Ftrig))		// is possible in IL
			{
				_bResult = false;
				return;
			}
			// A function or method call has only one result to put back into the accumulator, so
			// more than one output cannot be expressed.
			if ((ibtb.CallType == Operator.functioncall) || (ibtb.CallType == Operator.methodcall))
				if (ibtb.Outputs.List.Length > 1)
				{
					_bResult = false;
					return;
				}

			if ((ibtb.Instance != null) && (ibtb.Instance.OperandExpr != null))
			{
				ILanguageModelManager ilmm = APEnvironment.LanguageModelMgr;
				IPreCompileContext ipcc;
				// An instance expression that does not resolve to a typed identifier in the
				// object's precompile context cannot be emitted as a CAL target.
				ilmm.FindSignature(_guidObject, out ipcc);
				IIdentifierInfo[] iii = ipcc.GetIdentifierInfo(_guidObject, ibtb.Instance.OperandExpr);
				// Empty info or a first entry without a type counts as unresolved.
				if ((iii == null) || (iii.Length == 0) || ((iii.Length != 0) && (iii[0].Type == null)))
				{
					_bResult = false;
					return;
				}

			}
			// The ENO value is read but not used here; only an enable input makes the box
			// unconvertible.
			bool bEN = Common.GetEnByPropertyOrParam(ibtb);
			Common.GetEnoByPropertyOrParam(ibtb);
			if (bEN)
			{
				_bResult = false;
				return;
			}

			IBoxTree[] ibta = ibtb.InputItemList;
			IOperand[] ioa = ibtb.Outputs.List;
			for (int i = 0; i < ioa.Length; i++)
			{
				if (ioa[i] != null)
				{
					if ((ioa[i].Flags.Rtrig) || (ioa[i].Flags.Ftrig))
					{
						_bResult = false;
						return;
					}
				}
			}
			if (!CanInlineNegate(ibtb))
			{
				_bResult = false;
				return;
			}

			// Cast without a null check: every box reaching this loop is expected to implement
			// IBoxTreeBox6, otherwise a NullReferenceException follows.
			IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
			for (int i = 0; i < ibta.Length; i++)
			{
				if ((ibtb6.InputFlags[i].Rtrig) || (ibtb6.InputFlags[i].Ftrig))		// Neither an input p or n	
				{																		// transition is possible in IL
					_bResult = false;
					return;
				}
				// Each input is checked before the next, so the first unconvertible input stops
				// the scan.
				ibta[i].Visit(this);
			}
		}

		/// <summary>
		/// This function implements the visitor for operands
		/// </summary>
		/// <param name="ibto">IBoxTreeOperand Object</param>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (!_bResult)			// if someone has determined, that the IBoxTree cannot be converted, 
				return;				// then this function will not be processed
			if ((ibto.Flags.Rtrig)			// Neither an input p or n	
				|| (ibto.Flags.Ftrig))		// transition is possible in IL
			{
				_bResult = false;
				return;
			}
		}

		/// <summary>
		/// This function implements the visitor for assigns
		/// </summary>
		/// <param name="ibta">IBoxTreeAssign Object</param>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (!_bResult)			// if someone has determined, that the IBoxTree cannot be converted, 
				return;				// then this function will not be processed
			if ((ibta.Flags.Rtrig) // Neither an r or f 
				|| (ibta.Flags.Ftrig)) // transition is possible in IL
			{
				_bResult = false;
				return;
			}
			IOperand[] ioa = ibta.Outputs.List;
			for (int i = 0; i < ioa.Length; i++)
			{
				if (ioa[i] != null)
				{
					if ((ioa[i].Flags.Rtrig) || (ioa[i].Flags.Ftrig))
					{
						_bResult = false;
						return;
					}
				}
			}
			ibta.RValue.Visit(this);
		}


		/// <summary>
		/// This property returns true, if the visited box can be converted into a network of IL operators
		/// </summary>
		public bool Result
		{
			get { return _bResult; }
		}

		/// <summary>
		/// This function implements the visitor for the demux
		/// </summary>
		/// <param name="ibtdm"></param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// Demux, mux and parallel branches have no IL form, so any of them rejects the whole
			// tree.
			_bResult = false;
		}

		/// <summary>
		/// This function implements the visitor for mux
		/// </summary>
		/// <param name="ibtm"></param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
			_bResult = false;
		}

		// This function has only to be public, not to be implemented
		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			_bResult = false;
		}
	}


	/// <summary>
	/// This implements the IBoxTreeVisitor that converts a box tree into IL lines
	/// </summary>
	public class BoxTreeILConverter : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
	{
		// The network to which the IL statements have to be appended
		private INetworkWithIL _inwil;

		// If a network is created for an operator-like call, a local
		// network is created and filled with the statements.
		// At the end, the statements are moved to this local mechanism
		private INetworkWithIL _inwilLocal;

		// This attribute indocates, that the visitor is in the top level of
		// the box tree or not
		private bool _bTopLevel;

		// This value is needed for operator-like call of functions with at least 2 inputs
		// for each input expect the first one new semantics requires a own negation instruction
		// of the input was negated (standard behavior is in input pin of box)
		private bool _bInputOfTheBoxIsNegated; 

		// This is the operator
		private string _stOperator = "LD";

		// This is the prefix
		private string _stPrefix = "";

		// If this converter is at the point of convertin an operand and a call statement
		// had been appended already, the ID of this call can be stored in this value. If
		// this is not -1, the first appending of the operand yields using this value and then
		// it is set to -1 again immediately.
		private long _lIDFunction = -1;

		/// <summary>
		/// constructor of the IL COnverter vor boxtrees
		/// </summary>
		/// <param name="inwil">The INetworkWithIL to which the IL can be appended</param>
		public BoxTreeILConverter(INetworkWithIL inwil)
		{
			// Local and target network start as the same object; only operator-like calls swap in
			// a temporary local network.
			_inwil = inwil;
			_inwilLocal = inwil;
			_bTopLevel = true;
		}

		/// <summary>
		/// This function implements the visitor for boxes
		/// </summary>
		/// <param name="ibtb">IBoxTreeObject</param>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] ibta = ibtb.InputItemList;
			IOperand[] ioa = ibtb.Outputs.List;
			string[] stia = ibtb.InputParams.Names;
			string[] stoa = ibtb.OutputParams.Names;
			// The top-level flag is saved before clearing it, because only nested calls must
			// reload their result into the accumulator afterwards.
			bool bLastTopLevel = _bTopLevel;
			_bTopLevel = false;

			// Determine, whether the function is an instance call or an operator-like-call
			bool bInstanceCall = (ibtb.Instance.OperandExpr != null) && (ibtb.Instance.OperandExpr != "");
			bool bNegated = false;
			switch (ibtb.CallType)
			{
				case Operator.call:
				case Operator.mux:
				case Operator.demux:
					{
						IILStatement iis;
						string stOldOperator = _stOperator;
						string stOldPrefix = _stPrefix;
						// Records which inputs were already stored before the call; those are
						// skipped when the parameter list is written.
						bool[] ba = new bool[ibta.Length];

						// The first phase contains the assignments of the inputs
						// If the input is an operand, no assignment is neccessary (except, the
						// operand is negated- than the contents of the accumulator have to be negated)
						for (int i = 0; i < ibta.Length; i++)
						{
							bool bInputNegated = (ibtb as IBoxTreeBox6).InputFlags[i].Negation2;
							bool bOperandNegated = ibta[i].IsOperand() && (ibta[i].Flags as IFlags2).Negation2;
							// Non-operand inputs, and operands carrying any negation, are
							// evaluated first and stored into the box parameter, since the call
							// parameter list can only take a plain operand.
							if ((!ibta[i].IsOperand()) | bInputNegated | bOperandNegated)
							{
								ba[i] = true;
								_stOperator = "LD";
								_stPrefix = "";
								INetworkWithIL inwilLast = _inwilLocal;
								// The nested expression is written straight into the target
								// network so its LD/ST lines come before the CAL line.
								_inwilLocal = _inwil;
								ibta[i].Visit(this);
								_inwilLocal = inwilLast;
								iis = new ILStatement();
								iis.Id = -1;
								if (bInputNegated)
								{
									// A negated input pin is handled by storing the inverted
									// accumulator.
									iis.Operator = "STN";
								}
								else
								{
									iis.Operator = "ST";
								}
								iis.PreFix = "";
								iis.Operand = new Operand();
								iis.PostFix = "";
								if (bInstanceCall)
								{
									iis.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stia[i];
								}
								else
								{
									iis.Operand.OperandExpr = ibtb.BoxType + "." + stia[i];
								}
								_inwil.AppendILLine(iis);
							}
							else
							{
								ba[i] = false;
							}
						}

						// The 2nd phase is the call phase
						iis = new ILStatement();
						iis.Id = -1;
						iis.Operator = "CAL";
						iis.PreFix = "";
						if (bInstanceCall)
						{
							iis.Operand = (IOperand)((GenericObject)ibtb.Instance).Clone();
							if (ibtb.CallType == Operator.call)			// if there is a FB Instanz Call, then the Instance may consist
							{											// of more than only one part
								// Keeps only the suffix from the last dot, dot included; for box
								// type "A.B.C" the text ".C" is appended to the instance
								// expression.
								iis.Operand.OperandExpr += ibtb.BoxType.Substring(ibtb.BoxType.LastIndexOf('.'));		// only the part after the last dot is valid
							}
						}
						else
						{
							iis.Operand = new Operand();
							iis.Operand.OperandExpr = ibtb.BoxType;
							iis.Operand.Id = ibtb.Id;
						}
						iis.PostFix = "(";
						_inwil.AppendILLine(iis);

						// This is the determination phase. here the inputparameters are assigned
						for (int i = 0; i < ibta.Length; i++)
						{
							if (!ba[i])
							{
								INetworkWithIL inwilLast = _inwilLocal;				// Flatten Boxtree
								_stOperator = stia[i];
								_stPrefix = ":=";
								_inwilLocal = _inwil;
								ibta[i].Visit(this);
								_inwilLocal = inwilLast;
								// The last appended line is the parameter just written; it gets
								// the "," separator.
								iis = _inwil.GetILLine(_inwil.ILLineCount - 1);
								iis.PostFix = ",";
							}
						}

						int iPOU = -1;				// This value contains the index in the outparams list 
						// wuith the key "POU". This parameter is only there if there is
						// a FB call of a POU
						for (int i = 0; i < ioa.Length; i++)
						{
							if (ioa[i] != null)
							{
								// A negated output is skipped because the negation belongs to the
								// input that follows.
								if (!(ioa[i].Flags as IFlags2).Negation2)
								{	// no stored negation, because if the output is negated, then the input 
									//"before" was negated
									if ((!(ioa[i].Flags as IFlags2).Set2) &&		// if the parameter is not
										(ioa[i].OperandExpr.Trim().Length != 0))		// a not set parameter
									{
										iis = new ILStatement();
										iis.Id = -1;
										iis.Operator = stoa[i];
										iis.PreFix = "=>";
										iis.PostFix = ",";
										iis.Operand = (IOperand)((GenericObject)ioa[i]).Clone();
										_inwil.AppendILLine(iis);
									}
								}
							}
							else
							{
								// A null output slot marks the POU result parameter; its index
								// selects what is loaded after the call.
								iPOU = i;
							}
						}
						// Closes the parameter list: a trailing "," becomes ")", and a bare "("
						// with no parameters becomes "()".
						if (_inwil.ILLineCount > 0)
						{
							iis = _inwil.GetILLine(_inwil.ILLineCount - 1);
							if ((iis.PostFix == ","))
							{
								iis.PostFix = ")";
							}
							else
								if (iis.PostFix == "(")
								{
									iis.PostFix = "()";
								}
						}


						// Inside an expression the call result must be loaded back with the
						// operator and prefix of the surrounding context; at top level the
						// accumulator is just reset to LD.
						if (!bLastTopLevel)
						{
							iis = new ILStatement();
							iis.Id = -1;
							iis.Operator = stOldOperator;
							iis.PreFix = stOldPrefix;
							// Only with an empty prefix can the negation be folded into LDN, ANDN,
							// ORN or XORN; bNegated prevents a second NOT at the end.
							if ((stOldPrefix == "") &&				// if the box is dereferenced and
								(ibtb.Flags as IFlags2).Negation2)			// the result of the box will be negated
							{
								if (stOldOperator == "LD")
								{
									iis.Operator = "LDN";
									bNegated = true;
								}
								else if (stOldOperator == "AND")
								{
									iis.Operator = "ANDN";
									bNegated = true;
								}
								else if (stOldOperator == "OR")
								{
									iis.Operator = "ORN";
									bNegated = true;
								}
								else if (stOldOperator == "XOR")
								{
									iis.Operator = "XORN";
									bNegated = true;
								}
							}
							iis.Operand = new Operand();
							iis.PostFix = "";

							// The new load statement contains the operator that has to be used to load the result.
							// The third phase loads the load statement with the result value selector.
							// if this box is not a FB and has no result value, then the non result value is used
							// (in many cases, such a box is an action within a sequential network and after this 
							// box, the result value of the action is used.)
							if (iPOU == -1)			// this is the expected case
							{
								iis.Operand.OperandExpr = "TRUE";
							}
							else
							{
								if (bInstanceCall)
								{
									iis.Operand.OperandExpr = ibtb.Instance.OperandExpr + "." + stoa[iPOU];
								}
								else
								{
									iis.Operand.OperandExpr = ibtb.BoxType + "." + stoa[iPOU];
								}
							}
							_inwilLocal.AppendILLine(iis);
						}
						else
						{
							_stOperator = "LD";
							_stPrefix = "";
						}
						break;
					}
				default:            // Operator-Like-call, like and or xor...
					{
						string st = "";
						INetworkWithIL inwilLast = _inwilLocal;
						// Input instructions are collected in a fresh network and copied to the
						// enclosing one at the end, so nested operator calls keep their order.
						_inwilLocal = new Network();

						// Only in case of and and or, the operator of the calls in the network
						// have to be stored. Because we cannot change the enumeration Operator,
						// we have to compare two strings.
						if ((ibtb.BoxType.ToUpperInvariant().Trim() == "AND") || ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
						{
							st = ibtb.BoxType;
						}
						for (int i = 0; i < ibta.Length; i++)
						{
							bool bLastInputFlagNegation = (ibtb as IBoxTreeBox6).InputFlags[i].Negation2;
							bool bIsBox = false;
							// Input 0 is loaded with the inherited operator; from input 1 on, the
							// box type, or instance plus member, becomes the instruction.
							if (i != 0)		// The first input contains the not accu yet
							{
								if (i == 1)					// the second input contains the last element, for which the complete
								{							// selection of this element and the operator must be stored in the 
									if (bInstanceCall)		// stack variables
									{
										// IndexOf is used here (first dot), unlike the LastIndexOf
										// in the call branch.
										_stOperator = ibtb.Instance.OperandExpr + ibtb.BoxType.Substring(ibtb.BoxType.IndexOf('.'));
									}
									else
									{
										_stOperator = ibtb.BoxType;
										if ((ibtb.CallType == Operator.functioncall) && (ibta[i].IsOperand()))
										{
											// When a function's second input is a plain operand,
											// its line carries the function box Id; it is reset to
											// -1 right after the visit so only that line gets it.
											_lIDFunction = ibtb.Id;
										}

									}
								}
								else
								{
									_stOperator = st;		// 3rd input contains the element, append log (or / and)
								}
								if (!ibta[i].IsOperand())
								{
									IBoxTreeBox ibtbTest = ibta[i] as IBoxTreeBox;
									// A nested expression is wrapped in "(" ... ")" unless it is a
									// call, mux or demux, which write their own lines and reload
									// the result.
									if ((ibtbTest == null) || ((ibtbTest.CallType != Operator.demux) && (ibtbTest.CallType != Operator.mux) && (ibtbTest.CallType != Operator.call)))
									{
										_stPrefix = "(";
										bIsBox = true;
									}
									else
									{
										_stPrefix = "";
									}
								}
								else
								{
									_stPrefix = "";
								}
							}
							// The flag is consumed and cleared by the next operand visit, which
							// combines it with the operand's own negation.
							if ((bLastInputFlagNegation) && (i > 0) && (ibta[i].IsOperand()))		// in case of shared operand-like call, the negation 
							{																		// has to be done after the shared operator has been stored
								_bInputOfTheBoxIsNegated = true;
							}
							ibta[i].Visit(this);					// visit the element
							_lIDFunction = -1;
							if (bIsBox)								// if the current element was a box, append closing parantheses
							{
								IILStatement iis = new ILStatement();
								iis.Id = -1;
								iis.Operator = "";
								iis.PreFix = ")";
								iis.Operand = new Operand();
								iis.Operand.OperandExpr = "";
								_inwilLocal.AppendILLine(iis);
							}
							// A negated first input is not folded into LD; the NOT comes after the
							// input and after any closing parenthesis.
							if ((bLastInputFlagNegation) && (i == 0))	// negation of the first input
							{										// negation has to be done after closing par.
								Negation();
							}
							if ((i > 0) && (i < (ibta.Length - 1)) && (st == ""))
							{									// For all sub-operator-like-calls, a post-fix "," is added
								// The index taken from the target network's count is used on the
								// local network; the bound check keeps that index in range.
								if ((_inwil.ILLineCount > 0) && (_inwilLocal.ILLineCount > (_inwil.ILLineCount - 1)))
								{
									_inwilLocal.GetILLine(_inwil.ILLineCount - 1).PostFix = ",";
								}
							}
						}
						// Zero or one input: the operator is emitted without an operand; with one
						// input the preceding LD has already loaded it, e.g. LD x then NOT.
						if (ibta.Length == 0)
						{
							IILStatement iis = new ILStatement();
							iis.Id = -1;
							iis.Operator = ibtb.BoxType;
							iis.Operand = new Operand();
							iis.Operand.OperandExpr = "";
							_inwilLocal.AppendILLine(iis);
						}
						else if (ibta.Length == 1)			// Only one input, network with IL can only contains operator-like-calls with 0 or 2 
						{									// inputs: So an 0 operand statement is appended (for NOT)
							IILStatement iis = new ILStatement();
							iis.Id = -1;
							iis.Operator = ibtb.BoxType;
							iis.Operand = new Operand();
							iis.Operand.OperandExpr = "";
							_inwilLocal.AppendILLine(iis);
						}

						for (int i = 0; i < _inwilLocal.ILLineCount; i++)
						{
							inwilLast.AppendILLine(_inwilLocal.GetILLine(i));
						}
						_inwilLocal = inwilLast;
						break;
					}
			}
			// For boxes whose negation was not folded into a load, a trailing NOT inverts the
			// result.
			if ((ibtb.Flags as IFlags2).Negation2 && !bNegated)					// if the box contents had been appended to the top level
			{										// network, a possible negation of the box has to be appended
				Negation();
			}
		}

		/// <summary>
		/// This is the visitor for operands, it appends a IL line to the network
		/// </summary>
		/// <param name="ibto"></param>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			IILStatement ils = new ILStatement();
			_bTopLevel = false;
			ils.Id = -1;
			// A pending function Id is attached to this operand line only.
			if (_lIDFunction != -1)
			{
				ils.Id = _lIDFunction;
			}
			ils.Operator = _stOperator;									// The operator/instruction (LD, ST...)
			ils.PreFix = _stPrefix;										// Often ":=" or nothing for instructions like ST
			ils.PostFix = "";
			if (_stPrefix == "")
			{
				bool bNegate = false;
				// Operand and pin negations cancel in pairs: both negated gives the plain form,
				// exactly one gives the N form.
				if (((ibto.Operand.Flags as IFlags2).Negation2) && (_bInputOfTheBoxIsNegated))
				{
					bNegate = false;
				}
				else if ((!(ibto.Operand.Flags as IFlags2).Negation2) && (_bInputOfTheBoxIsNegated))
				{
					bNegate = true;
				}
				else if (((ibto.Operand.Flags as IFlags2).Negation2) && (!_bInputOfTheBoxIsNegated))
				{
					bNegate = true;
				}
				if ((_stOperator == "LD") && bNegate)
				{
					ils.Operator = "LDN";
				}
				else if ((_stOperator == "AND") && bNegate)
				{
					ils.Operator = "ANDN";
				}
				else if ((_stOperator == "OR") && bNegate)
				{
					ils.Operator = "ORN";
				}
				else if ((_stOperator == "XOR") && bNegate)
				{
					ils.Operator = "XORN";
				}
				_bInputOfTheBoxIsNegated = false;
			}
			ils.Operand = (IOperand)((GenericObject)ibto.Operand).Clone();
			_inwilLocal.AppendILLine(ils);
			// Inside "(" the operator has no N form, so a negated operand gets a separate NOT
			// after it.
			if ((_stPrefix == "(") && ((ibto.Operand.Flags as IFlags2).Negation2))
			{
				Negation();
			}
		}

		/// <summary>
		/// This is the visitor for assignments, it appends IL lines to the network depending on the outputs
		/// </summary>
		/// <param name="ibta"></param>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			bool bLast = _bTopLevel;						// Store whether the assign is done on the top level of the expression/graphics
			_bTopLevel = false;
			ibta.RValue.Visit(this);						// Tree traversal

			// With new semantics the result is negated before the stores in every case; otherwise
			// only at top level, and a nested assign negates again after the stores.
			if (Common.NewSemantics)
			{
				if ((ibta.Flags as IFlags2).Negation2)			// When the result is negated, because this assign is on the top level,
				{												// the network has to be negated.
					Negation();
				}
			}
			else 
			{
				if (bLast && (ibta.Flags as IFlags2).Negation2)			// When the result is negated, because this assign is on the top level,
				{												// the network has to be negated.
					Negation();
				}
			}
			foreach (IOperand ioLeft in ibta.Outputs.List)		// For all outputs...
			{
				IFlags2 iflags = ioLeft.Flags as IFlags2;
				IILStatement ils = new ILStatement();			// create a IL Line
				ils.Id = -1;
				ils.Operator = "ST";							// The instruction store
				ils.PreFix = "";								// The prefix is empty
				ils.PostFix = "";                               // Also the postfix...
				ils.Operand = (IOperand)((GenericObject)ioLeft).Clone();		// The target of the assignment
				// Jump, return, set and reset are checked in this order; the first match decides
				// the instruction, and STN applies only to a plain negated target.
				if (ioLeft.Flags.Jump)							// Is the target a jump?
				{
					if (!iflags.Negation2)
					{
						ils.Operator = "JMPC";
					}
					else
					{
						ils.Operator = "JMPCN";
					}
				}
				else if (iflags.Return)							// Is the target a return
				{
					if (!iflags.Negation2)
					{
						ils.Operator = "RETC";
					}
					else
					{
						ils.Operator = "RETCN";
					}
					// A return has no target, so the cloned operand text is cleared.
					ils.Operand.OperandExpr = "";				// ignore the target
				}
				else if (iflags.Set2)							// Is the target set
				{
					ils.Operator = "S";
				}
				else if (iflags.Reset)							// Is the target reset
				{
					ils.Operator = "R";
				}
				else if (iflags.Negation2)						// Is the target negated
				{
					ils.Operator = "STN";
				}
				_inwilLocal.AppendILLine(ils);					// Append the IL line
			}
			// After the stores the next operand starts a fresh load.
			_stOperator = "LD";									// Reload the accumulator with the target
			_stPrefix = "";

			if (!Common.NewSemantics && !bLast && (ibta.Flags as IFlags2).Negation2)			// When the assignment is negated but not on the top level, a new negation 
			{													// has to be appended.
				Negation();
			}
		}

		/// <summary>
		/// this function appends a negation
		/// </summary>
		public void Negation()
		{
			IILStatement ils = new ILStatement();
			ils.Id = -1;
			ils.Operator = "NOT";
			ils.PreFix = "";
			ils.PostFix = "";
			ils.Operand = new Operand();
			ils.Operand.OperandExpr = "";
			// The "__neg" comment tags NOT lines added by this converter for negation.
			ils.Operand.Comment = "__neg";

			_inwilLocal.AppendILLine(ils);			// Append the IL line
		}

		/// <summary>
		/// This function implements the visitor for the demux
		/// </summary>
		/// <param name="ibtdm"></param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// Callers are expected to run BoxTreeCanConvertIL first, which rejects demux.
			throw new Exception("Conversion is not implemented");			// This exception has to be catched at higher level
		}

		/// <summary>
		/// This function implements the visitor for mux
		/// </summary>
		/// <param name="ibtm"></param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// This function implements the visitor for the terminator.
		/// </summary>
		/// <param name="ibtt">The terminator object</param>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			// A terminator without input means an empty rung, so the accumulator is loaded with
			// TRUE.
			if (ibtt.Input == null)
			{
				IILStatement ils = new ILStatement();
				ils.Id = -1;
				ils.Operator = "LD";
				ils.PreFix = "";
				ils.PostFix = "";
				ils.Operand = new Operand();
				ils.Operand.OperandExpr = "TRUE";
				ils.Operand.Comment = "";
				_inwilLocal.AppendILLine(ils);
			}
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
		}
	}
}
