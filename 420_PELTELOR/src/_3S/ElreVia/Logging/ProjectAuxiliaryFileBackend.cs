using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;


namespace _3S.ElreVia.Logging
{
	[TypeGuid("{E0B49505-F518-4663-B084-7AC1D68AF268}")]
	public class ProjectAuxiliaryFileBackend : ILogBackend, ILogBackendProjectOnly
	{
		

		#region Constants
		/// <summary>
		/// determines the number of Entries that are written to every file.
		/// </summary>
		private const int LOGFILEENTRIES_COUNT = 1000;
		#endregion

		#region ILogBackend members
		/// <summary>
		/// Adds one batch to the newest chunk, or to a new chunk if the batch would push it past
		/// LOGFILEENTRIES_COUNT. A batch is never split. Example: 950 stored plus 100 new makes
		/// 1050, so the 100 go to a new chunk. A batch of 1500 into an empty index lands whole in
		/// one chunk. An empty batch returns after the project check and writes nothing.
		/// </summary>
		public void Save(ILogEntry[] entries)
		{
			if (entries == null)
				throw new ArgumentNullException("entries");
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("No primary project");

			if (entries.Length == 0)
				return;

			int prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			AssureIndexAvailable();
			
			bool newFile;
			int fileIndex = DeriveFileIndexForAppending(entries.Length, out newFile);

			string stAuxiliaryFileName = GetAuxiliaryFileName(fileIndex);

			MemoryStream writable;
			// Read and EntriesCount go by the counts in the index, so entries stored in the chunk
			// are only seen after the index below is written.
			_backend.AppendEntries(entries, prjHandle, stAuxiliaryFileName, out writable);

			PutAuxiliaryFile(prjHandle, stAuxiliaryFileName, writable);
			
			// Write index back.
			writable = new MemoryStream(200);
			if (newFile)
			{
				// The first entry of the batch supplies the new chunk's first timestamp.
				_index.AppendNewFile(entries.Length, entries[0].TimeStamp, writable);
			}
			else
			{
				_index.IncreaseLastFilesEntries(entries.Length, writable);
			}
			PutAuxiliaryFile(prjHandle, GetAuxiliaryIndexFileName(_category), writable);
		}

		/// <summary>
		/// The total counts the old single-file log first, then each chunk as listed in the index.
		/// The index is loaded once and cached in _index.
		/// </summary>
		public int EntriesCount
		{
			get
			{
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("No primary project");
                if (_category == null)
                    throw new InvalidOperationException("No category assigned");

				int iCount = 0;
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// If there is the old Aux File in the project...
				if (OldAuxiliaryFileExists())
				{
					iCount += _backend.ReadEntriesCount(nProjectHandle, GetAuxiliaryFileNameOld(_category));
				}

				if(_index == null)
					ReadIndexFile();

				if (_index != null)
				{
					for (int i = 0; i < _index.EntryCount; i++)
					{
						iCount += _index[i].EntriesCount;
					}
				}

				return iCount;
			}
		}

