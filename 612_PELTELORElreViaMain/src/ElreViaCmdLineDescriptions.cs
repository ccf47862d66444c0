/*
 * Describes the command-line options profile and culture and the switches noUI and
 * skipunlicensedplugins, each through a class whose properties return constant values. All four
 * are unique, not mandatory and have an empty AliasFor. The two options also have an empty default
 * and accept any value, because their Check methods do nothing. Each description text comes from
 * the localized resources.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Main.Properties;

namespace PELTELOR.ElreVia.Main
{
    /// <summary>
    /// Option that names a profile. Its value is taken as given, with no check against the
    /// available profiles at parse time.
    /// </summary>
    internal class ElreViaOptionProfile : ICommandLineOptionDescription
    {
        public bool Unique
        {
            get 
            {
                return true;
            }
        }

        public string CmdName
        {
            get
            {
                return "profile";
            }
        }

        public string CmdDescription
        {
            get
            {
                return Resources.ElreViaOptionProfile_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }

        public string DefaultValue
        {
            get
            {
                return string.Empty;
            }
        }

        public void Check(string value)
        {
            // no check available for profiles until loaded because the directory may not have been scanned yet
            // although the profiles are scanned before preloading plugins, this is called before plugin preloading
        }
    }

    /// <summary>
    /// Option that names a culture. Check accepts any value, so an unknown culture name is not
    /// caught at parse time.
    /// </summary>
    internal class ElreViaOptionCulture : ICommandLineOptionDescription
    {
        public bool Unique
        {
            get
            {
                return true;
            }
        }

        public string CmdName
        {
            get
            {
                return "culture";
            }
        }

        public string CmdDescription
        {
            get
            {
                return Resources.ElreViaOptionCulture_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }

        public string DefaultValue
        {
            get
            {
                return string.Empty;
            }
        }

        public void Check(string value)
        {
            // no check available for cultures because we are reflecting to the .NET CultureInfo
            // normally we rely on the cultures that are installed on the OS
        }
    }

    /// <summary>
    /// Switch description. Unlike the option classes, it defines no DefaultValue or Check.
    /// </summary>
    internal class ElreViaSwitchNoUI : ICommandLineSwitchDescription
    {
        public bool Unique
        {
            get
            {
                return true;
            }
        }

        public string CmdName
        {
            get
            {
                return "noUI";
            }
        }

        public string CmdDescription
        {
            get
            {
                return Resources.ElreViaSwitchNoUI_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Has the same fixed settings as ElreViaSwitchNoUI; only the name and the description resource
    /// differ.
    /// </summary>
    internal class ElreViaSwitchSkipUnlicensedPlugins : ICommandLineSwitchDescription
    {
        public bool Unique
        {
            get
            {
                return true;
            }
        }

        public string CmdName
        {
            get
            {
                return "skipunlicensedplugins";
            }
        }

        public string CmdDescription
        {
            get
            {
                return Resources.ElreViaSwitchsSkipUnlicensedPlugins_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
