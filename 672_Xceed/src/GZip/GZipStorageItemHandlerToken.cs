/*
 * Binds the generic item handler token to GZip item handlers and adds no behavior of its own.
 */
using Xceed.Utils.Storage;

namespace Xceed.GZip
{
  internal sealed class GZipStorageItemHandlerToken : StorageItemHandlerToken<GZipStorageItemHandler>
  {
    // Constructors / Destructor

    public GZipStorageItemHandlerToken( GZipStorageItemHandler itemHandler ) :
      base( itemHandler )
    {
    }
  }
}