		/// <summary>
		/// iOffset is a position across the whole log: entries of the old single file come first,
		/// then the chunks in index order.
		/// </summary>
		public void Read(int iMaxNumOfEntries, int iOffset, out ILogEntry[] readEntries)
		{
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("No primary project");
            if (_category == null)
                throw new InvalidOperationException("No category assigned");

			List<ILogEntry> readContent = new List<ILogEntry>();
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			int iCount = 0;
			// If there is the old Aux File in the project...
			if (OldAuxiliaryFileExists())
			{
				iCount = _backend.ReadEntriesCount(nProjectHandle, GetAuxiliaryFileNameOld(_category));
				if (iOffset < iCount)
				{
				    MemoryStream ms;
					ILogEntry[] readContentFromOldFile = _backend.ReadContent(nProjectHandle, GetAuxiliaryFileNameOld(_category), out ms);
					Debug.Assert(iCount == readContentFromOldFile.Length);

					//if offset > 0, we would read something that we don't want to read
					// if readContnentFromOldFile.Length > (iOffset + iMaxNumOfEntries), we need to cut off some entries.
					int loopIndexTo = Math.Min(iOffset + iMaxNumOfEntries, readContentFromOldFile.Length);
					for (int i = iOffset; i < loopIndexTo; i++)
					{
						readContent.Add(readContentFromOldFile[i]);
					}

					iMaxNumOfEntries -= loopIndexTo - iOffset;	// may become zero, then, the next loop simply skipps immediately.
					iOffset = loopIndexTo;
				}
			}
			if(iMaxNumOfEntries > 0)
			{
				if(_index == null)
					ReadIndexFile();

				if (_index != null)
			    {
			        int iCountPreviously = iCount;
			        for (int i = 0; i < _index.EntryCount  && iMaxNumOfEntries > 0; i++)
			        {
			            if (iOffset >= iCountPreviously && iOffset < iCountPreviously + _index[i].EntriesCount)
			            {
			                // we read this file.
			                MemoryStream ms;
			                ILogEntry[] cont = _backend.ReadContent(nProjectHandle, GetAuxiliaryFileName(i), out ms);

			                // Example: a chunk starting at global position 1000, with iOffset 1200
			                // and 50 wanted, copies chunk entries 200 up to 250.
			                int loopIndexTo = Math.Min(iOffset - iCountPreviously + iMaxNumOfEntries, cont.Length);
			                for (int j = iOffset - iCountPreviously; j < loopIndexTo; j++)
			                {
			                    readContent.Add(cont[j]);
			                }

			                iMaxNumOfEntries -= loopIndexTo - (iOffset - iCountPreviously); // may become zero, then, the next loop simply skipps immediately.
			                iOffset = iCountPreviously + loopIndexTo;
			            }

			            iCountPreviously += _index[i].EntriesCount;
			        }
			    }
			}

			readEntries = readContent.ToArray();
		}

		/// <summary>
		/// Putting a null stream is how an auxiliary file is removed. Setting _index to null lets
		/// the next Save start a new, empty index.
		/// </summary>
		public void Clear()
		{
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("No primary project");

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		
			// If there is the old Aux File in the project...
			if (OldAuxiliaryFileExists())
			{
				APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(nProjectHandle, GetAuxiliaryFileNameOld(_category), null);
			}

			if (_index == null)
				ReadIndexFile();

			if (_index != null)
			{
				for (int i = 0; i < _index.EntryCount; i++)
				{
					string stAuxFileToRemove = GetAuxiliaryFileName(i);
					APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(nProjectHandle, stAuxFileToRemove, null);
				}
                APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(nProjectHandle, GetAuxiliaryIndexFileName(_category), null);

				//Release Index File.
				_index = null;
			}
        }

        /// <summary>
        /// Reads the whole log into memory in pages of LOGFILEENTRIES_COUNT, keeps the entries at
        /// or after the given time, then clears and saves them again as a single batch. That batch
        /// goes into one chunk, even if it holds more than LOGFILEENTRIES_COUNT entries.
        /// </summary>
        public void ClearBefore(DateTime time)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("No primary project");

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Read all messages
            List<ILogEntry> all = new List<ILogEntry>();
            while (true)
            {
                ILogEntry[] msges;
                // The number of entries collected so far is used as the offset of the next page.
                this.Read(LOGFILEENTRIES_COUNT, all.Count, out msges);
                Debug.Assert(msges != null);
                if (msges.Length == 0)
                    break;
                else
                    all.AddRange(msges);
            }
            all.RemoveAll(val => val.TimeStamp < time);

            this.Clear();
            this.Save(all.ToArray()); 
        }

		public ILogCategory Category
		{
			get { return _category; }
			set { _category = value; }
		}

		protected virtual void OnInvalidated(ILogCategory category)
		{
			if (Invalidated != null)
				Invalidated(category);
		}

		#endregion

		#region ILogBackendProjectOnly Members

		public event LogCategoryEventHandler Invalidated;

		/// <summary>
		/// Drops the cached index, so the next access reloads it from whatever project is primary
		/// at that point.
		/// </summary>
		public void Reset()
		{
			_index = null;
		}

		#endregion

		#region private methods and members
		
        private ILogCategory _category;
        
        /// <summary>
		/// This is the backend that is actually writing to the project auxiliary file.
		/// </summary>
		private IFileFormatBackend _backend = new BinaryFileFormatBackend();
		private LogIndexFileContent _index;




		/// <summary>
		/// With this helper class, we may easily get a delegate that uses a certain point in time to decide,
		/// if a given DateTime is before or after that DateTime, which is to be used when removeing entries.
		/// </summary>
		private class TimeRelativeDelegateHelper
		{
			private DateTime _dt;
			public TimeRelativeDelegateHelper(DateTime time)
			{
				_dt = time;
			}

