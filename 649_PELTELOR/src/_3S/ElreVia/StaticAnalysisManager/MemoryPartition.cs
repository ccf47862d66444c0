/*
 * Tracks which entries occupy which ranges of a bit-addressed memory space and reports ranges that
 * are written from more than one place. A MemoryPartitionList starts as one partition covering
 * offset 0 to long.MaxValue. Each AddEntry splits partitions at the start and end of the new
 * range, which keeps them contiguous and sorted, and then attaches the entry to every partition
 * inside the range. Split-off halves carry duplicates of the earlier entries. CheckForErrors walks
 * the partitions and, for each one with several entries that the MutuallyExclusiveTester does not
 * accept as exclusive, emits a header and one error per entry.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.StaticAnalysisManager
{
	#region MemoryPartitionEntry

	public abstract class MemoryPartitionEntry
	{
		/// <summary>
		/// Returns a new entry with the same field values; referenced language-model objects are
		/// shared, not cloned.
		/// </summary>
		public abstract MemoryPartitionEntry Duplicate();
	}

	#endregion

	#region VarDefMemoryPartitionEntry

	public class VarDefMemoryPartitionEntry : MemoryPartitionEntry
	{
		public IVariable _var = null;
		public ISignature _sign = null;
		
		public VarDefMemoryPartitionEntry()
		{
		}

		public VarDefMemoryPartitionEntry(IVariable var, ISignature sign)
		{
			_var = var;
			_sign = sign;
		}

		public override MemoryPartitionEntry Duplicate()
		{
			VarDefMemoryPartitionEntry duplicate = new VarDefMemoryPartitionEntry();
			duplicate._var = _var;
			duplicate._sign = _sign;
			return duplicate;
		}

		public ISignature Signature
		{
			get { return _sign; }
		}

		public IVariable Variable
		{
			get { return _var; }
		}
	}

	#endregion

	#region CrossRefMemoryPartitionEntry
	
	/// <summary>
	/// Records one direct variable access with its editor position and offset, plus the code id
	/// used to find the owning signature when an error is reported.
	/// </summary>
	public class CrossRefMemoryPartitionEntry : MemoryPartitionEntry
	{
		private IDirectVariable _dirVar = null;
		
		private long _lEditorPosition;
		private short _sPositionOffset;
		private int _nCodeId = -1;
		
		public CrossRefMemoryPartitionEntry()
		{
		}
		
		public CrossRefMemoryPartitionEntry(IDirectVariable dirVar, long lEditorPosition, short sPositionOffset, int nCodeId)
		{
			_dirVar = dirVar;
			_lEditorPosition = lEditorPosition;
			_sPositionOffset = sPositionOffset;
			_nCodeId = nCodeId;
		}

		public override MemoryPartitionEntry Duplicate()
		{
			CrossRefMemoryPartitionEntry duplicate = new CrossRefMemoryPartitionEntry();
			duplicate._dirVar = _dirVar;
			duplicate._lEditorPosition = _lEditorPosition;
			duplicate._sPositionOffset = _sPositionOffset;
			duplicate._nCodeId = _nCodeId;
			return duplicate;
		}

		public IDirectVariable DirectVariable
		{
			get { return _dirVar; }
		}

		public long EditorPosition
		{
			get { return _lEditorPosition; }
		}

		public short PositionOffset
		{
			get { return _sPositionOffset; }
		}

		public int CodeId
		{
			get { return _nCodeId; }
		}
	}
	
	#endregion
	
	#region MemoryPartition
	
	public class MemoryPartition
	{
		/// <summary>
		/// Stays null until the first AddEntry, so readers of Entries must handle null as well as
		/// an empty list.
		/// </summary>
		private List<MemoryPartitionEntry> _alEntries = null;
		private long _lBitOffset = -1;
		private long _lBitSize = -1;

		public MemoryPartition(long lBitOffset, long lBitSize)
		{
			_lBitOffset = lBitOffset;
			_lBitSize = lBitSize;
		}

		/// <summary>
		/// Copies offset and size and duplicates each entry, so the copy's list can grow
		/// independently of this one.
		/// </summary>
		public MemoryPartition Duplicate()
		{
			MemoryPartition duplicate = new MemoryPartition(_lBitOffset, _lBitSize);
			if (_alEntries != null)
			{
				duplicate._alEntries = new List<MemoryPartitionEntry>();
				foreach (MemoryPartitionEntry entry in _alEntries)
					duplicate.AddEntry(entry.Duplicate());
			}
			return duplicate;
		}

		public long BitOffset
		{
			get { return _lBitOffset; }
			set { _lBitOffset = value; }
		}

		public long BitSize
		{
			get { return _lBitSize; }
			set { _lBitSize = value; }
		}

		public void AddEntry(MemoryPartitionEntry entry)
		{
			if (_alEntries == null)
				_alEntries = new List<MemoryPartitionEntry>();

			_alEntries.Add(entry);
		}

		public List<MemoryPartitionEntry> Entries
		{
			get { return _alEntries; }
		}
	}
	
	#endregion
	
	#region MemoryPartitionList
	
	public class MemoryPartitionList : List<MemoryPartition>
	{
		private IScope _scope = null;
		private ICompileContext _comcon = null;
		private Guid _guidApplication = Guid.Empty;
		private MutuallyExclusiveTester _meeRemover = new MutuallyExclusiveTester();
		
		public MemoryPartitionList(IScope scope, ICompileContext comcon, Guid guidApplication)
		{
			_scope = scope;
			_comcon = comcon;
			_guidApplication = guidApplication;
			
			// The single initial partition spans the whole range, so every non-negative position
			// falls inside some partition and the first partition's offset stays 0.
			Add(new MemoryPartition(0, long.MaxValue));
		}

		/// <summary>
		/// Add a memory partition entry
		/// </summary>
		/// <param name="entry">Entry value to add</param>
		/// <param name="lBitOffset">Starting offset in bits</param>
		/// <param name="lBitSize">Size in bits</param>
		public void AddEntry(MemoryPartitionEntry entry, long lBitOffset, long lBitSize)
		{
			int nPos = FindPartition(lBitOffset);
			MemoryPartition partition = this[nPos];

			// Split at the start: with only [0, MaxValue] and AddEntry(e, 8, 4), a copy [8,
			// MaxValue) is inserted after index 0 and the original shrinks to [0, 8).
			if (lBitOffset > partition.BitOffset)
			{
				MemoryPartition newPartition = partition.Duplicate();
				newPartition.BitOffset = lBitOffset;
				newPartition.BitSize = partition.BitOffset + partition.BitSize - lBitOffset;
				Insert(nPos + 1, newPartition);

				partition.BitSize -= newPartition.BitSize;
			}

			int nPosEnd = FindPartition(lBitOffset + lBitSize);
			MemoryPartition partitionEnd = this[nPosEnd];

			// Split at the end the same way: continuing the example, FindPartition(12) finds [8,
			// MaxValue), which becomes [8, 12) plus an inserted [12, MaxValue); if the end already
			// lies on a boundary, nothing is split.
			if (lBitOffset + lBitSize > partitionEnd.BitOffset)
			{
				MemoryPartition newPartition = partitionEnd.Duplicate();
				newPartition.BitOffset = lBitOffset + lBitSize;
				newPartition.BitSize = partitionEnd.BitOffset + partitionEnd.BitSize - (lBitOffset + lBitSize);
				Insert(nPosEnd + 1, newPartition);

				partitionEnd.BitSize -= newPartition.BitSize;
			}
			
			// Indices are looked up again because the inserts shifted them; the loop excludes
			// nPosEnd, so in the example only [8, 12) gets the entry, and a size of 0 attaches it
			// nowhere.
			nPos = FindPartition(lBitOffset);
			nPosEnd = FindPartition(lBitOffset + lBitSize);
			for (int i = nPos; i < nPosEnd; i++)
				this[i].AddEntry(entry);
		}
		
		public void CheckForErrors()
		{
			foreach (MemoryPartition partition in this)
			{
				List<MemoryPartitionEntry> aEntries = partition.Entries;
				// A partition with zero or one entry cannot have conflicting writes.
				if (aEntries == null || aEntries.Count <= 1)
					continue;
				if (IsMutuallyExclusive(partition))
					continue;
				
				Common.AddMessage(Strings.MultipleWriteAccessOnOutput_Header + ":", true);
				
				// The foreach casts each entry to CrossRefMemoryPartitionEntry, so only that entry
				// type can be in a list checked here.
				foreach (CrossRefMemoryPartitionEntry entry in partition.Entries)
				{
					ISignature sigToUse = Common.GetSignatureById(entry.CodeId, _scope);
					ICompiledPOU cpTemp = Common.GetCompiledPOU(sigToUse, _comcon);
					string sDirVar = entry.DirectVariable.ToString();
					SourcePosition pos = new SourcePosition(Common.PrimaryProjectHandle,
						Common.GetMessageGuid(sigToUse, cpTemp, _scope), entry.EditorPosition, entry.PositionOffset, 0, 0);

					Common.AddError(SAP.s_sarMultipleWriteAccessOnOutput,
						pos,
						SAP.s_sarMultipleWriteAccessOnOutput.GetErrorMessage(sDirVar),
						null);

					// Ends the whole check, not just this partition, once the error limit is
					// reached.
					if (Common.MaxErrorsReached)
						return;
				}
			}
		}
		
		
		private bool IsMutuallyExclusive(MemoryPartition partition)
		{
			// if there's more than one signature then try to find that all of those signatures
			// are declared as mutually exclusive
			if (partition.Entries == null || partition.Entries.Count <= 1)
				return true;
			
			// if there is more than one pou then they can't be mutally exclusive
			int nPou = ((CrossRefMemoryPartitionEntry)partition.Entries[0]).CodeId;
			// Entries with different code ids never count as exclusive; only when all share one
			// POU is that POU's parse tree handed to the tester.
			foreach (CrossRefMemoryPartitionEntry entry in partition.Entries)
				if (entry.CodeId != nPou)
					return false;
			
			ISignature sigToUse = Common.GetSignatureById(nPou, _scope);
			ICompiledPOU cpTemp = Common.GetCompiledPOU(sigToUse, _comcon);
			
			return _meeRemover.IsMutuallyExclusive(_scope, cpTemp, SAP.GetParseTree(_guidApplication, cpTemp, sigToUse, true), partition);
		}
		
		
		/// <summary>
		/// Returns the index of the last partition whose BitOffset is at most lPos, relying on the
		/// list being sorted by offset; a position past every start maps to the last partition.
		/// </summary>
		private int FindPartition(long lPos)
		{
			for (int i = 0; i < Count; i++)
			{
				MemoryPartition partition = this[i];
				if (partition.BitOffset > lPos)
					return i - 1;
			}
			return Count - 1;
		}
	}
	
	#endregion
}
