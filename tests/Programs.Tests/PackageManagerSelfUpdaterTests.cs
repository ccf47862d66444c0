/*
 * Runs the package manager's self-updater on an unsigned package in a throwaway installation. It
 * checks that the updater refuses the package with exit code 1 and still writes a plug-in cache
 * naming the installed plug-in. The installation holds the updater, its archive and crypto
 * libraries, the core library under the name ComponentModel.dll, a minimal PE header as
 * ELREVIA.exe and one plug-in. The package is a zip holding only an empty manifest. A second run
 * passes the root relative to the working folder and expects the same refusal.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Programs.Tests
{
    public class PackageManagerSelfUpdaterTests
    {
        [Fact]
        public void UpdaterReadsThePlugInCacheAndRefusesAnUnsignedPackage()
        {
            // An installation made for the try: the updater and the platform's component model in
            // Common, beside a 64-bit ELREVIA.exe header; one plug-in.
            string folder = ProgramRunner.NewFolder();
            string root = Path.Combine(folder, "Root");
            string common = Path.Combine(root, "Common");
            string cache = Path.Combine(folder, "Cache");
            Directory.CreateDirectory(common);
            Directory.CreateDirectory(Path.Combine(root, "PlugIns"));
            Directory.CreateDirectory(cache);
            foreach (string file in new[] { "PackageManagerSelfUpdater.exe", "ELREVIA.AuthZipArchive.dll", "BouncyCastle.Cryptography.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(common, file));
            // The core library is placed under the name ComponentModel.dll.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PELTELOR.ElreVia.Core.dll"), Path.Combine(common, "ComponentModel.dll"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PELTELOR.ElreVia.PInvoke.dll"), Path.Combine(root, "PlugIns", "PELTELOR.ElreVia.PInvoke.dll"));
            // Only the PE fields read here are filled: MZ at the start, the signature offset 64 at
            // offset 60, PE at 64, and machine 0x8664 stored little-endian at 68, which marks x64.
            byte[] header = new byte[70];
            header[0] = (byte)'M'; header[1] = (byte)'Z'; header[60] = 64;
            header[64] = (byte)'P'; header[65] = (byte)'E'; header[68] = 0x64; header[69] = 0x86;
            File.WriteAllBytes(Path.Combine(common, "ELREVIA.exe"), header);
            string package = Path.Combine(folder, "update.package");
            // A zip whose single entry, update.manifest, holds an empty Package element; the
            // archive carries no certificates.
            using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create))
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("update.manifest").Open()))
                    writer.Write("<Package/>");

            int exitCode = ProgramRunner.Run(Path.Combine(common, "PackageManagerSelfUpdater.exe"),
                "\"" + package + "\" \"" + root + "\" --plugincache \"" + cache + "\"", folder, out string output);

            Assert.Contains("No certificates found", output);
            Assert.Equal(1, exitCode);
            // Single asserts that exactly one cache file was written, even though the package was
            // refused.
            string cacheFile = Directory.GetFiles(cache).Single();
            // The cache lists each plug-in by its AssemblyName attribute.
            Assert.Contains("PELTELOR.ElreVia.PInvoke", XDocument.Load(cacheFile).Root.Elements("PlugIn").Select(p => (string)p.Attribute("AssemblyName")));

            // the root given relative to the working folder: the updater moves into Common once
            Assert.Equal(1, ProgramRunner.Run(Path.Combine(common, "PackageManagerSelfUpdater.exe"),
                "\"" + package + "\" Root --plugincache \"" + cache + "\"", folder, out output));
            // Only the message is checked for the relative root; the cache is not examined again.
            Assert.Contains("No certificates found", output);
        }
    }
}
