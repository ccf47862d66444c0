#region namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Security.Cryptography;

using Newtonsoft.Json;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

#endregion namespaces

namespace PELTELOR.ElreVia.TextDocument
{
	#region class LineInfo

	/// <summary>
	/// Stores line information for a text document.
	/// </summary>
	[TypeGuid ("{6900BA2A-1594-40c5-A85E-C67342274D01}")]
	[StorageVersion ("3.3.0.0")]
	public class LineInfo : GenericObject2
	{
		/// <summary>
		/// Hands out the live arrays, not copies, so the snapshot changes with later edits unless
		/// it is serialized while the lock is held.
		/// </summary>
		internal JsonLineInfo GetCurrent ()
		{
			lock (this._lockCollections) {
				return new JsonLineInfo () {
					LineIds = this._lineIds,
					LineCount = this._nLineCount,
					EndOffsets = this._endOffsets,
					GapLine = this._nGapLine,
					GapWidth = _nGapWidth
				};
			}
		}

		/// <summary>
		/// Adopts the arrays from the snapshot as they are; tags are not persisted, so every line
		/// starts with a null tag and the id lookup is rebuilt on demand.
		/// </summary>
		internal void UpdateInfo (JsonLineInfo info)
		{
			lock (this._lockCollections) {
				this._lineIds = info.LineIds;
				this._nLineCount = info.LineCount;
				this._endOffsets = info.EndOffsets;
				this._nGapLine = info.GapLine;
				this._nGapWidth = info.GapWidth;
				this._cachedLineIds = null;
				this._lineTags = new IArchivable [2 * (info.LineCount + 1)];
			}
		}

		private int _nGapWidth = 0;
		private IUniqueIdGenerator _idGen = null;
		private LDictionary<long, int> _cachedLineIds = null;

		#region Unique ids

		/// <summary>
		/// Registers a <see cref="IUniqueIdGenerator"/> to provide unique ids
		/// for the lines.
		/// </summary>
		/// <param name="idGen"></param>
		/// <remarks>
		/// Line ids will only be generated if a <see cref="IUniqueIdGenerator"/> is set.
		/// No line ids are generated in unit tests, for example.
		/// Line ids are needed to track modifications.
		/// </remarks>
		public void SetUniqueIdGenerator (IUniqueIdGenerator idGen)
		{
			if (idGen == null) {
				throw new ArgumentNullException ("idGen");
			}
			this._idGen = idGen;
			AssureIdConsistency ();
		}

		/// <summary>
		/// Reserves every persisted id with the generator and gives lines without an id a fresh
		/// one, so later ids never collide with ones already in the document.
		/// </summary>
		private void AssureIdConsistency ()
		{
			Debug.Assert (this._idGen != null);
			lock (this._lockCollections) {
				for (int i = 0 ; i < this.LineCount ; i++) {
					long lineId = this.GetLineId (i);
					if (lineId == ID_INVALID) {
						this.SetLineId (i, this._idGen.GetNext (withRecord: true));
					}
					else {
						this._idGen.Use (lineId);
					}
				}
				// check for duplicate line ids
				// (to be on the safe side, we don't trust the persisted LineInfo)
				var markedIds = new LHashSet<long> ();
				// A loaded index may repeat ids; the first line keeps its id, later ones get ids
				// that appear nowhere earlier in the document.
				for (int i = 0 ; i < this.LineCount ; i++) {
					long lineId = this.GetLineId (i);
					if (markedIds.Contains (lineId)) {
						// duplicate found, assign new unique id to line
						lineId = this._idGen.GetNext (withRecord: true);
						while (markedIds.Contains (lineId)) {
							lineId = this._idGen.GetNext (withRecord: true);
						}
						this.SetLineId (i, lineId);
					}
					markedIds.Add (lineId);
				}
				this._cachedLineIds = null;
			}
		}

		#endregion Unique ids

		/// <summary>
		/// Number of lines.
		/// </summary>
		public int LineCount
		{
			get
			{
				return this._nLineCount;
			}
		}

