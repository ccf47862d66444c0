#region


using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.SecurityManager.CommandLineOptionDescriptions
{
	#region [rgn] Class SignCompiledLibrariesCommandLineOptionDescription (public, 4)

	/// <summary>
	/// Command line switch that enforces signed compiled libraries
	/// </summary>
	[TypeGuid("{9C45FFD4-216B-43A0-8CB6-DE14CB450673}")]
	public class SignCompiledLibrariesCommandLineOptionDescription : ICommandLineSwitchDescription
		{
		#region [rgn] ICommandLineDescription Members (3)

		/// <summary>
		/// <see cref="ICommandLineOptionDescription.Unique"/>
		/// <returns>true</returns>
		/// <since>3.5.9.0</since>
		/// </summary>
		public bool Unique
			{
			// Not derived from AbstractCommandLineOptionDescription, so Unique, Mandatory and
			// AliasFor are declared here with the same values.
			get { return true; }
			}

		/// <summary>
		/// Parameter name to control
		/// </summary>
        /// <since>3.5.9.0</since>
        internal const string CMDLINE_NAME = "enforcesignedcompiledlibraries";

		/// <summary>
		/// <see cref="ICommandLineDescription.CmdName"/>
        /// <returns>CMDLINE_NAME</returns>
		/// <since>3.5.9.0</since>
		/// </summary>
		public string CmdName
			{
			// Used on the command line as /enforcesignedcompiledlibraries.
			get { return CMDLINE_NAME; }
			}
		/// <summary>
		/// <see cref="ICommandLineDescription.CmdDescription"/>
		/// <returns>Description of command line switch</returns>
		/// <since>3.5.9.0</since>
		/// </summary>
		public string CmdDescription
			{
			// Localized text shown for the /? listing.
			get { return Resources.SignCompiledLibrariesOption_Description; }
			}
		#endregion

		#region [rgn] ICommandLineOptionDescription Members (5)

		/// <summary>
		/// <see cref="ICommandLineOptionDescription.Mandatory"/>
		/// <returns>false</returns>
		/// <since>3.5.9.0</since>
		/// </summary>
		public bool Mandatory
			{
			// Optional, like the options derived from the base class.
			get { return false; }
			}
		/// <summary>
		/// <see cref="ICommandLineOptionDescription.AliasFor"/>
		/// <returns>string.Empty</returns>
		/// <since>3.5.9.0</since>
		/// </summary>
		public string AliasFor
			{
			// Empty means this switch is not an alias.
			get { return string.Empty; }
			}
		#endregion
		}
		#endregion
	}
