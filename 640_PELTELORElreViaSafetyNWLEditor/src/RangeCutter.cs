/*
 * Splits one network's box tree into a right, a middle and a left piece at the two points given by
 * a start and an end selection, walking the tree as a visitor from the node the caller visits down
 * through its inputs. Each visited node is appended by Connect to the right piece until
 * RegisterRightCut runs, then to the middle piece until RegisterLeftCut runs, then to the left
 * piece. CheckCut decides per node whether a selection falls on it and at which input index, and
 * may flag that the selections are met in reversed order. Parallel branches are tracked so that a
 * left cut outside the branch of the right cut marks the operation invalid. Callers read the
 * pieces and flags through the properties after the visit.
 */
using System;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	public class RangeCutter : IBoxTreeVisitor4
	{
		/// <summary>
		/// Each piece is a head/tail pair: the tail is the first node connected into the piece, the
		/// head is the node whose inputs receive the next connected nodes.
		/// </summary>
		private IBoxTree _ibtLeftTail;
		private IBoxTree _ibtLeftHead;
		private IBoxTree _ibtMiddleHead;
		private IBoxTree _ibtMiddleTail;
		private IBoxTree _ibtRightHead;
		private IBoxTree _ibtRightTail;
		private NWLCurrentSelection _selStart;
		private NWLCurrentSelection _selEnd;
		private INWLTypeProvider _typeProvider;

		/// <summary>
		/// Branch (parallel node and tree index) in which the right cut was registered, compared by
		/// RegisterLeftCut against the branch current at the left cut.
		/// </summary>
		private IBoxTreeParallel _ibtpRight;
		private int _nTreeParallelRight;
		/// <summary>
		/// Branch being walked by Visit(IBoxTreeParallel); null and -1 outside any branch.
		/// </summary>
		private IBoxTreeParallel _ibtpCurrent;
		private int _nTreeParallelCurrent;
		private NWLDisplayMode _dm;

		private bool _bRightCutProcessed = false;
		private bool _bLeftCutProcessed = false;
		private bool _bInvalidOperation = false;
		/// <summary>
		/// Set by CheckCut when the end selection has to act as the left end, so VisitOperand reads
		/// _selEnd instead of _selStart for the left cut.
		/// </summary>
		private bool _bReverted = false;

		/// <summary>
		/// Input slot the next visited node occupies in its parent; VisitBox sets it before each
		/// input and most visit methods read it and reset it to 0.
		/// </summary>
		private int _nTreeIndex;

		/// <summary>
		/// Throws on a null selection and on selections from different networks or network items; a
		/// null typeProvider makes every box count as not wired.
		/// </summary>
		public RangeCutter(NWLCurrentSelection selStart, NWLCurrentSelection selEnd, INWLTypeProvider typeProvider, NWLDisplayMode dm)
		{
			if (selStart == null) { throw new ArgumentNullException("selStart"); }
			if (selEnd == null) { throw new ArgumentNullException("selEnd"); }
			// A pair that differs in either the network index or the network item index is
			// rejected; both must match to be accepted.
			if (selStart.IndexCurrentNetwork != selEnd.IndexCurrentNetwork || ! (selStart.IndexNetworkItem == selEnd.IndexNetworkItem))
			{ throw new ArgumentException("not the same tree"); }
			_selStart = selStart;
			_selEnd = selEnd;
			_ibtLeftTail = null;
			_ibtLeftHead = null;
			_ibtMiddleHead = null;
			_ibtMiddleTail = null;
			_ibtRightHead = null;
			_ibtRightTail = null;
			_typeProvider = typeProvider;
			_dm = dm;
			_ibtpCurrent = null;
			_nTreeParallelCurrent = -1;
			_nTreeIndex = 0;
		}

		/// <summary>
		/// Only the tail of the left piece is exposed; the left head is kept for ConnectToLeft
		/// alone.
		/// </summary>
		public IBoxTree LeftTree
		{ get { return _ibtLeftTail; } }
		public IBoxTree MiddleTreeHead
		{ get { return _ibtMiddleHead; } }
		public IBoxTree MiddleTreeTail
		{ get { return _ibtMiddleTail; } }
		public IBoxTree RightTreeTail
		{ get { return _ibtRightTail; } }
		public IBoxTree RightTreeHead
		{ get { return _ibtRightHead; } }

		#region IBoxTreeVisitor Members

		/// <summary>
		/// Runs only while the left cut is pending. Each branch is walked with empty right and
		/// middle pointers so it builds its own pieces; the outer pointers are restored afterwards
		/// and the parallel node itself joins the right piece, or the middle piece if a branch
		/// registered the right cut.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			int nTreeIndexLocal = _nTreeIndex;
			_nTreeIndex = 0;
			if (!_bLeftCutProcessed)
			{
				int nPossibleLeftCut = -1;
				int nPossibleRightCut = -1;
				bool bCut = CheckCut(ibtp, out nPossibleLeftCut, out nPossibleRightCut);
				IBoxTree ibtRightTail_save = _ibtRightTail;
				IBoxTree ibtRightHead_save = _ibtRightHead;
				IBoxTree ibtMiddleTail_save = _ibtMiddleTail;
				IBoxTree ibtMiddleHead_save = _ibtMiddleHead;
				for (int i = 0; i < ibtp.Trees.Length; i++)
				{
					_nTreeParallelCurrent = i;
					_ibtpCurrent = ibtp;
					IBoxTree ibt = ibtp.GetTree(i);
					_ibtRightHead = null;
					_ibtRightTail = null;
					_ibtMiddleHead = null;
					_ibtMiddleTail = null;
					// If both cuts fall in this branch the visit stops here, leaving _ibtpCurrent
					// and _nTreeParallelCurrent set for CurrentParallelBranch.
					ibt.Visit(this);
					if (_bRightCutProcessed && _bLeftCutProcessed)
					{
						return;
					}
				}
				_nTreeParallelCurrent = -1;
				_ibtpCurrent = null;
				_ibtRightTail = ibtRightTail_save;
				_ibtRightHead = ibtRightHead_save;
				_ibtMiddleTail = ibtMiddleTail_save;
				_ibtMiddleHead = ibtMiddleHead_save;
				if (!_bRightCutProcessed)
				{
					ConnectToRight(ibtp, nTreeIndexLocal);
					if (ibtp.Input != null)
					{
						// The parallel node is selected as a whole (CheckCut gives int.MaxValue),
						// so it becomes the last node of the right piece before its input is
						// walked.
						if (bCut)
						{
							RegisterRightCut();
						}
						ibtp.Input.Visit(this);
					}
				}
				else
				{
					ConnectToMiddle(ibtp, nTreeIndexLocal);
					if (ibtp.Input != null)
					{
						ibtp.Input.Visit(this);
					}
				}
			}
		}

		/// <summary>
		/// Terminators are not added to any piece; only the input slot is reset so the next visit
		/// starts at 0.
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			int nTreeIndexLocal = _nTreeIndex;
			_nTreeIndex = 0;
		}

		/// <summary>
		/// Demux and mux nodes are neither connected nor descended into.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// Operands are leaves: they are never passed to Connect and their inputs are not walked;
		/// they only become a piece end when a selection sits on them. With both selections on one
		/// operand, the right and the left cut are both registered in this call.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			int nTreeIndexLocal = _nTreeIndex;
			_nTreeIndex = 0;
			int nLeftCutIndex;
			int nRightCutIndex;
			bool bCut = CheckCut(ibto, out nLeftCutIndex, out nRightCutIndex);
			if (!_bRightCutProcessed)
			{
				if (bCut)
				{
					_ibtMiddleTail = ibto;
					// this separates the operand from the rest if left cut exists because there are no other nodes after operand
					RegisterRightCut();
				}
			}
			if (!_bLeftCutProcessed)
			{
				if (bCut)
				{
					// After a reversed order the end selection marks the left end.
					NWLCurrentSelection sel = _bReverted ? _selEnd : _selStart;
					if (_ibtMiddleTail == null && sel.PositionOfFocusedElement == Pos.Left)
					{
						_ibtMiddleTail = ibto;
					}
					/* Attention: comparing with 'long' is NECESSARY to avoid the runtime test */
					if (sel.TypeOfFocusedElement == 17592186044416L /*ElementType.NetworkIn*/ ||
						sel.PositionOfFocusedElement == Pos.Right)
					{
						// left cut at right end of operand means there is no right tree
						IBoxTreeTerminator ibtt = APEnvironment.CreateBoxTreeTerminator();
						// set end of right tree onto end of middle tree
						if (_ibtMiddleHead != null)
						{
							_ibtMiddleHead.SetInputTree(0, ibtt);
						}
						// cut between nodes
						_ibtLeftTail = ibto;
						RegisterLeftCut();
					}
					else
					{
						// Otherwise the left piece consists of a fresh terminator only.
						IBoxTreeTerminator ibtt2 = APEnvironment.CreateBoxTreeTerminator();
						_ibtLeftTail = ibtt2;
						RegisterLeftCut();
					}
				}
			}
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			int nPossibleCutInput1 = -1;
			int nPossibleCutInput2 = -1;
			// Example: start on input 1 and end on input 3 give nCutAtInput 1 and nMaxIndex 3; one
			// selection alone on input 3 gives -1 and 3.
			bool bCut = CheckCut(ibtb, out nPossibleCutInput1, out nPossibleCutInput2);
			int nCutAtInput;
			int nMaxIndex = -1;
			// get min of indexes because the first one found is the resulting one
			nCutAtInput = Math.Min(nPossibleCutInput1, nPossibleCutInput2);
			nMaxIndex = Math.Max(nPossibleCutInput1, nPossibleCutInput2);
			IBoxTree[] ibtInputs = ibtb.InputItemList;
			int nTreeIndexLocal = _nTreeIndex;
			if (!_bLeftCutProcessed)
			{
				bool bIsWiredAndFB = false;
				if (_typeProvider != null)
				{
					bIsWiredAndFB = _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.All, true, null);
				}
				// Right cut already taken: this box ends the middle piece if a selection touches
				// it.
				if (_bRightCutProcessed)
				{
					if (bIsWiredAndFB)
					{
						// With both selections on this box the smaller index is used, as the first
						// one found.
						if ((nCutAtInput > -1) && (nMaxIndex > -1))
						{
							nMaxIndex = nCutAtInput;
						}
						if (nMaxIndex > -1)
						{
							if (nMaxIndex > 0)
							{
								// we can cut with the first element
								IBoxTreeBox ibtbLeft;
								IBoxTreeBox ibtbRight;
								// The right half closes the middle piece at the box's slot and
								// registers the left cut, so the left half becomes the first node
								// of the left piece; the split halves already hold the inputs,
								// hence the early return.
								CutBox(ibtb, nMaxIndex, out ibtbLeft, out ibtbRight);
								Connect(ibtbRight, nTreeIndexLocal, true);
								Connect(ibtbLeft, 0, true);
							}
							else
							{
								// no cut, simple connection
								Connect(ibtb, nTreeIndexLocal, true);
							}
							return;
						}
						else
						{
							// no cut, simple connection
							Connect(ibtb, nTreeIndexLocal, false);
						}
					}
					else
					{
						if (nMaxIndex > -1)
						{
							// Input 0 is replaced by a terminator before the box closes the middle
							// piece, and the input at the cut index, read from the list captured
							// beforehand, starts the left piece.
							IBoxTreeTerminator ibtt = APEnvironment.CreateBoxTreeTerminator();
							((IBoxTree)ibtb).SetInputTree(0, ibtt);
							Connect(ibtb, nTreeIndexLocal, true);
							// all cut right of input[i]
							Connect(ibtInputs[nMaxIndex], 0, true);
							return;
						}
						else
						{
							// no cut, simple connection
							Connect(ibtb, nTreeIndexLocal, false);
						}
					}
				}
				else
				{
					if (bIsWiredAndFB)
					{
						// Example: cuts at 1 and 3 on a five-input block give a right half with
						// inputs 3 and 4, which closes the right piece, and a left half with
						// inputs 0 to 2, which is visited so CheckCut finds the start on its input
						// 1.
						if (nMaxIndex > 0)
						{
							// we can cut with the first element
							IBoxTreeBox ibtbLeft;
							IBoxTreeBox ibtbRight;
							CutBox(ibtb, nMaxIndex, out ibtbLeft, out ibtbRight);
							if (nMaxIndex != nCutAtInput)
							{
								Connect(ibtbRight, nTreeIndexLocal, true);
								((IBoxTree)ibtbLeft).Visit(this);
							}
							else
							{
								// Both selections at the same index: the left half becomes the
								// left tail and the right half alone forms the middle piece.
								RegisterLeftCut();
								_ibtLeftTail = ibtbLeft;
								_ibtMiddleHead = ibtbRight;
								_ibtMiddleTail = ibtbRight;
							}
							return;
						}
						else if (nMaxIndex == -1)
						{
							Connect(ibtb, nTreeIndexLocal, false);
						}
					}
					else
					{
						// The box itself is selected: a null connect registers the right cut
						// before the box, and the box goes to the middle piece, also registering
						// the left cut if a selection is on one of its inputs.
						if (nMaxIndex == int.MaxValue)
						{
							// all before cut before ibtb
							Connect(null, 0, true);
							Connect(ibtb, nTreeIndexLocal, nCutAtInput > -1);
						}
						else
						{
							Connect(ibtb, nTreeIndexLocal, nMaxIndex > -1);
						}
						if (nCutAtInput > -1)
						{
							DoLeftCut(ibtb, nCutAtInput, nTreeIndexLocal);
						}
					}
				}
				// Inputs are visited from last to first so the higher slots attach to this box
				// while it is still the head; visiting input 0 last moves the head down its chain.
				for (int i = ibtInputs.Length - 1; i >= 0; i--)
				{
					_nTreeIndex = i;
					ibtInputs[i].Visit(this);
				}
			}
		}

		/// <summary>
		/// Input 0 of the box joins the middle piece, becoming its head.
		/// </summary>
		private void DoLeftCut(IBoxTreeBox ibtb, int nIndexOfLeftCutInput, int nTreeIndex)
		{
			if (ibtb.InputItemList != null && ibtb.InputItemList.Length > 0)
			{
				// terminate lookout after last input
				Connect(ibtb.InputItemList[0], 0, false);
			}
			// Attention: comparing with 'long' is NECESSARY to avoid the runtime test
			if (_selStart.TypeOfFocusedElement == 17592186044416L /*ElementType.NetworkIn*/ ||
				_selStart.TypeOfFocusedElement == 35184372088832L /*ElementType.NetworkOut*/ ||
				(_selStart.TypeOfFocusedElement == 0L /*ElementType.None*/ && _selStart.WorkObject is IBoxTreeTerminator))
			{
				// end lookout after last input and replace it with terminator
				IBoxTreeTerminator ibtt = APEnvironment.CreateBoxTreeTerminator();
				// When the start selection is on a network input or output, or on a terminator
				// with no element type, the middle head is closed with a terminator.
				_ibtMiddleHead.SetInputTree(0, ibtt);
			}
		}

		/// <summary>
		/// The first node becomes both head and tail. Index 0 attaches to the head and moves the
		/// head down; any other index only sets that input. Example: after box B, input 2 node X is
		/// set on B with B still the head, then input 0 node Y is set on B and Y becomes the head.
		/// ConnectToMiddle and ConnectToLeft work the same way on their pieces.
		/// </summary>
		private void ConnectToRight(IBoxTree ibt, int nAtIndex)
		{
			if (_ibtRightTail == null)
			{
				_ibtRightHead = _ibtRightTail = ibt;
			}
			else
				if (nAtIndex == 0)
			{
				_ibtRightHead.SetInputTree(nAtIndex, ibt);
				_ibtRightHead = ibt;
			}
			else
			{
				_ibtRightHead.SetInputTree(nAtIndex, ibt);
			}
		}

		private void ConnectToMiddle(IBoxTree ibt, int nAtIndex)
		{
			if (_ibtMiddleTail == null)
			{
				_ibtMiddleHead = _ibtMiddleTail = ibt;
			}
			else
				if (nAtIndex == 0)
			{
				_ibtMiddleHead.SetInputTree(nAtIndex, ibt);
				_ibtMiddleHead = ibt;
			}
			else
			{
				_ibtMiddleHead.SetInputTree(nAtIndex, ibt);
			}
		}

		private void ConnectToLeft(IBoxTree ibt, int nAtIndex)
		{
			if (_ibtLeftTail == null)
			{
				_ibtLeftHead = _ibtLeftTail = ibt;
			}
			else
				if (nAtIndex == 0)
			{
				_ibtLeftHead.SetInputTree(nAtIndex, ibt);
				_ibtLeftHead = ibt;
			}
			else
			{
				_ibtLeftHead.SetInputTree(nAtIndex, ibt);
			}
		}

		/// <summary>
		/// Connects the assignment at the current slot, registering a cut if a selection is on it,
		/// then walks its right-hand value; unlike the other visits it runs regardless of the cut
		/// flags and keeps _nTreeIndex.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			int nLeftCutIndex;
			int nRightCutIndex;
			bool bCut = CheckCut(ibta, out nLeftCutIndex, out nRightCutIndex);
			Connect(ibta, _nTreeIndex, bCut);
			ibta.RValue.Visit(this);
		}

		#endregion IBoxTreeVisitor Members

		/// <summary>
		/// Returns true when either index is above -1. Assignments give 0 for a selection whose
		/// parent is this assignment; operands give 0 for the start (left) or end (right) on them;
		/// boxes give the index of the input whose Id matches the selection's work object; a
		/// parallel selected as a whole gives int.MaxValue.
		/// </summary>
		private bool CheckCut(IBoxTree ibt, out int nLeftCut, out int nRightCut)
		{
			nLeftCut = -1;
			nRightCut = -1;
			if (ibt is IBoxTreeAssign)
			{
				IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
				/* IEC: assign cannot be split so left or right cut is equal to the whole object */
				if (_selStart.Parent is IBoxTreeAssign && ((IBoxTreeAssign)_selStart.Parent).Id == ((IBoxTreeAssign)ibta).Id)
				{
					if (!_bRightCutProcessed) _bReverted = true;
					nLeftCut = nRightCut = 0;
				}
				if (_selEnd.Parent is IBoxTreeAssign && ((IBoxTreeAssign)_selEnd.Parent).Id == ((IBoxTreeAssign)ibta).Id)
				{
					nLeftCut = nRightCut = 0;
				}
			}
			else if (ibt is IBoxTreeOperand)
			{
				IBoxTreeOperand ibto = ibt as IBoxTreeOperand;
				if (_selStart.WorkObject is IBoxTreeOperand && ((IBoxTreeOperand)(_selStart.WorkObject as IBoxTreeOperand)).Id == ((IBoxTreeOperand)ibto).Id)
				{
					nLeftCut = 0;
				}
				if (_selEnd.WorkObject is IBoxTreeOperand && ((IBoxTreeOperand)(_selEnd.WorkObject as IBoxTreeOperand)).Id == ((IBoxTreeOperand)ibto).Id)
				{
					nRightCut = 0;
				}
				// Both selections on this operand with the end on its left side means the end is
				// the left end.
				if (nLeftCut == nRightCut && nLeftCut > -1 && _selEnd.PositionOfFocusedElement == Pos.Left)
				{
					_bReverted = true;
				}
				if (nLeftCut == -1 && nRightCut == 0 && _bRightCutProcessed)
				{
					_bReverted = true;
				}
			}
			else if (ibt is IBoxTreeBox)
			{
				IBoxTreeBox ibtb = ibt as IBoxTreeBox;
				IBoxTree[] ibtInputs = ibtb.InputItemList;
				IBoxTree ibtWorkObjectStart = _selStart.WorkObject as IBoxTree;
				for (int i = 0; i < ibtInputs.Length; i++)
				{
					if (ibtWorkObjectStart != null && ibtInputs[i].Id == ibtWorkObjectStart.Id)
					{
						nLeftCut = i;
						break;
					}
				}
				IBoxTree ibtWorkObjectEnd = _selEnd.WorkObject as IBoxTree;
				for (int i = 0; i < ibtInputs.Length; i++)
				{
					if (ibtWorkObjectEnd != null && ibtInputs[i].Id == ibtWorkObjectEnd.Id)
					{
						nRightCut = i;
						// End found on a lower input than the start before any right cut means the
						// order is reversed.
						if (!_bRightCutProcessed && nLeftCut > -1 && nLeftCut > nRightCut)
						{
							_bReverted = true;
						}
						break;
					}
				}
				bool bIsWiredAndFB = false;
				if (_typeProvider != null)
				{
					bIsWiredAndFB = _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.All, true, null);
				}
				if (bIsWiredAndFB)
				{
					// calculate correct input index because there is hidden input lookout if block has multiple inputs
					if (nLeftCut > -1 && ibtInputs.Length > 1 && _selStart.PositionOfFocusedElement == Pos.Right)
					{
						nLeftCut = nLeftCut + 1;
					}
					else if (_selStart.Parent == null || _selStart.Parent is IBoxTreeParallel)
					{
						// The block itself selected at top level or in a branch gives the input
						// count, meaning after the last input.
						if (_selStart.WorkObject is IBoxTreeBox && ((_selStart.WorkObject as IBoxTreeBox).Id == ibtb.Id))
						{
							nLeftCut = ibtInputs.Length;
						}
					}
					// calculate correct input index because there is hidden input lookout if block has multiple inputs
					if (nRightCut > -1 && ibtInputs.Length > 1 && _selEnd.PositionOfFocusedElement == Pos.Right)
					{
						nRightCut = nRightCut + 1;
					}
					else if (_selEnd.Parent == null || _selEnd.Parent is IBoxTreeParallel)
					{
						if (_selEnd.WorkObject is IBoxTreeBox && ((_selEnd.WorkObject as IBoxTreeBox).Id == ibtb.Id))
						{
							nRightCut = ibtInputs.Length;
						}
					}
				}
				else
				{
					// On other boxes a selection on the left side of an operand input yields no
					// cut here.
					if (_selStart.WorkObject is IBoxTreeOperand && _selStart.PositionOfFocusedElement == Pos.Left)
					{
						nLeftCut = -1;
					}
					if (_selEnd.WorkObject is IBoxTreeOperand && _selEnd.PositionOfFocusedElement == Pos.Left)
					{
						nRightCut = -1;
					}
					// The box itself selected at top level gives int.MaxValue, which VisitBox
					// treats as a cut before the box.
					if (nRightCut == -1 && _selEnd.WorkObject is IBoxTreeBox && _selEnd.WorkObject is IBoxTreeBox && ((IBoxTreeBox)(_selEnd.WorkObject as IBoxTreeBox)).Id == ((IBoxTreeBox)ibt).Id && _selEnd.Parent == null)
					{
						nRightCut = int.MaxValue;
					}
					if (nLeftCut == -1 && _selStart.WorkObject is IBoxTreeBox && _selStart.WorkObject is IBoxTreeBox && ((IBoxTreeBox)(_selStart.WorkObject as IBoxTreeBox)).Id == ((IBoxTreeBox)ibt).Id && _selStart.Parent == null)
					{
						nLeftCut = int.MaxValue;
					}
				}
			}
			else if (ibt is IBoxTreeParallel)
			{
				IBoxTreeParallel ibtp = ibt as IBoxTreeParallel;
				if (_selStart.Parent is IBoxTreeParallel && ((_selStart.Parent as IBoxTreeParallel).Id == ibtp.Id) && _selStart.IndexInParent == -1)
				{
					nLeftCut = nRightCut = int.MaxValue;
				}
				if (_selEnd.Parent is IBoxTreeParallel && ((_selEnd.Parent as IBoxTreeParallel).Id == ibtp.Id) && _selEnd.IndexInParent == -1)
				{
					nLeftCut = nRightCut = int.MaxValue;
				}
			}
			return nLeftCut > -1 || nRightCut > -1;
		}

		/// <summary>
		/// The node is attached first and the cut registered afterwards, so the cut node is the
		/// last node of its piece and the next connected node starts the following piece.
		/// </summary>
		private void Connect(IBoxTree ibt, int nAtIndex, bool bCut)
		{
			if (!_bRightCutProcessed)
			{
				ConnectToRight(ibt, nAtIndex);
			}
			else
				if (!_bLeftCutProcessed)
			{
				ConnectToMiddle(ibt, nAtIndex);
			}
			else
			{
				ConnectToLeft(ibt, nAtIndex);
			}
			if (bCut)
			{
				if (!_bRightCutProcessed)
				{
					RegisterRightCut();
				}
				else
					if (!_bLeftCutProcessed)
				{
					RegisterLeftCut();
				}
			}
		}

		/// <summary>
		/// Inputs below nIndex go to the left box and the rest to the right box. Example: five
		/// inputs with nIndex 2 give a left box with inputs 0 and 1 and a right box with 2, 3 and
		/// 4; input flags are copied only when all three boxes are IBoxTreeBox6, renumbered from 0
		/// in the right box.
		/// </summary>
		public static void CutBox(IBoxTreeBox ibtb, int nIndex, out IBoxTreeBox ibtbLeft, out IBoxTreeBox ibtbRight)
		{
			/* cuts the box in left and right ibtb at given index, so that index is last input of the left box and first input of right box */
			IBoxTree[] ibtInputs = ibtb.InputItemList;
			ibtbLeft = APEnvironment.CreateBoxTreeBox();
			ibtbLeft.BoxType = ibtb.BoxType;
			ibtbLeft.CallType = ibtb.CallType;
			// The new boxes copy type and call type but get no instance operand.
			ibtbLeft.Instance.OperandExpr = null;

			ibtbRight = APEnvironment.CreateBoxTreeBox();
			ibtbRight.BoxType = ibtb.BoxType;
			ibtbRight.CallType = ibtb.CallType;
			ibtbRight.Instance.OperandExpr = null;

			IBoxTreeBox6 ibtbLeft6 = ibtbLeft as IBoxTreeBox6;
			IBoxTreeBox6 ibtbRight6 = ibtbRight as IBoxTreeBox6;
			IBoxTreeBox6 ibtgboxHub6 = ibtb as IBoxTreeBox6;

			int nRightInput = 0;
			for (int i = 0; i < ibtInputs.Length; i++)
			{
				if (i < nIndex)
				{
					ibtbLeft.AppendInputItem(ibtInputs[i]);
					if (ibtbLeft6 != null && ibtgboxHub6 != null)
						ibtbLeft6.SetInputFlag(i, ibtgboxHub6.InputFlags[i]);
				}
				else
				{
					ibtbRight.AppendInputItem(ibtInputs[i]);
					if (ibtbRight6 != null && ibtgboxHub6 != null)
						ibtbRight6.SetInputFlag(nRightInput++, ibtgboxHub6.InputFlags[i]);
				}
			}
			// A left box holding a single box input is replaced by that input box.
			if (ibtbLeft.InputItemList.Length == 1 && ibtbLeft.InputItemList[0] is IBoxTreeBox)
			{
				ibtbLeft = ibtbLeft.InputItemList[0] as IBoxTreeBox;
			}
		}

		private void RegisterRightCut()
		{
			_bRightCutProcessed = true;
			_ibtpRight = _ibtpCurrent;
			_nTreeParallelRight = _nTreeParallelCurrent;
		}

		private void RegisterLeftCut()
		{
			_bLeftCutProcessed = true;
			// A left cut in another branch than the right cut makes the cut invalid.
			if (_ibtpCurrent != _ibtpRight || !(_nTreeParallelCurrent == _nTreeParallelRight))
			{
				_bInvalidOperation = true;
			}
		}

		public bool InvalidOperation
		{
			get { return _bInvalidOperation; }
		}

		/// <summary>
		/// Reset to null and -1 after a parallel visit unless it returned early because both cuts
		/// fell in one branch.
		/// </summary>
		public IBoxTreeParallel CurrentParallelBranch
		{
			get { return _ibtpCurrent; }
		}

		public int TreeIndexOfCurrentParallelBranch
		{
			get { return _nTreeParallelCurrent; }
		}

		public bool ReversedOrder
		{ get { return _bReverted; } }
	}
}
