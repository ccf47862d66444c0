/*
 * Exposes one file entry inside a tar archive as an AbstractFile, resolving every entry operation
 * by name through a TarStorageHandler obtained for the archive file. Each member that touches
 * entry data asks the handler for a disposable item token keyed by m_fullName, reads or changes
 * the token's ItemHandler, and disposes the token when done; between calls only the handler and
 * the full name are kept. Failures pass through PrepareException, which attaches this file or the
 * archive file to file-system exceptions and wraps the others. TarredItemComparer orders tarred
 * files and folders by their byte offset in the archive, and BuildList installs it for forward
 * listings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Storage;
using Xceed.Utils.Streams;
using Xceed.Utils.Strings;

namespace Xceed.Tar
{
	#region TarredFile

	/// <summary>
	/// Attributes, creation time and last-access time are not kept for entries, so their Has*
	/// members report false and their setters throw; last-write time, ownership and permissions
	/// come from the entry itself.
	/// </summary>
	public class TarredFile : AbstractFile
	{
		#region Members

		/// <summary>
		/// Storage handler for the archive; IsSameAs compares it by reference.
		/// </summary>
		private TarStorageHandler  m_handler;
		/// <summary>
		/// Archive-relative path of the entry. The public constructor normalizes it to start with
		/// the platform separator, while the internal constructor stores it as given.
		/// </summary>
		private string             m_fullName = string.Empty;
		#endregion

		#region Constructors / Finalizer

		public TarredFile( AbstractFile tarFile, string fileName )
			: this( FileSystemEvents.Empty, null, tarFile, fileName )
		{
		}

		/// <summary>
		/// Validation runs in a fixed order: nulls, empty, trailing-whitespace trim, invalid
		/// characters, separator conversion, folder check, rooting. Only then is the handler looked
		/// up.
		/// </summary>
		public TarredFile( FileSystemEvents events, object userData, AbstractFile tarFile, string fileName )
		{
			Licenser.VerifyLicense( );

			if( tarFile == null )
				throw new ArgumentNullException( "tarFile" );

			if( fileName == null )
				throw new ArgumentNullException( "fileName" );

			if( fileName.Length == 0 )
				throw new ArgumentException( "The fileName cannot be empty.", "fileName" );

			// Only trailing whitespace is trimmed, so "a.txt  " becomes "a.txt" while leading
			// spaces stay in the name; a name of only spaces fails the next check.
			fileName = fileName.TrimEnd();

			if( fileName.Length == 0 )
				throw new ArgumentException( "The file name is empty or contains only whitespace.", "fileName" );

			// Runs before '/' is converted to the platform separator, so the check sees the
			// caller's original separators.
			if( fileName.IndexOfAny( this.InvalidChars ) != -1 )
				throw new ArgumentException( "The file name contains invalid characters.", "fileName" );

			// ensure directory separators are OS-specific
			fileName = fileName.Replace( '/', Path.DirectorySeparatorChar );

			// A trailing separator marks a folder path, e.g. "dir/" becomes "dir\" on Windows and
			// is rejected here.
			if( fileName.EndsWith( Path.DirectorySeparatorChar.ToString( ) ) )
				throw new ArgumentException( "The file name represents a folder.", "fileName" );

			// Roots the name at the archive root: "a/b.txt" becomes "\a\b.txt" on Windows, the
			// form GetParentFullName and DoParentFolder work with.
			if( !fileName.StartsWith( Path.DirectorySeparatorChar.ToString( ) ) )
				fileName = Path.DirectorySeparatorChar + fileName;

			FileSystemEventsSession session = events.CreateSession( this, userData );
			try
			{
				m_handler = TarStorageHandler.GetStorageHandler( session, tarFile );
				m_fullName = fileName;
			}
			catch( Exception except )
			{
				// Errors during handler lookup are attributed to the archive file rather than to
				// this half-built entry.
				throw PrepareException( except, tarFile );
			}
		}

		/// <summary>
		/// For callers that already hold the archive's handler. The name is stored without the
		/// trimming, character checks or separator normalization of the public constructor.
		/// </summary>
		internal TarredFile( TarStorageHandler handler, string fileName )
		{
			if( handler == null )
				throw new ArgumentNullException( "handler" );

			if( fileName == null )
				throw new ArgumentNullException( "fileName" );

			try
			{
				// Refresh runs before any field is set; a failure is attributed to the handler's
				// main file.
				handler.Refresh( null );
			}
			catch( Exception except )
			{
				throw PrepareException( except, handler.MainFile );
			}

			m_handler = handler;
			m_fullName = fileName;
		}
		#endregion

		#region Properties

		public int DeviceMajorNumber
		{
			get
			{
				try
				{
					// The using block disposes the token whether the getter returns or throws;
					// each access gets a fresh token, so nothing about the entry is cached here.
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.DeviceMajorNumber;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public int DeviceMinorNumber
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.DeviceMinorNumber;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public int GroupID
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.GroupID;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.GroupID = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public string GroupName
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.GroupName;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.GroupName = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public HeaderType HeaderType
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.HeaderType;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		/// <summary>
		/// The archive file that contains this entry, not the entry itself.
		/// </summary>
		public override AbstractFile HostFile
		{
			get
			{
				try
				{
					return m_handler.MainFile;
				}
				catch( Exception except )
				{
					throw PrepareException( except );
				}
			}
		}

		public string LinkName
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.LinkName;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public Permission Permissions
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.Permissions;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.Permissions = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public int UserID
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.UserID;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.UserID = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		public string UserName
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.UserName;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.UserName = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}
		#endregion

		#region Protected Properties

		protected override bool DoHasAttributes
		{
			get
			{
				return false;
			}
		}

		protected override FileAttributes DoAttributes
		{
			get
			{
				return FileAttributes.Normal;
			}
			set
			{
				throw new FileSystemNotSupportedException( "A TarredFile does not support attributes.", this );
			}
		}

		protected override bool DoHasCreationDateTime
		{
			get
			{
				return false;
			}
		}

		protected override DateTime DoCreationDateTime
		{
			get
			{
				return DateTime.MinValue;
			}
			set
			{
				throw new FileSystemNotSupportedException( "A TarredFile does not support a CreationDateTime.", this );
			}
		}

		/// <summary>
		/// Reports the item handler's flag, which DoCreate and DoDelete change through Create and
		/// Delete.
		/// </summary>
		protected override bool DoExists
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.Exists;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		protected override string DoFullName
		{
			get
			{
				try
				{
					return m_fullName;
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		protected override bool DoHasLastAccessDateTime
		{
			get
			{
				return false;
			}
		}

		protected override DateTime DoLastAccessDateTime
		{
			get
			{
				return DateTime.MinValue;
			}
			set
			{
				throw new FileSystemNotSupportedException( "A TarredFile does not support a LastAccessDateTime.", this );
			}
		}

		protected override DateTime DoLastWriteDateTime
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						return token.ItemHandler.LastModifiedDateTime;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						token.ItemHandler.LastModifiedDateTime = value;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		protected override string DoName
		{
			get
			{
				try
				{
					return StringCheck.ReplaceNull( Path.GetFileName( m_fullName ) );
				}
				catch( Exception except )
				{
					throw PrepareException( except );
				}
			}
			set
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						// GetParentFullName ends its result with a separator, so the new name is
						// appended directly, e.g. "\docs\" plus "b.txt" gives "\docs\b.txt". The
						// field changes only after RenameTo returns, so a failed rename keeps the
						// old name.
						string newFullName = token.ItemHandler.ParentFullName + value;
						token.ItemHandler.RenameTo( newFullName );
						m_fullName = newFullName;
					}
				}
				catch( Exception except )
				{
					throw PrepareException( except );
				}
			}
		}

		protected override AbstractFolder DoParentFolder
		{
			get
			{
				try
				{
					string parentFullName = StorageItemHandler.GetParentFullName( m_fullName );
					// A root-level file's parent name is just the separator: "\a.txt" gives "\",
					// length 1, so the archive itself is returned. "\docs\a.txt" gives "\docs\"
					// and a TarredFolder.
					if( parentFullName.Length == 1 )
						return new TarArchive( m_handler );

					return new TarredFolder( m_handler, parentFullName );
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		protected override AbstractFolder DoRootFolder
		{
			get
			{
				try
				{
					// Each call returns a new TarArchive over the same handler.
					return new TarArchive( m_handler );
				}
				catch( Exception except )
				{
					throw PrepareException( except );
				}
			}
		}

		protected override long DoSize
		{
			get
			{
				try
				{
					using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
					{
						// Size requires the entry to exist; a missing entry throws
						// ItemDoesNotExistException instead of returning the handler's size.
						if( !token.ItemHandler.Exists )
							throw new ItemDoesNotExistException( this );

						return token.ItemHandler.Size;
					}
				}
				catch( Exception except )
				{
					throw this.PrepareException( except );
				}
			}
		}

		/// <summary>
		/// Byte position of the entry within the archive; TarredItemComparer orders items by it.
		/// </summary>
		internal long StorageOffset
		{
			get
			{
				using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
				{
					return token.ItemHandler.StorageOffset;
				}
			}
		}

		#endregion

		#region Items Lists

		protected override void BuildList(
			FileSystemEventsSession session,
			FileSystemItem destination,
			bool forward,
			bool recursive,
			bool includeFolders,
			Filter[] filters )
		{
			// Only forward builds get the offset comparer, so items are ordered as they sit in the
			// archive.
			if( forward )
				session.AssignComparer( TarredItemComparer.DefaultComparer );

			base.BuildList( session, destination, forward, recursive, includeFolders, filters );
		}
		#endregion

		#region Protected Methods

		protected override void DoApplyPropertiesFrom( FileSystemEventsSession session, FileSystemItem sourceItem )
		{
			// Copies the last write time only when the source has one that is set. If the target
			// rejects it with FileSystemNotSupportedException, that is ignored so the remaining
			// properties still copy.
			if( sourceItem.HasLastWriteDateTime && ( sourceItem.LastWriteDateTime != DateTime.MinValue ) )
			{
				try
				{
					base.LastWriteDateTime = sourceItem.LastWriteDateTime;
				}
				catch( FileSystemNotSupportedException )
				{
				}
			}

			// Group, user and permission fields exist only on tar entries, so they are copied only
			// from another TarredFile, through this file's own setters.
			TarredFile tarSource = sourceItem as TarredFile;
			if( tarSource != null )
			{
				this.GroupID = tarSource.GroupID;
				this.GroupName = tarSource.GroupName;
				this.Permissions = tarSource.Permissions;
				this.UserID = tarSource.UserID;
				this.UserName = tarSource.UserName;
			}

			try
			{
				//prevents change detection at first save operation
				using( TarStorageItemHandlerToken targetToken = m_handler.GetItemToken( m_fullName ) )
				{
					targetToken.ItemHandler.ExpectedLastWriteDateTime = sourceItem.LastWriteDateTime;
					// The cast assumes sourceItem is an AbstractFile; any other item type fails
					// here, and that failure goes through PrepareException.
					targetToken.ItemHandler.TarItem.ExpectedSize = ( ( AbstractFile )sourceItem ).Size;
				}
			}
			catch( Exception except )
			{
				throw PrepareException( except );
			}
		}

		protected override void DoApplyPropertiesTo( FileSystemEventsSession session, FileSystemItem targetItem )
		{
			// For a TarredFile target nothing is pushed from this side; that target's
			// DoApplyPropertiesFrom reads the tar fields from this file.
			if( !( targetItem is TarredFile ) )
				base.DoApplyPropertiesTo( session, targetItem );
		}

		protected override void DoCreate( FileSystemEventsSession session )
		{
			try
			{
				using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
				{
					if( token.ItemHandler.Exists )
						throw new ItemAlreadyExistsException( this );

					// The parent folder must already exist; DoCreate does not create missing
					// folders.
					if( !this.ParentFolder.Exists )
						throw new FileSystemInternalException( "An unexpected attempt was made to create an item in a folder that does not exist.", this );
					
					token.ItemHandler.Create( );
				}
			}
			catch( Exception except )
			{
				throw this.PrepareException( except );
			}
		}

		protected override void DoDelete( FileSystemEventsSession session )
		{
			try
			{
				using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
				{
					if( !token.ItemHandler.Exists )
						throw new ItemDoesNotExistException( this );

					token.ItemHandler.Delete( );
				}
			}
			catch( Exception except )
			{
				throw this.PrepareException( except );
			}
		}

		protected override Stream DoOpenRead( FileSystemEventsSession session, FileShare share )
		{
			try
			{
				using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
				{
					return token.ItemHandler.OpenRead( session, share );
				}
			}
			catch( Exception except )
			{
				throw PrepareException( except );
			}
		}

		protected override Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite, FileShare share )
		{
			// Only a whole-file overwrite with FileShare.None is supported. Append mode or any
			// sharing throws before the handler is touched.
			if( !overwrite )
				throw new FileSystemNotSupportedException( "Cannot open a TarredFile for appending.", this );

			if( share != FileShare.None )
				throw new FileSystemNotSupportedException( "Cannot open a TarredFile for writing with sharing.", this );

			try
			{
				using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
				{
					// The token is disposed on return, but the returned stream stays open; closing
					// it runs the item handler's close notification.
					return token.ItemHandler.OpenWrite( session );
				}
			}
			catch( Exception except )
			{
				throw PrepareException( except );
			}
		}

		protected override void DoRefresh( FileSystemEventsSession session )
		{
			try
			{
				m_handler.Refresh( session );
			}
			catch( Exception except )
			{
				throw PrepareException( except );
			}
		}

		protected override bool IsPathRooted( string path )
		{
			// Every path is reported as not rooted.
			return false;
		}
		#endregion

		#region Public Methods

		public override bool IsSameAs( FileSystemItem target )
		{
			if( target == null )
				return false;

			TarredFile tarredFile = target as TarredFile;
			if( tarredFile == null )
				return false;

			// Two files match only when they share the same handler instance and the same full
			// name compared with ordinal equality, so "\A.txt" and "\a.txt" differ here.
			return ( this.m_handler == tarredFile.m_handler ) && ( this.m_fullName == tarredFile.m_fullName );
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Attributes file-system exceptions to tarFile when they carry no item.
		/// NotSupportedException becomes FileSystemNotSupportedException, exceptions accepted by
		/// ExceptionFilter pass unchanged, and all others are wrapped in
		/// FileSystemInternalException.
		/// </summary>
		private Exception PrepareException( Exception except, AbstractFile tarFile )
		{
			FileSystemException fileSystemException = except as FileSystemException;
			if( fileSystemException != null )
			{
				if( fileSystemException.Item == null )
					fileSystemException.Item = tarFile;

				return fileSystemException;
			}

			if( except is NotSupportedException )
				return new FileSystemNotSupportedException( tarFile, except );

			if( ExceptionFilter.IsPublicException(except) )
				return except;

			return new FileSystemInternalException( tarFile, except );
		}

		/// <summary>
		/// Same mapping as the overload above, but the exceptions are attributed to this file.
		/// </summary>
		private Exception PrepareException( Exception except )
		{
			FileSystemException fileSystemException = except as FileSystemException;
			if( fileSystemException != null )
			{
				if( fileSystemException.Item == null )
					fileSystemException.Item = this;

				return fileSystemException;
			}

			if( except is NotSupportedException )
				return new FileSystemNotSupportedException( this, except );

			if( ExceptionFilter.IsPublicException(except) )
				return except;

			return new FileSystemInternalException( this, except );
		}
		#endregion
	}
	#endregion

	#region TarredItemComparer

	/// <summary>
	/// Order by postion in tar
	/// </summary>
	class TarredItemComparer : IComparer<ItemPair>
	{
		private TarredItemComparer( )
		{
		}

		/// <summary>
		/// Each side must hold a TarredFile or TarredFolder, or the comparison throws. With offsets
		/// 512 and 2048 the result is negative, placing the first item before the second.
		/// </summary>
		public int Compare( ItemPair left, ItemPair right )
		{
			long l = 0;
			long r = 0;

			TarredFile ltf = left.current as TarredFile;
			if( ltf == null )
			{
				TarredFolder ltfo = left.current as TarredFolder;
				if( ltfo == null )
					throw new FileSystemInternalException( "Invalid parameter types for IComparer implementation." );

				l = ltfo.StorageOffset;
			}
			else
				l = ltf.StorageOffset;

			TarredFile rtf = right.current as TarredFile;
			if( rtf == null )
			{
				TarredFolder rtfo = right.current as TarredFolder;
				if( rtfo == null )
					throw new FileSystemInternalException( "Invalid parameter types for IComparer implementation." );

				r = rtfo.StorageOffset;
			}
			else
				r = rtf.StorageOffset;

			return l.CompareTo( r );
		}

		/// <summary>
		/// One shared instance serves every caller; the comparer keeps no state.
		/// </summary>
		public static IComparer<ItemPair> DefaultComparer = new TarredItemComparer( );
	}
	#endregion
}
