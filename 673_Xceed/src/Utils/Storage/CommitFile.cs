/*
 * Wraps another file so that writes go to a separate file and replace the wrapped file only when
 * the write stream closes, while reads, metadata, create, delete and refresh pass straight to the
 * wrapped file. Opening for writing takes a single write reference under a lock. The preferred
 * path renames the wrapped file with an '.original' suffix and creates a new file under the old
 * name in the same folder; if that fails it falls back to a temp file in the alternate working
 * folder. Closing the returned stream releases the reference with commit, which puts the new
 * content in place of the old. A release without commit deletes the new file and restores the
 * original name.
 */
using System;
using System.IO;
using System.Reflection;

using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Streams;

namespace Xceed.Utils.Storage
{
  internal class CommitFile : AbstractFile
  {
    // We are maintaining m_writingRef (the reference count) for our own purposes. We cannot use m_matchingFile's count, because it is
    // only updated at 0 or 1.
    // Also, managing thread safety through the reference count is too complicated. So use a plain lock instead.
    private object m_lock = new object();

    public CommitFile( AbstractFile matchingFile )
      : this( matchingFile, null )
    {
    }

    /// <summary>
    /// alternateWorkingFolder is read only when the same-folder write path is skipped or fails,
    /// where CreateTempFile is called on it.
    /// </summary>
    public CommitFile( AbstractFile matchingFile, AbstractFolder alternateWorkingFolder )
    {
      if( matchingFile == null )
        throw new ArgumentNullException( "matchingFile" );

      m_matchingFile = matchingFile;
      m_alternateWorkingFolder = alternateWorkingFolder;
      // Resolves the batch-update interface once, here, so the BatchUpdateable override only
      // returns the cached value.
      this.SetBatchUpdateable( matchingFile );
    }

    #region Protected methods

    protected override IBatchUpdateable BatchUpdateable
    {
      get
      {
        return m_batchUpdateable;
      }
    }

    /// <summary>
    /// The attribute, date, existence, name, folder and size members below all read and write the
    /// wrapped file directly, so metadata changes take effect at once rather than at commit.
    /// </summary>
    protected override bool DoHasAttributes
    {
      get
      {
        return m_matchingFile.HasAttributes;
      }
    }

    protected override System.IO.FileAttributes DoAttributes
    {
      get
      {
        return m_matchingFile.Attributes;
      }
      set
      {
        m_matchingFile.Attributes = value;
      }
    }

    protected override bool DoHasLastWriteDateTime
    {
      get
      {
        return m_matchingFile.HasLastWriteDateTime;
      }
    }

    protected override DateTime DoLastWriteDateTime
    {
      get
      {
        return m_matchingFile.LastWriteDateTime;
      }
      set
      {
        m_matchingFile.LastWriteDateTime = value;
      }
    }

    protected override bool DoHasLastAccessDateTime
    {
      get
      {
        return m_matchingFile.HasLastAccessDateTime;
      }
    }

    protected override DateTime DoLastAccessDateTime
    {
      get
      {
        return m_matchingFile.LastAccessDateTime;
      }
      set
      {
        m_matchingFile.LastAccessDateTime = value;
      }
    }

    protected override bool DoHasCreationDateTime
    {
      get
      {
        return m_matchingFile.HasCreationDateTime;
      }
    }

    protected override DateTime DoCreationDateTime
    {
      get
      {
        return m_matchingFile.CreationDateTime;
      }
      set
      {
        m_matchingFile.CreationDateTime = value;
      }
    }

    protected override bool DoExists
    {
      get
      {
        return m_matchingFile.Exists;
      }
    }

    protected override string DoFullName
    {
      get
      {
        return m_matchingFile.FullName;
      }
    }

    protected override string DoName
    {
      get
      {
        return m_matchingFile.Name;
      }
      set
      {
        m_matchingFile.Name = value;
      }
    }

    protected override AbstractFolder DoParentFolder
    {
      get
      {
        return m_matchingFile.ParentFolder;
      }
    }

    protected override AbstractFolder DoRootFolder
    {
      get
      {
        return m_matchingFile.RootFolder;
      }
    }

    protected override long DoSize
    {
      get
      {
        return m_matchingFile.Size;
      }
    }

    #endregion Protected methods

    protected AbstractFile WritingFile
    {
      get
      {
        return m_writingFile;
      }
      set
      {
        m_writingFile = value;
      }
    }

