/*
 * Saves a package dictionary as XML and then writes a separate hash file beside it. The root
 * carries the schema version and the save time, and the save time is also stored in SavedAt. Each
 * manifest becomes a PackageInfo element filled by PackageManifestWriter, plus a FileInfo element
 * when the entry has named file info. The document is saved with up to six attempts. Afterwards
 * the saved file is hashed with the default algorithm and the hash is written to the name plus
 * .chk through HashValueWriter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    public static class PackageDictionaryWriter
    {
        /// <summary>
        /// Writes a specified <see cref="PackageDictionary"/> to a specified <see cref="FileInfo"/>
        /// </summary>
        /// <param name="packageDictionary">A <see cref="PackageDictionary"/>.</param>
        /// <param name="dictionaryFile">A <see cref="FileInfo"/>.</param>
        public static void Write(PackageDictionary packageDictionary, FileInfo dictionaryFile)
        {
            // A null file, or one with no directory part, is rejected before anything is deleted.
            if (dictionaryFile?.Directory == null)
            {
                throw new ArgumentNullException(nameof(dictionaryFile));
            }

            var hashFilename = string.Format( CultureInfo.InvariantCulture, "{0}{1}", dictionaryFile.Name,
                ElementNames.HashFileExtension);
            var hashFile = new FileInfo(Path.Combine(dictionaryFile.Directory.FullName, hashFilename));
            // The old hash file is removed before saving, so a save that fails leaves no hash file
            // beside the dictionary.
            if (hashFile.Exists)
            {
                hashFile.Delete();
            }

            var doc = new XmlDocument();
            var dictionaryNode = doc.CreateElement(ElementNames.PackageDictionaryNode);
            doc.AppendChild(dictionaryNode);
            XmlBase.SetAttributeValue(dictionaryNode, ElementNames.SchemaVersionAttribute, ElementNames.SchemaVersion);
            // SavedAt is updated even if the save later fails.
            packageDictionary.SavedAt = DateTime.Now;
            XmlBase.SetAttributeValue(dictionaryNode, ElementNames.DateTimeAttribute, packageDictionary.SavedAt.ToString(CultureInfo.InvariantCulture));

            foreach (var packageManifest in packageDictionary.PackageManifests)
            {
                var packageInfoNode = doc.CreateElement(ElementNames.PackageInfoNode);
                dictionaryNode.AppendChild(packageInfoNode);
                // PackageManifestWriter fills the PackageInfo element, and any FileInfo child is
                // added after it.
                Write(packageManifest, packageInfoNode);
                var packageFileInfo = packageDictionary.GetPackageFileInfo(packageManifest);
                if (packageFileInfo != null)
                {
                    WritePackageFileInfo(packageFileInfo, packageInfoNode);
                }
            }

            // Creates a missing target folder so that the save does not fail for that reason.
            if (!dictionaryFile.Directory.Exists)
            {
                dictionaryFile.Directory.Create();
            }


            //If write fails, retry up to 6 attempts in total with increasing sleep. Mostly needed if other app tries to read & is locking file.
            var success = false;
            var round = 0;
            // Up to six attempts, with waits of 1 to 5 s between them; a failure of the last
            // attempt is thrown.
            while (!success && round <= 5)
            {
                try
                {
                    round++;
                    doc.Save(dictionaryFile.FullName);
                    success = true;

                }
                catch (Exception) when (round <= 5)
                {
                    Thread.Sleep(round*1000);
                }
            }

            // Reached only after a successful save, because a sixth failure throws out of the
            // loop.
            packageDictionary.File = dictionaryFile;

            if (success)
            {
                // The stream stays open if hashing throws.
                var stream = dictionaryFile.Open(FileMode.Open);
                var hashValue = new HashValue();
                // The hash covers the bytes just saved, read back from disk.
                hashValue.Compute(stream, PackageHashAlgorithm.Default);
                stream.Close();
                // HashValueWriter sets the hash's save time to now and writes it as a
                // PackageContentHash element.
                HashValueWriter.Write(hashValue, hashFile);
            }
        }

        /// <summary>
        /// Writes a package to a specified <see cref="XmlElement"/>.
        /// </summary>
        /// <param name="packageManifest">A <see cref="PackageManifest"/>.</param>
        /// <param name="parent">An <see cref="XmlElement"/>.</param>
        public static void Write(PackageManifest packageManifest, XmlElement parent)
        {
            PackageManifestWriter.Write(packageManifest, parent);
        }

        /// <summary>
        /// Writes a package file info to a specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="packageFileInfo">A <see cref="PackageFileInfo"/>.</param>
        /// <param name="parent">An <see cref="XmlNode"/>.</param>
        /// <exception cref="Lanrovel.Engineering.Lpk.PackageReadException">Parent node is not part of an XML document.</exception>
        private static void WritePackageFileInfo(PackageFileInfo packageFileInfo, XmlNode parent)
        {
            // File info without a name writes nothing, so reading the file later gives a null file
            // info for this package.
            if (packageFileInfo.Name == null)
            {
                return;
            }

            var doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new PackageReadException("Parent node is not part of an XML document.");
            }

            // Reuses an existing FileInfo child instead of creating a second one.
            var node = parent[ElementNames.FileInfoNode];
            if (node == null)
            {
                node = doc.CreateElement(ElementNames.FileInfoNode);
                parent.AppendChild(node);
            }

            XmlBase.Write(node, ElementNames.NameNode, packageFileInfo.Name, CultureInfo.InvariantCulture);
            XmlBase.Write(node, ElementNames.PathNode, packageFileInfo.Path, CultureInfo.InvariantCulture);
            XmlBase.Write(node, ElementNames.SizeNode, packageFileInfo.Size.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

            // Hash is null when no default-algorithm value is stored, and then no Hash element is
            // written.
            if (packageFileInfo.Hash != null)
            {
                XmlBase.Write(node, ElementNames.HashNode, packageFileInfo.Hash.ToString(), CultureInfo.InvariantCulture);
            }

            // Only non-default hashes go under HashValues, since the default one is already in the
            // Hash element. The reader restores each one by its Algorithm attribute.
            if (packageFileInfo.HashValues.Any(hashValue => hashValue.Algorithm != PackageHashAlgorithm.Default))
            {
                var hashValuesNode = doc.CreateElement(ElementNames.HashValuesElementName);
                node.AppendChild(hashValuesNode);

                foreach (var hashValue1 in packageFileInfo.HashValues)
                {
                    if (hashValue1.Algorithm != PackageHashAlgorithm.Default)
                    {
                        // Append creates a new Hash element for each value, even though the
                        // element name repeats.
                        var hashNode = XmlBase.Append(hashValuesNode, ElementNames.HashNode,
                            hashValue1.ToString(), CultureInfo.InvariantCulture);
                        XmlBase.SetAttributeValue(hashNode, ElementNames.AlgorithmAttribute,
                            hashValue1.Algorithm.ToString());
                    }
                }
            }
        }
    }
}
