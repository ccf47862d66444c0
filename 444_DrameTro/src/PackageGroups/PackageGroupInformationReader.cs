/*
 * Loads a package group XML file into a PackageGroupInformation, building one PackageGroup per
 * named group element and one PackageObject per complete object entry. The one-argument Read
 * delegates to the two-argument form, which either fills a new collection or appends to the one
 * passed in. GetVersion turns an element's text into a Version or null, and entries with any
 * missing or unparsable part are dropped silently rather than reported.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DrameTro.PackageGroups
{
    /// <summary>
    /// Class to read a package group file.
    /// </summary>
    public static class PackageGroupInformationReader
    {
        /// <summary>
        /// Reads the specified package group file.
        /// </summary>
        /// <param name="packageGroupFile">The package group file.</param>
        /// <returns>PackageGroupInformation</returns>
        public static PackageGroupInformation Read(FileInfo packageGroupFile)
        {
            return Read(packageGroupFile, null);
        }

        /// <summary>
        /// Reads the specified package group file.
        /// </summary>
        /// <param name="packageGroupFile">The package group file.</param>
        /// <param name="packageGroupInformation">The package group information.</param>
        /// <returns>PackageGroupInformation</returns>
        public static PackageGroupInformation Read(FileInfo packageGroupFile, PackageGroupInformation packageGroupInformation)
        {
            if (packageGroupFile == null)
                throw new ArgumentNullException(nameof(packageGroupFile));
            if (!packageGroupFile.Exists)
                throw new FileNotFoundException("Package group file does not exist");

            // Passing an existing collection appends to it; a group whose name already exists
            // there is added again as a separate group, not merged.
            PackageGroupInformation groupInformation = packageGroupInformation ?? new PackageGroupInformation();

            // Load the document into an XDocument object
            XDocument document = XDocument.Load(packageGroupFile.FullName);

            // Get the list of objects child elements within the elements
            foreach (XElement element in document.XPathSelectElements("PackageGroupInformation/PackageGroup"))
            {
                // A group with no Name element is skipped along with all its objects.
                string groupName = element.Element(ElementNames.Name)?.Value;
                if (groupName == null)
                    continue;

                PackageGroup packageGroup = new PackageGroup(groupName);
                groupInformation.Add(packageGroup);

                foreach (XElement packageObjectElement in element.Elements(ElementNames.Object))
                {
                    Version objectVersion = GetVersion(packageObjectElement.Element(ElementNames.Version));
                    Guid packageId = Guid.Empty;
                    // A missing or unparsable Id leaves Guid.Empty, which the check below treats
                    // as invalid.
                    if (Guid.TryParse(packageObjectElement.XPathSelectElement("PackageIdentification/Id")?.Value, out Guid id))
                    {
                        packageId = id;
                    }
                    Version packageVersion = GetVersion(packageObjectElement.XPathSelectElement("PackageIdentification/Version"));

                    // All three parts must be present and valid; otherwise the object is dropped
                    // without error, so a group may end up empty.
                    if (null != objectVersion && Guid.Empty != packageId && null != packageVersion)
                    {
                        packageGroup.Add(new PackageObject(objectVersion, packageId, packageVersion, packageGroup));
                    }
                }
            }

            return groupInformation;
        }

        private static Version GetVersion(XElement element)
        {
            if (null == element)
                return null;

            // Version.TryParse needs at least major and minor: "2.1" gives 2.1, while "2" or "abc"
            // give null.
            if (Version.TryParse(element.Value, out Version version))
            {
                return version;
            }
            return null;
        }
    }
}
