/*
 * Gives the find-and-replace code static access to host services. Each property reads from one
 * DependencyBag, which is created lazily on first access, and returns the Value of the matching
 * shared provider in that bag. No service is resolved until some property is read for the first
 * time.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.FindReplace
{
	internal static class APEnvironment
	{
		#region SingletonObjects

		/// <summary>
		/// Lazy in its default mode builds the bag only once, even if several threads read a
		/// property at the same time, so injection also runs only once.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		
		#endregion

		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		/// <summary>
		/// Each getter goes through the provider on every call instead of caching the service here.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

        public static IOnlineUIServices OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

		public static IMessageStorage3 MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

        public static IEngine3 Engine
        {
			get { return s_bag.Value.EngineProvider.Value; }
        }
		
		public static IPermissionCheckerFactory PermissionCheckerFactory
		{
			get { return s_bag.Value.PermissionCheckerFactoryProvider.Value; }
		}

		public static IUserManagement7 UserManagement
		{
			get { return s_bag.Value.UserManagementProvider.Value; }
		}
	}
}
