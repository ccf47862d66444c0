/*
 * Caches menu, toolbar and shortcut configurations per profile and user, and view startup
 * configurations per profile, in front of an IFrameConfiguration. Each Load returns the cached
 * object, or loads it from the wrapped configuration and stores it. Each Save writes the cached
 * object back and evicts it, so the next Load reads it again. A Save with nothing cached does
 * nothing, so callers must Load, change the object, then Save.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Views;

	internal class FrameConfigurationCache
	{
		/// <summary>
		/// A null configuration is rejected here, so FrameConfiguration is never null afterwards.
		/// </summary>
		internal FrameConfigurationCache(IFrameConfiguration frameConfiguration)
		{
			if (frameConfiguration == null)
				throw new ArgumentNullException("frameConfiguration");
			FrameConfiguration = frameConfiguration;
		}
		
		internal IFrameConfiguration FrameConfiguration
		{
			get;
			private set;
		}
		
		internal IMenuConfiguration LoadMenuConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IMenuConfiguration result;
			// A cached null counts as a miss, so a load that returned null is retried on every
			// call.
			_menuConfigurations.TryGetValue(key, out result);
			if (result == null)
			{
				result = FrameConfiguration.LoadMenuConfiguration(stProfile, stUser);
				_menuConfigurations[key] = result;
			}
			return result;
		}
		
		internal void SaveMenuConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IMenuConfiguration config;
			_menuConfigurations.TryGetValue(key, out config);
			if (config != null)
			{
				// Evicting after the save means a second Save on the same key finds nothing and
				// writes nothing until the next Load.
				FrameConfiguration.SaveMenuConfiguration(stProfile, stUser, config);
				_menuConfigurations.Remove(key);
			}
		}
		
		internal IToolbarConfiguration LoadToolbarConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IToolbarConfiguration result;
			_toolbarConfigurations.TryGetValue(key, out result);
			if (result == null)
			{
				result = FrameConfiguration.LoadToolbarConfiguration(stProfile, stUser);
				_toolbarConfigurations[key] = result;
			}
			return result;
		}
		
		internal void SaveToolbarConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IToolbarConfiguration config;
			_toolbarConfigurations.TryGetValue(key, out config);
			if (config != null)
			{
				FrameConfiguration.SaveToolbarConfiguration(stProfile, stUser, config);
				_toolbarConfigurations.Remove(key);
			}
		}
		
		internal IShortcutConfiguration LoadShortcutConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IShortcutConfiguration result;
			_shortcutConfigurations.TryGetValue(key, out result);
			if (result == null)
			{
				result = FrameConfiguration.LoadShortcutConfiguration(stProfile, stUser);
				_shortcutConfigurations[key] = result;
			}
			return result;
		}
		
		internal void SaveShortcutConfiguration(string stProfile, string stUser)
		{
			ProfileAndUser key = new ProfileAndUser(stProfile, stUser);
			IShortcutConfiguration config;
			_shortcutConfigurations.TryGetValue(key, out config);
			if (config != null)
			{
				FrameConfiguration.SaveShortcutConfiguration(stProfile, stUser, config);
				_shortcutConfigurations.Remove(key);
			}
		}
		
		internal IViewStartupConfiguration LoadViewStartupConfiguration(string stProfile)
		{
			IViewStartupConfiguration result;
			// The key is the profile string alone, and Dictionary rejects a null key, so stProfile
			// must not be null here or in SaveViewStartupConfiguration.
			_viewStartupConfigurations.TryGetValue(stProfile, out result);
			if (result == null)
			{
				result = FrameConfiguration.LoadViewStartupConfiguration(stProfile);
				_viewStartupConfigurations[stProfile] = result;
			}
			return result;
		}
		
		internal void SaveViewStartupConfiguration(string stProfile)
		{
			IViewStartupConfiguration startupConfig;
			_viewStartupConfigurations.TryGetValue(stProfile, out startupConfig);
			if (startupConfig != null)
			{
				FrameConfiguration.SaveViewStartupConfiguration(stProfile, startupConfig);
				_viewStartupConfigurations.Remove(stProfile);
			}
		}

		/// <summary>
		/// Each configuration kind has its own dictionary, and an entry lives from its Load until
		/// the matching Save.
		/// </summary>
		private Dictionary<ProfileAndUser, IMenuConfiguration> _menuConfigurations = new Dictionary<ProfileAndUser, IMenuConfiguration>();
		private Dictionary<ProfileAndUser, IToolbarConfiguration> _toolbarConfigurations = new Dictionary<ProfileAndUser, IToolbarConfiguration>();
		private Dictionary<ProfileAndUser, IShortcutConfiguration> _shortcutConfigurations = new Dictionary<ProfileAndUser, IShortcutConfiguration>();
		private Dictionary<string, IViewStartupConfiguration> _viewStartupConfigurations = new Dictionary<string, IViewStartupConfiguration>();
		
		/// <summary>
		/// Value key for the three per-user caches: two keys are equal when both Profile and User
		/// match, with null matching only null.
		/// </summary>
		private class ProfileAndUser
		{
			internal readonly string Profile;
			internal readonly string User;
			internal ProfileAndUser(string stProfile, string stUser)
			{
				Profile = stProfile;
				User = stUser;
			}
			
			public override string ToString()
			{
				return string.Format("Profile={0}; User={1}", Profile, User);
			}
			
			public override int GetHashCode()
			{
				// Starts from the hash of the type name and XORs in each non-null part. Because
				// XOR ignores order, swapping profile and user gives the same hash, and Equals
				// then tells the two apart.
				int iHashCode = GetType().FullName.GetHashCode();
				if (Profile != null)
					iHashCode ^= Profile.GetHashCode();
				if (User != null)
					iHashCode ^= User.GetHashCode();
				return iHashCode;
			}
			
			public override bool Equals(object obj)
			{
				ProfileAndUser o = obj as ProfileAndUser;
				return
					o != null
					&& Profile == o.Profile
					&& User == o.User;
			}
		}
	}
}
