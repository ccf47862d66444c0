/*
 * Serializes a PackageGroupInformation to an XML file in the layout the package group reader
 * expects: a PackageGroupInformation root with a FormatVersion attribute, one PackageGroup per
 * group, and Object entries carrying the object version plus the package Id and version. Groups
 * are written sorted by name and objects sorted by object version, so the output order does not
 * depend on the order in which they were added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace DrameTro.PackageGroups
{
    /// <summary>
    /// Class to write the package group information.
    /// </summary>
    public static class PackageGroupInformationWriter
    {
        /// <summary>
        /// Writes the PackageGroupInformation to the specified package group file.
        /// </summary>
        /// <param name="packageGroupInformation">The package group information.</param>
        /// <param name="packageGroupFile">The package group file.</param>
        public static void Write(PackageGroupInformation packageGroupInformation, FileInfo packageGroupFile)
        {
            XDocument document = new XDocument {Declaration = new XDeclaration("1.0", "UTF-8", "true")};
            XElement root = new XElement("PackageGroupInformation");
            root.Add(new XAttribute("FormatVersion", "1.0"));
            document.Add(root);

            // Add throws on a duplicate or null group name, so group names must be unique before
            // writing.
            SortedDictionary<string, PackageGroup> packageGroups = new SortedDictionary<string, PackageGroup>();
            foreach (PackageGroup packageGroup in packageGroupInformation.PackageGroups)
            {
                packageGroups.Add(packageGroup.Name, packageGroup);
            }

            foreach (PackageGroup packageGroup in packageGroups.Values)
            {
                XElement groupElement = new XElement(ElementNames.PackageGroup);
                XElement nameElement = new XElement(ElementNames.Name) {Value = packageGroup.Name};
                groupElement.Add(nameElement);

                // Versions compare numerically per component, so 1.10 sorts after 1.9; two objects
                // with the same object version in one group make Add throw.
                SortedDictionary<Version, PackageObject> packageObjects = new SortedDictionary<Version, PackageObject>();
                foreach (PackageObject packageObject in packageGroup.PackageObjects)
                {
                    packageObjects.Add(packageObject.ObjectVersion, packageObject);
                }

                foreach (PackageObject packageObject in packageObjects.Values)
                {
                    XElement objectElement = new XElement(ElementNames.Object);
                    objectElement.Add(new XElement(ElementNames.Version) {Value = packageObject.ObjectVersion.ToString()});

                    XElement packageIdentificationElement = new XElement(ElementNames.PackageIdentification);
                    // Guid.ToString writes the hyphenated form that Guid.TryParse reads back.
                    packageIdentificationElement.Add(new XElement(ElementNames.Id) { Value = packageObject.PackageId.ToString()});
                    packageIdentificationElement.Add(new XElement(ElementNames.Version) {Value = packageObject.PackageVersion.ToString()});
                    objectElement.Add(packageIdentificationElement);

                    groupElement.Add(objectElement);
                }

                root.Add(groupElement);
            }
            // Save overwrites any existing file at that path.
            document.Save(packageGroupFile.FullName);
        }
    }
}
