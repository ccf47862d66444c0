/*
 * Tracks one item of a storage tree: its StorageItem, whether it exists, its child handlers keyed
 * case-insensitively by full name, and whether a write stream is open. Create, Delete, OpenWrite
 * and RenameTo change that state and call RequiresUpdate. RequiresUpdate marks the item for
 * saving, in its own storage or in the handler's main storage if it was never saved, or discards
 * it once it no longer exists. Streams come from the item's storage, and virtual hooks let derived
 * handlers wrap them and react to writes and closing. Create, Delete, OpenRead, OpenWrite and
 * RenameTo each bracket their work with AddReference and ReleaseReference on the owning
 * StorageHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.FileSystem;
using Xceed.Utils.Streams;
using Xceed.Utils.Strings;

namespace Xceed.Utils.Storage
{
	/// <summary>
	/// Storage item handler is used to open/create/move/etc item's data in the storage
	/// corresponding to the item. It is also used to compare items, since each instance of this
	/// class should always be associated with the same storage item.
	/// </summary>
	abstract class StorageItemHandler
	{
		#region Private Members

		private StorageHandler m_handler;
		/// <summary>
		/// Stays null after the exists-only constructor unless a derived class sets it; FullName
		/// and StorageOffset read it directly.
		/// </summary>
		protected StorageItem	m_item;
		private bool m_exists;

		/// <summary>
		/// Name parts cached by GetNextUniqueFullName; m_duplicateIndex 0 means they are not
		/// computed yet. The index keeps rising across calls.
		/// </summary>
		private string m_duplicatePath;
		private string m_duplicateName;
		private string m_duplicateExtension;
		private int m_duplicateIndex;

		/// <summary>
		/// Set while a stream from OpenWrite is open and cleared when it closes or its setup fails,
		/// so only one writer exists at a time.
		/// </summary>
		private bool m_openForWriting;

		/// <summary>
		/// Children storage items. Children are stored sorted so that the UnstackItem operation is
		/// possible. 
		/// </summary>
		private SortedList<string, StorageItemHandler> m_children
			= new SortedList<string, StorageItemHandler>( StringComparer.OrdinalIgnoreCase );

		#endregion

		#region Constructors

		/// <summary>
		/// For an item already present in storage, so it starts out existing.
		/// </summary>
		protected StorageItemHandler( StorageHandler handler, StorageItem item )
		{
			if( handler == null )
				throw new ArgumentNullException( "handler" );

			if( item == null )
				throw new ArgumentNullException( "item" );

			m_handler = handler;
			m_item = item;
			m_exists = true;
		}

		/// <summary>
		/// For a handler with no StorageItem yet; exists sets the initial state.
		/// </summary>
		protected StorageItemHandler( StorageHandler handler, bool exists )
		{
			if( handler == null )
				throw new ArgumentNullException( "handler" );

			m_handler = handler;
			m_exists = exists;
		}
		#endregion

		#region Public Properties

		public abstract bool IsFolder
		{
			get;
		}

		public abstract bool IsRootFolder
		{
			get;
		}

		public bool Exists
		{
			get
			{
				return m_exists;
			}
		}

		public string FullName
		{
			get
			{
				return m_item.FullName;
			}
		}

		public StorageHandler Handler
		{
			get
			{
				return m_handler;
			}
		}

		public StorageItem Item
		{
			get
			{
				return m_item;
			}
		}

		public string Name
		{
			get
			{
				// The trailing separator is trimmed first so folder names resolve: "\docs\sub\"
				// gives "sub".
				return Path.GetFileName( this.FullName.TrimEnd( Path.DirectorySeparatorChar ) );
			}
		}

		public virtual string ParentFullName
		{
			get
			{
				return GetParentFullName( this.FullName );
			}
		}

		/// <summary>
		/// A refresh only handler is not persistent and will disappear once all references are
		/// released.
		/// </summary>
		public bool Persistent
		{
			get
			{
				// Location.Storage is null for an item never saved in any storage.
				return ( this.Item.Location.Storage != null );
			}
		}

		public long StorageOffset
		{
			get
			{
				return m_item.Location.Offset;
			}
		}
		#endregion

		#region Public Methods

		public static string GetParentFullName( string fullName )
		{
			try
			{
				// "\docs\a.txt" gives "\docs\", "\docs\sub\" gives "\docs\" after the trailing
				// separator is trimmed, and "\a.txt" gives "\".
				return Path.GetDirectoryName( fullName.TrimEnd( Path.DirectorySeparatorChar ) ).TrimEnd( Path.DirectorySeparatorChar ) + Path.DirectorySeparatorChar;
			}
			catch( PathTooLongException ex )
			{
				throw new FileSystemIOException( "The parent's full name is too long for item : " + fullName, null, ex );
			}
		}

		public void AddChild( StorageItemHandler child )
		{
			// Keys are compared ignoring case, so adding "\A.txt" replaces an existing "\a.txt"
			// child.
			string childName = child.FullName;

			if( m_children.ContainsKey( childName ) )
			{
				// Child already exists in the list, this means that the child disapeared and has been 
				// remove from storage, but is still referenced by the API user. We set its state to discarded 
				// so the handler won't try to save it anymore (this would fail).
				StorageItemHandler itemHandler = m_children[ childName ];
				if( itemHandler.Persistent )
					itemHandler.Item.State = StorageItemState.Discarded;

				m_children.Remove( childName );
			}

			m_children.Add( childName, child );
		}

		public void GetChildItems( List<StorageItemHandler> childItems, bool onlyExisting )
		{
			foreach( StorageItemHandler child in m_children.Values )
			{
				// With onlyExisting false, deleted children that are still referenced are returned
				// too.
				if( !onlyExisting || child.Exists )
					childItems.Add( child );
			}
		}

		public void Create()
		{
			if( this.Exists )
				throw new FileSystemInternalException( "Trying to create an already existing item." );

			this.Handler.AddReference();
			try
			{
				// The flag is set before OnCreated so the hook and RequiresUpdate see an existing
				// item; any failure rolls it back before rethrowing.
				m_exists = true;
				OnCreated();
				RequiresUpdate();
			}
			catch
			{
				m_exists = false;
				throw;
			}
			finally
			{
				this.Handler.ReleaseReference();
			}
		}

		public void Delete()
		{
			if( !this.Exists )
				throw new FileSystemInternalException( "Trying to delete a non-existing item." );

			this.Handler.AddReference();
			try
			{
				// Unlike Create, a failure in OnDeleted or RequiresUpdate leaves m_exists false.
				m_exists = false;
				OnDeleted();
				RequiresUpdate();
			}
			finally
			{
				this.Handler.ReleaseReference();
			}
		}

		/// <summary>
		/// Only used when replacing an item 'this' with 'handler'.
		/// </summary>
		public void ForceFullName( string fullName )
		{
			this.Item.FullName = fullName;
		}

		public string GetNextUniqueFullName( )
		{
			// For "\dir\report.txt" the first call caches "\dir\", "report" and the format
			// "{{{0}}}.txt", giving "report{2}.txt", then "report{3}.txt". A name that is taken
			// moves to the next index. A name that is too long loses its last character and is
			// tried again with the same suffix, and throws once the name is empty.
			if( m_duplicateIndex == 0 )
			{
				int pos = this.FullName.LastIndexOf( Path.DirectorySeparatorChar );

				m_duplicatePath = this.FullName.Substring( 0, pos + 1 );
				m_duplicateName = Path.GetFileNameWithoutExtension( this.Name );
				m_duplicateExtension = "{{{0}}}" + Path.GetExtension( this.Name );
				m_duplicateIndex = 2;
			}

			string duplicateSuffix = string.Format( m_duplicateExtension, m_duplicateIndex++ );
			while( true )
			{
				string name = m_duplicateName + duplicateSuffix;
				if( !this.Handler.NewFileNameUnique( m_duplicatePath + name ) )
				{
					duplicateSuffix = string.Format( m_duplicateExtension, m_duplicateIndex++ );
					continue;
				}

				if( !FullNameTooLong( m_duplicatePath, name ) )
					return m_duplicatePath + name;

				if( m_duplicateName.Length == 0 )
					throw new FileSystemNotSupportedException( "Duplicate filename too long.", ( FileSystemItem )null );

				m_duplicateName = m_duplicateName.Substring( 0, m_duplicateName.Length - 1 );
			}
		}

		public virtual Stream OpenRead( FileSystemEventsSession session, FileShare share )
		{
			return OpenRead( session, share, null );
		}

		public virtual Stream OpenRead( FileSystemEventsSession session, FileShare share, object context )
		{
			if( !this.Exists )
				throw new FileSystemInternalException( "Trying to open a non-existing item." );

			// A zero data size yields Stream.Null without touching storage or the read hooks.
			if( this.Item.Location.DataSize == 0 )
				return Stream.Null;

			this.Handler.AddReference( );
			try
			{
				OnPreparingStorageOpenRead( session, share, context );
				Stream result = this.Item.Location.Storage.OpenRead( session, this.Item, session );
				try
				{
					return OnPreparingReadStream( session, share, result, context );
				}
				catch
				{
					// If the hook fails, the raw storage stream is closed before rethrowing.
					result.Close( );
					throw;
				}
			}
			finally
			{
				this.Handler.ReleaseReference( );
			}
		}

		public virtual Stream OpenWrite( FileSystemEventsSession session )
		{
			if( !this.Exists )
				throw new FileSystemInternalException( "Trying to open a non-existing item." );

			if( m_openForWriting )
				throw new FileSystemNotSupportedException( "Cannot open this file for writing more than once.", ( FileSystemItem )null );

			this.Handler.AddReference( );
			// The item is marked for update before the storage stream is opened, so the mark
			// stands even if opening throws.
			RequiresUpdate( );
			try
			{
				Stream result = this.Item.Location.Storage.OpenWrite( session, this.Item );

				m_openForWriting = true;

				try
				{
					// The storage stream is wrapped in a TransientStream and handed to the hook.
					// The hook's stream is then wrapped in a NotifyStream that also receives the
					// raw storage stream, and the close handler disposes that storage stream.
					TransientStream transientStream = new TransientStream( result );
					Stream foreignStream = OnPreparingWriteStream( session, transientStream );
					NotifyStream notifyStream = new NotifyStream( foreignStream, result );
					notifyStream.WritingToStream += new WritingToStreamEventHandler( this.NotifyStream_WritingToStream );
					notifyStream.ClosingStream += new ClosingStreamEventHandler( this.NotifyStream_ClosingWriteStream );
					return notifyStream;
				}
				catch
				{
					result.Close( );
					m_openForWriting = false;
					throw;
				}
			}
			finally
			{
				this.Handler.ReleaseReference( );
			}
		}

		public void RenameTo( string fullName )
		{
			// Names are compared exactly, so a change of case alone still renames.
			if( this.FullName != fullName )
			{
				this.Handler.AddReference();
				try
				{
					// The parent is looked up from the item's current full name, before the name
					// changes.
					StorageItemHandler newParent = this.Handler.GetItem( ParentFullName, false );
					RenameTo( newParent, fullName );
				}
				finally
				{
					this.Handler.ReleaseReference();
				}
			}
		}

		public void ReplaceChildren( StorageItemHandler replaced )
		{
			// Copy sorted children (for MoveHandlerHere)
			m_children = new SortedList<string, StorageItemHandler>( replaced.m_children, StringComparer.OrdinalIgnoreCase );
		}


		#endregion

		#region Protected Methods

		/// <summary>
		/// Renames this item in the handler and in the parent's child list, then rebuilds each
		/// child's name under the new prefix. Renaming "\old\" to "\new\" moves "\old\a.txt" to
		/// "\new\a.txt" and "\old\sub\" to "\new\sub\".
		/// </summary>
		protected void RenameTo( StorageItemHandler parent, string fullName )
		{
			string oldFullName = this.Item.FullName;

			try
			{
				this.Item.FullName = fullName;

				this.Handler.RenameItem( this, oldFullName, fullName );

				parent.RenameChild( this, oldFullName, fullName );

				// Copy sorted children since they will be replaced by the rename operation
				SortedList<string, StorageItemHandler> sorted
				= new SortedList<string, StorageItemHandler>( this.m_children, StringComparer.OrdinalIgnoreCase );

				// Sort by name for MoveTo move operations
				foreach( StorageItemHandler child in sorted.Values )
				{
					string newChildFullName = fullName + child.Name;

					if( child.IsFolder )
						newChildFullName += Path.DirectorySeparatorChar;

					child.RenameTo( this, newChildFullName );
				}

				RequiresUpdate( );
			}
			catch
			{
				// On failure this item's name is restored before rethrowing.
				this.Item.FullName = oldFullName;
				throw;
			}
		}

		public void RenameChild( StorageItemHandler child, string currentFullName, string newFullName )
		{
			m_children.Remove( currentFullName );
			// SortedList.Add throws if newFullName is already a key.
			m_children.Add( newFullName, child );
		}

		protected virtual void OnCreated()
		{
		}

		protected virtual void OnDeleted()
		{
		}

		protected abstract bool FullNameTooLong( string path, string name );

		protected virtual void OnPreparingStorageOpenRead( FileSystemEventsSession session, FileShare share, object context )
		{
		}

		protected virtual Stream OnPreparingReadStream( FileSystemEventsSession session, FileShare share, Stream stream, object context )
		{
			return stream;
		}

		protected virtual Stream OnPreparingWriteStream( FileSystemEventsSession session, Stream stream )
		{
			return stream;
		}

		protected virtual void OnWritingToStream( NotifyStream stream, DataNotifyStreamArgs args )
		{
		}

		/// <summary>
		/// This can be used to force flushing the uncompressed stream to the physical storage, for instance.
		/// </summary>
		protected virtual void OnClosingWriteStream( NotifyStream stream, Stream storageStream )
		{
		}

		protected virtual bool IsPersistent()
		{
			return this.Exists;
		}

		/// <summary>
		/// Existing items are marked NeedUpdate. Items that no longer exist are marked Discarded
		/// only when they have a storage, since an item never saved has no storage to notify.
		/// </summary>
		protected virtual void RequiresUpdate()
		{
			Storage storage = this.Item.Location.Storage;

			if( this.IsPersistent() )
			{
				this.Item.State = StorageItemState.NeedUpdate;

				// this item has never been saved in a storage
				// we mark it as needs-update in the main storage
				if( storage == null )
					storage = this.Handler.MainStorage;

				storage.RequiresUpdate( this.Item );
			}
			else
			{
				if( storage != null )
				{
					this.Item.State = StorageItemState.Discarded;
					storage.RequiresUpdate( this.Item );
				}
			}
		}

		#endregion

		#region Private Methods

		private void NotifyStream_WritingToStream( object sender, DataNotifyStreamArgs args )
		{
			OnWritingToStream( sender as NotifyStream, args );
		}

		private void NotifyStream_ClosingWriteStream( object sender, NotifyStreamArgs args )
		{
			this.Handler.AddReference();
			try
			{
				// The storage stream is disposed after the hook runs. The finally block clears
				// m_openForWriting even if the hook throws, so the item can be opened for writing
				// again.
				using( Stream storageStream = args.UserData as Stream )
				{
					OnClosingWriteStream( sender as NotifyStream, storageStream );
				}
			}
			finally
			{
				m_openForWriting = false;
				this.Handler.ReleaseReference();
			}
		}
		#endregion
	}
}
