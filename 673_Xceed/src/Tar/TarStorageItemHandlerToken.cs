/*
 * Typed token for tar item handlers that adds nothing to the generic base.
 */
using Xceed.Utils.Storage;

namespace Xceed.Tar
{
  internal sealed class TarStorageItemHandlerToken : StorageItemHandlerToken<TarStorageItemHandler>
  {
    public TarStorageItemHandlerToken( TarStorageItemHandler itemHandler )
      : base( itemHandler )
    {
    }
  }
}
