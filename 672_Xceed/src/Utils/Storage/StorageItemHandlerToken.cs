using System;
namespace Xceed.Utils.Storage
{
  // StorageItemHandlerToken type is used to return safe references to StorageItemHandler. StorageItemHandler
  // is used by the StorageItem which survive the Storage object it belongs to (recycling)
  // and thus do not prevent the Storage object from being closed. StorageItemHandlerToken
  // references the ItemHandlers in a way that allows the Storage to be disposed without
  // having to worry about parallel users.
	internal class StorageItemHandlerToken<ItemHandlerType> : IDisposable where ItemHandlerType : StorageItemHandler
	{
    // Constructors / Destructor
    
    public StorageItemHandlerToken( ItemHandlerType itemHandler )
    {
      // Each token adds one reference to the storage handler at creation and releases it once when
      // disposed, so the handler stays alive while tokens exist.
      if( itemHandler == null )
        throw new ArgumentNullException( "itemHandler" );

      m_itemHandler = itemHandler;

      // Add reference on handler.
      m_itemHandler.Handler.AddReference();
    }

    // Properties

    public ItemHandlerType ItemHandler
    {
      get
      {
        // Lock StorageItemHandler while we check disposedness to
        // prevent InnerHandler from being released by another thread
        lock( m_itemHandler )
        {
          // Once disposed, the token refuses to hand out the item handler, even though the field
          // is still set.
          if( m_disposed )
            throw new ObjectDisposedException( "StorageItemHandlerToken" );

          return m_itemHandler;
        }
      }
    }

    // IDispose interface implementation

    void IDisposable.Dispose()
    {
      // Lock StorageItemHandler while we check disposedness to
      // prevent InnerHandler from being released by another thread
      lock( m_itemHandler )
      {
        // The flag makes Dispose idempotent: a second call never releases the reference twice.
        if( ! m_disposed )
        {
          m_disposed = true;

          // Release reference on handler.
          m_itemHandler.Handler.ReleaseReference();
        }
      }
    }

    private ItemHandlerType m_itemHandler;
    private bool m_disposed;
  }
}
