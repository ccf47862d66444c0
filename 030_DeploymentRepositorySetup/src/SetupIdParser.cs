/*
 * Turns a repository storage key into a SetupId by recognising several file-naming conventions.
 * Parse keeps the last path segment and dispatches on its extension: .exe and .package names lose
 * the extension and are tried against the regex formats in a fixed order, the first non-null
 * result winning, while .setup.zip names take the OEM path, which tries a structured name pattern
 * before asking the OEM setup cache. Each format parser fills a SetupKey and a SetupVersion from
 * capture groups, with absent numeric groups left at 0.
 */
using Deployment.Repository.Setup.Internal;
using Deployment.Repository.Setup.Internal.OemSetupCache;
using Deployment.Storage;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// Parses a <see cref="SetupId"/> from a string.
    /// </summary>
    public class SetupIdParser
    {
        /// <summary>
        /// Creates an instance of <see cref="SetupIdParser"/>.
        /// </summary>
        public SetupIdParser(IStorage? storage, IOemSetupCache oemSetupCache)
        {
            _storage = storage;
            _oemSetupCache = oemSetupCache;
        }

        private readonly IStorage? _storage;
        private readonly IOemSetupCache _oemSetupCache;

        /// <summary>
        /// Matches names such as "Setup_AbcV35SP2Patch3_x64". Group 2 is the generation digits,
        /// group 3 the service pack, group 5 the patch number and group 6 the 64-bit suffix.
        /// </summary>
        private static readonly Regex SetupPrefixStyle = new Regex(
            "^Setup_(\\D*)V(\\d*)(SP\\d*)?(Patch(\\d*))?(_x64)?$", 
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex NiceStyleOlderVersions = new Regex(
            @"^(\D*)(64)?\s(\d*)\.(\d*)\.(\d*)\.(\d*)(\sBuild (\d*))?(\s(.*))?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Four-digit generation with up to two further dotted numbers, e.g. "Tool 2019.2.1 Build
        /// 300": generation 2019, patch 2, hotfix 1, build 300; trailing space-separated text lands
        /// in group 11.
        /// </summary>
        private static readonly Regex NiceStyleNewerVersions = new Regex(
            @"^(\D*)(64)?\s(\d{4})(\.(\d*))?(\.(\d*))?(\sBuild (\d*))?(\s(.*))?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Underscore before a dotted generation, e.g. "Abc_3.5SP1Patch2Hotfix4-test": product
        /// "Abc", generation "3.5" in group 2, SP1, patch 2, hotfix 4, and the text after the
        /// hyphen as annotation.
        /// </summary>
        private static readonly Regex HotfixStyleOlderVersions = new Regex(
            @"^(.*)_((\d*)\.(\d*))(SP\d*)?(Patch(\d*))?(Hotfix(\d*))?(-(.*))?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Tried before the older hotfix style because "Abc_2020.3" also matches
        /// HotfixStyleOlderVersions, which would make "2020.3" the generation instead of generation
        /// 2020 with patch 3; patch and hotfix may be dotted ("Abc_2020.3.1") or suffixes
        /// ("Abc_2020Patch3Hotfix1").
        /// </summary>
        private static readonly Regex HotfixStyleNewerVersions = new Regex(
            @"^(.*)_(\d{4})(\.(\d*))?(\.(\d*))?(Patch(\d*))?(Hotfix(\d*))?(-(.*))?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Three or four dotted numbers, an optional dotted suffix of non-space characters in group
        /// 8, an optional "Build n" in group 10 and trailing text in group 11.
        /// </summary>
        private static readonly Regex InstallerStyle = new Regex(
            @"^(\D*)(64)?\s(\d+)\.(\d+)\.(\d+)(\.(\d+))?(\.\S*)?(\sBuild\s(\d+))?(\s.*)?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// OEM archive names with "_-_" separators: product, two-digit bit, generation, patch, then
        /// optional hotfix, build and annotation, e.g.
        /// "Abc_-_64_-_2021_-_3_-_1_-_500_-_beta.setup.zip".
        /// </summary>
        private static readonly Regex GenericSetup = new Regex(
            "^(.+?)_-_([0-9]{2})_-_(.+?)_-_([0-9]+)(_-_([0-9]+))?(_-_([0-9]+))?(_-_(.+))?\\.setup.zip$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);


        /// <summary>
        /// Parses an update file id from a storage key.
        /// </summary>
        /// <param name="storageKey">The storage key to parse.</param>
        /// <returns>The update file id or <c>null</c>, if the key could not be parsed or the file doesn't exists (if applicable).</returns>
        /// <exception cref="ArgumentNullException"><paramref name="storageKey"/> is <c>null</c>.</exception>
        public SetupId? Parse(string storageKey)
        {
            if (storageKey is null)
                throw new ArgumentNullException(nameof(storageKey));

            // strip file extension
            string spec = storageKey.Split('/').Last();
            // Only these three extensions are recognised and the test is case-sensitive, so ".EXE"
            // yields null; ^4 and ^8 cut exactly ".exe" and ".package", while .setup.zip names
            // keep their extension because GenericSetup expects it.
            if (spec.EndsWith(".exe"))
                spec = spec[0..^4];
            else if (spec.EndsWith(".package"))
                spec = spec[0..^8];
            else if (spec.EndsWith(".setup.zip"))
                return ParseOemStyle(spec);
            else
                return null;

            // try formats
            return ParseInstallerStyle(spec)
                ?? ParseNiceStyleNewerVersions(spec)
                ?? ParseNiceStyleOlderVersions(spec)
                ?? ParseHotfixStyleNewerVersions(spec)
                ?? ParseHotfixStyleOlderVersions(spec)
                ?? ParseSetupPrefixStyle(spec);
        }

        private SetupId? ParseOemStyle(string spec)
        {
            // Without a storage, OEM names are rejected before either the pattern or the cache is
            // consulted.
            if (_storage is null)
                return null;

            Match m = GenericSetup.Match(spec);
            if (m.Success)
            {
                try
                {
                    // Product and generation come from groups 1 and 3; the two-digit group 2 is
                    // the bit.
                    SetupKey key = new SetupKey()
                    {
                        Product = m.Groups[1].Value,
                        Generation = m.Groups[3].Value,
                        Bit = int.Parse(m.Groups[2].Value)
                    };

                    // Group 4 is an unbounded digit run, so a value above int.MaxValue throws here
                    // and the catch below falls through to the cache lookup.
                    SetupVersion version = new SetupVersion()
                    {
                        Patch = int.Parse(m.Groups[4].Value)
                    };

                    // Optional parts are applied only when their group matched and parses;
                    // otherwise Hotfix and Build stay 0.
                    if (m.Groups[6].Success && int.TryParse(m.Groups[6].Value, out int hotfix))
                    {
                        version.Hotfix = hotfix;
                    }

                    if (m.Groups[8].Success && int.TryParse(m.Groups[8].Value, out int build))
                    {
                        version.Build = build;
                    }

                    if (m.Groups[10].Success && !string.IsNullOrEmpty(m.Groups[10].Value))
                    {
                        version.Annotation = m.Groups[10].Value;
                    }

                    return new SetupId(key, version);

                }
                catch
                {
                    // fall through
                }
            }

            // try to retrieve setup information from the OEM manifests
            try
            {
                // Any exception from the cache is swallowed and reported as an unparsable key,
                // that is null.
                return _oemSetupCache.GetInformation(spec);
            }
            catch
            {
                return null;
            }
        }

        private SetupId? ParseSetupPrefixStyle(string spec)
        {
            Match m_sp = SetupPrefixStyle.Match(spec);
            if (m_sp.Success)
            {
                // "35" is the only generation rewritten; other digit strings are kept unchanged.
                string gen = m_sp.Groups[2].Value;
                if (gen == "35")
                    gen = "3.5";

                // The trim removes the separating space when no service pack matched: "35" with
                // "SP2" gives "3.5 SP2", without it "3.5"; a missing Patch group leaves patch at 0
                // because TryParse fails.
                SetupKey key = new SetupKey()
                {
                    Product = m_sp.Groups[1].Value,
                    Generation = $"{gen} {m_sp.Groups[3]}".Trim(),
                    Bit = m_sp.Groups[6].Length > 0 ? 64 : 32
                };

                int.TryParse(m_sp.Groups[5].Value, out int patch);

                SetupVersion version = new SetupVersion()
                {
                    Patch = patch
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }

        private SetupId? ParseNiceStyleOlderVersions(string spec)
        {
            Match m = NiceStyleOlderVersions.Match(spec);
            if (m.Success)
            {
                SetupKey key = new SetupKey()
                {
                    Product = m.Groups[1].Value.Trim(),
                    Generation = $"{m.Groups[3]}.{m.Groups[4]} SP{m.Groups[5]}",
                    Bit = m.Groups[2].Length > 0 ? 64 : 32
                };

                int.TryParse(m.Groups[6].Value, out int h);
                int.TryParse(m.Groups[8].Value, out int build);

                // The fourth number packs patch and hotfix as tens and units: 45 gives patch 4,
                // hotfix 5, and 123 gives patch 12, hotfix 3.
                SetupVersion version = new SetupVersion()
                {
                    Patch = h / 10,
                    Hotfix = h % 10,
                    Build = build,
                    Annotation = m.Groups[10].Length > 0 ? m.Groups[10].Value : null
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }

        private SetupId? ParseNiceStyleNewerVersions(string spec)
        {
            Match m = NiceStyleNewerVersions.Match(spec);
            if (m.Success)
            {
                // Product is trimmed since \D* can keep extra whitespace before the version; Bit
                // is 64 only when "64" directly precedes the space.
                SetupKey key = new SetupKey()
                {
                    Product = m.Groups[1].Value.Trim(),
                    Generation = m.Groups[3].Value,
                    Bit = m.Groups[2].Length > 0 ? 64 : 32
                };

                int.TryParse(m.Groups[5].Value, out int patch);
                int.TryParse(m.Groups[7].Value, out int hotfix);
                int.TryParse(m.Groups[9].Value, out int build);

                SetupVersion version = new SetupVersion()
                {
                    Patch = patch,
                    Hotfix = hotfix,
                    Build = build,
                    Annotation = m.Groups[11].Length > 0 ? m.Groups[11].Value : null
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }

        private SetupId? ParseHotfixStyleOlderVersions(string spec)
        {
            Match m_8 = HotfixStyleOlderVersions.Match(spec);
            if (m_8.Success)
            {
                // Bit is fixed at 32 because this naming style carries no bitness.
                SetupKey key = new SetupKey()
                {
                    Product = m_8.Groups[1].Value,
                    Generation = $"{m_8.Groups[2]} {m_8.Groups[5]}".Trim(),
                    Bit = 32
                };

                int.TryParse(m_8.Groups[7].Value, out int patch);
                int.TryParse(m_8.Groups[9].Value, out int hotfix);

                SetupVersion version = new SetupVersion()
                {
                    Patch = patch,
                    Hotfix = hotfix,
                    Annotation = m_8.Groups[11].Length > 0 ? m_8.Groups[11].Value : null
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }

        private SetupId? ParseHotfixStyleNewerVersions(string spec)
        {
            Match m = HotfixStyleNewerVersions.Match(spec);
            if (m.Success)
            {
                SetupKey key = new SetupKey()
                {
                    Product = m.Groups[1].Value,
                    Generation = m.Groups[2].Value,
                    Bit = 32
                };

                // Dotted numbers take precedence over Patch/Hotfix suffixes; when both are absent
                // TryParse fails and the value stays 0.
                int.TryParse(m.Groups[4].Length > 0 ? m.Groups[4].Value : m.Groups[8].Value, out int patch);
                int.TryParse(m.Groups[6].Length > 0 ? m.Groups[6].Value : m.Groups[10].Value, out int hotfix);

                SetupVersion version = new SetupVersion()
                {
                    Patch = patch,
                    Hotfix = hotfix,
                    Annotation = m.Groups[12].Length > 0 ? m.Groups[12].Value : null
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }

        private SetupId? ParseInstallerStyle(string spec)
        {
            Match m = InstallerStyle.Match(spec);
            if (m.Success)
            {
                if (!m.Groups[1].Value.Contains("installer", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                SetupKey key = new SetupKey
                {
                    Product = m.Groups[1].Value,
                    Generation = m.Groups[3].Value,
                    Bit = m.Groups[2].Value == "64" ? 64 : 32
                };

                int.TryParse(m.Groups[4].Value, out int patch);
                int.TryParse(m.Groups[5].Value, out int hotfix);
                int.TryParse(m.Groups[10].Value, out int build);

                // "Installer64 5.1.2.rc1 Build 77 beta" gives product "Installer", generation "5",
                // patch 1, hotfix 2, build 77 and annotation "beta (rc1)"; a lone part is used as
                // is, and with neither the annotation is null.
                string dot = m.Groups[8].Value.Trim().TrimStart('.').Trim();
                string anno = m.Groups[11].Value.Trim();
                string? annotation =
                    anno.Length > 0 && dot.Length > 0 ? anno + " (" + dot + ")" :
                    anno.Length > 0 ? anno :
                    dot.Length > 0 ? dot :
                    null;

                SetupVersion version = new SetupVersion()
                {
                    Patch = patch,
                    Hotfix = hotfix,
                    Build = build,
                    Annotation = annotation
                };

                return new SetupId(key, version);
            }
            else
            {
                return null;
            }
        }
    }
}