    protected AbstractFolder AlternateWorkingFolder
    {
      get { return m_alternateWorkingFolder; }
      set { m_alternateWorkingFolder = value; }
    }


    #region AbstractFile implementation

    /// <summary>
    /// Refresh, create and delete each wrap the wrapped file's call in
    /// BeginSubOperation/EndSubOperation on the session events, so its events are reported inside
    /// this operation.
    /// </summary>
    protected override void DoRefresh( FileSystemEventsSession session )
    {
      session.Events.BeginSubOperation();
      try
      {
        m_matchingFile.Refresh( session.Events, session.UserData );
      }
      finally
      {
        session.Events.EndSubOperation();
      }
    }

    protected override void DoCreate( FileSystemEventsSession session )
    {
      session.Events.BeginSubOperation();
      try
      {
        m_matchingFile.Create( session.Events, session.UserData );
      }
      finally
      {
        session.Events.EndSubOperation();
      }
    }

    protected override void DoDelete( FileSystemEventsSession session )
    {
      session.Events.BeginSubOperation();
      try
      {
        m_matchingFile.Delete( session.Events, session.UserData );
      }
      finally
      {
        session.Events.EndSubOperation();
      }
    }

    /// <summary>
    /// Delegates to the target's own public IsSameAs, passing the matching file, so comparison
    /// happens against the real item rather than this wrapper. Returns false when the target type
    /// has no such method.
    /// </summary>
    public override bool IsSameAs( FileSystemItem target )
    {
      MethodInfo isSameAs = target.GetType().GetMethod( "IsSameAs",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
      if( isSameAs == null )
        return false;
      // The target's IsSameAs is invoked with the wrapped file as argument, and the boxed result
      // is cast back to bool.
      return (bool)isSameAs.Invoke( target, new object[] { m_matchingFile } );
    }

    /// <summary>
    /// IsPathRooted is non-public on the wrapped file, so it is reached through reflection; when no
    /// such method is found the path counts as not rooted.
    /// </summary>
    protected override bool IsPathRooted( string path )
    {
      MethodInfo isPathRooted = m_matchingFile.GetType().GetMethod( "IsPathRooted",
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic );
      if( isPathRooted == null )
        return false;

      return (bool)isPathRooted.Invoke( m_matchingFile, new object[] { path } );
    }

    /// <summary>
    /// Reading opens the wrapped file itself, so a reader sees the content from before any
    /// uncommitted write, including while it carries the '.original' name.
    /// </summary>
    protected override Stream DoOpenRead( FileSystemEventsSession session, System.IO.FileShare share )
    {
      try
      {
        session.Events.BeginSubOperation();
        return m_matchingFile.OpenRead( session.Events, session.UserData, share );
      }
      finally
      {
        session.Events.EndSubOperation();
      }
    }

    /// <summary>
    /// Appending is refused because writes go to a new, overwritten file, and shared writing is
    /// refused because only one write reference may exist.
    /// </summary>
    protected override Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite, System.IO.FileShare share )
    {
      if( !overwrite )
        throw new FileSystemNotSupportedException( "Cannot open a CommitFile for appending.", null );
      if( ( share & FileShare.Write ) == FileShare.Write )
        throw new FileSystemNotSupportedException( "Cannot open a CommitFile more than once for writing.", null );

      // Get-open the writing file.

      Stream stream = this.AddWriteReference();
      try
      {
        // The NotifyStream raises ClosingStream when the caller closes it, and that handler is the
        // commit point.
        NotifyStream notifyStream = new NotifyStream( stream, null );
        notifyStream.ClosingStream += NotifyStream_ClosingWriteStream;

        return notifyStream;
      }
      catch
      {
        // If wrapping fails, the raw stream is closed first and the reference released without
        // commit, which deletes the new file and restores the original name.
        stream.Close();
        this.ReleaseWriteReference( false );
        throw;
      }
    }

