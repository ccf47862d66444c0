using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Texts about the online state that the editors show (the second line of an editor's description).
	/// Declared by no part; written from its callers (the IEC text editor 506 and the POU, GVL and
	/// transition editors).
	/// </summary>
	public static class StringHelper
	{
		/// <summary>
		/// The instance an editor monitors: its instance path while an application is online, else
		/// nothing.
		/// </summary>
		public static string GetOnlineStateString(Guid applicationGuid, string stInstancePath)
		{
			return applicationGuid == Guid.Empty ? string.Empty : (stInstancePath ?? string.Empty);
		}
	}
}
