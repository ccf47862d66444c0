using System;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds log file names and a profile overload; members marked obsolete name their replacement,
	/// so new code goes through IPackageInstallationContext5 and IPackageEngine8.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine6 : IPackageEngine5
	{
		/// <summary>
		/// Gets the name of the log file.
		/// </summary>
		/// <value>The name of the log file.</value>
		string LogFileName{get;}

		/// <summary>
		/// Gets the name of the user log file.
		/// </summary>
		/// <value>The name of the user log file.</value>
		[Obsolete("Use IPackageInstallationContext5.UserlogFile instead.")]
		string UserLogFileName{get;}


		/// <summary>
		/// Adds the profile to a target.
		/// </summary>
		/// <param name="context">Information e.g. about the target directories, that should be used instead of the default values from the packageDB.</param>
		/// <param name="profile">Information about the profile that shoul be added.</param>
		/// <param name="blackListFile">Not used anymore.</param>
		/// <returns>true if successful.</returns>
		bool AddProfile(IPackageInstallationContext context, String profile, String blackListFile);

		/// <summary>
		/// Determines whether [is package in blacklist] [the specified GUID].
		/// </summary>
		/// <param name="guid">The GUID.</param>
		/// <param name="version">The version.</param>
		/// <param name="blackListFile">The black list file.</param>
		/// <returns>
		/// 	<c>true</c> if [is package in blacklist] [the specified GUID]; otherwise, <c>false</c>.
		/// </returns>
		[Obsolete("Use IPackageEngine8.PackageIsInBlacklist instead")]
		bool PackageIsInBlacklist(Guid guid, Version version, string blackListFile);
	}
}
