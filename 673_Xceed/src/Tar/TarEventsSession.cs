/*
 * Tracks tar reading progress for one operation and raises ReadingTarItemProgression through its
 * TarEvents. Three progression counters (all items, all file bytes, current file bytes) are reset
 * by the Initialize methods. The item counter is handed to the single event-argument object, which
 * is reused for every event. Callers report each item with OnReadingTarItemProgression and finish
 * with OnReadingTarItemCompletion. User data set by a handler is carried into the next event.
 */
using System;
using System.Reflection;
using Xceed.FileSystem;

namespace Xceed.Tar
{
  public class TarEventsSession : FileSystemEventsSession
  {
    #region protected Fields

    protected ItemProgressionEventArgs m_readingTarItemProgressionArgs;
    protected TarEvents m_tarEvents;
    protected ProgressionInfo m_tarCurrentFileBytes;
    protected ProgressionInfo m_tarAllFilesBytes;
    protected ProgressionInfo m_tarAllItems;

    #endregion protected Fields

    #region Internal Constructor

    internal protected TarEventsSession( TarEvents events, object sender, object userData )
      : base( events, sender, userData )
    {
      m_tarEvents = events;
      m_tarCurrentFileBytes = new ProgressionInfo();
      m_tarAllFilesBytes = new ProgressionInfo();
      m_tarAllItems = new ProgressionInfo();
      m_readingTarItemProgressionArgs = new ItemProgressionEventArgs( m_tarAllItems );
    }

    #endregion Internal Constructor

    #region Events Properties

    public TarEvents Events
    {
      get
      {
        return m_tarEvents;
      }
    }

    #endregion Events Properties

    #region Progress Info properties

    public ProgressionInfo TarAllItems
    {
      get
      {
        return m_tarAllItems;
      }
    }

    public ProgressionInfo TarAllFileBytes
    {
      get
      {
        return m_tarAllFilesBytes;
      }
    }

    public ProgressionInfo TarCurrentFileBytes
    {
      get
      {
        return m_tarCurrentFileBytes;
      }
    }

    #endregion Progress Info properties

    #region Progress infos initialization

    /// <summary>
    /// Processed restarts at zero whatever it held before, for each of the three Initialize
    /// methods.
    /// </summary>
    public void InitializeTotalItems( long totalItems )
    {
      m_tarAllItems.Processed = 0;
      m_tarAllItems.Total = totalItems;
    }

    public void InitializeTotalBytes( long totalBytes )
    {
      m_tarAllFilesBytes.Processed = 0;
      m_tarAllFilesBytes.Total = totalBytes;
    }

    public void InitializeCurrentTotalBytes( long totalBytes )
    {
      m_tarCurrentFileBytes.Processed = 0;
      m_tarCurrentFileBytes.Total = totalBytes;
    }

    #endregion Progress infos initialization

    #region Internal Events Invoker and Wrapper's

    /// <summary>
    /// Does nothing, not even counting, when no handler is subscribed. TarAllItems.Processed is
    /// raised only after the handler returns: while the third item's event runs it reads 2, then it
    /// becomes 3.
    /// </summary>
    public void OnReadingTarItemProgression( FileSystemItem currentItem )
    {
      if( m_tarEvents.WantsReadingTarItemProgression )
      {
        m_readingTarItemProgressionArgs.CurrentItem = currentItem;
        m_readingTarItemProgressionArgs.UserData = m_userData;

        try
        {
          m_tarEvents.OnReadingTarItemProgression( m_sender, m_readingTarItemProgressionArgs );
        }
        catch (Exception e)
        {
          // Any handler exception is wrapped, so callers see a TargetInvocationException with the
          // original as its inner exception.
          throw new TargetInvocationException(e);
        }

        // Copies back whatever user data the handler set, so the next event starts from it.
        m_userData = m_readingTarItemProgressionArgs.UserData;
        m_tarAllItems.Processed++;
      }
    }

    /// <summary>
    /// Raises one final event, with the args still naming the item last reported, but only if the
    /// args' AllItems count is above zero. With zero items, or no subscriber, nothing happens.
    /// Afterwards the current and target items are cleared.
    /// </summary>
    public void OnReadingTarItemCompletion()
    {
      if( m_tarEvents.WantsReadingTarItemProgression )
      {
        if( m_readingTarItemProgressionArgs.AllItems.Processed > 0 )
        {
          m_readingTarItemProgressionArgs.UserData = m_userData;

          try
          {
            m_tarEvents.OnReadingTarItemProgression( m_sender, m_readingTarItemProgressionArgs );
          }
          catch (Exception e)
          {
            throw new TargetInvocationException(e);
          }

          m_readingTarItemProgressionArgs.CurrentItem = null;
          m_readingTarItemProgressionArgs.TargetItem = null;
          m_userData = m_readingTarItemProgressionArgs.UserData;
        }
      }
    }

    #endregion Internal Events Invoker and Wrapper's    
  }

}
