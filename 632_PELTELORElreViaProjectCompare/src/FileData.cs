/*
 * Holds one side of a DiffEngineInstance comparison as integer classes, together with its
 * ChangedFlag array. DiscardConfusingLines runs before the search: it flags entries that have no
 * counterpart and packs the rest into Undiscarded, with their original positions in RealIndices.
 * ShiftBoundaries runs after the search and slides changed runs, reading the other side's flags to
 * keep both sides in step.
 */
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal class FileData
	{
		/// <summary>
		/// Equal entries, as judged by the shared dictionary's comparer, get the same number. For
		/// example, right [a,b,a] then left [b,c] give 1,2,1 and 2,3, leaving EquivMax at 4.
		/// </summary>
		internal FileData(DiffEngineInstance owner, IList data, IDictionary<object, int> h)
		{
		    this._owner = owner;
			this.BufferedLines = data.Count;
			this._equivs = new int[this.BufferedLines];
			this.Undiscarded = new int[this.BufferedLines];
			this.RealIndices = new int[this.BufferedLines];
			for ( int i = 0; i < data.Count; i++ )
			{
				object key = data[i];
				if ( !h.ContainsKey(key) )
				{
					h[key] = this._equivs[i] = owner.EquivMax++;
				}
				else
				{
					this._equivs[i] = h[key];
				}
			}
		}

		/// <summary>
		/// Slides each changed run down one entry at a time while the entry after it equals its
		/// first entry, so the compared content stays the same; for example, [a,b,a] with entries
		/// 0-1 changed ends with 1-2 changed. j tracks the paired position on the other side. A
		/// shift stops at the end, at a change on the other side, or where either side's run starts
		/// right where its previous run stopped.
		/// </summary>
		internal void ShiftBoundaries(FileData f)
		{
		    bool[] changedFlag = this.ChangedFlag;
			bool[] otherChangedFlag = f.ChangedFlag;
			int i = 0;
			int j = 0;
			int bufferedLines = this.BufferedLines;
			int preceding = -1;
			int otherPreceding = -1;
			while (true)
			{
				while (i < bufferedLines && !changedFlag[1 + i])
				{
					// Skips the other side's changed entries plus the unchanged entry paired with
					// entry i.
					for (; otherChangedFlag[1 + j++]; otherPreceding = j)
					{
					}
					i++;
				}
				if (i == bufferedLines)
				{
					break;
				}
				int start = i;
				int otherStart = j;
				int end;
				while (true)
				{
					while (i < bufferedLines && changedFlag[1 + i])
					{
						i++;
					}
					end = i;
					if (end == bufferedLines || this._equivs[start] != this._equivs[end] || otherChangedFlag[1 + j] || (preceding >= 0 && start == preceding) || (otherPreceding >= 0 && otherStart == otherPreceding))
					{
						break;
					}
					changedFlag[1 + end++] = true;
					changedFlag[1 + start++] = false;
					i++;
					j++;
				}
				preceding = i;
				otherPreceding = j;
			}
		}

		internal void DiscardConfusingLines(FileData f)
		{
			this.Clear();
			byte[] discards = this.Discardable(f.EquivCount());
			this.FilterDiscards(discards);
			this.Discard(discards);
		}

		/// <summary>
		/// Entries marked 0, or all entries when NoDiscards is set, are packed into Undiscarded
		/// with their original index in RealIndices. The rest are flagged changed at once.
		/// </summary>
		private void Discard(byte[] discards)
		{
			int bufferedLines = this.BufferedLines;
			int undiscardedCount = 0;
			for (int i = 0; i < bufferedLines; i++)
			{
				if (this._owner.NoDiscards || discards[i] == 0)
				{
					this.Undiscarded[undiscardedCount] = this._equivs[i];
					this.RealIndices[undiscardedCount++] = i;
				}
				else
				{
					this.ChangedFlag[1 + i] = true;
				}
			}
			this.NondiscardedLines = undiscardedCount;
		}

		/// <summary>
		/// Revises marks one run at a time, starting from a 1; a 2 met first is reset to 0 (kept),
		/// and so are a run's trailing 2s. If 2s exceed a quarter of the run, all of them are
		/// reset. Otherwise subruns of at least minimumSubrun 2s are reset and shorter ones stay.
		/// Both ends are then cleared of 2s until three 1s occur in a row, or a 1 occurs at least 8
		/// positions in.
		/// </summary>
		private void FilterDiscards(byte[] discards)
		{
			int bufferedLines = this.BufferedLines;
			for (int i = 0; i < bufferedLines; i++)
			{
				if (discards[i] == 2)
				{
					discards[i] = 0;
				}
				else if (discards[i] != 0)
				{
					int pos;
					int provisional = 0;
					for (pos = i; pos < bufferedLines; pos++)
					{
						if (discards[pos] == 0)
						{
							break;
						}
						if (discards[pos] == 2)
						{
							provisional++;
						}
					}

					while (pos > i && discards[pos - 1] == 2)
					{
						discards[pos = pos - 1] = 0;
						provisional--;
					}

					int runLength = pos - i;
					if (provisional * 4 > runLength)
					{
						while (pos > i)
						{
							if (discards[pos = pos - 1] == 2)
							{
								discards[pos] = 0;
							}
						}
					}
					else
					{
						int minimumSubrun = 1;
						int j = runLength / 4;
						// For example, runLength 64 gives j 16, then 4 and 1, so minimumSubrun is
						// 2*2+1 = 5.
						while ((j = j >> 2) > 0)
						{
							minimumSubrun *= 2;
						}
						minimumSubrun++;

						pos = 0;
						int consecutive = 0;
						for (; pos < runLength; pos++)
						{
							if (discards[i + pos] != 2)
							{
								consecutive = 0;
							}
							else if (minimumSubrun == ++consecutive)
							{
								pos -= consecutive;
							}
							else if (minimumSubrun < consecutive)
							{
								discards[i + pos] = 0;
							}
						}

						pos = 0;
						consecutive = 0;
						while (pos < runLength)
						{
							if (pos >= 8 && discards[i + pos] == 1)
							{
								break;
							}
							if (discards[i + pos] == 2)
							{
								consecutive = 0;
								discards[i + pos] = 0;
							}
							else if (discards[i + pos] == 0)
							{
								consecutive = 0;
							}
							else
							{
								consecutive++;
							}
							if (consecutive == 3)
							{
								break;
							}
							pos++;
						}
						i += runLength - 1;
						pos = 0;
						consecutive = 0;
						while (pos < runLength)
						{
							if (pos >= 8 && discards[i - pos] == 1)
							{
								break;
							}
							if (discards[i - pos] == 2)
							{
								consecutive = 0;
								discards[i - pos] = 0;
							}
							else if (discards[i - pos] == 0)
							{
								consecutive = 0;
							}
							else
							{
								consecutive++;
							}
							if (consecutive == 3)
							{
								break;
							}
							pos++;
						}
					}
				}
			}
		}

		private int[] EquivCount()
		{
			int[] counts = new int[this._owner.EquivMax];
			for (int i = 0; i < this.BufferedLines; i++)
			{
				counts[this._equivs[i]]++;
			}
			return counts;
		}

		/// <summary>
		/// Marks an entry 1 when its class never occurs on the other side, and 2 when it occurs
		/// there more than threshold times. threshold starts at 5 and doubles while n/64 stays
		/// positive under shifts by 2. For example, 1000 entries give scale 15, which shifts to 3
		/// and then 0, so threshold becomes 10.
		/// </summary>
		private byte[] Discardable(int[] counts)
		{
			int bufferedLines = this.BufferedLines;
			byte[] discards = new byte[bufferedLines];
			int[] equivs = this._equivs;
			int threshold = 5;
			int scale = bufferedLines / 64;
			while ((scale = scale >> 2) > 0)
			{
				threshold *= 2;
			}
			for (int i = 0; i < bufferedLines; i++)
			{
				if (equivs[i] != 0)
				{
					int count = counts[equivs[i]];
					if (count == 0)
					{
						discards[i] = 1;
					}
					else if (count > threshold)
					{
						discards[i] = 2;
					}
				}
			}
			return discards;
		}

		private void Clear()
		{
			// The two extra slots stay false and act as sentinels, so index 1+i is entry i.
			this.ChangedFlag = new bool[this.BufferedLines + 2];
		}

        internal int BufferedLines;

        private readonly DiffEngineInstance _owner;

        private readonly int[] _equivs; // integer versions of lines
	    internal int[] Undiscarded; // lines that are not discarded
        internal int[] RealIndices; // the equivalenents in the original file
        internal int NondiscardedLines; // counter for lines that are not discarded
        internal bool[] ChangedFlag;  // flag wether or not a line is the same for the other file --> false: unchanged, true: changed
	}
}
