/*
 * Keeps the set of installed packages as a Guid-keyed map of PackageInfo and persists it as one
 * XML file. The file's PackageDictionary root holds a single PackageInfo element with one child
 * per package. Load builds an empty dictionary and, if the file exists, fills it through
 * ReadDictionary, which retries opening the file and ignores read errors, so a locked or corrupt
 * file yields a partly filled or empty dictionary. Callers then query with IsInstalled or
 * GetPackageInfo, change entries with Add and Remove, and write everything back with Save, which
 * replaces the whole file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Globalization;
using System.Threading;
using Lanrovel.Engineering.Lpk.Manifest;


namespace Lanrovel.PlcDesigner.PackagesInstaller
{
    class PackagesDictionary
    {
        #region Constants
        
        private const string PackageDictionaryElementName = "PackageDictionary";
        private const string PackageInfoElementName = "PackageInfo";
        private const string SchemaVersionAttributeName = "SchemaVersion";
        private const string DateTimeAttributeName = "DateTime";
        private const string CurrentSchemaVersion = "1.1";

        #endregion

        #region Fields

        /// <summary>
        /// Keyed by package Id, so there is one entry per package; Add replaces an existing entry,
        /// while Read stops at a duplicate.
        /// </summary>
        private readonly Dictionary<Guid, PackageInfo> packages = new Dictionary<Guid, PackageInfo>();

        #endregion

        #region Constructors

        public PackagesDictionary()
        { }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// A missing file is not an error and gives an empty dictionary.
        /// </summary>
        public static PackagesDictionary Load(FileInfo dictionaryFile)
        {
            if (dictionaryFile == null)
                throw new ArgumentNullException("dictionaryFile");

            PackagesDictionary packageDictionary = new PackagesDictionary();
            if (!dictionaryFile.Exists)
                return packageDictionary;

            packageDictionary.ReadDictionary(dictionaryFile);
            return packageDictionary;
        }
    
        #endregion

        #region Interface

        public void Save(FileInfo dictionaryFile)
        {
            if (dictionaryFile == null)
                throw new ArgumentNullException("dictionaryFile");

            XmlDocument doc = new XmlDocument();
            XmlElement packageDictionaryElement = doc.CreateElement(PackageDictionaryElementName);
            doc.AppendChild(packageDictionaryElement);

            XmlAttribute schemaVersionAttribute = doc.CreateAttribute(SchemaVersionAttributeName);
            schemaVersionAttribute.Value = CurrentSchemaVersion;
            packageDictionaryElement.Attributes.Append(schemaVersionAttribute);

            XmlAttribute dateTimeAttribute = doc.CreateAttribute(DateTimeAttributeName);
            // Local time in invariant format; Read never looks at this attribute or at
            // SchemaVersion.
            dateTimeAttribute.Value = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            packageDictionaryElement.Attributes.Append(dateTimeAttribute);
            
            XmlElement packageInfoElement = doc.CreateElement(PackageInfoElementName);
            packageDictionaryElement.AppendChild(packageInfoElement);

            foreach (var packageInfo in packages.Values)
            {
                // Entries whose type is None write nothing, so they are dropped here.
                packageInfo.AppendTo(doc, packageInfoElement);
            }

            doc.Save(dictionaryFile.FullName);
        }

        public int Count
        {
            get
            {
                return packages.Count;
            }
        }

        public PackageInfo GetPackageInfo(Guid packageId)
        {
            if (packages.TryGetValue(packageId, out var packageInfo))
            {
                return packageInfo;
            }
            return null;
        }

        /// <summary>
        /// An entry counts as installed when its recorded version is at least the manifest's and,
        /// if the manifest has installation info, the two times match exactly. Example: recorded
        /// 2.0 against manifest 1.5 passes the version test, while recorded 1.5 against 2.0 returns
        /// false at once.
        /// </summary>
        public bool IsInstalled(PackageManifest packageManifest)
        {
            if (packageManifest == null)
                throw new ArgumentNullException("packageManifest");

            if (packages.TryGetValue(packageManifest.Id, out var packageInfo))
            {
                if (packageInfo.Version < packageManifest.Version)
                    return false;

                if (packageManifest.InstallationInfo == null)
                    return true;

                return packageInfo.InstallationTime == packageManifest.InstallationInfo.InstallationTime;
            }

            return false;
        }

        /// <summary>
        /// Overwrites any existing entry with the same Id, so installing a package again replaces
        /// its record.
        /// </summary>
        public void Add(PackageManifest packageManifest)
        {
            var packageInfo = new PackageInfo(packageManifest);
            packages[packageInfo.Id] = packageInfo;
        }

        public void Remove(Guid id)
        {
            if (packages.ContainsKey(id))
            {
                packages.Remove(id);
            }
        }

        #endregion
        #region Private Methods

        private void ReadDictionary(FileInfo dictionaryFile)
        {
            // If no stream could be opened after all retries, the dictionary stays empty;
            // exceptions escaping Read are swallowed as well, although Read catches its own.
            Stream stream = TryOpenStream(dictionaryFile);
            if (stream != null)
            {
                try
                {
                   Read(stream);
                }
                catch (Exception)
                { 
                }
                finally
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Adds to the current entries without clearing them first. Elements that Create rejects
        /// are skipped quietly. A second element with an Id already present makes Dictionary.Add
        /// throw, and the catch then returns false while keeping the entries loaded before it.
        /// </summary>
        public bool Read(Stream dictionaryStream)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(dictionaryStream);
                XmlNode packageInfoNode = doc.SelectSingleNode("PackageDictionary/PackageInfo");
                if (packageInfoNode == null)
                    return false;

                foreach (var node in packageInfoNode.ChildNodes)
                {
                    if (node is XmlElement packageInfoElement)
                    {
                        var packageInfo = PackageInfo.Create(packageInfoElement);
                        if (packageInfo != null)
                        {
                            packages.Add(packageInfo.Id, packageInfo);
                        }
                    }
                }
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Trace with a file that never opens: attempt 1 fails and waits 1 s, attempt 2 waits 2 s,
        /// and attempt 3 waits 3 s. The loop then ends and null is returned after about 6 s in
        /// total.
        /// </summary>
        private static Stream TryOpenStream(FileInfo file)
        {
            // The stream can be unavailable because another process creates, reads or deletes the file at the same time.
            // It should be possible to read a file later, so try to get a stream multiple times.

            const int maxCount = 3;
            int count = 0;
            Stream stream = null;
            while (stream == null && count < maxCount)
            {
                count++;
                try
                {
                    stream = file.OpenRead();
                }
                catch
                {
                    Thread.Sleep(count * 1000);
                    stream = null;
                }
            }

            return stream;
        }

        #endregion

    }
}