			public bool Before(DateTime dt) { return dt < _dt; }

			public bool After(DateTime dt) { return dt > _dt; }
		}

		#region Helpers

		/// <summary>
		/// Chunk names are numbered from 1, because number 0 in that place is the index file's
		/// name. Example: index 0 becomes "3S_Logging_1_1_" followed by the category name.
		/// </summary>
		private string GetAuxiliaryFileName(int iIndex)
		{
			if (_category == null)
				throw new InvalidOperationException("No category set");

			return GetAuxiliaryFileName(_category, iIndex + 1);
		}

		private void PutAuxiliaryFile(int nProjectHandle, string stFileName, Stream seekableAndReadableStream)
		{
			// Rewinds the stream, otherwise the store would start reading at the stream's end
			// position.
			seekableAndReadableStream.Position = 0;
			APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(nProjectHandle, stFileName, seekableAndReadableStream);
		}

        private static string GetAuxiliaryIndexFileName(ILogCategory category)
        {
            return String.Format("3S_Logging_1_0_{0}", GetAuxiliaryName(category));
        }
        private static string GetAuxiliaryFileName(ILogCategory category, int iIndex)
        {
            Debug.Assert(iIndex > 0);
            return String.Format("3S_Logging_1_{0}_{1}", iIndex, GetAuxiliaryName(category));
        }

		/// <summary>
		/// Name of the earlier single-file log. It is counted, read and removed here, but Save
		/// never writes it.
		/// </summary>
		private static string GetAuxiliaryFileNameOld(ILogCategory category)
		{
			return String.Format("3S_Logging_0_{0}", GetAuxiliaryName(category));
		}
		/// <summary>
		/// The category Guid in "N" format (32 hex digits), followed by the escaped comparison key
		/// of the sub-category, if there is one.
		/// </summary>
		private static string GetAuxiliaryName(ILogCategory category)
		{
			Debug.Assert(category != null);
			string asString = PELTELOR.ElreVia.Logging.Utilities.GetCategoryGuid(category).ToString("N");
			if (category.SubCategory != null)
			{
				asString += PELTELOR.ElreVia.Utilities.EscapeHelper.EscapePathChars(category.SubCategory.ComparisonKey);
			}
			return asString;
		}

		private bool OldAuxiliaryFileExists()
		{
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj == null)
				throw new InvalidOperationException("Primary Project must exist");

			string stFileName = GetAuxiliaryFileNameOld(_category);
			return APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(prj.Handle, stFileName);
		}

		private void ReadIndexFile()
		{
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj == null)
				throw new InvalidOperationException("Primary Project must exist");

			// If there is no index file, _index stays null, and callers handle that.
			if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(prj.Handle, GetAuxiliaryIndexFileName(_category)))
			{
				MemoryStream ms = new MemoryStream();
				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(prj.Handle, GetAuxiliaryIndexFileName(_category), ms);
				ms.Position = 0;
				_index = LogIndexFileContent.Load(ms);
			}
		}

		private void AssureIndexAvailable()
	    {
			if(_index == null)
				ReadIndexFile();
		
			if (_index == null)
				_index = new LogIndexFileContent();
		}

		/// <summary>
		/// This method determines the file index into which the to be appended entries are to be written. This index is either at the
		/// end or new file.
		/// </summary>
		/// <param name="iEntriesCount">How many entries at once?</param>
		/// <param name="bNewFile"><c>true</c>, if a new file has to be created.</param>
		/// <returns>The index where to take the file from, undefined, if bNewFile is true.</returns>
		private int DeriveFileIndexForAppending(int iEntriesCount, out bool bNewFile)
		{
			// Example: with 3 chunks, the last one holding 990 entries, a batch of 5 returns 2
			// without a new chunk, while a batch of 20 returns 3 with a new chunk.
			Debug.Assert(_index != null);

			bNewFile = false;
			int fileIndex;
			if (_index.EntryCount == 0)
			{
				fileIndex = 0;
				bNewFile = true;
			}
			else
			{
				fileIndex = _index.EntryCount - 1;  // 0-based index
				if (_index[fileIndex].EntriesCount + iEntriesCount > LOGFILEENTRIES_COUNT)
				{
					bNewFile = true;
					fileIndex++;
				}
			}

			return fileIndex;
		}
		#endregion
		#endregion
	}
}
