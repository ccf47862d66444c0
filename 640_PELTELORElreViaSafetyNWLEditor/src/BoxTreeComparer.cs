using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{

	/// <summary>This vistor compares two box trees.</summary>
	public class BoxTreeComparer : IBoxTreeVisitor
	{
		/// <summary>Constructor of BoxTreeComparer.</summary>
		/// <param name="ibt">The 'new' BoxTree.</param>
		/// <param name="ibtOld">The 'old' BoxTree.</param>
		/// <param name="bCopyOldChangeFlags">true => IfBuilder compares two box trees; false => ChangeFlagWriter performs writing of changed bits.</param>
		public BoxTreeComparer(IBoxTree ibt, IBoxTree ibtOld, bool bCopyOldChangeFlags)
		{
			// The old tree is kept before the null checks so the visit methods always compare
			// against it; with a null new tree the trees are equal only if the old one is null
			// too.
			_ibtOld = ibtOld;
			_bEqual = true;
			_bCopyOldChangeFlags = bCopyOldChangeFlags;
			if (ibt == null)
			{
				_bEqual = ibtOld == null;
				return;
			}
			// With no old tree every node of the new tree is flagged inserted and no pairwise
			// comparison is done.
			if (ibtOld == null)
			{
				// entire tree must be marked as inserted
				_bEqual = false;
				IModification2 mod = new Modification();
				mod.Changed = false;
				mod.Inserted = true;
				BoxTreeChangeFlagSetter btcfs = new BoxTreeChangeFlagSetter(mod, null);
				ibt.Visit(btcfs);
				return;
			}
			// _ibtParent is the node a visit method marks DeletedBefore when an operand meets a
			// non-operand old node.
			_ibtParent = ibt;
			ibt.Visit(this);
		}

		/// <summary>Compares two Output-Item-Lists. The _bEqual member variable is set accordingly.</summary>
		/// <param name="oil">New list.</param>
		/// <param name="oilOld">Old list.</param>
		private void CompareOutputItemLists(IOutputItemList oil, IOutputItemList oilOld)
		{
			// Items are aligned by Id with two cursors, nCntNew and nCntOld, that advance
			// separately. Example: old ids A,B,C and new ids A,C. A pairs with A; at C the old
			// cursor points at B, the forward search finds C at old index 2, the cursor jumps
			// there, and C gets DeletedBefore for the skipped B.
			IOperand[] aOps = oil.List;
			IOperand[] aOldOps = oilOld.List;
			int nCntOld = 0;
			bool bDeletedBefore = false;
			for (int nCntNew = 0; nCntNew < oil.List.Length; )
			{
				IModification2 mod = aOps[nCntNew] as IModification2;

				// Null slots are compared by position only, so both cursors move together past
				// them.
				if (aOps[nCntNew] == null)
				{
					// ignore null-operands in instance lists
					if (nCntNew < aOldOps.Length && aOldOps[nCntNew] != null)
						_bEqual = false;
					++nCntNew;
					++nCntOld;
					continue;
				}

				// Once the old list is used up, every remaining new item counts as inserted.
				if (nCntOld >= aOldOps.Length)
				{
					// newly inserted items
					_bEqual = false;
					mod.Changed = false;
					mod.Inserted = true;
					mod.Deleted = false;
					mod.DeletedBefore = false;
					mod.DeletedAfter = false;
					++nCntNew;
					continue;
				}

				if (aOldOps[nCntOld] != null && aOps[nCntNew].Id == aOldOps[nCntOld].Id)
				{
					// check if changed
					bool bChanged = aOps[nCntNew].OperandExpr != aOldOps[nCntOld].OperandExpr
						|| aOps[nCntNew].Flags.Jump != aOldOps[nCntOld].Flags.Jump
						|| aOps[nCntNew].Flags.Return != aOldOps[nCntOld].Flags.Return;
					if (bChanged)
						_bEqual = false;
					if (_bCopyOldChangeFlags)
					{
						// When old flags are carried over, a change found now is added to the old
						// Changed flag instead of replacing it.
						mod.Changed = bChanged || ((IModification)aOldOps[nCntOld] as IModification).Changed;
						mod.Inserted = (aOldOps[nCntOld] as IModification2).Inserted;
						mod.Deleted = ((IModification)aOldOps[nCntOld] as IModification).Deleted;
						mod.DeletedBefore = ((IModification)aOldOps[nCntOld] as IModification).DeletedBefore;
						mod.DeletedAfter = ((IModification)aOldOps[nCntOld] as IModification).DeletedAfter;
					}
					else
					{
						mod.Changed = bChanged;
						mod.Inserted = false;
						mod.Deleted = false;
						mod.DeletedBefore = false;
						mod.DeletedAfter = false;
					}
					// A pending deletion from the resync step is shown on the next item that pairs
					// with an old one.
					if (bDeletedBefore)
					{
						mod.DeletedBefore = true;
						bDeletedBefore = false;
					}
					++nCntNew;
					++nCntOld;
					continue;
				}

				// Resync step one: the new item is searched further on in the old list. If it is
				// found, the old items skipped on the way count as deleted. The new cursor stays
				// where it is, so the next pass pairs the two items.
				int nPosOld = nCntOld;
				while (nPosOld < aOldOps.Length)
				{
					if (aOldOps[nPosOld] == null && aOps[nCntNew] == null || aOldOps[nPosOld] != null && aOps[nCntNew] != null && aOldOps[nPosOld].Id == aOps[nCntNew].Id)
						break;
					++nPosOld;
				}
				if (nPosOld < aOldOps.Length)
				{
					// deleted or changed items
					_bEqual = false;
					nCntOld = nPosOld;
					bDeletedBefore = true;
					continue;
				}

				// Resync step two: the current old item is searched further on in the new list. If
				// it is found, the new items skipped on the way count as inserted.
				int nPosNew = nCntNew;				
				while (nPosNew < aOps.Length)
				{
					if (nPosNew >= aOps.Length || aOps[nPosNew] == null && aOldOps[nCntOld] == null || aOps[nPosNew] != null && aOldOps[nCntOld] != null && aOps[nPosNew].Id == aOldOps[nCntOld].Id)
						break;
					++nPosNew;
				}

				if (nPosNew < aOps.Length)
				{
					// newly inserted items
					_bEqual = false;
					while (nCntNew < nPosNew)
					{
						if (aOps[nCntNew] != null)
						{
							mod = aOps[nCntNew] as IModification2;
							mod.Changed = false;
							mod.Inserted = true;
							mod.Deleted = false;
							mod.DeletedBefore = false;
							mod.DeletedAfter = false;
						}
						++nCntNew;
					}
					continue;
				}

				// Neither item appears in the other list, so the two are paired in place and the
				// item counts as changed whenever its contents differ.
				if (aOldOps[nCntOld] == null)
					mod.Changed = true;
				else
					mod.Changed = aOps[nCntNew].OperandExpr != aOldOps[nCntOld].OperandExpr ||
						aOps[nCntNew].Flags.Jump != aOldOps[nCntOld].Flags.Jump ||
						aOps[nCntNew].Flags.Return != aOldOps[nCntOld].Flags.Return;
				if (mod.Changed)
					_bEqual = false;
				mod.Inserted = false;
				mod.Deleted = false;
				mod.DeletedBefore = false;
				mod.DeletedAfter = false;
				++nCntNew;
				++nCntOld;
			}
			// Old items that are left over have no new item after them, so the deletion is shown
			// as DeletedAfter on the last new item.
			if (aOldOps.Length > nCntOld)
			{
				// newly deleted items at end of array
				_bEqual = false;
				if (aOps.Length > 0 && aOps[aOps.Length - 1] != null)
					((IModification)aOps[aOps.Length - 1] as IModification).DeletedAfter = true;
			}
		}

		/// <summary>This function tries to find a given BoxNode within another tree.</summary>
		/// <param name="ibt1">Contains should tell whether this node is in tree ibt2.</param>
		/// <param name="ibt2">The tree which contains perhaps node ibt1.</param>
		/// <returns>True - the node ibt1 was also found in tree ibt2; false - no match</returns>
		private bool Match(IBoxTree ibt1, IBoxTree ibt2)
		{
			// A null tree matches only another null tree. Otherwise the two trees match when
			// either one contains the other, so a node that was wrapped or unwrapped still pairs.
			if (ibt1 == null && ibt2 == null)
				return true;
			if (ibt1 == null && ibt2 != null || ibt1 != null && ibt2 == null)
				return false;
			BoxTreeContains btc = new BoxTreeContains(ibt1);
			ibt2.Visit(btc);
			if (btc.Found != null)
				return true;
			btc = new BoxTreeContains(ibt2);
			ibt1.Visit(btc);
			if (btc.Found != null)
				return true;
			return false;
		}
		
		/// <inheritdoc />
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			// An operand is compared against an old operand by its expression text only.
			if (_ibtOld is IBoxTreeOperand)
			{
				if ((_ibtOld as IBoxTreeOperand).Operand.OperandExpr != ibto.Operand.OperandExpr)
				{
					_bEqual = false;
					(ibto.Operand as IModification).Changed = true;
				}
				else if (_bCopyOldChangeFlags)
				{
					(ibto.Operand as IModification2).Changed = ((_ibtOld as IBoxTreeOperand).Operand as IModification2).Changed;
					(ibto.Operand as IModification2).Inserted = ((_ibtOld as IBoxTreeOperand).Operand as IModification2).Inserted;
					(ibto.Operand as IModification2).Deleted = ((_ibtOld as IBoxTreeOperand).Operand as IModification2).Deleted;
					(ibto.Operand as IModification2).DeletedBefore = ((_ibtOld as IBoxTreeOperand).Operand as IModification2).DeletedBefore;
					(ibto.Operand as IModification2).DeletedAfter = ((_ibtOld as IBoxTreeOperand).Operand as IModification2).DeletedAfter;
				}
				else
				{
					ClearModification(ibto.Operand as IModification2);
				}
			}
			else
			{
				// The old node is not an operand, so the difference is shown on the parent node.
				_bEqual = false;
				(_ibtParent as IModification).DeletedBefore = true;
			}
		}

		/// <inheritdoc />
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (_ibtOld is IBoxTreeBox && ((_ibtOld as IBoxTreeBox) as INWLItem).Id == (ibtb as INWLItem).Id)
			{
				// perhaps structural synatx tree conform copies of boxes
				IOperand opInstance = ibtb.Instance;
				IOperand opInstanceOld = (_ibtOld as IBoxTreeBox).Instance;
				CompareOutputItemLists(ibtb.Outputs, (_ibtOld as IBoxTreeBox).Outputs);

				// Flags are copied or cleared first. The checks below then set Changed for
				// differences found in this comparison, so a copied flag cannot hide them.
				if (_bCopyOldChangeFlags)
				{
					CopyModifications(ibtb as IModification2, _ibtOld as IModification2);
					if (opInstance != null && opInstanceOld != null)
						CopyModifications(opInstance as IModification2, opInstanceOld as IModification2);
				}
				else
				{
					ClearModification(ibtb as IModification2);
					if (opInstance != null)
						ClearModification(opInstance as IModification2);
				}

				if (opInstance != null && (opInstanceOld == null || opInstance.OperandExpr != opInstanceOld.OperandExpr))
				{
					// the description of the variable access is different
					(opInstance as IModification).Changed = true;
					_bEqual = false;
				}
				if (ibtb.BoxType != (_ibtOld as IBoxTreeBox).BoxType)
				{
					(ibtb as IModification).Changed = true;
					_bEqual = false;
				}

				// _ibtOld is pointed at each old child for the recursive visit and then restored
				// from ibtTmp, because the loop keeps indexing the old box's inputs.
				IBoxTree ibtTmp = _ibtOld;
				int n = 0;
				bool bDeletedBefore = false;

				// this mod is used to mark changed items in the loop below
				IModification2 mod = new Modification();
				mod.Changed = true;
				mod.Inserted = false;
				BoxTreeChangeFlagSetter btcfsChanged = new BoxTreeChangeFlagSetter(mod, null);

				// this mod is used to mark inserted items in the loop below
				IModification2 mod2 = new Modification();
				mod2.Changed = false;
				mod2.Inserted = true;
				BoxTreeChangeFlagSetter btcfsInserted = new BoxTreeChangeFlagSetter(mod2, null);

				// The input cursors work like those in CompareOutputItemLists: cnt walks the new
				// inputs and n walks the old inputs, each advancing only in the branch that uses
				// it.
				for (int cnt = 0; cnt < ibtb.InputItemList.Length; )
				{
					// This is set again on every pass because recursive visits overwrite
					// _ibtParent.
					_ibtParent = ibtb;
					// the new 'tree' must have the same childrens as the old tree
					// we can't simply check for structural equality
					if (n >= (_ibtOld as IBoxTreeBox).InputItemList.Length)
					{
						// new child children
						_bEqual = false;
						ibtb.InputItemList[cnt].Visit(btcfsInserted);
						++cnt;
					}
					else
					{
						if (Match(ibtb.InputItemList[cnt], (_ibtOld as IBoxTreeBox).InputItemList[n]))
						{
							_ibtOld = (_ibtOld as IBoxTreeBox).InputItemList[n];
							_ibtParent = ibtb;
							if (ibtb.InputItemList[cnt] != null)
								ibtb.InputItemList[cnt].Visit(this);
							_ibtOld = ibtTmp;
							if (bDeletedBefore)
							{
								bDeletedBefore = false;
								(ibtb.InputItemList[cnt] as IModification).DeletedBefore = true;
							}
							++cnt;
							++n;
						}
						else
						{
							// find element of new tree in old tree
							int nCntOld = n;
							while (nCntOld < (_ibtOld as IBoxTreeBox).InputItemList.Length)
							{
								if (Match(ibtb.InputItemList[cnt], (_ibtOld as IBoxTreeBox).InputItemList[nCntOld]))
									break;
								++nCntOld;
							}
							// Old inputs between n and the match count as deleted. cnt is not
							// advanced, so the next pass takes the Match branch.
							if (nCntOld < (_ibtOld as IBoxTreeBox).InputItemList.Length)
							{
								// items of old tree must be inserted in new tree
								_bEqual = false;
								n = nCntOld;
								bDeletedBefore = true;
							}
							else
							{
								int nCntNew = cnt;
								while (nCntNew < ibtb.InputItemList.Length)
								{
									if (Match(ibtb.InputItemList[nCntNew], (_ibtOld as IBoxTreeBox).InputItemList[n]))
										break;
									++nCntNew;
								}
								if (nCntNew < ibtb.InputItemList.Length)
								{
									// new children inserted
									_bEqual = false;
									while (cnt < nCntNew)
									{
										ibtb.InputItemList[cnt].Visit(btcfsInserted);
										++cnt;
									}
								}
								else
								{
									// item changed
									_bEqual = false;
									ibtb.InputItemList[cnt].Visit(btcfsChanged);
									++cnt;
									++n;
								}
							}
						}
					}
				}

				// Old inputs that are left over are shown on the last new input, as in the output
				// lists.
				if (n < (_ibtOld as IBoxTreeBox).InputItemList.Length)
				{
					// old nodes deleted
					_bEqual = false;
					if (ibtb.InputItemList.Length > 0)
						(ibtb.InputItemList[ibtb.InputItemList.Length - 1] as IModification).DeletedAfter = true;
				}

			}
			else
			{
				_bEqual = false;
				// ibtb does not occur in array children[i]
				BoxTreeContains btc = new BoxTreeContains(ibtb);
				_ibtOld.Visit(btc);
				if (btc.Found != null)
				{
					IBoxTree ibtTmp = _ibtOld;
					_ibtOld = btc.Found;
					_ibtParent = ibtb;
					ibtb.Visit(this);
					_ibtOld = ibtTmp;

					(ibtb as IModification).Deleted = true;
					_bEqual = false;
					return;
				}

				// Otherwise the old subtree may now sit inside the new box. Everything except that
				// subtree is flagged inserted, and the subtree itself is then compared normally.
				btc = new BoxTreeContains(_ibtOld);
				ibtb.Visit(btc);
				if (btc.Found != null)
				{
					// some subchildren are inserted
					IModification2 mod = new Modification();
					mod.Changed = false;
					mod.Inserted = true;
					BoxTreeChangeFlagSetter btcfsInserted = new BoxTreeChangeFlagSetter(mod, btc.Found);
					ibtb.Visit(btcfsInserted);
					_bEqual = false;

					_ibtParent = ibtb;
					btc.Found.Visit(this);
				}
				else
				{
					// nothing found ... mark node as changed
					IModification2 mod = new Modification();
					mod.Changed = true;
					mod.Inserted = false;
					BoxTreeChangeFlagSetter btcfsChanged = new BoxTreeChangeFlagSetter(mod, null);
					_bEqual = false;
					ibtb.Visit(btcfsChanged);
				}
			}
		}

		/// <inheritdoc />
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (_ibtOld is IBoxTreeAssign && ((_ibtOld as IBoxTreeAssign) as INWLItem).Id == (ibta as INWLItem).Id)
			{
				CompareOutputItemLists(ibta.Outputs, (_ibtOld as IBoxTreeAssign).Outputs);

				if (_bCopyOldChangeFlags)
					CopyModifications(ibta as IModification2, _ibtOld as IModification2);
				else
					ClearModification(ibta as IModification2);


				IBoxTree ibtTmp = _ibtOld;
				// The right-hand side is compared against the old right-hand side, and _ibtOld is
				// restored afterwards.
				_ibtOld = (_ibtOld as IBoxTreeAssign).RValue;
				_ibtParent = ibta;
				ibta.RValue.Visit(this);
				_ibtOld = ibtTmp;
			}
			else
			{
				// test whether assign was deleted
				BoxTreeContains btc = new BoxTreeContains(ibta);
				_ibtOld.Visit(btc);
				if (btc.Found != null)
				{
					IBoxTree ibtTmp = _ibtOld;
					_ibtOld = btc.Found;
					_ibtParent = ibta;
					ibta.Visit(this);
					_ibtOld = ibtTmp;

					(ibta as IModification).Deleted = true;
					_bEqual = false;
					return;
				}

				btc = new BoxTreeContains(_ibtOld);
				ibta.Visit(btc);
				if (btc.Found != null)
				{
					// some subchildren are inserted
					IModification2 mod = new Modification();
					mod.Changed = false;
					mod.Inserted = true;
					BoxTreeChangeFlagSetter btcfsInserted = new BoxTreeChangeFlagSetter(mod, btc.Found);
					ibta.Visit(btcfsInserted);
					_bEqual = false;

					_ibtParent = ibta;
					btc.Found.Visit(this);
				}
				else
				{
					// nothing found ... mark node as changed
					IModification2 mod = new Modification();
					mod.Changed = true;
					mod.Inserted = false;
					BoxTreeChangeFlagSetter btcfsChanged = new BoxTreeChangeFlagSetter(mod, null);
					ibta.Visit(btcfsChanged);
					_bEqual = false;
				}
			}
		}

		/// <summary>Returns whether the comparison detected equality of the trees or not.</summary>
		public bool Equal { get { return _bEqual; } }

		/// <summary>This method clears all modification flags (Changed, Inserted, Deleted...) from the given object.</summary>
		/// <param name="mod">The object to clear.</param>
		private void ClearModification(IModification2 mod)
		{
			System.Diagnostics.Debug.Assert(mod != null);
			mod.Changed = false;
			mod.Inserted = false;
			mod.Deleted = false;
			mod.DeletedAfter = false;
			mod.DeletedBefore = false;
			mod.Accepted = false;
			mod.Added = false;
			mod.ChangedContents = false;
		}

		/// <summary>This method copies the modification flags (Changed, Inserted, Deleted...) from one object to another.</summary>
		/// <param name="destination">The writable object.</param>
		/// <param name="source">The readonly object.</param>
		private void CopyModifications(IModification2 destination, IModification2 source)
		{
			System.Diagnostics.Debug.Assert(destination != null);
			System.Diagnostics.Debug.Assert(source != null);
			destination.Changed = source.Changed;
			destination.Inserted = source.Inserted;
			destination.Deleted = source.Deleted;
			destination.DeletedAfter = source.DeletedAfter;
			destination.DeletedBefore = source.DeletedBefore;
			destination.Accepted = source.Accepted;
			destination.Added = source.Added;
			destination.ChangedContents = source.ChangedContents;
		}


		private IBoxTree _ibtOld;
		private bool _bEqual;
		private bool _bCopyOldChangeFlags;
		private IBoxTree _ibtParent;
	}

	/// <summary>This visitor class sets the change flags of a BoxTree.</summary>
	class BoxTreeChangeFlagSetter : IBoxTreeVisitor
	{
		/// <summary>The constructor.</summary>
		/// <param name="modification">The change flags of which the same values should be set to all nodes in the BoxTree.</param>
		/// <param name="ibtToSkip">This node shouldn't be touched.</param>
		public BoxTreeChangeFlagSetter(IModification2 modification, IBoxTree ibtToSkip)
		{
			_mod = modification;
			_ibtToSkip = ibtToSkip;
		}

		/// <inheritdoc />
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			// The skipped node is identified by Id, and its whole subtree is left untouched
			// because the visitor does not descend into it.
			if (_ibtToSkip == null || ((INWLItem)ibto).Id != ((INWLItem)_ibtToSkip).Id)
			{
				Process(ibto);
				Process(ibto.Operand);
			}
		}

		/// <inheritdoc />
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (_ibtToSkip == null || ((INWLItem)ibtb).Id != ((INWLItem)_ibtToSkip).Id)
			{
				Process(ibtb);
				foreach (IOperand op in ibtb.Outputs.List)
				{
					if (op != null)
						Process(op);
				}
				foreach (IBoxTree child in ibtb.InputItemList)
				{
					if (child != null)
						child.Visit(this);
				}
			}
		}

		/// <inheritdoc />
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (_ibtToSkip == null || ((INWLItem)ibta).Id != ((INWLItem)_ibtToSkip).Id)
			{
				Process(ibta);
				foreach (IOperand op in ibta.Outputs.List)
				{
					if (op != null)
						Process(op);
				}
				if (ibta.RValue != null)
					ibta.RValue.Visit(this);
			}
		}

		/// <summary>
		/// Only Changed and Inserted are taken from the template. Every other flag is reset, so a
		/// subtree marked this way never keeps an old deletion or acceptance flag.
		/// </summary>
		private void Process(INWLItem item)
		{
			IModification2 mod = item as IModification2;
			System.Diagnostics.Debug.Assert(mod != null);
			mod.Changed = _mod.Changed;
			mod.Inserted = _mod.Inserted;
			mod.Deleted = false;
			mod.DeletedAfter = false;
			mod.DeletedBefore = false;
			mod.Accepted = false;
			mod.Added = false;
			mod.ChangedContents = false;
		}

		/// <summary>Gets/Sets the change flag to act with.</summary>
		public bool Changed { get { return _mod.Changed; } set { _mod.Changed = value; } }

		/// <summary>Gets/Sets the inserted flag to act with.</summary>
		public bool Inserted { get { return _mod.Inserted; } set { _mod.Inserted = value; } }

		/// <summary>This node will be skipped.</summary>
		public IBoxTree Except { get { return _ibtToSkip; } set { _ibtToSkip = value; } }

		private IModification2 _mod;
		private IBoxTree _ibtToSkip;
	}
}
