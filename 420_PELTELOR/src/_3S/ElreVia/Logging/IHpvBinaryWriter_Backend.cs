/*
 * Stores arrays of log entries in a project auxiliary file that begins with a 12-byte header of
 * three Int32 values: format tag, format version and entry count. The abstract base owns the
 * header and the append flow. It loads any existing file into a MemoryStream, rewrites the header
 * with the combined count, seeks to the end and lets a subclass write only the entry bodies. One
 * subclass (tag 1) hands each entry to an archive writer. The other (tag 2) writes each entry
 * field by field after an Int32 type code and reads it back with a matching switch; the filled
 * stream is returned through an out parameter rather than stored here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.Logging
{
	/// <summary>
	/// This file containes the backends that writes the entries to a binary format.
	/// 
	/// The reason, why a similar file was copied from Engine/FileHandler/InternalPlcProject is, that writing an archive format using the IArchiveWriters
	/// takes a looong time, apparently because the Object Manager uses the archive mechanisms (in a really strange way).
	/// </summary>

	/// <summary>
	/// This class is the abstract base class for writing in binary format: This can be done using the IArcheiveWriter/Reader or with the
	/// BinaryReader/BinaryWriter classes.
	/// </summary>
	internal abstract class BinaryWriterBackendBase : IFileFormatBackend
	{
		#region abstract members
		/// <summary>
		/// Get the File format version. This is used to write this in the file directory.
		/// </summary>
		protected abstract int FileFormatVersion{ get; }
		
		/// <summary>
		/// Writes only entry bodies, starting at the stream's current position; the header must
		/// already be in place before this is called.
		/// </summary>
		protected abstract void AppendEntries(ILogEntry[] entries, MemoryStream ms);
		#endregion

		#region IFileFormatBackend Members

        public abstract int FileFormatTag { get; }
        public abstract ILogEntry[] ReadContent(int nProjectHandle, string stFileName, out MemoryStream stream);

        /// <summary>
        /// The header can be overwritten in place because it is always exactly 12 bytes, e.g. 3
        /// stored entries plus 2 new ones turn the count into 5 without moving any body bytes. A
        /// missing file yields an empty stream, so the header is written fresh at offset 0.
        /// </summary>
        public void AppendEntries(ILogEntry[] entries, int nProjectHandle, string stFileName, out MemoryStream ms)
		{
			int iExisting = ReadNumberOfEntries(nProjectHandle, stFileName, out ms);

			WriteVersionAndLength(iExisting + entries.Length, ms);
			// WriteVersionAndLength leaves the position at 12; without this seek the new bodies
			// would overwrite the first stored entry.
			ms.Position = ms.Length;
			AppendEntries(entries, ms);
		}

		public int ReadEntriesCount(int nProjectHandle, string stFileName)
		{
			return ReadNumberOfEntries(nProjectHandle, stFileName);
		}

		/// <summary>
		/// After the header is written the position is 12, so the bodies follow it directly.
		/// </summary>
		public void WriteContent(ILogEntry[] entries, MemoryStream stWritableStream)
		{
			Debug.Assert(stWritableStream != null);
			WriteVersionAndLength(entries, stWritableStream);
			AppendEntries(entries, stWritableStream);
		}
		#endregion

		/// <summary>
		/// Copies the whole auxiliary entry into a new stream; when the entry is absent the stream
		/// is empty and the count is 0, which the append path relies on.
		/// </summary>
		protected int ReadNumberOfEntries(int nProjectHandle, string stFileName, out MemoryStream ms)
		{
			if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(nProjectHandle, stFileName))
			{
				ms = new MemoryStream(100000);
				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(nProjectHandle, stFileName, ms);

				return ReadNumberOfEntries(ms);
			}
			else
			{
				ms = new MemoryStream();
				return 0;
			}
		}

		protected int ReadNumberOfEntries(int nProjectHandle, string stFileName)
		{
			MemoryStream ms;
			return ReadNumberOfEntries(nProjectHandle, stFileName, out ms);
		}

        protected int ReadNumberOfEntries(MemoryStream ms)
		{
			// Content shorter than a full header counts as zero entries. A wrong tag throws, so a
			// tag-1 file read through the tag-2 backend fails instead of being misparsed. Only
			// version 0 yields a count; any other version reads as 0. With version 0 the position
			// is left at 12, right where the first body starts.
			if (ms.Length >= 12)
			{
				ms.Position = 0;
				// The reader is not disposed, which keeps ms open for the caller.
				BinaryReader reader = new BinaryReader(ms);

				int iTag = reader.ReadInt32();
				if (iTag != FileFormatTag)
				{
					throw new InvalidOperationException(string.Format("Invalid File formattag: {0}", iTag));
				}

				if (reader.ReadInt32() == 0)
				{
					int iEntries = reader.ReadInt32();
					return iEntries;
				}
			}
			return 0;
		}

        private void WriteVersionAndLength(ILogEntry[] content, MemoryStream ms)
		{
			WriteVersionAndLength(content.Length, ms);
		}

		/// <summary>
		/// Writes tag, version and count at offset 0 and leaves the position at 12; the writer is
		/// not disposed, so the stream stays usable.
		/// </summary>
		private void WriteVersionAndLength(int iEntries, MemoryStream ms)
		{
			ms.Position = 0;
			BinaryWriter writer = new BinaryWriter(ms);
			writer.Write(FileFormatTag);
			writer.Write(FileFormatVersion);
			writer.Write(iEntries);
		}

	}

	/// <summary>
	/// This class is the actual backend that is used for writing the log entries in project auxiliary file. This is a copy of
	/// the InternalPlcProject file.
	/// </summary>
	internal class BinaryArchiveWriterFileFormatBackend : BinaryWriterBackendBase, IFileFormatBackend
	{
		#region IFileFormatBackend Members

        public override int FileFormatTag
        {
            get { return 1; }
        }

		#endregion

		#region BinaryWriterBackendBase Members

		protected override int FileFormatVersion
		{
			get { return 0; }
		}

        /// <summary>
        /// Reads the header, then loads entries with the archive reader from position 12. When the
        /// file is missing, an empty stream is returned; when it exists but holds no entries, the
        /// stream still holds the loaded bytes.
        /// </summary>
        public override ILogEntry[] ReadContent(int nProjectHandle, string stFileName, out MemoryStream stream)
        {
            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(nProjectHandle, stFileName))
            {
                stream = new MemoryStream(100000);
                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(nProjectHandle, stFileName, (Stream)stream);
                stream.Position = 0;

                int iEntries = ReadNumberOfEntries(stream);
                if (iEntries > 0)
                {
                    ILogEntry[] content = new ILogEntry[iEntries];
                    IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
                    ar.Initialize(stream);
                    for (int i = 0; i < iEntries; i++)
                    {
                        content[i] = (ILogEntry)ar.Load();
                    }

                    return content;
                }
            }
            else
            {
                stream = new MemoryStream();
            }

            // No existing file or no entries in it. Therefore create an empty document.
            return new ILogEntry[]{};
        }

		private ILogEntry[] ReadContent(int nProjectHandle, string stFileName)
		{
            MemoryStream s;
			return ReadContent(nProjectHandle, stFileName, out s);
		}

		protected override void AppendEntries(ILogEntry[] entries, MemoryStream ms)
		{
			IArchiveWriter western = APEnvironment.CreateBinaryArchiveWriter();
			foreach (ILogEntry entry in entries)
			{
				// The same archive writer is initialized again on the same stream for every entry,
				// using the system default encoding.
				western.Initialize(ms, Encoding.Default);
				western.Save(entry as IArchivable);
			}
		}
		#endregion

	}

	/// <summary>
	/// This class is the actual backend that is used for writing the log entries in project auxiliary file.
	/// </summary>
	internal class BinaryFileFormatBackend : BinaryWriterBackendBase, IFileFormatBackend
	{


		#region IFileFormatBackend Members

		public override int FileFormatTag
		{
			get { return 2; }
		} 

		#endregion

		#region BinaryWriterBackendBase Members

		protected override int FileFormatVersion
		{
			get { return 0; }
		}
        
        public override ILogEntry[] ReadContent(int nProjectHandle, string stFileName, out MemoryStream stream)
        {
            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(nProjectHandle, stFileName))
            {
                stream = new MemoryStream(100000);
                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(nProjectHandle, stFileName, (Stream)stream);
                stream.Position = 0;

                int iEntries = ReadNumberOfEntries(stream);
                if (iEntries > 0)
                {
                    BinaryReader reader = new BinaryReader(stream);
                    ILogEntry[] content = new ILogEntry[iEntries];
                    for (int i = 0; i < iEntries; i++)
                    {
                        content[i] = ReadLogEntry(reader);
                    }

                    return content;
                }
            }
            else
            {
                stream = new MemoryStream();
            }

            // No existing file or no entries in it. Therefore create an empty document.
            return new ILogEntry[] { };
        }

        protected override void AppendEntries(ILogEntry[] entries, MemoryStream ms)
		{
			// UTF-8 applies to the length-prefixed strings, which ReadString decodes with the
			// reader's default UTF-8.
			BinaryWriter writer = new BinaryWriter(ms, Encoding.UTF8);
			foreach (ILogEntry entry in entries)
			{
				WriteEntry(entry, writer);
			}
		}

		#endregion


		#region Writing
		/// <summary>
		/// Type codes 1 to 5 match the cases in ReadLogEntry. The order of the type tests matters:
		/// ObjectUserPositionLogEntry is passed as an ObjectPositionLogEntry, and
		/// ObjectPositionLogEntry and ObjectUserLogEntry are passed as ObjectLogEntry. Testing a
		/// base type first would drop the position or user fields.
		/// </summary>
		private void WriteEntry(ILogEntry entry, BinaryWriter writer)
		{
			if (entry is GlobalLogEntry)
			{
				writer.Write(1);
				WriteLogEntryBase((GlobalLogEntry)entry, writer);
			}
			else if (entry is ObjectUserLogEntry)
			{
				writer.Write(4);
				WriteObjectUserLogEntry((ObjectUserLogEntry)entry, writer);
			}
			else if (entry is ObjectUserPositionLogEntry)
			{
				writer.Write(5);
				this.WriteObjectUserPositionLogEntry((ObjectUserPositionLogEntry)entry, writer);
			}
			else if (entry is ObjectPositionLogEntry)
			{
				writer.Write(3);
				WriteObjectPositionLogEntry((ObjectPositionLogEntry)entry, writer);
			}
			else if (entry is ObjectLogEntry)
			{
				writer.Write(2);
				WriteObjectLogEntry((ObjectLogEntry)entry, writer);
			}
		}

		/// <summary>
		/// Order is name, then 16 Guid bytes; ReadUserInformationLogEntryData reads them back in
		/// the same order.
		/// </summary>
		private void WriteUserInformation(IUserInformation info, BinaryWriter writer)
		{
			writer.Write(info.UserName);
			writer.Write(info.UserId.ToByteArray());
		}

		private void WriteObjectUserPositionLogEntry(ObjectUserPositionLogEntry entry, BinaryWriter writer)
		{
			this.WriteObjectPositionLogEntry(entry, writer);
			this.WriteUserInformation(entry, writer);
		}

		private void WriteObjectUserLogEntry(ObjectUserLogEntry entry, BinaryWriter writer)
		{
			this.WriteObjectLogEntry(entry, writer);
			this.WriteUserInformation(entry, writer);
		}


		/// <summary>
		/// Severity is widened to Int64 to match ReadInt64 on load. The timestamp is stored as
		/// ticks only, so DateTimeKind is lost and reloaded values are Unspecified.
		/// </summary>
		private void WriteLogEntryBase(LogEntryBase entry, BinaryWriter writer)
		{
			writer.Write((long)(uint)entry.Severity);
			writer.Write(entry.TimeStamp.Ticks);
			writer.Write(entry.Text);
		}

		private void WriteObjectLogEntry(ObjectLogEntry entry, BinaryWriter writer)
		{
			WriteLogEntryBase(entry, writer);
			writer.Write(entry.ObjectGuid.ToByteArray());
			writer.Write(entry.ObjectName);
		}

		/// <summary>
		/// The reader expects Int64, Int16, Int16 here, so these properties must keep those widths
		/// and this order.
		/// </summary>
		private void WriteObjectPositionLogEntry(ObjectPositionLogEntry entry, BinaryWriter writer)
		{
			WriteObjectLogEntry(entry, writer);
			writer.Write(entry.Position);
			writer.Write(entry.PositionOffset);
			writer.Write(entry.Length);
		}
		#endregion


		#region Reading
		/// <summary>
		/// Every layout starts with the common fields, then adds the object block, the position
		/// block and the user block depending on the code. An unknown code reads nothing further
		/// and returns a placeholder entry with severity Unknown, a default DateTime and the text
		/// "unknown type".
		/// </summary>
		private ILogEntry ReadLogEntry(BinaryReader reader)
		{
			int type = reader.ReadInt32();

			LogSeverity sev = LogSeverity.Unknown;
			DateTime timestamp = new DateTime();
			string stText = "unknown type";
			Guid gdObject = Guid.Empty;
			string stObjName = string.Empty;
			long lPosition;
			short sOffset;
			short sLength;
			Guid gdUserId;
			string stUserName;

			switch (type)
			{
				case 1:
					ReadGlobalLogEntryData(reader, out sev, out timestamp, out stText);
					return new GlobalLogEntry(timestamp, stText, sev);
				case 2:
					ReadGlobalLogEntryData(reader, out sev, out timestamp, out stText);
					ReadObjectLogEntryData(reader, out gdObject, out stObjName);
					return new ObjectLogEntry(timestamp, stText, sev, gdObject, stObjName);
				case 3:
					ReadGlobalLogEntryData(reader, out sev, out timestamp, out stText);
					ReadObjectLogEntryData(reader, out gdObject, out stObjName);
					ReadObjectPositionLogEntryData(reader, out lPosition, out sOffset, out sLength);
					// This constructor takes the object name before the Guid, unlike the
					// ObjectLogEntry constructor used for case 2.
					return new ObjectPositionLogEntry(timestamp, stText, sev, stObjName, gdObject, lPosition, sOffset, sLength);
				case 4:
					ReadGlobalLogEntryData(reader, out sev, out timestamp, out stText);
					ReadObjectLogEntryData(reader, out gdObject, out stObjName);
					ReadUserInformationLogEntryData(reader, out gdUserId, out stUserName);
					return new ObjectUserLogEntry(timestamp, stText, sev, gdObject, stObjName, gdUserId, stUserName);
				case 5:
					ReadGlobalLogEntryData(reader, out sev, out timestamp, out stText);
					ReadObjectLogEntryData(reader, out gdObject, out stObjName);
					ReadObjectPositionLogEntryData(reader, out lPosition, out sOffset, out sLength);
					ReadUserInformationLogEntryData(reader, out gdUserId, out stUserName);
					return new ObjectUserPositionLogEntry(timestamp, stText, sev, gdObject, stObjName, lPosition, sOffset, sLength,
						gdUserId, stUserName);
				default:
					return new GlobalLogEntry(timestamp, stText, sev);
			}

		}

		private void ReadGlobalLogEntryData(BinaryReader reader, out LogSeverity sev, out DateTime timestamp, out string stText)
		{
			sev = (LogSeverity)reader.ReadInt64();
			timestamp = new DateTime(reader.ReadInt64());
			stText = reader.ReadString();
		}

		private void ReadObjectLogEntryData(BinaryReader reader, out Guid gdObject, out string stObjName)
		{
			// If the stream ends early, ReadBytes returns fewer than 16 bytes and the Guid
			// constructor throws ArgumentException.
			byte[] bytes = reader.ReadBytes(16);
			gdObject = new Guid(bytes);
			stObjName = reader.ReadString();
		}

		private void ReadObjectPositionLogEntryData(BinaryReader reader, out long lPosition, out short sOffset, out short sLength)
		{
			lPosition = reader.ReadInt64();
			sOffset = reader.ReadInt16();
			sLength = reader.ReadInt16();
		}

		private void ReadUserInformationLogEntryData(BinaryReader reader, out Guid gdUserId, out string stUserName)
		{
			stUserName = reader.ReadString();
			byte[] bytes = reader.ReadBytes(16);
			gdUserId = new Guid(bytes);
		}
		#endregion


	}
}
