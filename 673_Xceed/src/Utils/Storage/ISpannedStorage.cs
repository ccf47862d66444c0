/*
 * Internal contract for storage that may span several disks. It exposes the storage file, a split
 * size, a spanning switch, disk numbers and stream openers for reading and writing.
 */
using System.IO;
using Xceed.FileSystem;
using System.Runtime.CompilerServices;

namespace Xceed.Utils.Storage
{
	internal interface ISpannedStorage
	{
		#region Properties

		AbstractFile StorageFile
		{
			get;
		}

		ulong SplitSize
		{
			get;
		}

		bool AllowSpanning
		{
			get;
		}

		uint CurrentDiskNumber
		{
			get;
		}

		bool IsOnLastDisk
		{
			get;
		}

		/// <summary>
		/// This is reported separately from CurrentDiskNumber because a uint has no spare value
		/// that could stand for "not known".
		/// </summary>
		bool HaveCurrentDiskNumber
		{
			get;
		}

		uint LastDiskNumber
		{
			get;
		}

		bool HaveLastDiskNumber
		{
			get;
		}
		#endregion Properties

		#region Methods

		void ChangeDisk( FileSystemEventsSession session, uint diskNumber, DiskRequiredReason reason );
		/// <summary>
		/// The disk number and storage file are passed by ref, so the callee can replace either one
		/// and the caller sees the new values.
		/// </summary>
		void DoChangeDisk( FileSystemEventsSession session, ref uint diskNumber, DiskRequiredReason reason, ref AbstractFile storageFile );

		Stream OpenStorageFileForWriting();
		Stream OpenStorageFileForReading();

		#endregion Methods
	}
}
