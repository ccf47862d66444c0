using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// A static class for writing package group information xml files.
    /// </summary>
    public static class PackageGroupInformationWriter
    {
        /// <summary>
        /// Writes the given package group information.
        /// </summary>
        /// <param name="packageGroupInformation">package group information</param>
        /// <param name="packageGroupFile">package group file</param>
        public static void Write(PackageGroupInformation packageGroupInformation, FileInfo packageGroupFile)
        {
            // The standalone value "true" is written out as the string given here.
            var document = new XDocument { Declaration = new XDeclaration("1.0", "UTF-8", "true") };
            var packageGroupInformationElement = new XElement("PackageGroupInformation");
            // FormatVersion is written here but the reader never checks it.
            packageGroupInformationElement.Add(new XAttribute("FormatVersion", "1.0"));
            document.Add(packageGroupInformationElement);

            //sort package groups alphabetically
            var unsortedPackageGroups = new SortedDictionary<string, PackageGroup>();
            foreach (var packageGroup in packageGroupInformation.PackageGroups)
            {
                unsortedPackageGroups.Add(packageGroup.Name, packageGroup);
            }

            //foreach group
            foreach(var packageGroup in unsortedPackageGroups.Values)
            {
                //new package group xml element
                var packageGroupElement = new XElement(ElementNames.PackageGroup);
                //with subelement for the group name
                var groupNameElement = new XElement(ElementNames.Name) { Value = packageGroup.Name };
                packageGroupElement.Add(groupNameElement);

                //sort package objects by object version
                var unsortedPackageObjects = new SortedDictionary<Version, PackageObject>();
                foreach (var packageObject in packageGroup.PackageObjects)
                {
                    unsortedPackageObjects.Add(packageObject.ObjectVersion, packageObject);
                }

                //foreach package object
                foreach (var packageObject in unsortedPackageObjects.Values)
                {
                    //new package object xml element
                    var packageObjectElement = new XElement(ElementNames.Object);
                    //with subelement for object version
                    packageObjectElement.Add(new XElement(ElementNames.Version) { Value = packageObject.ObjectVersion.ToString() });   //XElement.Value converts string to xml element value
                    //with subelement for package identification
                    var packageIdentificationElement = new XElement(ElementNames.PackageIdentification);
                    //containing subelements for package id...
                    packageIdentificationElement.Add(new XElement(ElementNames.Id) { Value = packageObject.PackageId.ToString() });
                    //and package version
                    packageIdentificationElement.Add(new XElement(ElementNames.Version) {Value = packageObject.PackageVersion.ToString()});
                    //add the package identification element to the package object element
                    packageObjectElement.Add(packageIdentificationElement);

                    //add the new package object element to the package group element
                    packageGroupElement.Add(packageObjectElement);
                }

                //add the complete package group element to the root document
                packageGroupInformationElement.Add(packageGroupElement);
            }

            // The document is built completely in memory first, so a failure earlier in the method
            // leaves the existing file unchanged.
            document.Save(packageGroupFile.FullName);
        }
    }
}
