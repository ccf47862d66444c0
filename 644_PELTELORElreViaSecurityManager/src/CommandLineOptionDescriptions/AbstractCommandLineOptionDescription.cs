#region [rgn] Using directives

using System;

using PELTELOR.ElreVia.Core.Commands;

#endregion

namespace PELTELOR.ElreVia.SecurityManager.CommandLineOptionDescriptions
	{
	/// <summary>
	/// Base classes for command line option descriptions
	/// </summary>
	/// <since>3.5.8.0</since>
	public abstract class AbstractCommandLineOptionDescription : ICommandLineOptionDescription
		{
		#region [rgn] ICommandLineDescription Members (5)

		/// <summary>
		/// The command line parameter name. This value is used on command line when using this option, 
		/// e.g. /name=value or enter <see cref="CmdName"/> in startup options.
		/// </summary>
		/// <since>3.5.8.0</since>
		public abstract string CmdName { get; }
		/// <summary>
		/// Description of the command line parameter, e.g. printed when ElreVia is called with /? option. 
		/// </summary>
		/// <since>3.5.8.0</since>
		public abstract string CmdDescription { get; }

		#endregion

		#region [rgn] ICommandLineOptionDescription Members (4)
		
		/// <summary>
		/// Tells if option <see cref="CmdName"/> must be unique in list of command line options in startup settings.
		/// </summary>
		/// <since>3.5.8.0</since>
		public bool Unique
			{
			// Every derived option may appear at most once in the startup options.
			get { return true; }
			}
		/// <summary>
		/// Tells if option <see cref="CmdName"/> is mandatory and must be contained in list of command line options in startup settings.
		/// <returns>false</returns>
		/// </summary>
		/// <since>3.5.8.0</since>
		public bool Mandatory
			{
			// Derived options are never required.
			get { return false; }
			}
		/// <summary>
		/// Tells if option <see cref="CmdName"/> is an alias of another command line option.
		/// <returns>String.Empty</returns>
		/// </summary>
		/// <since>3.5.8.0</since>
		public string AliasFor
			{
			// Empty means the option is not an alias.
			get { return string.Empty; }
			}

		/// <summary>
		/// Default value of option <see cref="CmdName"/>
		/// <returns>String.Empty</returns>
		/// </summary>
		/// <since>3.5.8.0</since>
		public string DefaultValue
			{
			// No default value. Check does nothing, so any value given on the command line is
			// accepted.
			get { return string.Empty; }
			}

		/// <summary>
		/// Called when option <see cref="CmdName"/> is used on command line.
        /// </summary>
        /// <param name="value">Option value to check</param>
        /// <since>3.5.8.0</since>
        public void Check(string value)
            {
            }

        #endregion
        }
    }
