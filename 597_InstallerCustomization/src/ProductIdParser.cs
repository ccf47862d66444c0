/*
 * Turns a product id string into an IProductId by trying several patterns in a fixed order: a
 * development build form, a V-prefixed project form, a registry-style form, and finally a loose
 * profile form. The first match wins and builds a ProductKey plus a ProductVersion. A string that
 * matches none yields null, and a null spec throws from Regex.Match.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

public static class ProductIdParser
{
    private static readonly Regex regexRegistry =
        new(
            @"^(\D*)\s(\d+\.\d+\.*\d*\.*\d*)\s(\(\d* bit\))*\s?(\d+\.\d+\.*\d*\.*\d*)\s*(\D*)(\d+)");

    private static readonly Regex regexProfile = new(@"^(\D*)(\d*)\.(\d*)\.(\d*)");

    private static readonly Regex LanrovelProjectRegex =
        new(@"^PLC Designer V(\d*)\.(\d*)\.(\d*)");

    private static readonly Regex LanrovelReleaseOld = new(@"^PLC Designer ((\d{1,3})\.(\d{1,3})\.(\d{1,3}))\s\((\d+)\sbit\)\s(\d{1,3}\.\d{1,3}\.\d{1,3})\s\D+$",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private static readonly Regex LanrovelRelease = new(@"^(Lanrovel\s(PLC Designer)\sSetup\s(\d+).(\d+).(\d+))$",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private static readonly Regex LanrovelDevelop = new(@"^PLC Designer ((\d{1,3})\.(\d{1,3})\.(\d{1,3}))\s\((\d+)\sbit\)\s(\d{1,3}\.\d{1,3}\.\d{1,3})\sBuild:\s(\d+)$",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private static readonly Regex LanrovelDevelopNew = new(@"^PLC Designer (\d+)\.(\d+)\.(\d+) \((\d+) bit\) Build:(\d+)$",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public static IProductId ParseProductId(string spec)
    {
        var m = LanrovelDevelopNew.Match(spec);
        if (m.Success)
        {
            var bit = m.Groups[4].Value.Contains("64") ? 64 : 32;

            Version.TryParse(m.Groups[1].Value + "." + m.Groups[2].Value + "." + m.Groups[3].Value + ".0", out var generation);
            Version.TryParse(m.Groups[5].Value + ".0.0.0", out var versionPatch);

            var id = new ProductKey();
            id.Generation = generation;
            id.Bit = bit;
            var version = new ProductVersion(versionPatch, "");

            return new ProductId(id, version);
        }

        m = LanrovelProjectRegex.Match(spec);
        if (m.Success)
        {
            var groups = m.Groups;
            int.TryParse(groups[1].Value, out var major);
            int.TryParse(groups[2].Value, out var minor);
            int.TryParse(groups[3].Value, out var revision);

            // Project versions up to 3.28 all collapse to a fixed 32-bit 3.28 key with version
            // 0.0.0.0. Later ones keep their three numbers at 64 bit, so V4.1.0 gives generation
            // 4.1.0.
            if (major == 3 && minor <= 28) // PlcDesigner 3.28 was released after PlcDesigne V4.0.0
            {
                var id2 = new ProductKey();
                id2.Generation = new Version(3, 28, 0, 0);
                id2.Bit = 32;
                var version2 = new ProductVersion(new Version(0, 0, 0, 0), "");
                return new ProductId(id2, version2);
            }

            var id = new ProductKey();
            id.Generation = new Version(major, minor, revision);
            id.Bit = 64;
            var version = new ProductVersion(new Version(0, 0, 0, 0), "");
            return new ProductId(id, version);
        }

        m = regexRegistry.Match(spec);
        if (m.Success)
        {
            var groups = m.Groups;
            // The generation is taken from group 2 with revision 0, like every other key; the
            // version is built from group 6.
            Version.TryParse(groups[2].Value, out var generation);
            // A two-part generation such as 4.2 has Build -1, which Math.Max lifts to 0, giving
            // 4.2.0.0.
            if (generation != null) generation = new Version(generation.Major, generation.Minor, Math.Max(generation.Build, 0), 0);
            Version.TryParse("0.0.0." + groups[6].Value, out var versionPatch);

            var bit = groups[3].Value.Contains("64") ? 64 : 32;

            var id = new ProductKey();
            id.Bit = bit;
            id.Generation = generation;
            var version = new ProductVersion(versionPatch, m.Groups[5].Value);
            return new ProductId(id, version);
        }

        m = regexProfile.Match(spec);
        if (m.Success)
        {
            var groups = m.Groups;

            int.TryParse(groups[2].Value, out var major);
            int.TryParse(groups[3].Value, out var minor);
            // The revision is taken from the third number.
            int.TryParse(groups[4].Value, out var revision);

            var id = new ProductKey();
            id.Generation = new Version(major, minor);
            id.Bit = 32;
            var version = new ProductVersion(new Version(revision, 0, 0, 0), "");
            return new ProductId(id, version);
        }

        return null;
    }
}