    protected void SetBatchUpdateable( FileSystemItem item )
    {
      // We cannot know exactly which method or property is used to access the IBatchUpdateable of a FileSystemItem.
      // Try some common ones, and fallback to the root folder.

      // Some FileSystemItem define a BatchUpdateable property.

      try
      {
        // When the type has no such property, GetProperty returns null and the GetGetMethod call
        // throws; the empty catch absorbs that and the root-folder fallback runs.
        MethodInfo getBatchUpdateable = item.GetType().GetProperty( "BatchUpdateable",
          BindingFlags.Instance | BindingFlags.NonPublic ).GetGetMethod( true );
        if( getBatchUpdateable != null )
          m_batchUpdateable = getBatchUpdateable.Invoke( item, null ) as IBatchUpdateable;
      }
      catch
      {
        // Fail silently and continue.
      }

      // Try it through the root folder

      if( m_batchUpdateable == null )
        m_batchUpdateable = item.RootFolder as IBatchUpdateable;
    }

    #endregion AbstractFile implementation

    #region Write management

    /// <summary>
    /// Returns the stream for the new content and leaves m_writingFile, m_sameParent and
    /// m_originalName describing which path was taken, for the commit in DoReleaseWriteReference
    /// and the rollback in ReleaseWriteReference. Only a file whose HostFile is null tries the
    /// same-folder rename.
    /// </summary>
    protected virtual Stream DoAddWriteReference()
    {
      // Better method: try to create our temp file in the same folder as the original one.

      if( m_matchingFile.HostFile == null )
      {
        m_originalName = m_matchingFile.Name;

        try
        {
          // Example: for 'data.bin' the wrapped file becomes 'data.bin.original', and a file named
          // 'data.bin' is obtained from the same parent folder to receive the new content.
          m_matchingFile.Name = m_matchingFile.Name + ".original";
          m_writingFile = m_matchingFile.ParentFolder.GetFile( m_originalName );
          m_sameParent = true;
        }
        catch
        {
          // A failure in the rename or the lookup restores the name and clears the state, leaving
          // m_writingFile null so the temp-file path below runs.
          m_matchingFile.Name = m_originalName;
          m_originalName = string.Empty;
          m_writingFile = null;
          m_sameParent = false;
        }

        if( m_writingFile != null )
        {
          if( m_writingFile.Exists )
          {
            // Cannot allow an existing file to be overwritten silently.
            // We cannot call m_matchingFile.SilentDelete(), because this would cause the m_matchingFile's stream to be closed.

            AbstractFile existingFile = m_writingFile;
            m_writingFile = null;
            m_sameParent = false;
            m_matchingFile.Name = m_originalName;
            m_originalName = string.Empty;

            throw new ItemAlreadyExistsException( "The output file already exists.", existingFile );
          }

          try
          {
            // FileShare.None keeps other handles off the new file until commit.
            return m_writingFile.CreateWrite( FileShare.None );
          }
          catch
          {
            // On failure the partly created file is removed and the rename undone; instead of
            // throwing, the method falls through to the temp-file path.
            if( m_writingFile.Exists )
              m_writingFile.Delete();

            m_matchingFile.Name = m_originalName;
            m_originalName = string.Empty;
            m_writingFile = null;
            m_sameParent = false;
          }
        }
      }

      // Reached when HostFile is set or the same-folder path failed; m_sameParent stays false, so
      // the commit will move the temp file over the wrapped file.
      if( m_writingFile == null )
      {
        // Fallback solution: create the temp file in the working folder.

        m_writingFile = m_alternateWorkingFolder.CreateTempFile();
        return m_writingFile.OpenWrite( true, FileShare.None );
      }

      return null;
    }

    /// <summary>
    /// Called from ReleaseWriteReference only with commit, when the last reference drops and
    /// m_writingFile is set.
    /// </summary>
    protected virtual void DoReleaseWriteReference()
    {
      if( m_sameParent )
      {
        // Optimal solution.
        // Delete the matching file and rename the temp file.

        try
        {
          // m_matchingFile still carries the '.original' suffix here, so Delete removes the old
          // content, and the name assignment gives the wrapper the new file's name, e.g.
          // 'data.bin'.
          if( m_matchingFile.Exists )
            m_matchingFile.Delete();

          m_matchingFile.Name = m_writingFile.Name;
        }
        catch
        {
          // Keep going, and allow the exception to be thrown by the OpenWrite call.
        }
      }
      else
      {
        // Fallback solution.
        // Copy temp file to matching file.
        // This solution needs a working file, which must be prepared before as an alternative.

        try
        {
          // MoveTo with overwrite true replaces the wrapped file with the temp file.
          m_writingFile.MoveTo( m_matchingFile, true );
        }
        catch( System.Exception ex )
        {
          // When the temp file also cannot be deleted and the move's own exception named the temp
          // file as its item, the error says the changes may have been committed. In every other
          // case the copy failure is reported.
          FileSystemException fsEx = ex as FileSystemException;
          try
          {
            m_writingFile.Delete();
          }
          catch
          {
            if( fsEx != null && ( fsEx.Item == m_writingFile ) )
              throw new FileSystemIOException( "Though the changes may have been committed, the temporary file could not be deleted.", m_writingFile, ex );
          }

          throw new FileSystemIOException( "The temporary file could not be copied over its destination file.", m_writingFile, ex );
        }
      }
    }

