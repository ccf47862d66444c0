/*
 * Loads a package dictionary from its XML form. The public Read overloads check the file, open it
 * through a retrying helper and pass the stream to one private parser that fills a
 * PackageDictionary. The parser reads the save time and turns each PackageDictionary/PackageInfo
 * element into a manifest plus optional file information. It adds them through
 * PackageDictionary.Add, so a later entry whose Id was already seen replaces the earlier one.
 * Files stamped with schema version 1.0 get missing install strategy names filled in after
 * loading. The file-based overloads swallow read and parse errors and return null, while the
 * stream overload lets them propagate.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System;

namespace DrameTro.Dictionary
{
    /// <summary>
    ///     Reads the dictionary file <see cref="PackageDictionary.xml" />
    /// </summary>
    public static class PackageDictionaryReader
    {
        /// <summary>
        ///     Read the package dictionary file <see cref="PackageDictionary.xml" />
        /// </summary>
        /// <param name="dictionaryFile">The dictionary file <see cref="PackageDictionary.xml" />.</param>
        /// <returns>PackageDictionary</returns>
        public static PackageDictionary Read(FileInfo dictionaryFile)
        {
            // A missing file is thrown as an exception rather than returned as null; only open and
            // parse failures give null.
            if (!dictionaryFile.Exists)
            {
                throw new FileNotFoundException(@"Dictionary file does not exist", dictionaryFile.FullName);
            }

            // TryOpenStream returns null after three failed attempts, and the method then falls
            // through to return null.
            Stream dictionaryStream = TryOpenStream(dictionaryFile);
            if (dictionaryStream != null)
                try
                {
                    PackageDictionary packageDictionary = Read(dictionaryStream);
                    // File is assigned only after the whole document parsed, so a failed read
                    // never links the result to this file.
                    packageDictionary.File = dictionaryFile;
                    return packageDictionary;
                }
                catch (Exception)
                {
                    // Opening the file failed
                    return null;
                }
                finally
                {
                    // Runs on the success path and after the catch alike, so the stream is closed
                    // whether the dictionary or null is returned.
                    dictionaryStream.Close();
                }

            return null;
        }

        /// <summary>
        ///     Read the package dictionary file <see cref="PackageDictionary.xml" />
        /// </summary>
        /// <param name="packageDictionary">The actual package dictionary object.</param>
        /// <param name="dictionaryFile">The dictionary file <see cref="PackageDictionary.xml" />.</param>
        /// <returns>PackageDictionary</returns>
        public static PackageDictionary Read(PackageDictionary packageDictionary, FileInfo dictionaryFile)
        {
            if (packageDictionary == null)
            {
                throw new ArgumentNullException(nameof(packageDictionary));
            }

            if (!dictionaryFile.Exists)
            {
                throw new FileNotFoundException(@"Dictionary file does not exist", dictionaryFile.FullName);
            }

            Stream dictionaryStream = TryOpenStream(dictionaryFile);
            if (dictionaryStream != null)
                try
                {
                    // Reset clears the entries and File before parsing, so the caller's object
                    // ends up holding only this file's packages. If parsing then throws, the
                    // object stays cleared or partly filled and null is returned.
                    packageDictionary.Reset();
                    Read(packageDictionary, dictionaryStream);
                    packageDictionary.File = dictionaryFile;
                    return packageDictionary;
                }
                catch (Exception)
                {
                    // Opening the file failed
                    return null;
                }
                finally
                {
                    dictionaryStream.Close();
                }

            return null;
        }

        /// <summary>
        ///     Read the package dictionary file <see cref="PackageDictionary.xml" />
        /// </summary>
        /// <param name="dictionaryStream">The stream contains the dictionary file <see cref="PackageDictionary.xml" />.</param>
        /// <returns>The <see cref="PackageDictionary" /> read from the given stream.</returns>
        public static PackageDictionary Read(Stream dictionaryStream)
        {
            PackageDictionary packageDictionary = new PackageDictionary();
            Read(packageDictionary, dictionaryStream);
            return packageDictionary;
        }

        private static void Read(PackageDictionary packageDictionary, Stream dictionaryStream)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // document.
            doc.XmlResolver = null;
            doc.Load(dictionaryStream);
            // The writer formats this attribute with the invariant culture, so it is parsed the
            // same way. A missing or unparsable value leaves SavedAt at its previous value.
            if (DateTime.TryParse(XmlBase.GetAttributeValue(doc.DocumentElement, "DateTime"),
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out DateTime savedAt))
            {
                packageDictionary.SavedAt = savedAt;
            }

            // Expands to PackageDictionary/PackageInfo, which selects the PackageInfo children of
            // the root element.
            XmlNodeList nodes = doc.SelectNodes(string.Format(
                CultureInfo.InvariantCulture,
                "{0}/{1}",
                "PackageDictionary",
                "PackageInfo"));
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    if (node is XmlElement element)
                    {
                        Manifest.PackageManifest packageManifest = Manifest.PackageManifestReader.Read(element);
                        // This is null when the element has no FileInfo child; Add stores the
                        // manifest either way.
                        PackageFileInfo packageFileInfo = ReadPackageFileInfo(node);
                        packageDictionary.Add(packageManifest, packageFileInfo);
                    }
                }
            }

            // Automatically move from schema version 1.0 to 1.1
            string schemaVersionText = XmlBase.GetAttributeValue(doc.DocumentElement, "SchemaVersion");
            Version schemaVersion;
            try
            {
                // A missing attribute gives null and malformed text a format error. Both land in
                // the catch and count as version 0.0, which skips the upgrade.
                schemaVersion = new Version(schemaVersionText);
            }
            catch
            {
                // we do not have a valid schema version, so we do not need to upgrade
                schemaVersion = new Version(0, 0);
            }

            // Only an exact 1.0 matches. Text such as 1.0.0 parses with Build 0 instead of -1 and
            // is not upgraded, and the writer always stamps 1.1.
            if (schemaVersion == new Version(1, 0))
            {
                foreach (Manifest.PackageManifest packageManifest in packageDictionary.PackageManifests)
                {
                    // Only manifests without a strategy name are filled: content Firmware maps to
                    // FirmwareStrategy, and any other content maps to DeviceDescriptionStrategy.
                    if (string.IsNullOrEmpty(packageManifest.InstallStrategyName))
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

        private static PackageFileInfo ReadPackageFileInfo(XmlNode parent)
        {
            // The default Hash is created before the FileInfo check; when that element is absent,
            // this object is discarded and null is returned.
            PackageFileInfo packageFileInfo = new PackageFileInfo {Name = null, Size = 0L, Hash = new HashValue()};
            XmlNode fileInfoNode = parent.SelectSingleNode("FileInfo");
            if (fileInfoNode == null)
            {
                return null;
            }

            // XmlBase.Read yields an empty string for a missing child, so Name and Path become
            // empty here, never null.
            packageFileInfo.Name = XmlBase.Read(fileInfoNode, "Filename");
            packageFileInfo.Path = XmlBase.Read(fileInfoNode, "Path");
            // A missing or non-numeric Size leaves the initial 0.
            if (long.TryParse(XmlBase.Read(fileInfoNode, "Size"), out long size))
            {
                packageFileInfo.Size = size;
            }

            packageFileInfo.Hash.Parse(XmlBase.Read(fileInfoNode, "Hash"), PackageHashAlgorithm.Default);

            // Extra hashes sit under HashValues/Hash, each tagged with an Algorithm attribute; the
            // writer puts only non-default algorithms there.
            XmlNodeList hashItemNodes = fileInfoNode.SelectNodes("HashValues/Hash");
            if (hashItemNodes != null)
            {
                foreach (object hashItemNode in hashItemNodes)
                {
                    if (hashItemNode is XmlElement hashItemElement)
                    {
                        string algorithmName = XmlBase.GetAttributeValue(hashItemElement, "Algorithm");
                        if (algorithmName != null)
                        {
                            // Names match case-insensitively and unknown names are skipped.
                            // AddHashValue keys by algorithm, so a repeated algorithm overwrites
                            // the earlier value.
                            if (Enum.TryParse(algorithmName, true, out PackageHashAlgorithm algorithm))
                            {
                                HashValue hashValue = new HashValue();
                                hashValue.Parse(hashItemElement.InnerText, algorithm);
                                packageFileInfo.AddHashValue(hashValue);
                            }
                        }
                    }
                }
            }

            return packageFileInfo;
        }

        private static Stream TryOpenStream(FileInfo file)
        {
            // Up to three open attempts are made; after failure n the thread sleeps n seconds,
            // including after the third. A file that never opens therefore costs about 6 s before
            // null is returned.
            int loop = 0;
            Stream fileStream = null;
            while (fileStream == null && loop < 3)
            {
                loop += 1;
                try
                {
                    fileStream = file.OpenRead();
                }
                catch
                {
                    Thread.Sleep(loop * 1000);
                    fileStream = null;
                }
            }

            return fileStream;
        }
    }
}
