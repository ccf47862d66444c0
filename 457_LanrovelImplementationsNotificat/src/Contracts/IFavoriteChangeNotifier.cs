using System;

namespace Lanrovel.Engineering.Notification.Contracts.Services
{
    /// <summary>
    /// Tells the monitor window and the menus that the favorites of the other one have changed.
    /// </summary>
    [Service]
    public interface IFavoriteChangeNotifier
    {
        event EventHandler MonitorWindowFavoritesModified;

        event EventHandler MenuFavoritesModified;

        void RaiseMonitorWindowFavoritesModified();

        void RaiseMenuFavoritesModified();
    }
}
