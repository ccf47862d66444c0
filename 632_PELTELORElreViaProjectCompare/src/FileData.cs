using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// One list turned into equivalence numbers, together with its discard and change state.
	/// </summary>
	internal class FileData
	{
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
					// Numbers start at 1. They are shared with the other list through h and
					// owner.EquivMax.
					h[key] = this._equivs[i] = owner.EquivMax++;
				}
				else
				{
					this._equivs[i] = h[key];
				}
			}
		}

		/// <summary>
		/// Slides each changed run forward while its first element equals the element just past its
		/// end. j follows the matching position in f. A run stops at the end, at a change in f, or
		/// at the previous run's boundary.
		/// </summary>
		internal void ShiftBoundaries(FileData f)
		{
		    bool[] changedFlag = this.ChangedFlag;
			bool[] changedFlag2 = f.ChangedFlag;
			int i = 0;
			int j = 0;
			int bufferedLines = this.BufferedLines;
			int num = -1;
			int num2 = -1;
			while (true)
			{
				while (i < bufferedLines && !changedFlag[1 + i])
				{
					for (; changedFlag2[1 + j++]; num2 = j)
					{
					}
					i++;
				}
				if (i == bufferedLines)
				{
					break;
				}
				int num3 = i;
				int num4 = j;
				int num5;
				while (true)
				{
					while (i < bufferedLines && changedFlag[1 + i])
					{
						i++;
					}
					num5 = i;
					if (num5 == bufferedLines || this._equivs[num3] != this._equivs[num5] || changedFlag2[1 + j] || (num >= 0 && num3 == num) || (num2 >= 0 && num4 == num2))
					{
						break;
					}
					changedFlag[1 + num5++] = true;
					changedFlag[1 + num3++] = false;
					i++;
					j++;
				}
				num = i;
				num2 = j;
			}
		}

		/// <summary>
		/// Order matters: Clear resets the flags before Discard marks discarded elements as
		/// changed.
		/// </summary>
		internal void DiscardConfusingLines(FileData f)
		{
			this.Clear();
			// The counts come from the other list, so an element that list never holds is
			// certainly changed.
			byte[] discards = this.Discardable(f.EquivCount());
			this.FilterDiscards(discards);
			this.Discard(discards);
		}

		private void Discard(byte[] discards)
		{
			int num = this.BufferedLines;
			int num2 = 0;
			for (int i = 0; i < num; i++)
			{
				// Discarded elements skip the core comparison and are flagged as changed right
				// away.
				if (this._owner.NoDiscards || discards[i] == 0)
				{
					this.Undiscarded[num2] = this._equivs[i];
					this.RealIndices[num2++] = i;
				}
				else
				{
					this.ChangedFlag[1 + i] = true;
				}
			}
			this.NondiscardedLines = num2;
		}

		/// <summary>
		/// Codes: 0 keep, 1 discard, 2 discard only if surrounded by discards. A provisional
		/// element that starts a run is kept.
		/// </summary>
		private void FilterDiscards(byte[] discards)
		{
			int num = this.BufferedLines;
			for (int i = 0; i < num; i++)
			{
				if (discards[i] == 2)
				{
					discards[i] = 0;
				}
				else if (discards[i] != 0)
				{
					int num2;
					int num3 = 0;
					for (num2 = i; num2 < num; num2++)
					{
						if (discards[num2] == 0)
						{
							break;
						}
						if (discards[num2] == 2)
						{
							num3++;
						}
					}

					while (num2 > i && discards[num2 - 1] == 2)
					{
						discards[num2 = num2 - 1] = 0;
						num3--;
					}

					int num4 = num2 - i;
					// If more than a quarter of the run is provisional, all of them are kept.
					if (num3 * 4 > num4)
					{
						while (num2 > i)
						{
							if (discards[num2 = num2 - 1] == 2)
							{
								discards[num2] = 0;
							}
						}
					}
					else
					{
						// Sub-runs of at least this many provisionals are kept. For a run of 64,
						// 16 gives 5.
						int num5 = 1;
						int j = num4 / 4;
						while ((j = j >> 2) > 0)
						{
							num5 *= 2;
						}
						num5++;

						num2 = 0;
						int num6 = 0;
						for (; num2 < num4; num2++)
						{
							if (discards[i + num2] != 2)
							{
								num6 = 0;
							}
							else if (num5 == ++num6)
							{
								num2 -= num6;
							}
							else if (num5 < num6)
							{
								discards[i + num2] = 0;
							}
						}

						num2 = 0;
						num6 = 0;
						// Keeps provisionals at the run's head until three definite discards in a
						// row, or one definite discard after the first eight.
						while (num2 < num4)
						{
							if (num2 >= 8 && discards[i + num2] == 1)
							{
								break;
							}
							if (discards[i + num2] == 2)
							{
								num6 = 0;
								discards[i + num2] = 0;
							}
							else if (discards[i + num2] == 0)
							{
								num6 = 0;
							}
							else
							{
								num6++;
							}
							if (num6 == 3)
							{
								break;
							}
							num2++;
						}
						// Points i at the run's last element; the outer loop then moves past it.
						i += num4 - 1;
						num2 = 0;
						num6 = 0;
						while (num2 < num4)
						{
							if (num2 >= 8 && discards[i - num2] == 1)
							{
								break;
							}
							if (discards[i - num2] == 2)
							{
								num6 = 0;
								discards[i - num2] = 0;
							}
							else if (discards[i - num2] == 0)
							{
								num6 = 0;
							}
							else
							{
								num6++;
							}
							if (num6 == 3)
							{
								break;
							}
							num2++;
						}
					}
				}
			}
		}

		private int[] EquivCount()
		{
			int[] array = new int[this._owner.EquivMax];
			for (int i = 0; i < this.BufferedLines; i++)
			{
				array[this._equivs[i]]++;
			}
			return array;
		}

		/// <summary>
		/// The threshold doubles for each factor of 4 in count/64, so 1024 elements give 20.
		/// Elements that occur more often than that in the other list become provisional (2).
		/// </summary>
		private byte[] Discardable(int[] counts)
		{
			int bufferedLines = this.BufferedLines;
			byte[] array = new byte[bufferedLines];
			int[] equivs = this._equivs;
			int num = 5;
			int num2 = bufferedLines / 64;
			while ((num2 = num2 >> 2) > 0)
			{
				num *= 2;
			}
			for (int i = 0; i < bufferedLines; i++)
			{
				if (equivs[i] != 0)
				{
					int num3 = counts[equivs[i]];
					if (num3 == 0)
					{
						array[i] = 1;
					}
					else if (num3 > num)
					{
						array[i] = 2;
					}
				}
			}
			return array;
		}

		private void Clear()
		{
			// Two extra slots hold a false sentinel before the first element and after the last.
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
