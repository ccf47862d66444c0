namespace PELTELOR.ElreVia.Breakpoints {
	using System;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core.Forms;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Target;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Imaging;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.OnlineCommands;

	/// <summary>
	/// Sorted list of positions of breakpoints in a POU or module
	/// </summary>
	internal class BreakpointPositionList {
		/// <summary>
		/// Positions are kept as combined offset/column values as built by
		/// PositionHelper.CombinePosition; IsPosition splits them again with SplitPosition.
		/// </summary>
		long[] _positions;
		/// <summary>
		/// Lengths are in columns and index-aligned with _positions; a length of 0 matches any
		/// column at or after the start on the same offset.
		/// </summary>
		int[] _lengths;
		long _nTimeStamp;

		/// <summary>
		/// Construct a breakpoint position list from a list of positions and
		/// a list of corresponding lengths.
		/// </summary>
		/// <param name="positions">List of ascending positions of breakpoints.</param>
		/// <param name="lengths">List of lengths of the breakpoints in corresponding order.</param>
		/// <exception cref="ArgumentNullException">If either <paramref name="positions"/> or <paramref name="lengths"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="positions"/> and <paramref name="lengths"/> must have the same size.</exception>
		public BreakpointPositionList(long[] positions, int[] lengths, long nTimeStamp) {
			if (positions == null) {
				throw new ArgumentNullException("positions");
			}
			if (lengths == null) {
				throw new ArgumentNullException("lengths");
			}
			if (positions.Length != lengths.Length) {
				throw new ArgumentException("'positions' and 'lengths' must have the same size.");
			}
			// The arrays are stored, not copied, so a caller changing them afterwards changes this
			// list and what Positions and Lengths return.
			_positions = positions;
			_lengths = lengths;
			_nTimeStamp = nTimeStamp;
		}

		/// <summary>
		/// Gets the list of positions
		/// </summary>
		public long[] Positions {
			get {
				return _positions;
			}
		}

		/// <summary>
		/// Gets the list of lengths
		/// </summary>
		public int[] Lengths {
			get {
				return _lengths;
			}
		}

		public long TimeStamp {
			get {
				return _nTimeStamp;
			}
		}

		#region determination if position is a breakpoint

		public bool IsPosition(long nPosition, out long nStartPosition, out int nLength)
		{
			// Holds by the constructor check, as long as no caller replaces the arrays' contents
			// with different sizes.
			Debug.Assert(_positions.Length == _lengths.Length);

			long nOffset; short nColumn;
			PositionHelper.SplitPosition(nPosition, out nOffset, out nColumn);

			for (int i = 0; i < _positions.Length; i++)
			{
				long nBPOffset; short nBPColumn;
				PositionHelper.SplitPosition(_positions[i], out nBPOffset, out nBPColumn);

				// A match needs the same offset; the column must then fall in [start, start +
				// length), e.g. start 4, length 3 matches columns 4, 5 and 6.
				if (nBPOffset == nOffset)
				{
					if (nBPColumn <= nColumn)
					{
						if (nColumn < nBPColumn + _lengths[i] || _lengths[i] == 0)
						{
							nStartPosition = _positions[i];
							nLength = _lengths[i];

							return true;
						}
					}

					// nBPColumn is greater than nColumn, this can happen if two instructions are separated by a compare
					// jump in non ST, in this case check if the remaining bp is still in the same line.
					if (i < _positions.Length - 1)
					{
						long nNextOffset; short nNextColumn;
						PositionHelper.SplitPosition(_positions[i + 1], out nNextOffset, out nNextColumn);

						if (nNextOffset == nOffset)
						{
							continue;
						}
						else
						{
							nStartPosition = _positions[i];
							nLength = _lengths[i];

							return true;
						}
					}
				}


				// check if the requested position is min or max => we never can determine because the last compile of the pou could
				// be earlier then the last change, so be gracious and assume, that the requested break position is valid
				if (i == 0 && nBPOffset == nOffset && nColumn <= nBPColumn)
				{
					nStartPosition = _positions[i];
					nLength = _lengths[i];
					return true;
				}
				else if (i == _positions.Length - 1 && nBPOffset == nOffset && nColumn >= nBPColumn + _lengths[i])
				{
					nStartPosition = _positions[i];
					nLength = _lengths[i];
					return true;
				}
			}

			// -1 and 0 are what callers get when no entry matches, including when the list is
			// empty.
			nStartPosition = -1;
			nLength = 0;

			return false;
		}

		#endregion
	}
}
