/*
 * Computes an edit script between two lists of entries. The constructor numbers entries through
 * one dictionary shared by both FileData objects, so equal entries on either side get the same
 * integer. Diff first marks entries with no counterpart, and some very frequent ones, as changed.
 * It then runs a divide-and-conquer middle-snake search over the remaining integers to set each
 * side's ChangedFlag, slides changed runs, and turns the flags into a linked list of Change hunks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class DiffEngineInstance
	{
		/// <summary>
		/// Index 0 holds the right list and index 1 the left. So in each Change, Line0 and Deleted
		/// refer to the right list, and Line1 and Inserted to the left.
		/// </summary>
		internal DiffEngineInstance(IList leftList, IList rightList, EqualityComparer comparer)
		{
			if ( leftList == null )
			{
				throw new ArgumentNullException("leftList");
			}
		    if ( rightList == null )
			{
				throw new ArgumentNullException("rightList");
			}
		    LDictionary<object, int> h = new LDictionary<object, int>(comparer);
			_fileVec[0] = new FileData(this, rightList, h);
			_fileVec[1] = new FileData(this, leftList, h);
		}

		internal Change Diff()
		{
			//look for lines that do not occur in the other text
			DiscardConfusingLines();
			_xVec = _fileVec[0].Undiscarded;
			_yVec = _fileVec[1].Undiscarded;
			// Diagonal k = x - y runs from -N1 to N0, and Diag also touches k-1 and k+1. With
			// offset N1+1 the indices therefore span 0 to N0+N1+2. For example, N0=4 and N1=3 give
			// size 10 and offset 4, with diagonals -3..4 at indices 1..8.
			int nDiagLen = _fileVec[0].NondiscardedLines + _fileVec[1].NondiscardedLines + 3;
			_fDiag = new int[nDiagLen];
			_nFDiagOff = _fileVec[1].NondiscardedLines + 1;
			_bDiag = new int[nDiagLen];
			_nBDiagOff = _fileVec[1].NondiscardedLines + 1;
			CompareSeq(0, _fileVec[0].NondiscardedLines, 0, _fileVec[1].NondiscardedLines);
			_fDiag = null;
			_bDiag = null;
			ShiftBoundaries();
			return BuildScript(_fileVec[0].ChangedFlag, _fileVec[0].BufferedLines, _fileVec[1].ChangedFlag, _fileVec[1].BufferedLines);
		}

		/// <summary>
		/// Walks both flag arrays backward in step, where flag index k is entry k-1 and index 0 is
		/// never set. Each pair of changed runs becomes a hunk pushed on the list front, so the
		/// head is the earliest hunk. The lockstep walk relies on both sides holding the same
		/// number of unchanged entries.
		/// </summary>
		private Change BuildScript(bool[] changed0, int nLen0, bool[] changed1, int nLen1)
		{
			Change change = null;
		    for ( int nIndex0 = nLen0, nIndex1 = nLen1; nIndex0 >= 0 || nIndex1 >= 0; nIndex0--, nIndex1-- )
			{
				if ( changed0[nIndex0] || changed1[nIndex1] )
				{
					int nEnd0 = nIndex0;
					int nEnd1 = nIndex1;
					while ( changed0[nIndex0] )
					{
						nIndex0--;
					}

					while ( changed1[nIndex1] )
					{
						nIndex1--;
					}
					// After the scans, each index sits on the flag just before its run, which
					// equals the run's 0-based first entry. For example, entries 2 and 3 changed
					// set flags 3 and 4; the scan stops at 2, giving Line0 2 and Deleted 2.
					change = new Change(nIndex0, nIndex1, nEnd0 - nIndex0, nEnd1 - nIndex1, change);
				}
			}
			return change;
		}

		private void ShiftBoundaries()
		{
		    if ( _bInhibit )
			{
				return;
			}
			_fileVec[0].ShiftBoundaries(_fileVec[1]);
			_fileVec[1].ShiftBoundaries(_fileVec[0]);
		}

		/// <summary>
		/// Marks changed entries in the undiscarded ranges x[nXoff..nXlim) and y[nYoff..nYlim).
		/// After the shared head and tail are trimmed, a range left empty on one side makes the
		/// rest of the other side changed, mapped back through RealIndices with the +1 flag shift.
		/// Otherwise the ranges are split at the diagonal Diag returns, and each half is handled
		/// recursively.
		/// </summary>
		private void CompareSeq(int nXoff, int nXlim, int nYoff, int nYlim)
		{
			for ( ; nXoff < nXlim && nYoff < nYlim && _xVec[nXoff] == _yVec[nYoff]; nYoff++ )
			{
				nXoff++;
			}

		    for ( ; nXoff < nXlim && nYoff < nYlim && _xVec[nXlim - 1] == _yVec[nYlim - 1]; nYlim-- )
			{
				nXlim--;
			}

		    if ( nXoff == nXlim)
		    {
		        while (nYoff < nYlim)
		        {
		            _fileVec[1].ChangedFlag[1 + _fileVec[1].RealIndices[nYoff++]] = true;
		        }
		        return;
		    }
		    if ( nYoff == nYlim ) //no one to compare --> only delete
		    {
		        while (nXoff < nXlim)
		        {
		            _fileVec[0].ChangedFlag[1 + _fileVec[0].RealIndices[nXoff++]] = true;
		        }
		        return;
		    }

		    // Splits at the middle snake. bDiag gives the x on diagonal nDiag, and y = x - nDiag. Each
		    // half is then solved on its own.
		    int nDiag = Diag(nXoff, nXlim, nYoff, nYlim);
		    int nCost = _nCost;
		    int prevProcessedSynchPoint = _fDiag[_nFDiagOff + nDiag];
		    int nXMid = _bDiag[_nBDiagOff + nDiag];
		    System.Diagnostics.Debug.Assert(nCost != 1);
		    CompareSeq(nXoff, nXMid, nYoff, nXMid - nDiag);
		    CompareSeq(nXMid, nXlim, nXMid - nDiag, nYlim);
		}

		/// <summary>
		/// Finds a diagonal where the forward search from (nXoff, nYoff) meets the backward search
		/// from (nXlim, nYlim), with each round extending both frontiers by one edit. bOdd, the
		/// parity between the two start diagonals, decides which sweep can detect the meeting.
		/// _nCost gets 2*round-1 for a forward meet and 2*round for a backward one. Slots past each
		/// frontier are seeded with -1 or int.MaxValue so the neighbour choice ignores them.
		/// </summary>
		private int Diag(int nXoff, int nXlim, int nYoff, int nYlim)
		{
			int[] fDiag = _fDiag;
			int[] bDiag = _bDiag;
			int[] xVec = _xVec;
			int[] yVec = _yVec;
			int nDMin = nXoff - nYlim;
			int nDMax = nXlim - nYoff;
			int nFMid = nXoff - nYoff;
			int nBMid = nXlim - nYlim;
			int nFMin = nFMid;
			int nFMax = nFMid;
			int nBMin = nBMid;
			int nBMax = nBMid;
			bool bOdd = ((nFMid - nBMid) & 1) != 0;
			fDiag[_nFDiagOff + nFMid] = nXoff;
			bDiag[_nBDiagOff + nBMid] = nXlim;
			int nRound = 1;
			while ( true )
			{
				bool bBigSnake = false;
				if ( nFMin > nDMin )
				{
					fDiag[_nFDiagOff + --nFMin - 1] = -1;
				}
				else
				{
					nFMin++;
				}
				if ( nFMax < nDMax )
				{
					fDiag[_nFDiagOff + ++nFMax + 1] = -1;
				}
				else
				{
					nFMax--;
				}
				int nDiag = nFMax;
				while ( nDiag >= nFMin )
				{
					int nXLow = fDiag[_nFDiagOff + nDiag - 1];
					int nXHigh = fDiag[_nFDiagOff + nDiag + 1];
					int nX;
					// Coming from diagonal k-1 adds one x entry, and coming from k+1 adds one y
					// entry; the further-reaching neighbour wins.
					if ( nXLow >= nXHigh )
					{
						nX = nXLow + 1;
					}
					else
					{
						nX = nXHigh;
					}
					int nOldX = nX;
					int nY = nX - nDiag;
					while ( nX < nXlim && nY < nYlim && xVec[nX] == yVec[nY] )
					{
						nX++;
						nY++;
					}
					if ( nX - nOldX > 20 )
					{
						bBigSnake = true;
					}
					fDiag[_nFDiagOff + nDiag] = nX;
					if ( bOdd && nBMin <= nDiag && nDiag <= nBMax && bDiag[_nBDiagOff + nDiag] <= fDiag[_nFDiagOff + nDiag] )
					{
						_nCost = 2 * nRound - 1;
						return nDiag;
					}
					nDiag -= 2;
				}
				if ( nBMin > nDMin )
				{
					bDiag[_nBDiagOff + --nBMin - 1] = int.MaxValue;
				}
				else
				{
					nBMin++;
				}
				if ( nBMax < nDMax )
				{
					bDiag[_nBDiagOff + ++nBMax + 1] = int.MaxValue;
				}
				else
				{
					nBMax--;
				}
				nDiag = nBMax;
				while ( nDiag >= nBMin )
				{
					int nXLow = bDiag[_nBDiagOff + nDiag - 1];
					int nXHigh = bDiag[_nBDiagOff + nDiag + 1];
					int nX;
					if ( nXLow < nXHigh )
					{
						nX = nXLow;
					}
					else
					{
						nX = nXHigh - 1;
					}
					int nOldX = nX;
					int nY = nX - nDiag;
					while ( nX > nXoff && nY > nYoff && xVec[nX - 1] == yVec[nY - 1] )
					{
						nX--;
						nY--;
					}
					if ( nOldX - nX > 20 )
					{
						bBigSnake = true;
					}
					bDiag[_nBDiagOff + nDiag] = nX;
					if ( !bOdd && nFMin <= nDiag && nDiag <= nFMax && bDiag[_nBDiagOff + nDiag] <= fDiag[_nFDiagOff + nDiag] )
					{
						_nCost = 2 * nRound;
						return nDiag;
					}
					nDiag -= 2;
				}
				// The cut-off below runs only when _bHeuristic is set, more than 200 rounds have
				// passed and this round found a snake longer than 20.
				if ( nRound <= _snipLimitSteps || !bBigSnake || !_bHeuristic )
				{
					nRound++;
					continue;
				}
				int nBest = 0;
				int nBestPos = -1;
				nDiag = nFMax;
				while ( nDiag >= nFMin )
				{
					int nDrift = nDiag - nFMid;
					// A forward candidate must have a score (x advance times 2 minus drift) above
					// 12 times round plus |drift|. It must also lie over 20 entries from the start
					// on both axes and end in 20 matching entries (i reaching 21). The
					// best-scoring candidate is returned as the split.
					if ( (fDiag[_nFDiagOff + nDiag] - nXoff) * 2 - nDrift > 12 * (nRound + Math.Abs(nDrift)) && fDiag[_nFDiagOff + nDiag] * 2 - nDrift > nBest && fDiag[_nFDiagOff + nDiag] - nXoff > 20 && fDiag[_nFDiagOff + nDiag] - nDiag - nYoff > 20 )
					{
						int i;
						for ( i = 1; i <= 20; i++ )
						{
							if ( _xVec[fDiag[_nFDiagOff + nDiag] - i] != _yVec[fDiag[_nFDiagOff + nDiag] - nDiag - i] )
							{
								break;
							}
						}
						if ( i == 21 )
						{
							nBest = fDiag[_nFDiagOff + nDiag] * 2 - nDrift;
							nBestPos = nDiag;
						}
					}
					nDiag -= 2;
				}
				if ( nBest > 0 )
				{
					_nCost = 2 * nRound - 1;
					return nBestPos;
				}

				nBest = 0;
				nDiag = nBMax;
				while ( nDiag >= nBMin )
				{
					int nDrift = nDiag - nBMid;
					if ( (nXlim - bDiag[_nBDiagOff + nDiag]) * 2 + nDrift > 12 * (nRound + Math.Abs(nDrift)) && (nXlim - bDiag[_nBDiagOff + nDiag]) * 2 + nDrift > nBest && nXlim - bDiag[_nBDiagOff + nDiag] > 20 && nYlim - (bDiag[_nBDiagOff + nDiag] - nDiag) > 20 )
					{
						int j;
						for ( j = 0; j < 20; j++ )
						{
							if ( _xVec[bDiag[_nBDiagOff + nDiag] + j] != _yVec[bDiag[_nBDiagOff + nDiag] - nDiag + j] )
							{
								break;
							}
						}
						if ( j == 20 )
						{
							nBest = (nXlim - bDiag[_nBDiagOff + nDiag]) * 2 + nDrift;
							nBestPos = nDiag;
						}
					}
					nDiag -= 2;
				}
				if ( nBest > 0 )
				{
					_nCost = 2 * nRound - 1;
					return nBestPos;
				}
				nRound++;
			}
		}

		private void DiscardConfusingLines()
		{
			_fileVec[0].DiscardConfusingLines(_fileVec[1]);
			_fileVec[1].DiscardConfusingLines(_fileVec[0]);
		}

        private readonly bool _bInhibit;

        private int _nCost;

	    private int[] _xVec; // right documents lines

        private int[] _yVec; // left documents lines

        /// <summary>
        /// Next class number FileData hands out; starting at 1 keeps 0 unused.
        /// </summary>
        internal int EquivMax = 1;

        private int[] _fDiag; // vector, comparing seq. (forward) in the mid lines

        private int[] _bDiag; // vector, comparing seq. (backward) in the mid lines

        private int _nFDiagOff;

        private int _nBDiagOff;

        private readonly bool _bHeuristic;

        /// <summary>
        /// When set, Discard keeps every entry for the search.
        /// </summary>
        internal bool NoDiscards;

        private readonly FileData[] _fileVec = new FileData[2]; // array with all lines of the files

        private const int _snipLimitSteps = 200;

    }
}