		/// <summary>
		/// Retrieves the line number for a buffer offset.
		/// </summary>
		/// <param name="nOffset"></param>
		/// <returns></returns>
		[SuppressMessage ("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Refactoring the switch case would not lead to better readability")]
		public int FindLineByOffset (int nOffset)
		{
			// A single line holds every offset, so the search is skipped.
			if (this.LineCount == 1)
			{
				return 0;
			}

			int start = 0;
			int end = this._nLineCount - 1;
			// Binary search for the first line whose end offset is greater than nOffset; an offset
			// equal to a line's end belongs to the next line. Example: ends 5, 9, 14 and offset 9
			// gives line 2.
			while (true)
			{
				int n = end - start;
				switch (n)
				{
					case 0:
						if (this.GetLineEndOffset (start) <= nOffset)
						{
							return start + 1;
						}
						else
						{
							return start;
						}
					case 1:
						if (this.GetLineEndOffset (start) <= nOffset)
						{
							if (this.GetLineEndOffset (end) <= nOffset)
							{
								return end + 1;
							}
							else
							{
								return end;
							}
						}
						else
						{
							return start;
						}
					// With three or more candidates the pivot is compared directly; an exact hit
					// ends the search because the next line starts there.
					default:
						int pivot = (start + end) / 2;
						int offset = this.GetLineEndOffset (pivot);
						if (offset == (int)nOffset)
						{
							return pivot + 1;
						}
						else if (offset < (int)nOffset)
						{
							start = pivot + 1;
						}
						else
						{
							end = pivot - 1;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Retrieves the buffer offset of the end of a line.
		/// </summary>
		/// <param name="nLine"></param>
		/// <returns></returns>
		public int GetLineEndOffset (int nLine)
		{
			// Lines at or after the gap line store offsets that lack the gap width; it is added on
			// read. Example: stored 20, gap width 3, returned 23.
			lock (this._lockCollections) {
				if (this._nGapLine != -1)
				{
					if (nLine >= this._nGapLine)
					{
						return (int)this._endOffsets [nLine] + this._nGapWidth;
					}
				}
				return (int)this._endOffsets [nLine];
			}
		}

		/// <summary>
		/// Retrieves the unique id of a line.
		/// </summary>
		/// <param name="nLine"></param>
		/// <returns></returns>
		public long GetLineId (int nLine)
		{
			long result;
			lock (this._lockCollections) {
				result = this._lineIds [nLine];
			}
			return result;
		}

		/// <summary>
		/// Retrieves an application-defined, arbitrary tag associated with a line.
		/// </summary>
		/// <param name="nLine"></param>
		/// <returns></returns>
		public IArchivable GetLineTag (int nLine)
		{
			IArchivable result;
			lock (this._lockCollections) {
				result = this._lineTags [nLine];
			}
			return result;
		}

		/// <summary>
		/// Sets an application-defined, arbitrary tag associated with a line.
		/// </summary>
		/// <param name="nLine"></param>
		/// <param name="tag"></param>
		/// <remarks>
		/// <para>Persistent object.</para>
		/// </remarks>
		public void SetLineTag (int nLine, IArchivable tag)
		{
			// Pulls the gap past this line first, so the tag array is written with the gap settled
			// up to it.
			if (this._nGapLine != -1)
			{
				if (nLine >= this._nGapLine)
				{
					this.MoveGap(nLine + 1, 0);
				}
			}
			lock (this._lockCollections) {
				this._lineTags [nLine] = tag;
			}
		}

		/// <summary>
		/// Every id write drops the id lookup, because the cached positions may no longer match.
		/// </summary>
		internal void SetLineId (int nLine, long nId)
		{
			if (this._nGapLine != -1)
			{
				if (nLine >= this._nGapLine)
				{
					this.MoveGap(nLine + 1, 0);
				}
			}
			lock (this._lockCollections) {
				this._lineIds [nLine] = nId;
				this._cachedLineIds = null;
			}
		}

		/// <summary>
		/// Retrieves the line number with the unique id.<br/>
		/// <b>O(n)</b>.
		/// </summary>
		/// <param name="nId"></param>
		/// <returns>The line or <code>-1</code> if not found.</returns>
		public int FindLineById (long nId)
		{
			int result;
			lock (this._lockCollections) {
				if (this._cachedLineIds != null && this._cachedLineIds.ContainsKey (nId)) {
					result = this._cachedLineIds [nId];
				}
				else {
					this._cachedLineIds = new LDictionary<long, int> ();
					int foundLine = -1;
					for (int i = 0 ; i < this._nLineCount ; i++) {
						this._cachedLineIds [this._lineIds [i]] = i;
						if (this._lineIds [i] == nId) {
							foundLine = i;
						}
					}
					result = foundLine;
				}
			}
			return result;
		}

		/// <summary>
		/// Update LineInfo after insert operation. This must be called BEFORE updating FlushBuffer.
		/// </summary>
		/// <param name="nStartLine">The first inserted line.</param>
		/// <param name="nOffset">The column in the first inserted line at which the insertion has occoured.</param>
		/// <param name="nNumLines">The number of inserted lines (0 if pasted characters only in one line).</param>
		/// <param name="nLength">The number of inserted characters.</param>
		/// <param name="endOffsets">End offset (relative to the beginning of the inserted text) of each line.</param>
		/// <param name="bGenerateLineIds"></param>
		public void Insert (int nStartLine, int nOffset, int nNumLines, int nLength, IList<int> endOffsets, bool bGenerateLineIds)
		{
			if (bGenerateLineIds && this._idGen == null) {
				throw new InvalidOperationException ("Unique ID generator not available.");
			}

			int nEndLine = nStartLine + nNumLines;

			// Flushes the gap so every stored offset is absolute before lines are shifted.
			MoveGap(-1, 0);

			lock (this._lockCollections) {
				if (nNumLines > 0)
				{
					this._nLineCount += nNumLines;
					// Arrays grow to twice the new line count plus one, so repeated inserts
					// reallocate only rarely.
					if (this._endOffsets.Length <= this._nLineCount)
					{
						int[] newEndOffsets = new int [2 * (this._nLineCount + 1)];
						Array.Copy(this._endOffsets, 0, newEndOffsets, 0, this._endOffsets.Length);
						this._endOffsets = newEndOffsets;
					}
					if (this._lineIds.Length <= this._nLineCount)
					{
						long[] newLineIds = new long [2 * (this._nLineCount + 1)];
						Array.Copy(this._lineIds, 0, newLineIds, 0, this._lineIds.Length);
						this._lineIds = newLineIds;
					}
					if (this._lineTags.Length <= this._nLineCount)
					{
						IArchivable[] newLineTags = new IArchivable [2 * (this._nLineCount + 1)];
						Array.Copy (this._lineTags, 0, newLineTags, 0, this._lineTags.Length);
						this._lineTags = newLineTags;
					}

					// Shifts the tail down by nNumLines; the slots from nStartLine to nEndLine are
					// then refilled.
					Array.Copy (this._endOffsets, nStartLine, this._endOffsets, nEndLine, this._nLineCount - nEndLine);
					Array.Copy (this._lineIds, nStartLine, this._lineIds, nEndLine, this._nLineCount - nEndLine);
					Array.Copy (this._lineTags, nStartLine, this._lineTags, nEndLine, this._nLineCount - nEndLine);

					for (int i = 0 ; i < nNumLines ; i++) {
						long lineId = ID_INVALID;
						if (bGenerateLineIds) {
							Debug.Assert (this._idGen != null);
							lineId = this._idGen.GetNext (withRecord: true);
						}

						bool bInsertAfterLine;
						// With one new line the break may fall after the start of the line; if so,
						// the existing id and tag stay on the upper part and the lower part gets
						// the new ones.
						if (nNumLines == 1)
						{
							if (nStartLine == 0)
							{
								bInsertAfterLine = nOffset != 0;
							}
							else
							{
								bInsertAfterLine = nOffset != this._endOffsets[nStartLine - 1];
							}
						}
						else
						{
							bInsertAfterLine = false;
						}

						// Inserted line ends are relative to the inserted text and exclude the
						// line break, hence the added offset and the extra character.
						this._endOffsets [nStartLine + i] = nOffset + endOffsets [i] + 1;

						if (bInsertAfterLine)
						{
							this._lineIds [nStartLine + i + 1] = lineId;
							this._lineTags [nStartLine + i + 1] = null;
						}
						else
						{
							this._lineIds [nStartLine + i] = lineId;
							this._lineTags [nStartLine + i] = null;
						}
					}
				}
				else if (GetLineId(nStartLine) == ID_INVALID & bGenerateLineIds)
				{
					Debug.Assert(this._idGen != null);
					this._lineIds[nStartLine] = this._idGen.GetNext(withRecord: true);
				}
			}

			// Leaves the insert length as a pending shift for the lines after the insertion
			// instead of updating them all now.
			MoveGap(nEndLine, nLength);
		}

		/// <summary>
		/// Update LineInfo after remove operation. This must be called BEFORE updating FlushBuffer.
		/// </summary>
		/// <param name="nStartLine">The first erased line.</param>
		/// <param name="nOffset">The column in the first erased line at which the deletion has occoured.</param>
		/// <param name="nNumLines">The number of erased lines (0 if erased characters only in one line).</param>
		/// <param name="nLength">The number of erased characters.</param>
		public void Remove (int nStartLine, int nOffset, int nNumLines, int nLength)
		{
			int nEndLine = nStartLine + nNumLines;

			lock (this._lockCollections) {
				if (nNumLines > 0)
				{
					// The gap is flushed only when lines disappear; a removal inside one line just
					// widens the gap below.
					MoveGap(-1, 0);

					this._nLineCount -= nNumLines;

					bool bRemoveAfterLine;
					// Mirrors Insert: if the removal starts inside a line, that line keeps its id
					// and tag and the following entries are the ones dropped.
					if (nNumLines == 1)
					{
						if (nStartLine == 0)
						{
							bRemoveAfterLine = nOffset != 0;
						}
						else
						{
							bRemoveAfterLine = nOffset != this._endOffsets[nStartLine - 1];
						}
					}
					else
					{
						bRemoveAfterLine = false;
					}

					Array.Copy(this._endOffsets, nEndLine, this._endOffsets, nStartLine, this._nLineCount - nStartLine);
					if (bRemoveAfterLine)
					{
						Array.Copy(this._lineIds, nEndLine + 1, this._lineIds, nStartLine + 1, this._nLineCount - nStartLine);
						Array.Copy(this._lineTags, nEndLine + 1, this._lineTags, nStartLine + 1, this._nLineCount - nStartLine);
					}
					else
					{
						Array.Copy(this._lineIds, nEndLine, this._lineIds, nStartLine, this._nLineCount - nStartLine);
						Array.Copy(this._lineTags, nEndLine, this._lineTags, nStartLine, this._nLineCount - nStartLine);
					}
				}
			}

			// A negative width moves the following lines up by the removed length.
			MoveGap(nStartLine, -nLength);
		}

		/// <summary>
		/// Moves the gap to a new position.
		/// </summary>
		/// <param name="nNewGapLine"></param>
		/// <param name="nNewGapWidth"></param>
		/// <remarks>
		/// <para>- Does NOT set the dirty flag.</para>
		/// </remarks>
		private void MoveGap (int nNewGapLine, int nNewGapWidth)
		{
			lock (this._lockCollections) {
				this._cachedLineIds = null;

				if (this._nGapLine == -1) {
					this._nGapWidth = nNewGapWidth;
				} else if (nNewGapLine == -1) {
					for (int i = this._nGapLine ; i < this._nLineCount ; i++) {
						this._endOffsets [i] = this.GetLineEndOffset (i);
					}
					this._nGapWidth = nNewGapWidth;
				} else if (nNewGapLine < this._nGapLine) {
					for (int i = nNewGapLine ; i < this._nGapLine ; i++) {
						this._endOffsets [i] = this.GetLineEndOffset (i) - this._nGapWidth;
					}
					this._nGapWidth += nNewGapWidth;
				} else {
					for (int i = this._nGapLine ; i < nNewGapLine ; i++) {
						this._endOffsets [i] = this.GetLineEndOffset (i);
					}
					this._nGapWidth += nNewGapWidth;
				}
				if (nNewGapLine == this._nLineCount) {
					this._nGapLine = -1;
				}
				else {
					this._nGapLine = nNewGapLine;
				}
			}
		}
		/// <summary>
		/// An empty document has one line with no id and no tag.
		/// </summary>
		private int[] _endOffsets = new int [] { 1 };
		private long[] _lineIds = new long [] { ID_INVALID };
		private IArchivable[] _lineTags = new IArchivable [1];
		private int _nLineCount = 1;
		private int _nGapLine = -1;
		private readonly object _lockCollections = new object();

		private static readonly long ID_INVALID = -1L;
		internal static readonly IDictionary<string, string> VolatileLineInfos = new Dictionary<string, string> ();
	}

	#endregion
}
