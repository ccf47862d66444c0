using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Shortest-edit-script difference between two lists, run on equivalence numbers instead of the
	/// elements. _fileVec[0] holds the right list and _fileVec[1] the left list, so Change.Line0
	/// and Deleted refer to the right list.
	/// </summary>
	internal class DiffEngineInstance
	{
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
		    // One dictionary serves both lists, so elements the comparer calls equal get the same
		    // number in either list.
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
			// Diagonals k = x - y run from minus the left count to plus the right count. The extra
			// slots leave room for the k-1 and k+1 reads one step past either end.
			int num = _fileVec[0].NondiscardedLines + _fileVec[1].NondiscardedLines + 3;
			_fDiag = new int[num];
			// The offset maps diagonal k to an array index. With 3 left elements the offset is 4,
			// so k = -4 lands at index 0.
			_nFDiagOff = _fileVec[1].NondiscardedLines + 1;
			_bDiag = new int[num];
			_nBDiagOff = _fileVec[1].NondiscardedLines + 1;
			CompareSeq(0, _fileVec[0].NondiscardedLines, 0, _fileVec[1].NondiscardedLines);
			// The diagonal arrays are only needed while CompareSeq runs.
			_fDiag = null;
			_bDiag = null;
			ShiftBoundaries();
			return BuildScript(_fileVec[0].ChangedFlag, _fileVec[0].BufferedLines, _fileVec[1].ChangedFlag, _fileVec[1].BufferedLines);
		}

		/// <summary>
		/// Walks both flag arrays from the end and prepends, so the list runs from the first change
		/// to the last, and is null when nothing changed. Flag index n stands for element n-1. Slot
		/// 0 is always false, which stops the inner loops. Line0 and Line1 are the 0-based first
		/// changed elements of each run.
		/// </summary>
		private Change BuildScript(bool[] changed0, int nLen0, bool[] changed1, int nLen1)
		{
			Change change = null;
		    for ( int num = nLen0, num2 = nLen1; num >= 0 || num2 >= 0; num--, num2-- )
			{
				bool flag = changed0[num] || changed1[num2];
				if ( flag )
				{
					int num3 = num;
					int num4 = num2;
					while ( changed0[num] )
					{
						num--;
					}

					while ( changed1[num2] )
					{
						num2--;
					}
					change = new Change(num, num2, num3 - num, num4 - num2, change);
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
		/// Works on undiscarded positions. Changes are written back through RealIndices, plus 1 for
		/// the leading sentinel slot.
		/// </summary>
		private void CompareSeq(int nXoff, int nXlim, int nYoff, int nYlim)
		{
			// A common head and tail never need diffing.
			for ( ; nXoff < nXlim && nYoff < nYlim && _xVec[nXoff] == _yVec[nYoff]; nYoff++ )
			{
				nXoff++;
			}

		    for ( ; nXoff < nXlim && nYoff < nYlim && _xVec[nXlim - 1] == _yVec[nYlim - 1]; nYlim-- )
			{
				nXlim--;
			}

		    // One side is used up, so every remaining element of the other side is inserted (left)
		    // or deleted (right).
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

		    // Splits at the middle snake. bDiag gives the x on diagonal num, and y = x - num. Each
		    // half is then solved on its own.
		    int num = Diag(nXoff, nXlim, nYoff, nYlim);
		    int nCost = _nCost;
		    int prevProcessedSynchPoint = _fDiag[_nFDiagOff + num];
		    int num2 = _bDiag[_nBDiagOff + num];
		    System.Diagnostics.Debug.Assert(nCost != 1);
		    CompareSeq(nXoff, num2, nYoff, num2 - num);
		    CompareSeq(num2, nXlim, num2 - num, nYlim);
		}

		/// <summary>
		/// Finds a middle snake. fDiag[k] is the furthest x reached from the start on diagonal k,
		/// and bDiag[k] is the smallest x reached from the end. Returns the diagonal where they
		/// meet and sets _nCost to the edit count found.
		/// </summary>
		private int Diag(int nXoff, int nXlim, int nYoff, int nYlim)
		{
			int[] fDiag = _fDiag;
			int[] bDiag = _bDiag;
			int[] xVec = _xVec;
			int[] yVec = _yVec;
			int num = nXoff - nYlim;
			int num2 = nXlim - nYoff;
			int num3 = nXoff - nYoff;
			int num4 = nXlim - nYlim;
			int num5 = num3;
			int num6 = num3;
			int num7 = num4;
			int num8 = num4;
			// When the gap between the start and end diagonals is odd, the paths can only meet
			// after a forward step. When it is even, they meet after a backward step.
			bool flag = ((num3 - num4) & 1) != 0;
			fDiag[_nFDiagOff + num3] = nXoff;
			bDiag[_nBDiagOff + num4] = nXlim;
			int result = 1;
			while ( true )
			{
				bool flag2 = false;
				if ( num5 > num )
				{
					// The -1 and int.MaxValue sentinels just outside the searched range keep the
					// neighbour choice from picking them.
					fDiag[_nFDiagOff + --num5 - 1] = -1;
				}
				else
				{
					num5++;
				}
				if ( num6 < num2 )
				{
					fDiag[_nFDiagOff + ++num6 + 1] = -1;
				}
				else
				{
					num6--;
				}
				int num9 = num6;
				while ( num9 >= num5 )
				{
					int num10 = fDiag[_nFDiagOff + num9 - 1];
					int num11 = fDiag[_nFDiagOff + num9 + 1];
					int num13;
					if ( num10 >= num11 )
					{
						int num12 = num10 + 1;
						num13 = num12;
					}
					else
					{
						num13 = num11;
					}
					int num14 = num13;
					int num15 = num13 - num9;
					while ( num13 < nXlim && num15 < nYlim && xVec[num13] == yVec[num15] )
					{
						num13++;
						num15++;
					}
					// A snake longer than 20 makes this round eligible for the heuristic below.
					if ( num13 - num14 > 20 )
					{
						flag2 = true;
					}
					fDiag[_nFDiagOff + num9] = num13;
					if ( flag && num7 <= num9 && num9 <= num8 && bDiag[_nBDiagOff + num9] <= fDiag[_nFDiagOff + num9] )
					{
						_nCost = 2 * result - 1;
						return num9;
					}
					num9 -= 2;
				}
				if ( num7 > num )
				{
					bDiag[_nBDiagOff + --num7 - 1] = int.MaxValue;
				}
				else
				{
					num7++;
				}
				if ( num8 < num2 )
				{
					bDiag[_nBDiagOff + ++num8 + 1] = int.MaxValue;
				}
				else
				{
					num8--;
				}
				num9 = num8;
				while ( num9 >= num7 )
				{
					int num16 = bDiag[_nBDiagOff + num9 - 1];
					int num17 = bDiag[_nBDiagOff + num9 + 1];
					int num19;
					if ( num16 < num17 )
					{
						num19 = num16;
					}
					else
					{
						num19 = num17 - 1;
					}
					int num18 = num19;
					int num20 = num19 - num9;
					while ( num19 > nXoff && num20 > nYoff && xVec[num19 - 1] == yVec[num20 - 1] )
					{
						num19--;
						num20--;
					}
					if ( num18 - num19 > 20 )
					{
						flag2 = true;
					}
					bDiag[_nBDiagOff + num9] = num19;
					if ( !flag && num5 <= num9 && num9 <= num6 && bDiag[_nBDiagOff + num9] <= fDiag[_nFDiagOff + num9] )
					{
						_nCost = 2 * result;
						return num9;
					}
					num9 -= 2;
				}
				// Only past 200 rounds, with a long snake and _bHeuristic set, does the search
				// give up the optimum and return the best long diagonal found.
				if ( result <= _snipLimitSteps || !flag2 || !_bHeuristic )
				{
					result++;
					continue;
				}
				int num21 = 0;
				int result2 = -1;
				num9 = num6;
				while ( num9 >= num5 )
				{
					int num22 = num9 - num3;
					// A candidate must be far ahead compared with its drift from the middle
					// diagonal, and must end on at least 20 matching elements.
					if ( (fDiag[_nFDiagOff + num9] - nXoff) * 2 - num22 > 12 * (result + Math.Abs(num22)) && fDiag[_nFDiagOff + num9] * 2 - num22 > num21 && fDiag[_nFDiagOff + num9] - nXoff > 20 && fDiag[_nFDiagOff + num9] - num9 - nYoff > 20 )
					{
						int i;
						for ( i = 1; i <= 20; i++ )
						{
							if ( _xVec[fDiag[_nFDiagOff + num9] - i] != _yVec[fDiag[_nFDiagOff + num9] - num9 - i] )
							{
								break;
							}
						}
						if ( i == 21 )
						{
							num21 = fDiag[_nFDiagOff + num9] * 2 - num22;
							result2 = num9;
						}
					}
					num9 -= 2;
				}
				if ( num21 > 0 )
				{
					_nCost = 2 * result - 1;
					return result2;
				}

				num21 = 0;
				num9 = num8;
				while ( num9 >= num7 )
				{
					int num23 = num9 - num4;
					if ( (nXlim - bDiag[_nBDiagOff + num9]) * 2 + num23 > 12 * (result + Math.Abs(num23)) && (nXlim - bDiag[_nBDiagOff + num9]) * 2 + num23 > num21 && nXlim - bDiag[_nBDiagOff + num9] > 20 && nYlim - (bDiag[_nBDiagOff + num9] - num9) > 20 )
					{
						int j;
						for ( j = 0; j < 20; j++ )
						{
							if ( _xVec[bDiag[_nBDiagOff + num9] + j] != _yVec[bDiag[_nBDiagOff + num9] - num9 + j] )
							{
								break;
							}
						}
						if ( j == 20 )
						{
							num21 = (nXlim - bDiag[_nBDiagOff + num9]) * 2 + num23;
							result2 = num9;
						}
					}
					num9 -= 2;
				}
				if ( num21 > 0 )
				{
					_nCost = 2 * result - 1;
					return result2;
				}
				result++;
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

        internal int EquivMax = 1;

        private int[] _fDiag; // vector, comparing seq. (forward) in the mid lines

        private int[] _bDiag; // vector, comparing seq. (backward) in the mid lines

        private int _nFDiagOff;

        private int _nBDiagOff;

        private readonly bool _bHeuristic;

        internal bool NoDiscards;

        private readonly FileData[] _fileVec = new FileData[2]; // array with all lines of the files

        private const int _snipLimitSteps = 200;

    }
}
