/*
 * Builds, refreshes and checks the checksum list of an installed application. A recursive scan of
 * the installation directory turns each file into a relative name and a checksum from the injected
 * calculator. CreateValidationFile writes that scan to InstallationVerification.xml,
 * UpdateValidationFile recomputes checksums for entries already listed, and IsInstallationValid
 * compares a fresh scan with the stored list. Reading and writing the XML is delegated to
 * VerificationFile, which expects its schema beside the list. Excluded names are carried over on
 * rewrite and ignored during checking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.InstallationVerification.Properties;

namespace Lanrovel.Safety.InstallationVerification
{
    public class VerificationComponent : IInstallationVerification
    {
        /// <summary>
        /// The list's own name; the scan skips files with this name at any depth, so the list never
        /// contains itself.
        /// </summary>
        private const string InstallationVerificationFileName = "InstallationVerification.xml";

        public VerificationComponent(IChecksumCalculation checksumcalculation)
        {
            ChecksumCalculation = checksumcalculation;
        }

        public IChecksumCalculation ChecksumCalculation { get; set; }

        /// <summary>
        /// Returns the written list file, or null when the directory holds no files besides the
        /// list itself or writing fails.
        /// </summary>
        public FileInfo CreateValidationFile(DirectoryInfo installDirectory)
        {
            if (installDirectory == null)
            {
                throw new ArgumentNullException("installDirectory");
            }
            if (!installDirectory.Exists)
            {
                throw new DirectoryNotFoundException("Installation directory not found");
            }
            var result = new FileInfo(Path.Combine(installDirectory.FullName, InstallationVerificationFileName));
            var matches = SearchInstallationFiles(installDirectory);
            var installationFiles = matches as InstallationFile[] ?? matches.ToArray();
            if (installationFiles.Any())
            {
                //check for excluded files
                IEnumerable<string> excluded = null;
                // An existing list is read only to keep its Exclude entries; if it cannot be read
                // or fails schema validation, the new list has no exclusions.
                if (result.Exists)
                {
                    var file = new VerificationFile();
                    if (file.Read(installDirectory).Success)
                    {
                        excluded = file.ExcludedFiles;
                    }
                }
                var verificationFile = new VerificationFile(installationFiles, excluded);
                if (verificationFile.Write(installDirectory).Success)
                {
                    // Refresh so Exists and Length reflect the file just saved rather than the
                    // state captured before writing.
                    result.Refresh();
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Only checksums change: entries are neither added nor removed, and entries whose file is
        /// absent keep their stored checksum.
        /// </summary>
        public FileInfo UpdateValidationFile(FileInfo verificationFile, FileInfo schemaFile, DirectoryInfo installDirectory)
        {
            if (verificationFile == null)
            {
                throw new ArgumentNullException("verificationFile");
            }
            if (schemaFile == null)
            {
                throw new ArgumentNullException("schemaFile");
            }
            if (installDirectory == null)
            {
                throw new ArgumentNullException("installDirectory");
            }
            if (!installDirectory.Exists)
            {
                throw new DirectoryNotFoundException("Installation directory not found");
            }

            var verification = new VerificationFile();
            // When the read yields no entries, Write reports an empty list and this method returns
            // null.
            verification.Read(verificationFile, schemaFile);
            foreach (var installationFile in verification.InstallationFiles)
            {
                var installedFile = new FileInfo(Path.Combine(installDirectory.FullName, installationFile.FileName));
                if (installedFile.Exists) //update only files that are installed
                {
                    var checksum = CalculateFileChecksum(installedFile);
                    installationFile.Checksum = checksum;
                }
            }
            // Write saves under the fixed list name inside the directory of verificationFile,
            // whatever that file is called.
            var result = verification.Write(verificationFile.Directory);
            if (result.Success)
            {
                return result.ResultObject;
            }
            return null;
        }

        /// <summary>
        /// Fails without scanning when the list is missing; otherwise the result of reading the
        /// list, or of the comparison, carries the success flag and all messages.
        /// </summary>
        public OperationResult IsInstallationValid(DirectoryInfo installDirectory)
        {
            if (installDirectory == null)
            {
                throw new ArgumentNullException("installDirectory");
            }
            // Refresh discards cached state so a directory deleted since this DirectoryInfo was
            // created is detected.
            installDirectory.Refresh();
            if (!installDirectory.Exists)
            {
                throw new DirectoryNotFoundException("Installation directory does not exists");
            }
            var fi = new FileInfo(Path.Combine(installDirectory.FullName, InstallationVerificationFileName));
            OperationResult result = null;
            if (!fi.Exists)
            {
                result = new OperationResult(false, string.Format(CultureInfo.InvariantCulture, Resources.ValidationErrorFileNotExists, InstallationVerificationFileName));
            }
            if (result == null)
            {
                var matches = SearchInstallationFiles(installDirectory);
                var file = new VerificationFile();
                result = file.Read(installDirectory);
                if (result.Success)
                {
                    var installedFiles = file.InstallationFiles;
                    // Files named in the Exclude entries are left out of the comparison.
                    var excludedFiles = file.ExcludedFiles;
                    // Exclusion is by exact relative name, so an entry such as bin\x.dll excludes
                    // only that path, not its folder or another file with the same name elsewhere.
                    result = Compare(matches.Where(match => !excludedFiles.Contains(match.FileName)),
                        installedFiles.Where(listed => !excludedFiles.Contains(listed.FileName)));
                }
            }
            return result;
        }

        /// <summary>
        /// Every file below the directory, including the schema file, becomes one entry; top-level
        /// files keep their bare name, deeper files get a path relative to the directory.
        /// </summary>
        private IEnumerable<InstallationFile> SearchInstallationFiles(DirectoryInfo installationDirectory)
        {
            var result = new List<InstallationFile>();
            var matches = installationDirectory.GetFiles("*.*", SearchOption.AllDirectories);
            foreach (var match in matches)
            {
                if (match.Name == InstallationVerificationFileName)
                {
                    // skip the int file itself
                    continue;
                }

                string name = match.Name;
                // Trailing separators are trimmed from both sides so C:\App and C:\App\ compare
                // alike. For C:\App\bin\x.dll the prefix C:\App has length 6, so Substring(7)
                // yields bin\x.dll.
                var directoryName = installationDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (!match.DirectoryName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Equals(directoryName))
                {
                    name = match.FullName.Substring(directoryName.Length + 1);
                }
                var checksum = CalculateFileChecksum(match);
                result.Add(new InstallationFile(name, checksum));
            }

            return result;
        }

        /// <summary>
        /// Collects every difference instead of stopping at the first: names only on disk are
        /// additional, names in both with unequal checksums are changed, names only in the list are
        /// missing. Any of them sets Success to false.
        /// </summary>
        internal static OperationResult Compare(IEnumerable<InstallationFile> installedFiles, IEnumerable<InstallationFile> validatedFiles)
        {
            if (installedFiles == null)
            {
                throw new ArgumentNullException("installedFiles");
            }
            if (validatedFiles == null)
            {
                throw new ArgumentNullException("validatedFiles");
            }
            // ToDictionary throws ArgumentException if either sequence repeats a name.
            var installedFilesDictionary = installedFiles.ToDictionary(installationFile => installationFile.FileName);
            var validatedFilesDictionary = validatedFiles.ToDictionary(installationFile => installationFile.FileName);
            var result = new OperationResult(true);
            foreach (var installationFile in installedFilesDictionary)
            {
                if (!validatedFilesDictionary.ContainsKey(installationFile.Key))
                {
                    result.Success = false;
                    result.AddMessage(string.Format(CultureInfo.InvariantCulture, Resources.ValidationErrorAdditionalFile, installationFile.Key));
                }
                else
                {
                    var validatedFile = validatedFilesDictionary[installationFile.Key];
                    if (!installationFile.Value.Checksum.Equals(validatedFile.Checksum))
                    {
                        result.Success = false;
                        result.AddMessage(string.Format(CultureInfo.InvariantCulture, Resources.ValidationErrorChecksum, installationFile.Key));
                    }
                }
            }
            foreach (var installationFile in validatedFilesDictionary)
            {
                if (!installedFilesDictionary.ContainsKey(installationFile.Key))
                {
                    result.Success = false;
                    result.AddMessage(string.Format(CultureInfo.InvariantCulture, Resources.ValidationErrorMissingFile, installationFile.Key));
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the whole file into one byte array and hands it to the injected calculator with
        /// null as its second argument; finally closes the stream even when the calculation throws.
        /// </summary>
        private Checksum CalculateFileChecksum(FileInfo file)
        {
            var stream = file.OpenRead();
            try
            {
                var array = new byte[stream.Length];
                stream.Read(array, 0, (int)stream.Length);

                var checksum = ChecksumCalculation.CalculateChecksum(array, null);
                return checksum;
            }
            finally
            {
                stream.Close();
            }
        }
    }
}
