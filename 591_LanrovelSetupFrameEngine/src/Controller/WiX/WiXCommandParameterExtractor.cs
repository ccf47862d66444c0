/*
 * Parses the bootstrapper command line into setup parameters. The constructor splits the raw line
 * into tokens once, and both HasSwitch and GetOptions read that token array. GetOptions returns
 * one of two forms, never both. If an M= argument names a usable path, it returns a parameters
 * object holding only that configuration file. Otherwise it fills the object from the lic, user,
 * company and norestart options.
 */
namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Common;
    using Contracts.Parameters;
    using WixToolset.BootstrapperApplicationApi;

    public class WiXCommandParameterExtractor : ICommandParameterExtractor
    {
        private const string ParameterNameCompany = "company";
        private const string ParameterNameLicense = "lic";
        private const string ParameterNameNoRestart = "norestart";
        private const string ParameterNameUser = "user";
        /// <summary>
        /// Matches an optional - or / prefix, then M=, then a value with optional quotes, ignoring
        /// case, and group 1 holds the value without quotes. For example, /M="cfg.xml" is split
        /// into the token /M="cfg.xml, and group 1 gives cfg.xml.
        /// </summary>
        private static readonly Regex ConfigFileExpression = new Regex("^[-/]?M=\"?([^\"]+)\"?$", RegexOptions.IgnoreCase);
        private readonly string[] arguments;

        public WiXCommandParameterExtractor(IBootstrapperCommand command)
        {
            // A null command line is treated as empty and yields no tokens.
            this.arguments = SpiltCommandArguments(command.CommandLine ?? "");
        }

        public ICommandParameters GetOptions(string sourceExePath) => this.Parse(sourceExePath);

        /// <summary>
        /// Each token is trimmed of whitespace and surrounding / and - before comparison, ignoring
        /// case. So -norestart, /NoRestart and norestart all match "norestart", and a null or blank
        /// name returns false.
        /// </summary>
        public bool HasSwitch(string switchName)
        {
            if (string.IsNullOrWhiteSpace(switchName))
            {
                return false;
            }

            return this.arguments.Any(s =>
                s != null && s.Trim().Trim('/', '-').Equals(switchName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Splits on spaces outside quotes; quotes are dropped and close a token, so "a b" gives
        /// one argument, a b. An opening quote inside a token is kept with its prefix, so
        /// /M="a b" gives /M="a b. Empty quotes add nothing.
        /// </summary>
        private static string[] SpiltCommandArguments(string args)
        {
            var inQuotes = false;
            var startIndex = 0;
            var resultList = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                var c = args[i];
                switch (c)
                {
                    case '"':
                        inQuotes = !inQuotes;
                        if (!inQuotes && i > startIndex)
                        {
                            resultList.Add(args.Substring(startIndex, i - startIndex));
                        }

                        // An opening quote at the start of a token is skipped, so the token begins
                        // after it. A closing quote always restarts the next token just past
                        // itself.
                        if (!inQuotes || i == startIndex)
                        {
                            startIndex = i + 1;
                        }

                        break;
                    case ' ' when !inQuotes:
                    {
                        if (i > startIndex)
                        {
                            resultList.Add(args.Substring(startIndex, i - startIndex));
                        }

                        startIndex = i + 1;
                        break;
                    }
                }
            }

            // Text after the last separator becomes a final token, including an unterminated
            // quoted tail.
            if (args.Length > startIndex)
            {
                resultList.Add(args.Substring(startIndex, args.Length - startIndex));
            }

            return resultList.ToArray();
        }

        private CommandParameters Parse(string sourceExePath)
        {
            // A usable configuration file short-circuits parsing, and every other option on the
            // line is ignored.
            if (this.TryGetFile(sourceExePath, out var filePath))
            {
                return new CommandParameters { ConfigurationFile = filePath };
            }

            var result = new CommandParameters();
            for (var i = 0; i < this.arguments.Length; i++)
            {
                // The switch compares names case-sensitively, so /LIC is not recognised here,
                // unlike in HasSwitch. A value joined into the same token, as in lic=ABC, also
                // does not match; only the form /lic ABC is read.
                var option = this.arguments[i].Trim('-', '/', '=').Trim();
                // This is the following token with quotes trimmed, or empty at the end of the
                // list. The lic, user and company options consume it through i++, so "/user /lic
                // X" sets User to "/lic" and the lic option is never seen.
                var nextArg = (this.arguments.Length > i + 1 ? this.arguments[i + 1] : "").Trim('\'', '"').Trim();
                switch (option)
                {
                    case WiXCommandParameterExtractor.ParameterNameLicense:
                        i++;
                        result.LicenseCode = nextArg;
                        break;
                    case WiXCommandParameterExtractor.ParameterNameUser:
                        i++;
                        result.User = nextArg;
                        break;
                    case WiXCommandParameterExtractor.ParameterNameCompany:
                        i++;
                        result.Company = nextArg;
                        break;
                    case WiXCommandParameterExtractor.ParameterNameNoRestart:
                        // norestart takes no value and does not consume the following token.
                        result.NoRestart = true;
                        break;
                }
            }

            return result;
        }

        private bool TryGetFile(string sourceExePath, out string file)
        {
            // The first token in the M= form wins, and later ones are ignored.
            file = this.arguments.Where(s => WiXCommandParameterExtractor.ConfigFileExpression.IsMatch(s))
                .Select(s => WiXCommandParameterExtractor.ConfigFileExpression.Match(s).Groups[1].Value)
                .FirstOrDefault();
            // A blank value or one with invalid path characters counts as no file, so Parse falls
            // back to reading options.
            if (string.IsNullOrWhiteSpace(file) || file.Intersect(Path.GetInvalidPathChars()).Any())
            {
                file = "";
            }
            else
            {
                // A relative path resolves against the folder of sourceExePath, so cfg.xml with
                // C:\setup\app.exe gives C:\setup\cfg.xml. If that path has no directory part, the
                // relative name is kept as it is.
                file = Path.IsPathRooted(file) ? file : Path.Combine(Path.GetDirectoryName(sourceExePath) ?? "", file);
            }

            return !string.IsNullOrEmpty(file);
        }
    }
}
