/*
 * Turns command-line arguments into a CommandParameters object. GetOptions uses the process's own
 * arguments when none are passed, and Parse first looks for a configuration-file argument of the
 * form M=path. If one is found, only that file is returned and every other option is ignored.
 * Otherwise the arguments are walked in order: the entry after lic, user or company becomes that
 * option's value, and norestart sets a flag. HasSwitch is a separate check that compares each
 * argument against a name without regard to case, after stripping slashes and dashes from both
 * ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common
{
    public class CommandParameterExtractor
    {
        /// <summary>
        /// Matches an optional leading dash or slash, then M=, then optional quotes, and captures
        /// the text between them; for example /M="setup.xml" and m=setup.xml both capture
        /// setup.xml.
        /// </summary>
        private static readonly Regex ConfigFileExpression = new Regex(@"^[-/]?M=""?([^""]+)""?$",
                                                                       RegexOptions.IgnoreCase);

        private const string ParameterNameCompany = "company";
        private const string ParameterNameLicense = "lic";
        private const string ParameterNameNoRestart = "norestart";
        private const string ParameterNameUser = "user";

        public CommandParameters GetOptions(string sourceExePath, string[] args = null)
        {
            // Environment.GetCommandLineArgs also returns the executable path as its first
            // element, and that entry matches none of the options.
            return Parse(args ?? Environment.GetCommandLineArgs(), sourceExePath);
        }

        public bool HasSwitch(string switchName, string[] args = null)
        {
            if (string.IsNullOrWhiteSpace(switchName))
                return false;
            var a = args ?? Environment.GetCommandLineArgs();
            // Null entries are skipped, so "--NoRestart" and "/norestart" both match the name
            // "norestart".
            return a.Any(
                         arg => arg != null && arg.Trim()
                                                  .Trim('/', '-')
                                                  .Equals(switchName, StringComparison.InvariantCultureIgnoreCase));
        }

        private CommandParameters Parse(string[] p, string sourceExePath)
        {
            string configurationFile;
            // A configuration file wins outright: the returned parameters carry only
            // ConfigurationFile.
            if (TryGetFile(p, sourceExePath, out configurationFile))
                return new CommandParameters { ConfigurationFile = configurationFile };

            var parameters = new CommandParameters();

            // The next entry is read as a value when one exists; a trailing switch is still
            // seen.
            for (var index = 0; index < p.Length; index++)
            {
                // Dashes, slashes and equals signs are removed from both ends, but the switch
                // below compares exactly, so "-LIC" does not match "lic".
                var option = p[index].Trim('-', '/', '=').Trim();
                // The value is read before the option is known; it is the empty string when this
                // is the last entry. Surrounding single or double quotes are removed.
                var value = (p.Length > (index + 1) ? p[index + 1] : "").Trim('\'', '"').Trim();

                switch (option)
                {
                    case ParameterNameLicense: {
                            // Skipping the value keeps it from being read as an option. With
                            // ["-lic", "ABC", "-user", "Bob"], LicenseCode is "ABC" and User is
                            // "Bob".
                            index++;
                            parameters.LicenseCode = value;
                            break;
                        } // case
                    case ParameterNameUser: {
                            index++;
                            parameters.User = value;
                            break;
                        } // case
                    case ParameterNameCompany: {
                            index++;
                            parameters.Company = value;
                            break;
                        } // case
                    // norestart takes no value, so the next entry is still examined as an option.
                    case ParameterNameNoRestart:
                        parameters.NoRestart = true;
                        break;
                } // switch
            } // for

            return parameters;
        }

        /// <summary>
        /// Takes the first argument that matches the M= pattern and returns false when there is
        /// none. A capture that is blank or that contains invalid path characters is also rejected.
        /// A relative path is resolved against the folder of sourceExePath: with dir\setup.exe and
        /// M=cfg.xml, the result is dir\cfg.xml.
        /// </summary>
        private bool TryGetFile(string[] args, string sourceExePath, out string file)
        {
            file = args.Where(a => ConfigFileExpression.IsMatch(a))
                       .Select(a => ConfigFileExpression.Match(a).Groups[1].Value)
                       .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(file) || file.Intersect(Path.GetInvalidPathChars()).Any())
            {
                file = "";
            }
            else
            {
                file = Path.IsPathRooted(file)
                           ? file
                           : Path.Combine(Path.GetDirectoryName(sourceExePath) ?? "", file);
            } // if

            return !string.IsNullOrEmpty(file);
        }
    } // class
}
