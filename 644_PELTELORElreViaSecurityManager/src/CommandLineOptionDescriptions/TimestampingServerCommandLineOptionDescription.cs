#region


using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.SecurityManager.CommandLineOptionDescriptions
{
	#region [rgn] Class TimestampingServerCommandLineOptionDescription (public, 3)

	/// <summary>
	/// Command line option for URL of timestamping server
	/// </summary>
	[TypeGuid("{3D6BB703-7070-44EA-B71B-6DF7B1423984}")]
	public class TimestampingServerCommandLineOptionDescription : AbstractCommandLineOptionDescription
		{

		/// <summary>
		/// Parameter name to control
		/// </summary>
		internal const string CMDLINE_NAME = "timestampingserverurl";
		#region [rgn] ICommandLineDescription Members (2)

		/// <summary>
		/// The command line parameter name. This value is used on command line when using this option, 
		/// e.g. /name=value or enter <see cref="CmdName"/> in startup options.
		/// </summary>
		/// <since>3.5.14.0</since>
		public override string CmdName
			{
			// Used as /timestampingserverurl=value. Uniqueness, optionality and the empty default
			// come from the base class.
			get { return CMDLINE_NAME; }
			}

		/// <summary>
		/// Description of the command line parameter, e.g. printed when ElreVia is called with /? option. 
		/// </summary>
		/// <since>3.5.14.0</since>
		public override string CmdDescription
			{
			// Localized text shown for the /? listing.
			get { return Resources.TimestampingServerOption_Description; }
			}
		#endregion
		}
		#endregion
	}
