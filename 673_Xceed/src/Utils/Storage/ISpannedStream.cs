/*
 * Lists the reasons a disk change may be requested. Also declares a stream contract that joins
 * inner-stream access and a transient flag with spanning storage, an events session, a disk
 * number, locking and writes without breaks.
 */
using System.Runtime.CompilerServices;
using System.IO;
using Xceed.FileSystem;
using Xceed.Utils.Streams;

namespace Xceed.Utils.Storage
{
	enum DiskRequiredReason
	{
		Reading,
		Updating,
		DiskFull,
		SplitSizeReached,
		Deleting,
		MovingExistingItems,
		Renaming
	}

	/// <summary>
	/// Implementers must also provide InnerStream and Transient, which are inherited from
	/// IPassThroughStream and ITransientStream.
	/// </summary>
	internal interface ISpannedStream : IPassThroughStream, ITransientStream
	{
		#region Properties
		FileSystemEventsSession Session
		{
			get;
		}

		ISpannedStorage Storage
		{
			get;
		}

		bool AllowBreak
		{
			get;
			set;
		}

		#endregion Properties

		#region Methods

		void WriteNoBreak( Stream outerStream, byte[] buffer, int offset, int count );
		void Lock( long lockCount );

		uint DiskNumber
		{
			get;
		}

		/// <summary>
		/// Unlike ISpannedStorage.ChangeDisk, this takes no session argument.
		/// </summary>
		void ChangeDisk( uint diskNumber, DiskRequiredReason reason );

		#endregion Methods
	}
}