    /// <summary>
    /// The count is raised before the check so the catch can balance it with a release. Example:
    /// with one writer open, a second call raises it from 1 to 2 and throws, and the release brings
    /// it back to 1 without touching the file in use.
    /// </summary>
    private Stream AddWriteReference()
    {
      lock( m_lock )
      {
        m_writingRef++;
        try
        {
          if( m_writingFile == null )
            return this.DoAddWriteReference();

          throw new FileSystemInternalException( "A CommitFile cannot be open for writing more than once.", this );
        }
        catch
        {
          this.ReleaseWriteReference( false );
          throw;
        }

      }
    }

    /// <summary>
    /// The file is touched only when the count reaches zero. m_writingFile is reset in the finally
    /// whatever the outcome, so a later open starts fresh even after a failed commit or rollback.
    /// </summary>
    private void ReleaseWriteReference( bool commit )
    {
      lock( m_lock )
      {
        if( --m_writingRef == 0 )
        {
          try
          {
            if( m_writingFile != null )
            {
              if( commit )
              {
                this.DoReleaseWriteReference();
              }
              else
              {
                // Rollback deletes the new file and, in the same-folder case, gives the original
                // back its name.
                try
                {
                  m_writingFile.Delete();
                  if( m_sameParent )
                  {
                    m_matchingFile.Name = m_originalName;
                    m_originalName = string.Empty;
                  }
                }
                catch( System.Exception ex )
                {
                  // If the delete fails in the same-folder case, the new file is renamed, e.g. to
                  // 'data.bin.discarded', and 'data.bin.original' goes back to 'data.bin'.
                  // throwException turns true only if both renames succeed, which selects the
                  // first message; otherwise the second reports that the original kept its suffix.
                  bool throwException = ( !m_sameParent );

                  try
                  {
                    if( m_sameParent )
                    {
                      // Worst-case. Reverting changes after an error.
                      m_writingFile.Name = m_writingFile.Name + ".discarded";
                      m_matchingFile.Name = m_originalName;
                      // No exception should arise past this point.
                      throwException = true;
                    }
                  }
                  catch
                  {
                  }

                  // Notify the problem to the caller.
                  if( throwException )
                    throw new FileSystemIOException( "Could not delete the temporary file while reverting changes.", m_writingFile, ex );
                  else
                    throw new FileSystemIOException( "Could not delete the temporary file while reverting changes. The original file could not be renamed to its original name.", m_writingFile, ex );
                }
              }
            }
          }
          finally
          {
            m_writingFile = null;
          }
        }
      }
    }

    #endregion Write management

    #region NotifyStream event handlers

    /// <summary>
    /// Closing the stream returned by DoOpenWrite releases the write reference with commit.
    /// </summary>
    private void NotifyStream_ClosingWriteStream( object sender, NotifyStreamArgs args )
    {
      this.ReleaseWriteReference( true );
    }

    #endregion NotifyStream event handlers

    #region Fields

    /// <summary>
    /// The file whose content is replaced on commit; the constructor rejects null.
    /// </summary>
    AbstractFile m_matchingFile;
    AbstractFolder m_alternateWorkingFolder = null;
    /// <summary>
    /// Set while a write stream is open and reset to null when the last reference is released.
    /// </summary>
    AbstractFile m_writingFile = null;
    int m_writingRef = 0; // reference count of opened write streams.

    bool m_sameParent = false; // Keep track of which commit technique was used.
    string m_originalName = string.Empty; // Always used with m_sameParent==true.

    /// <summary>
    /// Cached by SetBatchUpdateable; it stays null if neither the property nor the root folder
    /// supplies one.
    /// </summary>
    IBatchUpdateable m_batchUpdateable;

    #endregion Fields
  }
}
