/*
 * Checks a profile for missing plug-in versions only and, for each missing version it is told
 * about, sets that plug-in's version constraint on the wrapped profile to null and prints the GUID
 * in braced form. The key checks are switched off, and their handlers just return true.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Report for profile check to cleanup given profile
	/// </summary>
	internal class CleanupProfileReporter : ICheckProfileReporter
	{
		private Profile _profile;

		public CleanupProfileReporter(Profile profile)
		{
			// The profile is required because OnPlugInVersionIsMissing writes to it with no null
			// check of its own.
			if (profile == null)
				throw new ArgumentNullException("profile");
			_profile = profile;
		}

		#region ICheckProfileReporter Members

		public bool CheckMissingPlugInVersions
		{
			get { return true; }
		}

		public bool CheckMissingPlugInKeys
		{
			get { return false; }
		}

		public bool CheckInvalidPlugInKeys
		{
			get { return false; }
		}

		public bool OnPlugInVersionIsMissing(Guid plugInGuid)
		{
			_profile.SetVersionConstraint(plugInGuid, null);
			Console.WriteLine("Removed '{0}' from profile", plugInGuid.ToString("B"));
			return true;
		}

		public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
		{
			return true;

		}

		public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
		{
			return true;
		}

		#endregion
	}
}
