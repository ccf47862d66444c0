/*
 * Loads a package dictionary from an XML file or stream. The root's DateTime attribute sets
 * SavedAt. Each PackageInfo child of a PackageDictionary root yields a manifest through
 * PackageManifestReader and an optional file info, and both go in through PackageDictionary.Add.
 * The file overloads open the file with up to three attempts, throw when the file does not exist,
 * and turn any read or parse failure into null. The public stream overload lets exceptions reach
 * the caller. Dictionaries marked with schema version 1.0 get default install strategy names after
 * loading.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    public static class PackageDictionaryReader
    {
        /// <summary>
        /// Reads a packageDictionary from a specified <see cref="FileInfo"/>.
        /// </summary>
        /// <param name="dictionaryFile">Specified <see cref="FileInfo"/>.</param>
        /// <returns>Read <see cref="PackageDictionary"/> if successful, otherwise <c>null</c>.</returns>
        /// <exception cref="FileNotFoundException">Dictionary file does not exist.</exception>
        public static PackageDictionary Read(FileInfo dictionaryFile)
        {
            // A missing file is reported by exception, while open or parse failures return null.
            if (!dictionaryFile.Exists)
            {
                throw new FileNotFoundException("Dictionary file does not exist", dictionaryFile.FullName);
            }

            // Null means all three open attempts failed.
            var stream = TryOpenStream(dictionaryFile);
            if (stream != null)
            {
                try
                {
                    var packageDictionary = Read(stream);
                    packageDictionary.File = dictionaryFile;
                    return packageDictionary;
                }
                catch (Exception)
                {
                    // Any exception, such as malformed XML, ends here. The finally block still
                    // closes the stream.
                    return null;
                }
                finally
                {
                    stream.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads a packageDictionary from a specified <see cref="FileInfo"/>.
        /// </summary>
        /// <param name="packageDictionary">Save packages into this dictionary.</param>
        /// <param name="dictionaryFile">Specified <see cref="FileInfo"/>.</param>
        /// <returns>Read <see cref="PackageDictionary"/> if successful, otherwise <c>null</c>.</returns>
        /// <exception cref="FileNotFoundException">Dictionary file does not exist.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="packageDictionary"/> is <c>null</c>.</exception>
        public static PackageDictionary Read(PackageDictionary packageDictionary, FileInfo dictionaryFile)
        {
            if (packageDictionary == null)
            {
                throw new ArgumentNullException(nameof(packageDictionary));
            }

            if (!dictionaryFile.Exists)
            {
                throw new FileNotFoundException("Dictionary file does not exist", dictionaryFile.FullName);
            }

            var stream = TryOpenStream(dictionaryFile);
            if (stream != null)
            {
                try
                {
                    // The target is cleared only after the file has opened, so a failed open
                    // leaves its contents untouched. A parse failure after this point returns null
                    // and leaves the target empty or partly filled.
                    packageDictionary.Reset();
                    Read(packageDictionary, stream);
                    packageDictionary.File = dictionaryFile;
                    return packageDictionary;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    stream.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads packages into a new dictionary from a specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="dictionaryStream">Specified <see cref="Stream"/>.</param>
        /// <returns>Read <see cref="PackageDictionary"/>.</returns>
        public static PackageDictionary Read(Stream dictionaryStream)
        {
            var dictionary = new PackageDictionary();

            // Exceptions from parsing propagate from here to the caller.
            Read(dictionary, dictionaryStream);

            return dictionary;
        }

        /// <summary>
        /// Reads packages into a specified <see cref="PackageDictionary"/> from a specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="packageDictionary">Save packages into this dictionary.</param>
        /// <param name="dictionaryStream">Specified <see cref="Stream"/>.</param>
        private static void Read(PackageDictionary packageDictionary, Stream dictionaryStream)
        {
            var doc = new XmlDocument();
            // Throws on malformed XML. The file overloads turn that into null.
            doc.Load(dictionaryStream);

            DateTime dictionaryDate;
            // Without a parseable DateTime attribute, SavedAt keeps its previous value, which is
            // DateTime.MinValue for a new dictionary.
            if (
                DateTime.TryParse(XmlBase.GetAttributeValue(doc.DocumentElement, "DateTime"), CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out dictionaryDate))
            {
                packageDictionary.SavedAt = dictionaryDate;
            }

            // Matches only when the root element is named PackageDictionary. Any other root still
            // loads but yields no entries.
            XmlNodeList packageInfoNodes = doc.SelectNodes(string.Format(CultureInfo.InvariantCulture, "{0}/{1}", ElementNames.PackageDictionaryNode, ElementNames.PackageInfoNode));
            if (packageInfoNodes != null)
            {
                foreach (XmlNode packageInfoNode in packageInfoNodes)
                {
                    var packageInfoElement = packageInfoNode as XmlElement;
                    if (packageInfoElement != null)
                    {
                        var packageManifest = PackageManifestReader.Read(packageInfoElement);
                        var packageFileInfo = ReadPackageFileInfo(packageInfoNode);
                        // Add replaces an earlier entry with the same Id, so when the file lists a
                        // package Id twice, the later entry is kept.
                        packageDictionary.Add(packageManifest, packageFileInfo);
                    }
                }
            }

            // A missing attribute returns null, which makes the Version constructor throw, and so
            // does text that is not a version. Both cases fall back to 0.0 and skip the upgrade
            // below.
            var schemaVersion = XmlBase.GetAttributeValue(doc.DocumentElement, ElementNames.SchemaVersionAttribute);
            Version version;
            try
            {
                version = new Version(schemaVersion);
            }
            catch
            {
                version = new Version(0, 0);
            }

            // Only exactly 1.0 matches. Text such as 1.0.0 parses with a build number and compares
            // unequal, and the 1.1 written today also skips this step.
            if (version == new Version(1, 0))
            {
                foreach (var packageManifest in packageDictionary.PackageManifests)
                {
                    // Only empty names are filled in. Content must be exactly Firmware to get the
                    // firmware strategy, and everything else gets the device description strategy.
                    if (String.IsNullOrEmpty(packageManifest.InstallStrategyName))
                    {
                        if (packageManifest.Content == "Firmware")
                        {
                            packageManifest.InstallStrategyName = "FirmwareStrategy";
                        }
                        else
                        {
                            packageManifest.InstallStrategyName = "DeviceDescriptionStrategy";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a package file info from the specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="parent">An <see cref="XmlNode"/>.</param>
        /// <returns>The read <see cref="PackageFileInfo"/>.</returns>
        private static PackageFileInfo ReadPackageFileInfo(XmlNode parent)
        {
            // The Hash setter stores this empty value under the default algorithm, so the Parse
            // call below fills that entry in place.
            var packageFileInfo = new PackageFileInfo { Name = null, Size = 0, Hash = new HashValue() };
            var fileInfoNode = parent.SelectSingleNode(ElementNames.FileInfoNode);
            if (fileInfoNode == null)
            {
                // A package without a FileInfo child gets a null file info, which Add stores as
                // is.
                return null;
            }

            packageFileInfo.Name = XmlBase.Read(fileInfoNode, ElementNames.NameNode);
            packageFileInfo.Path = XmlBase.Read(fileInfoNode, ElementNames.PathNode);

            long size;
            // A missing or unparseable Size leaves the value at 0.
            if (long.TryParse(XmlBase.Read(fileInfoNode, ElementNames.SizeNode), out size))
            {
                packageFileInfo.Size = size;
            }

            // Parses with the default algorithm. A missing element or invalid Base64 leaves the
            // value empty instead of throwing.
            packageFileInfo.Hash.Parse(XmlBase.Read(fileInfoNode, ElementNames.HashNode));

            var hashValueNodes = fileInfoNode.SelectNodes(ElementNames.HashValuesElementName + "/" + ElementNames.HashNode);
            if (hashValueNodes != null)
            {
                foreach (var hashValueNode in hashValueNodes)
                {
                    var hashValueElement = hashValueNode as XmlElement;
                    if (hashValueElement != null)
                    {
                        var algorithmAttribute = XmlBase.GetAttributeValue(hashValueElement, ElementNames.AlgorithmAttribute);
                        PackageHashAlgorithm algorithm;
                        // Entries with no Algorithm attribute, or with a name the enum lacks, are
                        // skipped, and names match regardless of case. AddHashValue keeps the last
                        // entry per algorithm, so an entry for the default algorithm replaces the
                        // value read from Hash.
                        if ((algorithmAttribute != null) && (Enum.TryParse(algorithmAttribute, true, out algorithm)))
                        {
                            var hash = new HashValue();
                            hash.Parse(hashValueElement.InnerText, algorithm);
                            packageFileInfo.AddHashValue(hash);
                        }
                    }
                }
            }

            return packageFileInfo;
        }

        /// <summary>
        /// Trys open a specified <see cref="FileInfo"/>.
        /// </summary>
        /// <param name="file">The <see cref="FileInfo"/>.</param>
        /// <returns>An open <see cref="Stream"/>.</returns>
        private static Stream TryOpenStream(FileInfo file)
        {
            // Up to three attempts with waits of 1 s and 2 s between them. After the third failure
            // it still sleeps 3 s before returning null, about 6 s in all.
            int retryCount = 0;
            Stream stream = null;
            while ((stream == null) && (retryCount < 3))
            {
                retryCount++;

                try
                {
                    stream = file.OpenRead();
                }
                catch
                {
                    Thread.Sleep(retryCount * 1000);
                    stream = null;
                }
            }

            return stream;
        }
    }
}
