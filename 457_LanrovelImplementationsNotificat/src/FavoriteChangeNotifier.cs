/*
 * Lets callers announce that favorites in the monitor window or the menu changed. Each Raise
 * method fires its matching event to the current subscribers, with this instance as sender and
 * empty event arguments.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Notification.Contracts.Services;
using System;

namespace Lanrovel.Implementations.Notification
{
    [Component]
    class FavoriteChangeNotifier : IFavoriteChangeNotifier
    {
        /// <see cref="IFavoriteChangeNotifier.MonitorWindowFavoritesModified" />
        public event EventHandler MonitorWindowFavoritesModified;

        /// <see cref="IFavoriteChangeNotifier.MenuFavoritesModified" />
        public event EventHandler MenuFavoritesModified;

        /// <see cref="IFavoriteChangeNotifier.RaiseMonitorWindowFavoritesModified()" />
        public void RaiseMonitorWindowFavoritesModified()
        {
            // The null-conditional call turns raising with no subscribers into a no-op instead of
            // a NullReferenceException.
            this.MonitorWindowFavoritesModified?.Invoke(this, EventArgs.Empty);
        }
        /// <see cref="IFavoriteChangeNotifier.RaiseMenuFavoritesModified()" />
        public void RaiseMenuFavoritesModified()
        {
            this.MenuFavoritesModified?.Invoke(this, EventArgs.Empty);
        }       
    }
}
