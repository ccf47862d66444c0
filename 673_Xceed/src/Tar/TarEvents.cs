/*
 * Extends the file system events with a ReadingTarItemProgression event. CreateSession returns a
 * TarEventsSession tied to this instance, which checks WantsReadingTarItemProgression before
 * calling OnReadingTarItemProgression.
 */
namespace Xceed.Tar
{
  public class TarEvents : Xceed.FileSystem.FileSystemEvents
  {

    #region Events

    public event ReadingTarItemProgressionEventHandler ReadingTarItemProgression;

    #endregion Events

    #region Constructors

    public TarEvents()
    {
    }

    #endregion

    #region Methods

    public override Xceed.FileSystem.FileSystemEventsSession CreateSession( object sender, object userData )
    {
      return new TarEventsSession( this, sender, userData );
    }
    
    #endregion Methods

    #region Internal protected Methods

    /// <summary>
    /// True only while at least one handler is subscribed; sessions skip preparing event arguments
    /// when it is false.
    /// </summary>
    protected internal virtual bool WantsReadingTarItemProgression
    {
      get
      {
        return ( ReadingTarItemProgression != null );
      }
    }

    protected internal virtual void OnReadingTarItemProgression( object sender, Xceed.FileSystem.ItemProgressionEventArgs e )
    {
      // Parameters are validated even when nobody is subscribed.
      ValidateParams( sender, e );
      if( ReadingTarItemProgression != null )
        ReadingTarItemProgression( sender, e );
    }

    #endregion Internal protected Methods


  }
}
