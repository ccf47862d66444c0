using System;
using System.IO;

namespace _3S.ElreVia.Logging
{
	/// <summary>
	/// This class is used for management of the file format version 2 tag.
	/// </summary>
	internal class LogIndexFileEntry
	{
		private int _iEntriesCount;
		private DateTime _dtFirstEntry;

		public LogIndexFileEntry(int iEntriesCount, DateTime dtFirstEntry)
		{
			_iEntriesCount = iEntriesCount;
			_dtFirstEntry = dtFirstEntry;
		}

		public int EntriesCount
		{
			get	{ return _iEntriesCount; }
		}

		public DateTime FirstEntryTimeStamp
		{
			get	{ return _dtFirstEntry; }
		}
		
		/// <summary>
		/// Each index entry is 16 bytes: a zero tag, the entry count, and the first timestamp in
		/// ticks.
		/// </summary>
		public void Save(BinaryWriter bw)
		{
			bw.Write((int)0);
			bw.Write(_iEntriesCount);
			bw.Write(_dtFirstEntry.Ticks);
		}

		public static LogIndexFileEntry Load(BinaryReader br)
		{
			// A nonzero tag gives an entry with count 0 and the default time.
			if (br.ReadInt32() != 0)
			{
				return new LogIndexFileEntry(0, new DateTime());
			}
			int iCount = br.ReadInt32();
			long lTicks = br.ReadInt64();

			return new LogIndexFileEntry(iCount, new DateTime(lTicks));
		}
	}
	/// <summary>
	/// This class is used to implement the index file of logging service { |  version | no of entries | number of files | file 1 entries | file 1 firstTimeStamp | ...}.
	/// Each LogEntry type will be specified by a separate FileIdentifier. This identifier is part of the auxFileName Identifier. Therefore, the IndexfileName
	/// does not need to contain the LogEntryType in its name.
	/// 
	/// </summary>
	/// <remarks>Of course, these days, no one would think about implementing a database whatsoever on a file system. But why not. It's interesting.
	/// </remarks>
	internal class LogIndexFileContent
	{
		private System.Collections.Generic.List<LogIndexFileEntry> _lEntries = new System.Collections.Generic.List<LogIndexFileEntry>();

		public LogIndexFileContent()
		{

		}

		/// <summary>
		/// Layout: tag, a size field that is ignored on read and written as 0, the number of
		/// chunks, then 16 bytes per chunk. Example: 2 chunks make 12 + 2 × 16 = 44 bytes. A
		/// nonzero tag gives an empty index.
		/// </summary>
		public static LogIndexFileContent Load(Stream strFile)
 		{
			BinaryReader br = new BinaryReader(strFile);
			if (br.ReadInt32() != 0)
			{
				return new LogIndexFileContent();
			}
			br.ReadInt32();		// the size of the file
			LogIndexFileContent idx = new LogIndexFileContent();

			int iCount = br.ReadInt32();
			for (int i = 0; i < iCount; i++)
			{
				idx._lEntries.Add(LogIndexFileEntry.Load(br));
			}

			return idx;
		}

		public void AppendNewFile(int iEntriesCount, DateTime dtFirstEntry, Stream str)
		{
			LogIndexFileEntry newEntry = new LogIndexFileEntry(iEntriesCount, dtFirstEntry);
			_lEntries.Add(newEntry);

			Save(str);
		}

		/// <summary>
		/// Replaces the last entry with the sum of the counts and keeps its first timestamp.
		/// </summary>
		public void IncreaseLastFilesEntries(int iCountToAdd, Stream str)
		{
			System.Diagnostics.Debug.Assert(_lEntries.Count > 0);
			LogIndexFileEntry lastEntry = _lEntries[_lEntries.Count - 1];
			LogIndexFileEntry newEntry = new LogIndexFileEntry(iCountToAdd + lastEntry.EntriesCount, lastEntry.FirstEntryTimeStamp);
			_lEntries[_lEntries.Count - 1] = newEntry;

			Save(str);
		}

		public int EntryCount
		{
			get	{ return _lEntries.Count; }
		}

		public LogIndexFileEntry this[int iIndex]
		{
			get	{ return _lEntries[iIndex]; }
		}

		/// <summary>
		/// Writes from the stream's current position. Callers pass a new, empty stream, so nothing
		/// is left over from an earlier save.
		/// </summary>
		private void Save(Stream str)
		{
			BinaryWriter bw = new BinaryWriter(str);
			bw.Write((int)0);	// tag
			bw.Write((int)0);	// size of Entry;
			bw.Write(_lEntries.Count);
			for (int i = 0; i < _lEntries.Count; i++)
			{
				_lEntries[i].Save(bw);
			}
		}
	}
}
