/*
 * Event arguments that carry a single GUID, plus the four delegate types for the before and after
 * login and logout events that receive them.
 */
using System;

namespace PELTELOR.ElreVia.LegacyOnlineManager
{
	[Core.Components.ReleasedClass]
	public class LegacyOnlineEventArgs : EventArgs
	{
		/// <summary>
		/// Set only by the constructor and exposed without a setter, so it stays fixed for each
		/// instance.
		/// </summary>
		private Guid _guidObject;
		public LegacyOnlineEventArgs(Guid guidObject)
		{
			_guidObject = guidObject;
		}
		
		public Guid GuidObject
		{
			get { return _guidObject; }
		}
	}
	
	[Core.Components.ReleasedDelegate]
	public delegate void AfterLoginEventHandler(object sender, LegacyOnlineEventArgs e);
	
	[Core.Components.ReleasedDelegate]
	public delegate void AfterLogoutEventHandler(object sender, LegacyOnlineEventArgs e);
	
	[Core.Components.ReleasedDelegate]
	public delegate void BeforeLoginEventHandler(object sender, LegacyOnlineEventArgs e);
	
	[Core.Components.ReleasedDelegate]
	public delegate void BeforeLogoutEventHandler(object sender, LegacyOnlineEventArgs e);
}
