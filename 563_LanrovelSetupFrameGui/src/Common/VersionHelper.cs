/*
 * Derives a four-part LanrovelVersion for display from the setup configuration. It prefers the
 * highest version among main packages and falls back to the configured version string. Parse
 * accepts only dot-separated strings with exactly four non-empty parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.License;
using Microsoft.Win32;

namespace Lanrovel.Setup.Frame.Gui.Common
{
    public class VersionHelper : IVersionHelper
    {
        private readonly Converter<string, int> versionConverter;

        public VersionHelper()
        {
            this.versionConverter = s => int.TryParse(s, out var result) ? result : 0;
        }

        public LanrovelVersion GetDisplayVersion(ISetupConfig cfg)
        {
            if (cfg == null) return LanrovelVersion.Empty;

            // Security mode, and configs without package content, use the configured version
            // directly.
            if(cfg.Content?.Packages is null || cfg.VersionMode == Lanrovel.Setup.Frame.Contracts.Gui.VersionHandlingMode.Security) return Parse(cfg.Version);

            var packages = cfg.Content.Packages.Where(c => c.IsMainPackage()).Select(c => c.Version).Distinct();

            var version = GetMaxVersion(packages);

            if (version != LanrovelVersion.Empty) return version;

            return Parse(cfg.Version);

        }

        public LanrovelVersion Parse(string version)
        {
            if (string.IsNullOrWhiteSpace(version)) return LanrovelVersion.Empty;

            string[] versionStrings = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // For example, "1.2.3" and "1.2.3.4.5" give Empty, while "1..2.3.4" passes because the
            // empty part is dropped, and yields 1.2.3.4.
            if (versionStrings.Length != 4) return LanrovelVersion.Empty;

            var versionConverterResults = Array.ConvertAll(versionStrings, this.versionConverter);
            return new LanrovelVersion(
                versionConverterResults[0], 
                versionConverterResults[1], 
                versionConverterResults[2], 
                versionConverterResults[3]
                );
        }

        private LanrovelVersion GetMaxVersion(IEnumerable<string> versions)
        {
            // Sorts ascending by all four parts and takes the last, which is the highest.
            // Unparsable strings take part as Empty, and an empty sequence gives
            // default(LanrovelVersion).
            return versions
                   .Select(v => Parse(v))
                   .OrderBy(c => c.Major)
                   .ThenBy(c => c.Minor)
                   .ThenBy(c => c.ServicePack)
                   .ThenBy(c => c.BuildNumber)
                   .LastOrDefault();

        }
    }
}
