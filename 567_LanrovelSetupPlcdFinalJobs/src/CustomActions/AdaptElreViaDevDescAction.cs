/*
 * Patches the device.xml files of selected cached device descriptions. ModifyDeviceDescriptions
 * reads every Type/Id folder pair under Constants.DeviceCachePath and keeps the pairs that match
 * one of two fixed lists. For each kept folder it applies one literal text replacement, chosen by
 * the list it matched, to device.xml in that folder's highest version subfolder. If anything
 * matched, the devicecache.xml index in the cache root is then deleted.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    using Contracts;

    #endregion

    public class AdaptElreViaDevDescAction
    {
        #region Constants

        private const string DeviceXmlFile = "device.xml";

        private static readonly Regex VersionRegex = new Regex("[0-9]+[.][0-9]+[.][0-9]+[.][0-9]+");

        #endregion

        #region Fields

        /// <summary>
        /// These entries are only match keys. FullPath stays empty because DirectoryEntry equality
        /// ignores it.
        /// </summary>
        private readonly DirectoryEntry[] ethernetLinkDirectories = { new DirectoryEntry("110", "0000 0002") };

        private readonly ILog log;

        private readonly DirectoryEntry[] simulationLinkDirectories =
                                  {
                                      new DirectoryEntry("4097", "0000 000a"),
                                      new DirectoryEntry("4097", "0000 0002"),
                                      new DirectoryEntry("4097", "0000 0004")
                                  };

        #endregion

        #region Constructors and Destructors

        public AdaptElreViaDevDescAction(ILog log)
        {
            this.log = log;
        }

        #endregion

        #region Public Methods and Operators
        public static Version FindHighestVersion(string path)
        {
            var versions = Directory
                .EnumerateDirectories(path)
                .Select(Path.GetFileName)
                .Where(a => VersionRegex.IsMatch(a))
                .Select(a => new Version(a));

            return versions.DefaultIfEmpty(new Version()).Max();
        }

        public void ModifyDeviceDescriptions()
        {
            var deviceCacheDirectory = Constants.DeviceCachePath;
            // Throws if the cache folder is missing, and nothing here catches it.
            var directoryEntries = DirectoryEntry.FromRootDirectory(deviceCacheDirectory).ToList();

            log.Log(TextData.AdaptElreViaDevDescAction_Start, directoryEntries.Count, deviceCacheDirectory);

            // Intersect yields the cache-side entries, so each result keeps the FullPath found on
            // disk.
            var links = directoryEntries.Intersect(ethernetLinkDirectories).ToList();
            var simulation = directoryEntries.Intersect(simulationLinkDirectories).ToList();

            links.ForEach(AdaptElreViaDevDescEthernetLinkForLanrovel);
            simulation.ForEach(AdaptElreViaDevDescSimulationForLanrovel);

            var devDescCachePath = Path.Combine(deviceCacheDirectory, Constants.DevDescCacheFile);
            // This counts matched folders, not edits: the cache file is deleted even if device.xml
            // was missing.
            var anyChanges = links.Any() || simulation.Any();

            if (!anyChanges)
            {
                return;
            }

            if (File.Exists(devDescCachePath))
            {
                File.Delete(devDescCachePath);
            }
        }

        #endregion

        #region Methods

        private void AdaptElreViaDevDescEthernetLinkForLanrovel(DirectoryEntry entry)
        {
            var version = FindHighestVersion(entry.FullPath);
            this.log.Log(TextData.AdaptElreViaDevDescAction_AdaptEthernet, entry, version);

            var devicePath = Path.Combine(entry.FullPath, version.ToString(), DeviceXmlFile);
            var fileExists = File.Exists(devicePath);
            if (!fileExists)
            {
                this.log.Log(TextData.AdaptElreViaDevDescAction_ErrorFileDoesNotExist, entry, devicePath);
                return;
            }

            var xmlString = File.ReadAllText(devicePath);
            // The pattern has no regex metacharacters, so it matches literally. The replacement
            // text lacks the closing '>', so a second run finds nothing to replace.
            xmlString = Regex.Replace(xmlString, "<Category>240</Category>", "<!-- <Category>240</Category -->");
            // Encoding.UTF8 writes a byte order mark, whatever encoding the file had before.
            File.WriteAllText(devicePath, xmlString, Encoding.UTF8);
    }

        private void AdaptElreViaDevDescSimulationForLanrovel(DirectoryEntry entry)
        {
            var version = FindHighestVersion(entry.FullPath);
            this.log.Log(TextData.AdaptElreViaDevDescAction_AdaptSimulation, entry, version);

            var devicePath = Path.Combine(entry.FullPath, version.ToString(), DeviceXmlFile);
            var fileExists = File.Exists(devicePath);
            if (!fileExists)
            {
                this.log.Log(TextData.AdaptElreViaDevDescAction_ErrorFileDoesNotExist, entry, devicePath);
                return;
            }

            var xmlString = File.ReadAllText(devicePath);
            // After the change, 0x100000 does not match again, because 0x1000 must be followed
            // directly by the closing tag. Repeated runs therefore change nothing more.
            xmlString = Regex.Replace(xmlString, "<ts:value>0x1000</ts:value>", "<ts:value>0x100000</ts:value>");
            File.WriteAllText(devicePath, xmlString, Encoding.UTF8);
        }

        #endregion
    }
}
