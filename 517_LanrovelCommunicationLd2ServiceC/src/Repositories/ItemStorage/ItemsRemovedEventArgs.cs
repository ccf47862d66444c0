/*
 * Carries the handles of the items just removed from the repository; it is never raised with an
 * empty array.
 */
using System;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;

public class ItemsRemovedEventArgs : EventArgs {
    public ItemsRemovedEventArgs(ItemHandle[] handles) {
        this.Handles = handles;
    }

    public ItemHandle[] Handles { get; }
}
