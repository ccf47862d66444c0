using System;

namespace Xceed.Utils.Storage
{
  internal class StorageItemHandlerToken<ItemHandlerType> : IDisposable
    where ItemHandlerType : StorageItemHandler
  {
    private ItemHandlerType m_itemHandler;
    private bool m_disposed = false;

    public StorageItemHandlerToken( ItemHandlerType itemHandler )
    {
      if( itemHandler == null )
        throw new ArgumentNullException( "itemHandler" );

      m_itemHandler = itemHandler;
      // We need a "safety net": holding a token blocks some operations 
      // on resources related to its handler and disposing objects is 
      // *NOT* a reliable mechanism to release the token.
      m_itemHandler.Handler.AddReference();
    }

    public ItemHandlerType ItemHandler
    {
      get
      {
        // The lock on the handler keeps the disposed check and Dispose from interleaving.
        lock( m_itemHandler )
        {
          if( m_disposed )
            throw new ObjectDisposedException( "StorageItemHandlerToken" );
          return m_itemHandler;
        }
      }
    }

    #region IDisposable Members

    void IDisposable.Dispose()
    {
      lock( m_itemHandler )
      {
        if( m_disposed == false )
        {
          m_disposed = true;
          m_itemHandler.Handler.ReleaseReference();
        }
      }
    }

    #endregion
  }
}
