/*
 * Decides whether a device, identified by its encoded type, counts as a safety device for a given
 * host application, using a signed SafetyDevices.xml read through the PackageAttributesBase
 * helpers. The first IsSupported call loads the file, checks its signature and keeps the
 * EncodedType of each SafetyDevice element whose minimal version for that application passes the
 * version check; later calls reuse that list. The other public methods validate a candidate file,
 * read its version and build the string its signature covers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.Implementations.Packages.Attributes
{
    internal class SafetyDevices : PackageAttributesBase
    {
        private readonly ITracing tracing;

        #region constants

        private const string SafetyDevicesFileName = "SafetyDevices.xml";

        private const string SafetyDevicesElementName = "SafetyDevices";
        private const string SafetyDeviceElementName = "SafetyDevice";
        private const string EncodedTypeAttributeName = "EncodedType";

        #endregion constants

        /// <summary>
        /// Null until the first IsSupported call; stays empty when the file is missing, unreadable
        /// or fails its signature check, so every type is then reported unsupported.
        /// </summary>
        private List<string> safetyDevicesEncodedTypes;

        public SafetyDevices()
        {
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Matches by prefix: a stored filter "AB" accepts "AB12" but not "A". The list is built
        /// for the application passed on the first call and reused whatever application later calls
        /// pass.
        /// </summary>
        public bool IsSupported(string encodedType, HostApplication application)
        {
            if (safetyDevicesEncodedTypes == null)
            {
                ReadSafetyDevicesFile(application);
            }

            foreach (string encodedTypeFilter in safetyDevicesEncodedTypes)
            {
                if (encodedType.StartsWith(encodedTypeFilter))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsValidFile(FileSystemInfo fileSystemInfo)
        {
            var fileInfo = fileSystemInfo as FileInfo;
            // False for directories, other non-file entries, and files that do not open with a
            // SafetyDevices root element.
            return fileInfo != null && OpenPackageAttributesFile(fileInfo, SafetyDevicesElementName) != null;
        }

        public Version GetFileVersion(FileSystemInfo fileSystemInfo)
        {
            var fileInfo = fileSystemInfo as FileInfo;
            if (fileInfo != null)
            {
                XmlDocument xmlDocument = OpenPackageAttributesFile(fileInfo, SafetyDevicesElementName);
                if (xmlDocument?.DocumentElement == null)
                {
                    return null;
                }

                return GetDocumentVersion(xmlDocument.DocumentElement);
            }

            return null;
        }

        public string GetSignatureData(FileInfo file)
        {
            tracing.EnterMethod(file);
            XmlDocument xmlDocument = OpenPackageAttributesFile(file, SafetyDevicesElementName);
            string result = null;
            if (xmlDocument?.DocumentElement != null)
            {
                result = GetSignatureData(xmlDocument.DocumentElement);
            }

            tracing.LeaveMethod(result);

            return result;
        }

        /// <summary>
        /// A file counts as valid only if it opens with the expected root and its signature check
        /// passes.
        /// </summary>
        public bool IsInstalledSafetyDevicesFileValid(FileInfo file)
        {
            if (!IsValidFile(file))
            {
                return false;
            }

            XmlDocument xmlDocument = OpenPackageAttributesFile(file, SafetyDevicesElementName);
            if (xmlDocument?.DocumentElement == null)
            {
                return false;
            }

            return CheckSignature(xmlDocument.DocumentElement);
        }

        /// <summary>
        /// Concatenates, in document order, each SafetyDevice element's EncodedType, minimal
        /// EasyStarter version and minimal PlcDesigner version attribute values; missing attributes
        /// add empty strings, so EncodedType "X" with versions "1.0" and "2.0" adds "X1.02.0".
        /// Returns null for a null element.
        /// </summary>
        protected override string GetSignatureData(XmlElement documentElement)
        {
            tracing.EnterMethod(documentElement);
            if (documentElement != null)
            {
                var signatureDataBuilder = new StringBuilder();

                XmlNodeList safetyDevicesNodes = documentElement.SelectNodes(SafetyDeviceElementName);
                if (safetyDevicesNodes != null)
                {
                    foreach (XmlElement safetyDeviceNode in safetyDevicesNodes)
                    {
                        signatureDataBuilder.Append(safetyDeviceNode.GetAttribute(EncodedTypeAttributeName));

                        signatureDataBuilder.Append(safetyDeviceNode.GetAttribute(MinimalEasyStarterVersionAttribute));
                        signatureDataBuilder.Append(safetyDeviceNode.GetAttribute(MinimalPlcDesignerVersionAttribute));
                    }
                }
                tracing.LeaveMethod(signatureDataBuilder.ToString());

                return signatureDataBuilder.ToString();
            }

            tracing.LeaveMethod();
            return null;
        }

        private void ReadSafetyDevicesFile(HostApplication application)
        {
            safetyDevicesEncodedTypes = new List<string>();
            // Open comes from the base class; a null result returns with the list still empty.
            FileInfo file = Open(SafetyDevicesFileName);
            if (file == null)
            {
                return;
            }

            XmlDocument xmlDocument = OpenPackageAttributesFile(file, SafetyDevicesElementName);
            if (xmlDocument?.DocumentElement == null)
            {
                return;
            }

            // A failed signature check returns before any element is read, so nothing from the
            // file is used.
            if (!CheckSignature(xmlDocument.DocumentElement))
            {
                return;
            }

            XmlNodeList safetyDevicesNodes = xmlDocument.DocumentElement.SelectNodes(SafetyDeviceElementName);
            if (safetyDevicesNodes != null)
            {
                foreach (XmlElement safetyDeviceNode in safetyDevicesNodes)
                {
                    // Picks the EasyStarter attribute for EasyStarter and the PlcDesigner
                    // attribute for every other application value.
                    string minimalVersionAttribute = application == HostApplication.EasyStarter ? MinimalEasyStarterVersionAttribute : MinimalPlcDesignerVersionAttribute;
                    string minimalApplicationVersion = safetyDeviceNode.GetAttribute(minimalVersionAttribute);
                    // A device with no minimal version for the application, or whose version check
                    // fails, is left out of the list.
                    if (string.IsNullOrEmpty(minimalApplicationVersion) ||
                         !PackageAttributesBase.CheckApplicationVersion(application, minimalApplicationVersion))
                    {
                        continue;
                    }

                    string encodedType = safetyDeviceNode.GetAttribute(EncodedTypeAttributeName);
                    if (!string.IsNullOrEmpty(encodedType))
                    {
                        safetyDevicesEncodedTypes.Add(encodedType);
                    }
                }
            }
        }
    }
}
