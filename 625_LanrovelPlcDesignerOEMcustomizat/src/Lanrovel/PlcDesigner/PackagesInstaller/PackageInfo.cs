/*
 * Describes one installed package by Guid, Version, installation time and PackageType, and
 * converts it to and from the XML entries of a package dictionary file. Values come from explicit
 * arguments, from a PackageManifest, or from Create, which parses an element and returns null
 * instead of throwing on any bad field. AppendTo writes the inverse layout: the element name
 * carries the type, and three child elements carry the values in a form Create parses back (braced
 * Guid, invariant-culture time). Only library, device description and FAST profile types survive
 * this round trip, because PackageType.None is neither written nor read.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Lanrovel.Engineering.Lpk.Manifest;


namespace Lanrovel.PlcDesigner.PackagesInstaller
{
    class PackageInfo
    {
        #region Constants

        /// <summary>
        /// Element names shared by Create and AppendTo; renaming one changes the file format, and
        /// Create will then reject entries written under the old name.
        /// </summary>
        private const string IdElementName = "Id";
        private const string VersionElementName = "Version";
        private const string InstallationTimeElementName = "InstallationTime";
        private const string LibraryPackageElementName = "LibraryPackage";
        private const string DevicePackageElementName = "DevicePackage";
        private const string ProfilePackageElementName = "ProfilePackage";

        #endregion

        #region Constructors

        public PackageInfo()
        { }

        public PackageInfo(Guid id, Version version, DateTime installationTime, PackageType type)
        {
            Id = id;
            Version = version;
            InstallationTime = installationTime;
            Type = type;
        }

        /// <summary>
        /// Reads InstallationInfo without a null check, so the manifest must carry installation
        /// info. Content selects the type: both device description variants collapse to
        /// DeviceDescription. Any other string becomes None, including a differently cased
        /// "libraries" because the switch is case sensitive, and AppendTo later skips None entries.
        /// </summary>
        public PackageInfo(PackageManifest packageManifest)
        {
            Id = packageManifest.Id;
            Version = packageManifest.Version;
            InstallationTime = packageManifest.InstallationInfo.InstallationTime;

            switch (packageManifest.Content)
            {
                case "Libraries":
                    Type = PackageType.Library;
                    break;

                case "UserDeviceDescription":
                case "DeviceDescription":
                    Type = PackageType.DeviceDescription;
                    break;
                
                case "FASTProfile":
                    Type = PackageType.FastProfile;
                    break;
                    
                default:
                    Type = PackageType.None;
                    break;
            }
        }
    
        #endregion

        #region Properties

        public Guid Id
        {
            get;
            private set;
        }

        public Version Version
        {
            get;
            private set;
        }

        public DateTime InstallationTime
        {
            get;
            private set;
        }

        public PackageType Type
        {
            get;
            private set;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Fields are checked in the order Id, Version, InstallationTime, then element name, and
        /// the first one that is missing, empty or unparsable ends the method with null, so a
        /// partly filled object never escapes. For example, &lt;Version&gt;1&lt;/Version&gt; fails
        /// because Version.TryParse needs at least a major and a minor part, while 1.2 passes.
        /// SelectSingleNode is given a relative name, so only direct children called Id, Version
        /// and InstallationTime count.
        /// </summary>
        public static PackageInfo Create(XmlElement packageInfoElement)
        {
            var packageInfo = new PackageInfo();
            var innerText = packageInfoElement.SelectSingleNode(IdElementName)?.InnerText;
            if (string.IsNullOrEmpty(innerText)) return null;
            else if (Guid.TryParse(innerText, out var id)) packageInfo.Id = id;
            else return null;

            innerText = packageInfoElement.SelectSingleNode(VersionElementName)?.InnerText;
            if (string.IsNullOrEmpty(innerText)) return null;
            else if (Version.TryParse(innerText, out var version)) packageInfo.Version = version;
            else return null;

            innerText = packageInfoElement.SelectSingleNode(InstallationTimeElementName)?.InnerText;
            if (string.IsNullOrEmpty(innerText)) return null;
            else if (DateTime.TryParse(innerText, CultureInfo.InvariantCulture, DateTimeStyles.None, out var installationTime))
                packageInfo.InstallationTime = installationTime;
            else return null;

            switch (packageInfoElement.Name)
            {
                case LibraryPackageElementName:
                    packageInfo.Type = PackageType.Library;
                    break;

                case DevicePackageElementName:
                    packageInfo.Type = PackageType.DeviceDescription;
                    break;

                case ProfilePackageElementName:
                    packageInfo.Type = PackageType.FastProfile;
                    break;
                    
                default:
                    return null;
            }

            return packageInfo;
        }

        public void AppendTo(XmlDocument doc, XmlElement parent)
        {
            XmlElement packageNode;
            switch (Type)
            {
                case PackageType.Library:
                    packageNode = doc.CreateElement(LibraryPackageElementName);
                    break;

                case PackageType.DeviceDescription:
                    packageNode = doc.CreateElement(DevicePackageElementName);
                    break;

                case PackageType.FastProfile:
                    packageNode = doc.CreateElement(ProfilePackageElementName);
                    break;
                
                // No element is created for None or an unknown type, so such entries disappear
                // from the saved file.
                case PackageType.None:
                    return;
                
                default:
                    return;
            }

            XmlElement idNode = doc.CreateElement(IdElementName);
            // The B format writes the Guid in braces, which Guid.TryParse in Create accepts.
            idNode.InnerText = Id.ToString("B");
            packageNode.AppendChild(idNode);

            XmlElement versionNode = doc.CreateElement(VersionElementName);
            versionNode.InnerText = Version.ToString();
            packageNode.AppendChild(versionNode);

            XmlElement installationTimeNode = doc.CreateElement(InstallationTimeElementName);
            installationTimeNode.InnerText = InstallationTime.ToString(CultureInfo.InvariantCulture);
            packageNode.AppendChild(installationTimeNode);

            parent.AppendChild(packageNode);
        }

        #endregion
    }
}
