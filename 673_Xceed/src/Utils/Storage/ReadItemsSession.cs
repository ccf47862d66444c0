/*
 * Holder for a dictionary of storage items keyed by StorageKey; it starts unset.
 */
using System.Collections.Generic;

namespace Xceed.Utils.Storage
{
  internal class ReadItemsSession
  {
    public IDictionary<StorageKey, StorageItem> Items;

    public ReadItemsSession()
    {
    }
  }
}
