/*
 * Reads one section of 4-byte call-code instructions from the safety code reader and rebuilds it
 * as a list of networks, each holding at most one tree of operands, operator boxes, call boxes and
 * assign boxes. The instructions are replayed as a stack machine: operands and finished boxes go
 * on a tree stack, operators pop their inputs from it and push themselves back, and calls are
 * built on a separate box stack between CallBegin and CallEnd. A network head closes the current
 * network by taking its remaining tree and opens the next one, and the last network is closed
 * after the loop. The string, value, declaration and element-id table readers supply names,
 * constants, types and ids. The stack position manager is told the network number, the stack
 * positions and the operator inputs, and malformed sequences raise SafetyException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Keeps the readers it shares with its caller; Create consumes instructions from _scr, so the
	/// reader's position moves forward as a side effect.
	/// </summary>
	class FUPFromCallCodeBuilder
	{
		
		/// <summary>
		/// The constructor replaces this initial list with the caller's list, so finished networks
		/// are appended where the caller can see them.
		/// </summary>
		IList<INetwork> _networks = new LList<INetwork>();
		/// <summary>
		/// Used only to look up the declared data types of parameter names; Create makes its own
		/// helper for the section tag check.
		/// </summary>
		private SafetyCodeReaderHelper _scrHelper;
		private SafetyCodeReader _scr;
		private SafetyStringTableReader _sstr;
		private SafetyValueTableReader _svtr;
		private SafetyDeclarationTableReader _sdtr;
		/// <summary>
		/// Maps reader positions to stored element ids; Create sets its StartPos and asks it for
		/// the highest known id before it makes new ones.
		/// </summary>
		private SafetyElementIdTableReader _seir;
		/// <summary>
		/// Receives the current network number, the stack positions of variables and copies, and
		/// which box each operator input feeds.
		/// </summary>
		private StackPositionManager _spm;
		
		public FUPFromCallCodeBuilder(	IList<INetwork> networks,
										SafetyCodeReaderHelper scrHelper,
										SafetyCodeReader scr,
										SafetyStringTableReader sstr,
										SafetyValueTableReader svtr,
										SafetyDeclarationTableReader sdtr,
										SafetyElementIdTableReader seir,
										StackPositionManager spm)
		{
			_networks = networks;
			_scrHelper = scrHelper;
			_scr = scr;
			_sstr = sstr;
			_svtr = svtr;
			_sdtr = sdtr;
			_seir = seir;
			_spm = spm;
		}
		
		/// <summary>
		/// Reads exactly one call-code section from the reader's current position and leaves the
		/// reader after it, appending one network to _networks for each network head.
		/// </summary>
		public void Create()
		{
			// Set before the tag and size are read, so StartPos is the position of the section tag
			// itself.
			_seir.StartPos = _scr.Position;
			SafetyCodeReaderHelper scrHelpper = new SafetyCodeReaderHelper();
			
			int sectionID = _scr.ReadSectionTag();
			int sectionSize = _scr.ReadInt32();
			
			scrHelpper.CheckSectionTag(sectionID, CodeFormatSectionTags.InstCallCode);
			
			INetwork actNetwork = null;
			int fupNetwork = -1;
			
			Stack<IBoxTree> tree = new Stack<IBoxTree>();
			Stack<IBoxTreeBox> boxes = new Stack<IBoxTreeBox>();
			
			// For example, a size of 40 leaves 32 bytes, which is eight instructions read at data
			// = 0, 4, ..., 28.
			sectionSize -= 8; // rm 4 for codebytecount + 4 for sectiontag
			
			// New ids start above every id already in the table, so they cannot collide with
			// stored ones.
			long stackPosId = _seir.GetMaximumId() + 1;
			
			// Parse till the end of codebyte
			for (int data=0; data < sectionSize; data += 4)		// CALL Code Zeiger je 1 Instruktion 4byte ab
				
			{
				bool isOutCommented = false;
				// Ids are looked up before ReadCodeLine moves the reader: the code word's id is
				// stored at the instruction's position and the value's id at the next position.
				long codeLinePosId = _seir.TryGetElementId(_scr.Position);		// ID
				long valueLinePosId = _seir.TryGetElementId(_scr.Position + 1);	// Value

				// Missing ids are drawn from the counter in order, code id first; with a maximum
				// of 41, an instruction lacking both ids gets 42 and 43, and the next instruction
				// starts at 44.
				if (-1 == codeLinePosId)		// wenn keine ID
				{
					codeLinePosId = stackPosId++;
				}
				
				if (-1 == valueLinePosId)	// hoch zählen für nächste möglich ID
				{
					valueLinePosId = stackPosId++;
				}
				
				int nCodeLine;
				int nValueLine;
				
				_scr.ReadCodeLine(out nCodeLine, out nValueLine );
				
				// The code is shifted into the top byte of the value compared against
				// SafetyOpCodes; for example, a code of 0x12 becomes 0x12000000.
				SafetyOpCodes safetyOpCode = (SafetyOpCodes)((uint)nCodeLine << 24);
				
				if (SafetyDeclarationTableReader.bCheckForOutCommentedFlag((int)safetyOpCode))
				{
					isOutCommented = true;
				}
				// Once the flag is stripped, out-commented instructions are handled like any
				// others; only the network head reads isOutCommented.
				safetyOpCode = (SafetyOpCodes)SafetyDeclarationTableReader.nRemoveOutCommentedFlag((int)safetyOpCode);
				
				// No extra handling for empty network if not first network
				if( (uint)safetyOpCode != 0 && SafetyOpCodes.NetworkHead != safetyOpCode)
				{
					// Every opcode other than zero and NetworkHead needs an open network, so a
					// section that starts with anything else throws here.
					CheckNetworkAlreadyExists(actNetwork);
				}

				switch(safetyOpCode)
				{
					case SafetyOpCodes.EndOfCode:
						// EndOfCode is accepted only as the last instruction; with 32 instruction
						// bytes it must come at data 28.
						if(data != (sectionSize - 4))
						{
							throw new SafetyException(StringsSafety.InternalErrorOccured);
						}
						break;
					case SafetyOpCodes.NetworkHead:
						// Closing the previous network: its whole diagram must have reduced to at
						// most one tree, and two or more leftovers throw after the stack is
						// cleared.
						if(null != actNetwork)
						{
							if(tree.Count > 1)
							{
								tree.Clear();
								throw new SafetyException(StringsSafety.InternalErrorOccured);
							}
							// An empty tree stack is allowed and leaves the network without a
							// tree.
							if(tree.Count > 0)
							{
								((Network)actNetwork).Tree = tree.Pop();
							}
							// A network is added only when the next head or the end of the section
							// closes it, which is why the last one is added after the loop.
							_networks.Add(actNetwork);
						}
						actNetwork = new Network();
						actNetwork.Id = codeLinePosId;
						actNetwork.OutCommented = isOutCommented;
						// Only active networks advance the number passed to the stack position
						// manager; the heads active, out-commented, active give 0, -1, 1.
						if (!isOutCommented)
						{
							_spm.CurrentNetwork = ++fupNetwork;
						}
						else {
							_spm.CurrentNetwork = -1;
						}
						break;
					case SafetyOpCodes.Label:
						// Labels, titles and comments use the instruction value as an index into
						// the string table.
						actNetwork.Label = _sstr.GetString(nValueLine);
						break;
					case SafetyOpCodes.Crc:
					// Each raw code listed here is handled the same way as the named case beside
					// it; CRC words are read and skipped.
					case (SafetyOpCodes)0x40000000:
						break;
					case SafetyOpCodes.Title:
					case (SafetyOpCodes)0x41000000:
						actNetwork.Title = _sstr.GetString(nValueLine);
						break;
					case SafetyOpCodes.Comment:
					case (SafetyOpCodes)0x42000000:
						actNetwork.Comment = _sstr.GetString(nValueLine);
						break;
						
					case SafetyOpCodes.PushVal:
						// A constant becomes a leaf operand on the tree stack, carrying the
						// value's type and text from the value table.
						IBoxTreeOperand value = new BoxTreeOperand();
						value.Operand.Type = _svtr.GetTypeOfValue(nValueLine);
						value.Operand.OperandExpr = _svtr.GetValueStringRepresentation(nValueLine);
						value.Id = codeLinePosId;
						value.Operand.Id = valueLinePosId;
						tree.Push(value);
						break;
					case SafetyOpCodes.PushAdr:
						// Changes the box opened by the latest CallBegin by setting its instance
						// name; nothing is pushed onto the tree stack.
						IBoxTreeBox fb_instance = boxes.Peek();
						fb_instance.Instance.OperandExpr = _sstr.GetString(nValueLine);
						fb_instance.Instance.Id = valueLinePosId;
						break;
					case SafetyOpCodes.PushVar:
						// A variable becomes a leaf operand whose type is found by scanning the
						// declarations for its full name, and its value id is registered as a
						// stack position.
						IBoxTreeOperand var = new BoxTreeOperand();
						var.Operand.OperandExpr = _sstr.GetString(nValueLine);
						var.Operand.Type = GetTypeOfVariable(var.Operand.OperandExpr);
						var.Id = codeLinePosId;
						var.Operand.Id = valueLinePosId;
						_spm.AddStackPos(valueLinePosId, var.Operand.OperandExpr);
						tree.Push(var);
						break;
						
					case SafetyOpCodes.CondReturn:
					case SafetyOpCodes.CondJump:
					case SafetyOpCodes.CopyVar:
						IOperand outputVar = new Operand();
						// CondReturn has no target name and is flagged as a return; CondJump has a
						// name and is flagged as a jump; CopyVar has a name and also registers a
						// stack position.
						if(SafetyOpCodes.CondReturn != safetyOpCode)
						{
							outputVar.OperandExpr = _sstr.GetString(nValueLine);
						}
						if(SafetyOpCodes.CondReturn == safetyOpCode)
						{
							outputVar.Flags.Return = true;
						}
						else if(SafetyOpCodes.CondJump == safetyOpCode)
						{
							outputVar.Flags.Jump = true;
						}
						outputVar.Id = valueLinePosId;
						if(SafetyOpCodes.CopyVar == safetyOpCode)
						{
							_spm.AddStackPos(valueLinePosId, null);
						}
						IBoxTreeAssign assignBox = null;
						// Consecutive assignments of the same expression share one assign box: if
						// an assign box is already on top, the output is added to it; otherwise
						// the top item is popped and becomes the right-hand side of a new box.
						if((tree.Count > 0) && (tree.Peek() is IBoxTreeAssign))
						{
							assignBox = (IBoxTreeAssign)tree.Peek();
							assignBox.Outputs.AppendOutputItem(outputVar);
						}
						else
						{
							assignBox = new BoxTreeAssign();
							assignBox.Outputs.AppendOutputItem(outputVar);
							assignBox.RValue = tree.Pop();
							tree.Push(assignBox);
							assignBox.Id = codeLinePosId;
						}
						break;
						
					case SafetyOpCodes.PopVar:
						
						// Registered under the instruction's code id, not the value id that
						// PushVar uses.
						_spm.AddStackPos(codeLinePosId, null);
						
						CheckAtLeastOneItemOnStack(tree);
						IBoxTreeBox outputCalledFBVar = boxes.Peek();
						
						// BoxType stays empty from CallBegin until CallPou names the callee, so a
						// PopVar before CallPou assigns an input parameter and a PopVar after it
						// reads an output.
						if (outputCalledFBVar.BoxType == String.Empty) { // Parameterzuweisungsbox // Function Parameter
							string varName =  _sstr.GetString(nValueLine);
							outputCalledFBVar.InputParams.AppendParam(RemoveInstancePath(varName), _scrHelper.GetDeclDataType(varName));
							outputCalledFBVar.AppendInputItem(tree.Pop());
						} else { // Function- oder FB- Box		// if FC or FB
							
							// After the call, the top item is the callee's output pin, e.g.
							// "inst.Q", and the instruction value names the variable that receives
							// it; the pin becomes the output parameter and the variable becomes
							// the output item.
							IBoxTreeOperand mainFBOutput = tree.Pop() as IBoxTreeOperand; // Des MainOperanden Typ
							
							// A dotted operand still below it is a pin that nothing consumed; it
							// is attached once as the box's main output, marked by a null output
							// item, before the next pin is added.
							if (tree.Count > 0 && tree.Peek() is IBoxTreeOperand && ((IBoxTreeOperand) tree.Peek()).Operand.OperandExpr.Contains (".") && !HasFBMainOutput (outputCalledFBVar)){	// Im der Logik noch nicht genutzte FB- Main- Ouptut- Variable
								AppendMainOutputToFB ((IBoxTreeOperand) tree.Pop(), outputCalledFBVar);
							}
							string varName2 = mainFBOutput.Operand.OperandExpr;
							outputCalledFBVar.OutputParams.AppendParam(RemoveInstancePath(varName2), _scrHelper.GetDeclDataType(varName2));
							IOperand outputOperand = new Operand();
							outputOperand.OperandExpr = _sstr.GetString(nValueLine);
							outputOperand.Id = codeLinePosId;
							outputCalledFBVar.Outputs.AppendOutputItem(outputOperand);
						}
						
						break;
					case SafetyOpCodes.EmptyPin:
						IBoxTreeBox emptyPinBox = boxes.Peek();
						string emptyPinName = _sstr.GetString(nValueLine);
						
						// An empty pin gives the parameter a placeholder operand with an empty
						// expression and the EmptyPin flag, on the input side before CallPou and
						// on the output side after it.
						if (emptyPinBox.BoxType == String.Empty) { // Function Parameter
							emptyPinBox.InputParams.AppendParam(RemoveInstancePath(emptyPinName), _scrHelper.GetDeclDataType(emptyPinName));
							IBoxTreeOperand emptyInput = new BoxTreeOperand();
							emptyInput.Operand.OperandExpr = String.Empty;
							((ISafetyOperand)emptyInput.Operand).EmptyPin = true;
							emptyInput.Id = codeLinePosId;
							emptyInput.Operand.Id = valueLinePosId;
							emptyPinBox.AppendInputItem(emptyInput);
						} else { // if FC or FB
							if (tree.Count > 0 && tree.Peek() is IBoxTreeOperand && ((IBoxTreeOperand) tree.Peek()).Operand.OperandExpr.Contains (".") && !HasFBMainOutput (emptyPinBox)){
								AppendMainOutputToFB ((IBoxTreeOperand) tree.Pop(), emptyPinBox);
							}
							emptyPinBox.OutputParams.AppendParam(RemoveInstancePath(emptyPinName), _scrHelper.GetDeclDataType(emptyPinName));
							ISafetyOperand emptyOutput = new Operand();
							((IOperand)emptyOutput).OperandExpr = String.Empty;
							emptyOutput.EmptyPin = true;
							((INWLItem)emptyOutput).Id = codeLinePosId;
							emptyPinBox.Outputs.AppendOutputItem((IOperand)emptyOutput);
						}
						break;
					case SafetyOpCodes.CallBegin:
						// A call starts as an untyped box on the box stack; PushAdr, PopVar,
						// EmptyPin and CallPou change it in place until CallEnd moves it to the
						// tree stack.
						IBoxTreeBox fbBox = new BoxTreeBox();
						fbBox.CallType = Operator.CallFB;
						fbBox.Id = codeLinePosId;
						boxes.Push(fbBox);
						// This must be the empty string, not null, because PopVar and EmptyPin
						// compare it with String.Empty to choose the input side.
						fbBox.BoxType = "";
						break;
					case SafetyOpCodes.CallEnd:
						// Nested calls work because the box stack is separate: the finished box
						// becomes one item on the tree stack and can be an input of an outer box.
						IBoxTreeBox pushBox = boxes.Pop();
						
						// Wenn letzter Zweig nicht genutzter FB- Main- Output war, output an FB dranhängen, weil sonst FB weg is.
						if (tree.Count > 0 && tree.Peek() is IBoxTreeOperand && ((IBoxTreeOperand) tree.Peek()).Operand.OperandExpr.Contains (".") && !HasFBMainOutput (pushBox)){	// Im der Logik noch nicht genutzte FB- Main- Ouptut- Variable
							AppendMainOutputToFB ((IBoxTreeOperand) tree.Pop(), pushBox);
						}
						
						tree.Push(pushBox);
						break;
					case SafetyOpCodes.CallPou:
						// Naming the callee switches the open box from input handling to output
						// handling.
						IBoxTreeBox functionBox = boxes.Peek();
						functionBox.BoxType = _sstr.GetString(nValueLine);
						break;

					case SafetyOpCodes.NotOpCode:
						CheckAtLeastOneItemOnStack(tree);
						// NOT takes one input and gets an unnamed BOOL main output; its instance
						// expression is empty while it is built and null before it is pushed.
						IBoxTreeBox notOpBox = new BoxTreeBox();
						notOpBox.Id = codeLinePosId;
						notOpBox.Instance.OperandExpr = "";
						notOpBox.CallType = Operator.BooleanNot;
						notOpBox.BoxType = "NOT";
						IBoxTree notInput = tree.Pop();
						notOpBox.AppendInputItem(notInput);
						_spm.StoreInputExpression(notInput, notOpBox);
						AppendMainOutputToOperator(notOpBox);
						notOpBox.Instance.OperandExpr = (string)null;
						tree.Push(notOpBox);
						break;
					case SafetyOpCodes.AndOpCode:
					case SafetyOpCodes.OrOpCode:
					case SafetyOpCodes.XorOpCode:
					case SafetyOpCodes.Add:
					case SafetyOpCodes.SubOpCode:
					case SafetyOpCodes.Mul:
					case SafetyOpCodes.Div:
					case SafetyOpCodes.Eq:
					case SafetyOpCodes.Ne:
					case SafetyOpCodes.Lt:
					case SafetyOpCodes.Le:
					case SafetyOpCodes.Gt:
					case SafetyOpCodes.Ge:
						CheckAtLeastTwoItemsOnStack(tree);
						// A value of 65536 extends the box below instead of making a new one:
						// after a b AND has made AND(a,b), c AND with 65536 pops c and appends it,
						// giving AND(a,b,c); anything other than a box there throws.
						if(nValueLine == 65536) {
							
							IBoxTree nOrInput = tree.Pop();
							IBoxTreeBox cmp = tree.Peek() as IBoxTreeBox;
							if (cmp != null){
								
								cmp.AppendInputItem (nOrInput);
								_spm.StoreInputExpression (nOrInput, cmp);
								// The extended box takes the id of the latest instruction that
								// extended it.
								cmp.Id = codeLinePosId;
							}
							else{
								throw new SafetyException (StringsSafety.InternalErrorOccured);
							}
						}
						else{
							// Operands are popped right to left and each is inserted at index 0,
							// so a b SUB gives SUB(a,b) in push order.
							IBoxTreeBox boxOp = CreateBinaryOperatorBox (safetyOpCode);
							boxOp.Id = codeLinePosId;
							IBoxTree input = tree.Pop ();
							boxOp.InsertInputItem (0, input);
							_spm.StoreInputExpression (input, boxOp);
							input = tree.Pop ();
							boxOp.InsertInputItem (0, input);
							_spm.StoreInputExpression (input, boxOp);
							AppendMainOutputToOperator (boxOp);
							boxOp.Instance.OperandExpr = (string)null;
							tree.Push (boxOp);
						}
						break;
						
					case SafetyOpCodes.ErrOp:
						IBoxTreeBox errBox = new BoxTreeBox();
						errBox.Instance.OperandExpr = "";
						errBox.CallType = Operator.FirstOperator;
						// The low 16 bits pick the box name in the string table and the high 16
						// bits give the input count; e.g. 0x00030005 gives string 5 and pops three
						// inputs, kept in push order.
						errBox.BoxType = _sstr.GetString(nValueLine & 0xFFFF);
						int errParamNumber = nValueLine >> 16;
						while(errParamNumber > 0)
						{
							errBox.InsertInputItem(0, tree.Pop());
							--errParamNumber;
						}
						AppendMainOutputToOperator(errBox);
						errBox.Id = codeLinePosId;
						errBox.Instance.OperandExpr = (string)null;
						tree.Push(errBox);
						break;
					case SafetyOpCodes.Sel:
						// SEL takes exactly three inputs, kept in push order.
						CheckAtLeastItemsOnStack(3, tree);
						IBoxTreeBox selBox = new BoxTreeBox();
						selBox.Instance.OperandExpr = "";
						selBox.CallType = Operator.SelectionExpression;
						selBox.BoxType = "SEL";
						selBox.InsertInputItem(0, tree.Pop());
						selBox.InsertInputItem(0, tree.Pop());
						selBox.InsertInputItem(0, tree.Pop());
						AppendMainOutputToOperator(selBox);
						selBox.Id = codeLinePosId;
						selBox.Instance.OperandExpr = (string)null;
						tree.Push(selBox);
						break;
						
					case SafetyOpCodes.MuxIf:
						// MuxIf builds nothing; it only checks the stack depth that MuxEnd will
						// later consume.
						CheckAtLeastItemsOnStack(nValueLine + 3, tree);
						break;
					case SafetyOpCodes.MuxEnd:
						// MuxEnd consumes nValueLine + 3 items: nValueLine inputs, then two more
						// placed in front of them, then one more that is thrown away; with 2, five
						// items are popped and the box gets four inputs.
						CheckAtLeastItemsOnStack(nValueLine + 3, tree);
						IBoxTreeBox muxBox = new BoxTreeBox();
						muxBox.Instance.OperandExpr = "";
						muxBox.CallType = Operator.MultiplexExpression;
						muxBox.BoxType = "MUX";
						for(int i = 0; i < nValueLine; ++i)
						{
							muxBox.InsertInputItem(0, tree.Pop());
						}
						muxBox.InsertInputItem(0, tree.Pop() /* welche wird selektiert G */ );
						muxBox.InsertInputItem(0, tree.Pop() /* Anzahl der Parameter G-1 K nicht mehr da */ );
						AppendMainOutputToOperator(muxBox);
						tree.Pop(); // remove first MuxIf entity (use not clear)
						muxBox.Id = codeLinePosId;
						muxBox.Instance.OperandExpr = (string)null;
						tree.Push(muxBox);
						break;
						
					case SafetyOpCodes.ToBool:
					case SafetyOpCodes.NormVal:
					case SafetyOpCodes.ChkVal:
						CheckAtLeastOneItemOnStack(tree);
						IBoxTreeBox convertFuncBox = new BoxTreeBox();
						convertFuncBox.Instance.OperandExpr = "";
						convertFuncBox.CallType = Operator.Conv;
						// The conversion's box name depends on both the opcode and the instruction
						// value.
						convertFuncBox.BoxType = SafetyOperators.ConversionName(safetyOpCode, nValueLine);
						convertFuncBox.AppendInputItem(tree.Pop());
						AppendMainOutputToOperator(convertFuncBox);
						convertFuncBox.Id = codeLinePosId;
						convertFuncBox.Instance.OperandExpr = (string)null;
						tree.Push(convertFuncBox);
						break;
						
					default:
						// Any opcode not listed throws, so the loop never silently skips an
						// instruction.
						ThrowUnknownOpCode(safetyOpCode);
						break;
				}
			}
			// Closes the last open network under the same at-most-one-tree rule as a network head;
			// a section with no head adds nothing.
			if(null != actNetwork)
			{
				CheckNoMoreThanOneItemOnStack(tree);
				
				if(tree.Count > 0)
				{
					((Network)actNetwork).Tree = tree.Pop();
				}
				_networks.Add(actNetwork);
			}
		}
		
		/// <summary>
		/// Guards the opcodes that write to, or need, a current network.
		/// </summary>
		private void CheckNetworkAlreadyExists(INetwork nw)
		{
			if(null == nw)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
		}

		/// <summary>
		/// These checks turn an under-filled or over-filled tree stack into the same
		/// SafetyException used throughout the builder.
		/// </summary>
		private void CheckAtLeastOneItemOnStack(Stack<IBoxTree> ibtStack)
		{
			if(ibtStack.Count < 1)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
		}

		private void CheckAtLeastTwoItemsOnStack(Stack<IBoxTree> ibtStack)
		{
			if(ibtStack.Count < 2)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
		}

		private void CheckAtLeastItemsOnStack(int nNumber, Stack<IBoxTree> ibtStack)
		{
			if(ibtStack.Count < nNumber)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
		}

		private void CheckNoMoreThanOneItemOnStack(Stack<IBoxTree> ibtStack)
		{
			if(ibtStack.Count > 1)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
		}
		
		/// <summary>
		/// The opcode is not put into the message; every unknown opcode throws the same internal
		/// error.
		/// </summary>
		private void ThrowUnknownOpCode(SafetyOpCodes opCode)
		{
			throw new SafetyException(StringsSafety.InternalErrorOccured);
		}
		
		/// <summary>
		/// Maps each binary opcode to its operator and box name; only the opcodes of the binary
		/// case in Create are passed here.
		/// </summary>
		private IBoxTreeBox CreateBinaryOperatorBox(SafetyOpCodes opCode)
		{
			IBoxTreeBox boxOp = new BoxTreeBox();
			boxOp.Instance.OperandExpr = "";
			switch(opCode)
			{
				case SafetyOpCodes.AndOpCode:
					boxOp.CallType = Operator.BooleanAnd;
					boxOp.BoxType = "AND"; break;
				case SafetyOpCodes.OrOpCode:
					boxOp.CallType = Operator.BooleanOr;
					boxOp.BoxType = "OR"; break;
				case SafetyOpCodes.XorOpCode:
					boxOp.CallType = Operator.BooleanXor;
					boxOp.BoxType = "XOR"; break;
				case SafetyOpCodes.Add:
					boxOp.CallType = Operator.Addition;
					boxOp.BoxType = "ADD"; break;
				case SafetyOpCodes.SubOpCode:
					boxOp.CallType = Operator.Subtraction;
					boxOp.BoxType = "SUB"; break;
				case SafetyOpCodes.Mul:
					boxOp.CallType = Operator.Multiplication;
					boxOp.BoxType = "MUL"; break;
				case SafetyOpCodes.Div:
					boxOp.CallType = Operator.Division;
					boxOp.BoxType = "DIV"; break;
				case SafetyOpCodes.Eq:
					boxOp.CallType = Operator.Equal;
					boxOp.BoxType = "EQ"; break;
				case SafetyOpCodes.Ne:
					boxOp.CallType = Operator.NotEqual;
					boxOp.BoxType = "NE"; break;
				case SafetyOpCodes.Lt:
					boxOp.CallType = Operator.LessThan;
					boxOp.BoxType = "LT"; break;
				case SafetyOpCodes.Le:
					boxOp.CallType = Operator.LessThanOrEqual;
					boxOp.BoxType = "LE"; break;
				case SafetyOpCodes.Gt:
					boxOp.CallType = Operator.GreaterThan;
					boxOp.BoxType = "GT"; break;
				case SafetyOpCodes.Ge:
					boxOp.CallType = Operator.GreaterThanOrEqual;
					boxOp.BoxType = "GE"; break;
				default:
					ThrowUnknownOpCode(opCode);
					break;
			}
			return boxOp;
		}
		
		/// <summary>
		/// A null output item is the marker that AppendMainOutputToFB and
		/// AppendMainOutputToOperator leave for a main output, so any null means the box already
		/// has one.
		/// </summary>
		private bool HasFBMainOutput (IBoxTreeBox ibtbFB){
			
			foreach (IOperand item in ibtbFB.Outputs.List){
				if (item == null)
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The output parameter takes the pin's name without its instance path and the type
		/// declared for the full name; the output item stays null because no variable receives it.
		/// </summary>
		private void AppendMainOutputToFB (IBoxTreeOperand ibtoMain, IBoxTreeBox ibtbFB){
			string varName = ibtoMain.Operand.OperandExpr;
			ibtbFB.OutputParams.AppendParam (RemoveInstancePath (varName), _scrHelper.GetDeclDataType (varName));
			ibtbFB.Outputs.AppendOutputItem (null);
		}

		/// <summary>
		/// Every operator gets an unnamed BOOL output parameter with a null item, whatever the
		/// operator is.
		/// </summary>
		private void AppendMainOutputToOperator(IBoxTreeBox ibtOp)
		{
			ibtOp.OutputParams.AppendParam(String.Empty, SafetyTypes.stBOOL);
			ibtOp.Outputs.AppendOutputItem(null);
		}
		
		/// <summary>
		/// Keeps only the text after the last dot, so "a.b.c" gives "c"; a name without dots is
		/// returned unchanged.
		/// </summary>
		private string RemoveInstancePath(string stVarName)
		{
			if(stVarName.Contains("."))
			{
				return stVarName.Substring(stVarName.LastIndexOf(".") + 1);
			}
			return stVarName;
		}
		
		/// <summary>
		/// Scans every declaration without stopping, so with duplicate names the last match
		/// decides; if nothing matches, the empty string is returned.
		/// </summary>
		private string GetTypeOfVariable(string stVarName)
		{
			string sdtType = string.Empty;
			
			foreach (Declaration2 decl2 in _sdtr.GetDeclarations2())
			{
				string name = _sstr.GetString(decl2.NameStringRef);
				
				if(stVarName == name)
				{
					// A declaration with a value reference takes the type of that value; otherwise
					// its reference is the type name in the string table.
					if(decl2.HasValueRef)
					{
						sdtType = _svtr.GetTypeOfValue(decl2.TypeOrInitRef);
					}
					else
					{
						sdtType = _sstr.GetString(decl2.TypeOrInitRef);
					}
				}
			}
			
			return sdtType;
		}
	}
}
