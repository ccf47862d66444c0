using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// A static class for reading package group information xml files.
    /// </summary>
    public static class PackageGroupInformationReader
    {
        /// <summary>
        /// Reads the given package group file and stores it into a new created PackageGroupInformation instance.
        /// </summary>
        /// <param name="packageGroupFile">package group file</param>
        /// <returns>
        /// Instance of PackageGroupInformation containing content of the package group file.
        /// </returns>
        public static PackageGroupInformation Read(FileInfo packageGroupFile)
        {
            return Read(packageGroupFile, null);
        }
        
        
        /// <summary>
        /// Reads the given package group file and merges it into the given PackageGroupInformation instance. 
        /// Or a new instance, if the given instance equals NULL.
        /// </summary>
        /// <param name="packageGroupFile">package group file</param>
        /// <param name="packageGroupInformation">package group information</param>
        /// <returns>
        /// Instance of PackageGroupInformation containing content of the package group file.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown when the parameter packageGroupFile equals NULL.</exception>
        /// <exception cref="FileNotFoundException">Thrown when the specified package group file does not exist.</exception>
        public static PackageGroupInformation Read(FileInfo packageGroupFile, PackageGroupInformation packageGroupInformation)
        {
            // A null file and a missing file are rejected before any existing instance is touched.
            if (packageGroupFile == null)
                throw new ArgumentNullException(nameof(packageGroupFile));
            if (!packageGroupFile.Exists)
                throw new FileNotFoundException("Package group file does not exist");

            // When merging, groups are appended and never combined, so a name that exists in both
            // sources ends up as two groups.
            var result = packageGroupInformation ?? new PackageGroupInformation();
            var xDocument = XDocument.Load(packageGroupFile.FullName);
            
            // Read package group elements.
            var packageGroupElements = xDocument.XPathSelectElements($"PackageGroupInformation/{ElementNames.PackageGroup}");

            foreach (var packageGroupElement in packageGroupElements)
            {
                var groupName = packageGroupElement.Element(ElementNames.Name)?.Value;

                // A group with no Name element is skipped together with all its objects; an empty
                // Name is still accepted.
                if (groupName == null)
                    continue;

                var packageGroup = new PackageGroup(groupName);
                // The group is added before its objects are read, so a group whose objects are all
                // invalid is kept as an empty group.
                result.Add(packageGroup);

                // Read object elements
                var objects = packageGroupElement.Elements(ElementNames.Object);

                foreach (var packageObject in objects)
                {
                    // Read object version
                    var objectVersion = GetVersion(packageObject.Element(ElementNames.Version));

                    // Read package id
                    var packageId = Guid.Empty;

                    // A missing or unparsable ID leaves the ID as Guid.Empty, and that object is
                    // rejected further down.
                    if (Guid.TryParse(packageObject.XPathSelectElement($"{ElementNames.PackageIdentification}/{ElementNames.Id}")?.Value, out Guid parsedPackageId))
                        packageId = parsedPackageId;
                    
                    // Read package version.
                    var packageVersion = GetVersion(packageObject.XPathSelectElement($"{ElementNames.PackageIdentification}/{ElementNames.Version}"));

                    // An object is kept only if all three values are present and valid; otherwise
                    // it is dropped silently.
                    if (objectVersion != null && packageId != Guid.Empty && packageVersion != null)
                        packageGroup.Add(new PackageObject(objectVersion, packageId, packageVersion, packageGroup));
                }
            }

            return result;
        }


        /// <summary>
        /// Gets the Version equivalent from the given element's value string.
        /// </summary>
        /// <param name="element">xml element</param>
        /// <returns>
        /// Version equivalent of the given element's value string.
        /// Or NULL if element is NULL or element's value is not a valid Version.
        /// </returns>
        private static Version GetVersion(XElement element)
        {
            // A missing element and an unparsable value both give null, which callers treat as an
            // invalid object.
            if (element == null)
                return null;

            if (Version.TryParse(element.Value, out var version))
                return version;

            return null;
        }
    }
}
