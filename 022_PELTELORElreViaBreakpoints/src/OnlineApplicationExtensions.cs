using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Breakpoints
{
	public static class OnlineApplicationExtensions
	{
		/// <summary>
		/// Checks if flowcontrol can be active in the onlineApplication
		/// </summary>
		internal static bool FlowControlActive(this IOnlineApplication self)
		{
			if (self != null)
			{
				if ((self.OperatingState & OnlineStateFlags.Flowcontrol) == OnlineStateFlags.Flowcontrol)
					return true;
				if (self is IOnlineApplication12 online12 && online12.FlowControlEnabled == true)
					return true;
			}

			return false;
		}
	}
}
