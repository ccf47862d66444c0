using Lanrovel.Setup.Contracts;
using Microsoft.Extensions.CommandLineUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    /// <summary>
    /// Step 0) before install: All currently installed devices are logged into temp file.
    /// 
    /// Step X) during installation: not available in .flow. Additional devices might be installed!
    /// 
    /// Step 1) after install: Added devices are moved from file from step 0 to temp file.
    ///         Then the device cache file is deleted to allow this tool to parse it.
    ///         Device cache file is deleted so that devices from Step X will appear as 'new'.
    /// 
    /// Step 2) Device cache file is parsed and all entries are removed.
    ///         All devices not in temp file and entries in the Device cache file are unwanted and can be deleted.
    /// </summary>
    public class RemoveUnwantedDevicesAction
    {
        private const string CommentPrefix = "//";
        private const string ExcludedDevicesFile = "ExcludedDevices.txt";
        private const string InstalledDevicesFile = "InstalledDevices.txt";

        /// <summary>
        /// Captures a numeric type and a quoted id made of hex digits and spaces, e.g. 4096, "1234
        /// 5678" gives type "4096" and id "1234 5678"; lines that don't match are skipped silently.
        /// </summary>
        private static readonly Regex RegexTypeAndId = new Regex(@"([0-9]+)\s*[,]\s*""([0-9A-Fa-f\s]+)""");
        private static readonly string TempFolder = Path.Combine(Path.GetTempPath(), "Lanrovel");

        private readonly ILog log;

        public RemoveUnwantedDevicesAction(ILog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Returns cache folders present now that were not recorded by Prepare, i.e. devices added
        /// during install. With no record file it returns nothing, so nothing is treated as added.
        /// </summary>
        public static IEnumerable<DirectoryEntry> GetAddedDevices(ILog log, string devicePath, string filePath)
        {
            if (!File.Exists(filePath))
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_NoInstalledDevicesFile, filePath);
                return Array.Empty<DirectoryEntry>();
            }

            var currentDeviceEntries = DirectoryEntry.FromRootDirectory(devicePath);
            var newDeviceEntries = Parse(log, filePath, devicePath).ToList();
            // Except relies on DirectoryEntry equality; entries equal to a recorded one are kept,
            // everything else is removable.
            var removableEntries = currentDeviceEntries.Except(newDeviceEntries).ToList();

            log.Log(TextData.RemoveUnwantedDevicesAction_RemoveAdded, removableEntries.Count, filePath);

            // The record file is consumed here so a later run without a fresh Prepare finds no
            // file and removes nothing.
            File.Delete(filePath);

            return removableEntries;
        }

        /// <summary>
        /// Reads type/id lines into entries rooted at devicePath. A missing file yields an empty
        /// result rather than an error.
        /// </summary>
        public static IEnumerable<DirectoryEntry> Parse(ILog log, string filePath, string devicePath)
        {
            if (!File.Exists(filePath))
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_ParsingFailedNoFile, filePath);
                return Array.Empty<DirectoryEntry>();
            }

            var entries = File
                        .ReadAllLines(filePath)
                        .Select(a => a?.Trim())
                        .Where(a => !string.IsNullOrEmpty(a) && !a.StartsWith(CommentPrefix))
                        .Select(a => RegexTypeAndId.Match(a))
                        .Where(a => a.Success && a.Groups.Count > 2)
                        .Select(a => new
                        {
                            type = a.Groups[1].Value.Trim(),
                            id = a.Groups[2].Value.Trim()
                        })
                        .Select(a => new DirectoryEntry(a.type, a.id, Path.Combine(devicePath, a.type, a.id)))
                        .ToArray();

            log.Log(TextData.RemoveUnwantedDevicesAction_ParsingSuccess, entries.Length, filePath);

            return entries;
        }

        /// <summary>
        /// Step 0) before install: All currently installed devices are logged into temp file.
        /// </summary>
        public void Prepare()
        {
            string devicesFile = Path.Combine(TempFolder, InstalledDevicesFile);
            // A leftover record from an earlier run is deleted first so it can't be mixed with the
            // current snapshot.
            if (File.Exists(devicesFile))
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_RemovingOldDevicesFile, devicesFile);
                File.Delete(devicesFile);
            }

            string devicePath = Constants.DeviceCachePath;
            if (!Directory.Exists(devicePath))
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_MissingDevicesFolder, devicePath);
                return;
            }

            // write devicefolders to file
            var tempLines = DirectoryEntry
                .FromRootDirectory(devicePath)
                .Select(a => a.FileRow)
                .ToArray();

            // With an empty cache no file is written, so the later step logs a missing file and
            // removes no added devices.
            if (tempLines.Any())
            {
                if (!Directory.Exists(TempFolder))
                {
                    Directory.CreateDirectory(TempFolder);
                }

                File.WriteAllLines(devicesFile, tempLines);
            }

            log.Log(TextData.RemoveUnwantedDevicesAction_PrepareDone, tempLines.Length, devicesFile);
        }

        /// <summary>
        /// Deletes added devices plus those listed in the excluded file, then the cache index so
        /// the tool rebuilds it.
        /// </summary>
        public void RemoveUnwantedDevices()
        {
            string devicePath = Constants.DeviceCachePath;

            log.Log(TextData.RemoveUnwantedDevicesAction_Start, devicePath, TempFolder);

            var addedEntries = GetAddedDevices(log, devicePath, Path.Combine(TempFolder, InstalledDevicesFile));
            // The excluded list is read from a relative path, so it resolves against the current
            // working directory.
            var removableEntries = new List<DirectoryEntry>(addedEntries.Concat(Parse(log, ExcludedDevicesFile, devicePath)));

            removableEntries.ForEach(a =>
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_RemoveDirectory, a.FullPath);

                // Entries may name folders that no longer exist; those are logged but skipped.
                if (Directory.Exists(a.FullPath))
                {
                    Directory.Delete(a.FullPath, true);
                }
            });

            string cacheFile = Path.Combine(devicePath, "devicecache.xml");
            // The cache index is only dropped when something was removed, avoiding a needless
            // rebuild.
            if (removableEntries.Any() && File.Exists(cacheFile))
            {
                log.Log(TextData.RemoveUnwantedDevicesAction_RemovingCacheFile, cacheFile);
                File.Delete(cacheFile);
            }
        }
    }
}
