/*
 * Module hook that registers the favorite-change notifier with the engineering services container.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Notification.Contracts.Services;

namespace Lanrovel.Implementations.Notification
{
	public class NotificationModule : IEngineeringModule
	{
		public void AddServices(EngineeringServicesContainer services)
		{
            services.Add<IFavoriteChangeNotifier, FavoriteChangeNotifier>();            
		}

		/// <summary>
		/// Does nothing, since the notifier needs no setup beyond registration.
		/// </summary>
		public void Initialize()
		{
		}
	}
}
