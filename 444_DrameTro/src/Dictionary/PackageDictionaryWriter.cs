using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Linq;

namespace DrameTro.Dictionary
{
    /// <summary>
    ///     Writer for the package dictionary.
    /// </summary>
    public static class PackageDictionaryWriter
    {
        /// <summary>
        /// Write the package dictionary to an XML file.
        /// </summary>
        /// <param name="packageDictionary">The package dictionary to write.</param>
        /// <param name="dictionaryFile">File with content: PackageDictionary xml. Will be overwritten.</param>
        public static void Write(PackageDictionary packageDictionary, FileInfo dictionaryFile)
        {
            if (dictionaryFile?.Directory == null)
            {
                throw new ArgumentNullException(nameof(dictionaryFile));
            }

            // For example, "PackageDictionary.xml" gets the checksum file
            // "PackageDictionary.xml.chk" in the same folder.
            string filename = string.Format(CultureInfo.InvariantCulture, "{0}{1}", dictionaryFile.Name, ".chk");
            FileInfo fileInfoChk = new FileInfo(Path.Combine(dictionaryFile.Directory.FullName, filename));
            // The old checksum is deleted before the new XML is written. If saving fails, no
            // checksum file is left, so a stale checksum never sits next to a changed file.
            if (fileInfoChk.Exists)
            {
                fileInfoChk.Delete();
            }

            XmlDocument doc = new XmlDocument();

            // PackageDictionaryNode
            XmlElement packageDictionaryNode = doc.CreateElement("PackageDictionary");
            doc.AppendChild(packageDictionaryNode);
            XmlBase.SetAttributeValue(packageDictionaryNode, "SchemaVersion", "1.1");
            // SavedAt is updated even when saving fails later.
            packageDictionary.SavedAt = DateTime.Now;
            // Written with the invariant culture so the reader's invariant parse can read it back.
            XmlBase.SetAttributeValue(
                packageDictionaryNode,
                "DateTime",
                packageDictionary.SavedAt.ToString(CultureInfo.InvariantCulture));

            foreach (Manifest.PackageManifest packageManifest in packageDictionary.PackageManifests)
            {
                // PackageInfo
                XmlElement packageInfoNode = doc.CreateElement("PackageInfo");
                packageDictionaryNode.AppendChild(packageInfoNode);

                Write(packageManifest, packageInfoNode);

                PackageFileInfo packageFileInfo = packageDictionary.GetPackageFileInfo(packageManifest);
                if (packageFileInfo != null)
                {
                    WritePackageFileInfo(packageFileInfo, packageInfoNode);
                }
            }

            // Creating the folder after the document is built means a failure while building
            // leaves no new folder behind.
            if (!dictionaryFile.Directory.Exists)
            {
                dictionaryFile.Directory.Create();
            }

            // Save the xml file.
            bool saved = false;
            int loop = 0;
            // Up to six attempts (loop runs from 1 to 6), sleeping 1 to 5 s after each failure but
            // the last, so the method can block for about 15 s. If every attempt fails, the
            // exception of the last attempt is thrown.
            while (saved == false && loop <= 5)
            {
                try
                {
                    loop += 1;
                    doc.Save(dictionaryFile.FullName);
                    saved = true;
                }
                catch (Exception) when (loop <= 5)
                {
                    Thread.Sleep(loop * 1000);
                }
            }

            // File is set only after a successful save.
            packageDictionary.File = dictionaryFile;

            if (saved)
            {
                // Calculate hash value for the dictionary file and store it as a SHA256 hash
                Stream xmlStream = dictionaryFile.Open(FileMode.Open);
                HashValue hashValue = new HashValue();
                hashValue.Compute(xmlStream, PackageHashAlgorithm.Default);
                xmlStream.Close();
                HashValueWriter.Write(hashValue, fileInfoChk);
            }
        }

        /// <summary>
        /// Writes the files items to the XmlDocument.
        /// </summary>
        /// <param name="packageManifest">The package info which is to write.</param>
        /// <param name="parent">The parent.</param>
        public static void Write(Manifest.PackageManifest packageManifest, XmlElement parent)
        {
            Manifest.PackageManifestWriter.Write(packageManifest, parent);
        }

        private static void WritePackageFileInfo(PackageFileInfo packageFileInfo, XmlNode parent)
        {
            // Entries with no file name get no FileInfo element, so reading them back yields null
            // file information.
            if (packageFileInfo.Name == null)
            {
                return;
            }

            // Check and retrieve document
            XmlDocument doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new PackageReadException(@"Parent node is not part of an XML document.");
            }

            // Check if starting element exists
            XmlElement fileInfoElement = parent["FileInfo"];
            // Construct starting element if it does not exist
            if (fileInfoElement == null)
            {
                fileInfoElement = doc.CreateElement("FileInfo");
                parent.AppendChild(fileInfoElement);
            }

            XmlBase.Write(fileInfoElement, "Filename", packageFileInfo.Name, CultureInfo.InvariantCulture);
            XmlBase.Write(fileInfoElement, "Path", packageFileInfo.Path, CultureInfo.InvariantCulture);
            XmlBase.Write(fileInfoElement, "Size", packageFileInfo.Size.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (packageFileInfo.Hash != null)
            {
                XmlBase.Write(fileInfoElement, "Hash", packageFileInfo.Hash.ToString(), CultureInfo.InvariantCulture);
            }

            // The default hash already went into the Hash element, so HashValues holds only the
            // other algorithms. The element is left out when there are none.
            if (packageFileInfo.HashValues.Any(hashValue => hashValue.Algorithm != PackageHashAlgorithm.Default))
            {
                XmlElement hashValues = doc.CreateElement("HashValues");
                fileInfoElement.AppendChild(hashValues);

                foreach (HashValue hashValue in packageFileInfo.HashValues)
                {
                    if (hashValue.Algorithm != PackageHashAlgorithm.Default)
                    {
                        XmlElement hashValueElement = XmlBase.Append(
                            hashValues,
                            "Hash",
                            hashValue.ToString(),
                            CultureInfo.InvariantCulture);

                        XmlBase.SetAttributeValue(hashValueElement, "Algorithm", hashValue.Algorithm.ToString());
                    }
                }
            }
        }
    }
}
