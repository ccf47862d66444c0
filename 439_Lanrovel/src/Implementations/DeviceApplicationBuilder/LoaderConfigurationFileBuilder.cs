/*
 * Builds, edits and serializes an XML export list whose root element is ProjectExportList. That
 * list is either made fresh by Create, which fills in firmware identity and version, or read from
 * the ProjectExportList.xml entry in an LDA's offline area. The builder keeps no state apart from
 * its constants. Every public method accepts the ILoaderConfiguration interface, requires the
 * concrete Model.LoaderConfiguration, and changes the XmlDocument it wraps in place. Write and the
 * internal ToArray turn that document into bytes. AddDeviceModule only takes effect once the Ident
 * and Version elements exist, so a configuration should come from Create, or from a file that
 * already has both.
 */
using System;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using ElviLia;
using ElviLia.Model;
using Lanrovel.Implementations.DeviceApplicationBuilder.Model;
using Lanrovel.Implementations.DeviceApplicationBuilder.Properties;

namespace Lanrovel.Implementations.DeviceApplicationBuilder
{
    /// <summary>
    /// Provides functionality to create loader configuration file.
    /// </summary>
    /// <remarks>
    /// <para><b>Confidentiality:</b> Internal</para>
    /// </remarks>
    internal class LoaderConfigurationFileBuilder : ILoaderConfigurationBuilder
    {
        /// <summary>
        /// The static Open looks up this entry name in the LDA's offline area. The constants below
        /// are the element and attribute names of the XML, and both the writing and the reading
        /// methods use them, so the two stay in agreement.
        /// </summary>
        private const string ProjectExportListFileName = "ProjectExportList.xml";
        private const string ProjectExportListElement = "ProjectExportList";
        private const string ApplicationElement = "Application";
        private const string CreditAttribute = "Credit";
        private const string FileVersionAttribute = "FileVersion";
        private const string VersionElement = "Version";
        private const string IdentElement = "Ident";
        private const string FirmwareAttribute = "Firmware";
        private const string ParamSetElement = "ParamSet";
        private const string MotorAttribute = "Motor";
        private const string CommunicationAttribute = "Communication";
        private const string ModuleSlot1Attribute = "ModuleSlot1";
        private const string ModuleSlot2Attribute = "ModuleSlot2";
        private const string MemoryModuleAttribute = "MemoryModule";
        private const string SafetyModuleAttribute = "SafetyModule";
        private const string SafetyFileElement = "Safety";
        private const string NameAttribute = "Name";
        private const string TransferNameAttribute = "TransferName";
        private const string LoaderPwdElement = "LoaderPwd";
        private const string IsUsedAttribute = "IsUsed";
        private const string SafeParamElement = "SafeParam";
        private const string DownloadAttribute = "Download";

        /// <summary>
        /// Creates new loader configuration file.
        /// </summary>
        /// <param name="deviceEncodedType">Device encoded type.</param>
        /// <param name="deviceVersion">Device version.</param>
        /// <returns>Loader configuration file.</returns>
        public ILoaderConfiguration Create(string deviceEncodedType, string deviceVersion)
        {
            // The new document holds only the root, tagged with FileVersion "3.0", plus the Ident
            // and Version children added next.
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            XmlElement exportListElement = xmlDocument.CreateElement(ProjectExportListElement);
            xmlDocument.AppendChild(exportListElement);
            exportListElement.SetAttribute(FileVersionAttribute, @"3.0");

            // Ident and Version are sibling elements that share attribute names. Under Firmware,
            // Ident holds the encoded type and Version holds the matching version string, and
            // AddDeviceModule follows the same pairing for module slots.
            XmlElement identElement = xmlDocument.CreateElement(IdentElement);
            exportListElement.AppendChild(identElement);
            identElement.SetAttribute(FirmwareAttribute, deviceEncodedType);

            XmlElement versionElement = xmlDocument.CreateElement(VersionElement);
            exportListElement.AppendChild(versionElement);
            versionElement.SetAttribute(FirmwareAttribute, deviceVersion);

            // The returned wrapper holds this document, and every later call on the builder edits
            // it in place.
            return new Model.LoaderConfiguration(xmlDocument);
        }

        /// <summary>
        /// Opens existing loader configuration file from LDA.
        /// </summary>
        /// <param name="deviceApplicationFile">LDA as <see cref="IDeviceApplication"/>.</param>
        /// <returns>Loader configuration file.</returns>
        public ILoaderConfiguration Open(IDeviceApplication deviceApplicationFile)
        {
            if (deviceApplicationFile == null)
            {
                throw new ArgumentNullException(nameof(deviceApplicationFile));
            }

            // Only the concrete Model.DeviceApplication exposes its LDA. Any other implementation
            // of the interface is rejected with ArgumentException instead of being read.
            if (!(deviceApplicationFile is Model.DeviceApplication lda))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(deviceApplicationFile));
            }

            // The static overload returns null when the LDA has no export list file, so callers of
            // this method must handle a null result.
            return Open(lda.Lda);
        }

        /// <summary>
        /// Adds device module information.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="slot"><see cref="ModuleSlot"/>.</param>
        /// <param name="encodedType">Encoded type of device module.</param>
        /// <param name="version">Version of device module.</param>
        public void AddDeviceModule(ILoaderConfiguration configurationFile, ModuleSlot slot, string encodedType, string version)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            // The same guard pair opens each public method. Null gives ArgumentNullException, and
            // a foreign implementation gives ArgumentException, because only
            // Model.LoaderConfiguration exposes the Document the method edits.
            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            // Both elements are looked up as direct children of the root. If either is missing, or
            // the document or root is null, the call does nothing and raises no error; unlike the
            // other setters, it does not create missing elements.
            if (configuration.Document?.DocumentElement?.SelectSingleNode(IdentElement) is XmlElement identElement
             && configuration.Document?.DocumentElement?.SelectSingleNode(VersionElement) is XmlElement versionElement)
            {
                string attributeName = null;
                // The slot decides one attribute name, which is then written on both elements. For
                // example, Memory with encoded type "A" and version "2" gives Ident
                // MemoryModule="A" and Version MemoryModule="2". Calling again for the same slot
                // overwrites both values.
                switch (slot)
                {
                    case ModuleSlot.Control: attributeName = ModuleSlot1Attribute; break;
                    case ModuleSlot.Two: attributeName = ModuleSlot2Attribute; break;
                    case ModuleSlot.Memory: attributeName = MemoryModuleAttribute; break;
                    case ModuleSlot.Safety: attributeName = SafetyModuleAttribute; break;
                }
                // Slot values not listed in the switch leave the name null, so nothing is written
                // for them.
                if (attributeName != null)
                {
                    identElement.SetAttribute(attributeName, encodedType);
                    versionElement.SetAttribute(attributeName, version);
                }
            }
        }

        /// <summary>
        /// Excludes motor parameter.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="value"><c>true</c> for motor parameters should be excluded and <c>false</c> otherwise</param>
        public void ExcludeMotorParameter(ILoaderConfiguration configurationFile, bool value)
        {
            // Passing true stores the attribute as "0" and false as "1"; SetExcludeParameter does
            // the inversion.
            SetExcludeParameter(configurationFile, value, MotorAttribute);
        }

        /// <summary>
        /// Methode to determine whether motor parameter should be excluded when the loader is applied.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <returns><c>true</c> for motor parameters should be excluded and <c>false</c> otherwise</returns>
        public bool AreMotorParameterExcluded(ILoaderConfiguration configurationFile)
        {
            // This is the reverse of the setter above. A missing root, ParamSet element or Motor
            // attribute reads as not excluded.
            return GetExcludeParameter(configurationFile, MotorAttribute);
        }

        /// <summary>
        /// Excludes communication parameter.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="value"><c>true</c> for communication parameters should be excluded and <c>false</c> otherwise</param>
        public void ExcludeCommunicationParameter(ILoaderConfiguration configurationFile, bool value)
        {
            SetExcludeParameter(configurationFile, value, CommunicationAttribute);
        }

        /// <summary>
        /// Methode to determine whether communication parameter should be excluded when the loader is applied.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <returns><c>true</c> for communication parameters should be excluded and <c>false</c> otherwise</returns>
        public bool AreCommunicationParameterExcluded(ILoaderConfiguration configurationFile)
        {
            return GetExcludeParameter(configurationFile, CommunicationAttribute);
        }

        /// <summary>
        /// Excludes Safety parameter.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="value"><c>true</c> for safety parameters should be excluded and <c>false</c> otherwise</param>
        public void ExcludeSafetyParameter(ILoaderConfiguration configurationFile, bool value)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            // GetRootElement creates a ProjectExportList root if the document is empty, so this
            // setter also works on a document with no root.
            XmlElement rootElement = GetRootElement(configuration.Document);

            // The indexer returns the first child element named SafeParam. Reusing it means
            // repeated calls update one element instead of adding duplicates.
            XmlElement safeParamElement = rootElement[SafeParamElement];
            if (safeParamElement == null)
            {
                safeParamElement = configuration.Document.CreateElement(SafeParamElement);
                rootElement.AppendChild(safeParamElement);
            }

            // The flag is inverted like the ParamSet flags: excluding writes Download="0" and
            // including writes Download="1". Nothing in this class reads the attribute back.
            safeParamElement.SetAttribute(DownloadAttribute, value ? @"0" : @"1");
        }

        /// <summary>
        /// Sets the application credit information.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="applicationCredit">Credit.</param>
        public void SetApplicationCredit(ILoaderConfiguration configurationFile, string applicationCredit)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            XmlElement rootElement = GetRootElement(configuration.Document);

            // Only one Application element is kept. It is created on first use, and later calls
            // overwrite its Credit attribute.
            XmlElement applicationElement = rootElement[ApplicationElement];
            if (applicationElement == null)
            {
                applicationElement = configuration.Document.CreateElement(ApplicationElement);
                rootElement.AppendChild(applicationElement);
            }

            applicationElement.SetAttribute(CreditAttribute, applicationCredit);
        }

        /// <summary>
        /// Adds Device Modul Safety file.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="fileName">Safety File name.</param>
        public void AddSafetyFile(ILoaderConfiguration configurationFile, string fileName)
        {
            // Without a transfer name, an existing entry for the same file keeps whatever
            // TransferName it already has.
            AddSafetyFile(configurationFile, fileName, null);
        }

        /// <summary>
        /// Adds Device Modul Safety file.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="fileName">Safety File name.</param>
        /// <param name="transferName">Transfer name of Safety File.</param>
        public void AddSafetyFile(ILoaderConfiguration configurationFile, string fileName, string transferName)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            XmlElement rootElement = GetRootElement(configuration.Document);

            XmlElement safetyElement = null;
            // There can be several Safety elements, one for each file name. A null fileName is
            // compared as the empty string, so it matches an entry whose Name is empty.
            foreach (XmlNode node in rootElement.SelectNodes(SafetyFileElement))
            {
                if (node is XmlElement element && element.HasAttribute(NameAttribute) && element.GetAttribute(NameAttribute) == (fileName ?? string.Empty))
                {
                    safetyElement = element;
                    break;
                }
            }
            // When no entry matches, a new Safety element carrying the given Name is appended at
            // the end of the root. Calling again with the same name reuses it rather than adding a
            // second one.
            if (safetyElement == null)
            {
                safetyElement = configuration.Document.CreateElement(SafetyFileElement);
                safetyElement.SetAttribute(NameAttribute, fileName);
                rootElement.AppendChild(safetyElement);
            }

            // A null or empty transferName leaves the attribute as it was, so this method can set
            // or replace TransferName but never remove it.
            if (!string.IsNullOrEmpty(transferName))
            {
                safetyElement.SetAttribute(TransferNameAttribute, transferName);
            }
        }

        /// <summary>
        /// Sets whether the DSP402 Loader password should be used.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="useLoaderPassword">if <c>true</c> the use password will be set to 1 otherwise 0.</param>
        public void SetUseLoaderPassword(ILoaderConfiguration configurationFile, bool useLoaderPassword)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            XmlElement rootElement = GetRootElement(configuration.Document);

            // Only one LoaderPwd element is kept, and it is created on first use like the other
            // single-instance elements.
            XmlElement loaderPwdElement = rootElement[LoaderPwdElement];
            if (loaderPwdElement == null)
            {
                loaderPwdElement = configuration.Document.CreateElement(LoaderPwdElement);
                rootElement.AppendChild(loaderPwdElement);
            }

            // This flag is not inverted, unlike the exclusion flags: true is written as "1" and
            // false as "0".
            loaderPwdElement.SetAttribute(IsUsedAttribute, useLoaderPassword ? @"1" : @"0");
        }

        /// <summary>
        /// Writes a proprietary device application to a stream.
        /// </summary>
        /// <param name="configurationFile">Configuration file.</param>
        /// <param name="stream">Stream where the loader configuration should be written to.</param>
        public void Write(ILoaderConfiguration configurationFile, Stream stream)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            // The whole document is serialized as it currently stands. This method does not close
            // or dispose the stream, so that stays with the caller.
            configuration.Document.Save(stream);
        }

        /// <summary>
        /// Returns null when GetFile finds nothing or the file does not exist. Otherwise it returns
        /// a new wrapper around the XML parsed from that file.
        /// </summary>
        internal static ILoaderConfiguration Open(LDA lda)
        {
            AbstractFile projectExportListFile = lda.GetFile(ProjectExportListFileName, FileArea.Offline);
            if (projectExportListFile != null && projectExportListFile.Exists)
            {
                // The stream is opened outside the try, so if OpenRead throws there is nothing to
                // close yet.
                Stream stream = projectExportListFile.OpenRead();
                XmlDocument xmlDocument;
                try
                {
                    xmlDocument = new XmlDocument();
                    xmlDocument.Load(stream);
                }
                finally
                {
                    // The stream is closed even when Load throws on malformed XML, and that
                    // exception then reaches the caller.
                    stream.Close();
                }
                return new Model.LoaderConfiguration(xmlDocument);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null configuration or one without a document; otherwise it returns
        /// the bytes that Save writes.
        /// </summary>
        internal static byte[] ToArray(Model.LoaderConfiguration loaderConfiguration)
        {
            if (loaderConfiguration == null || loaderConfiguration.Document == null)
            {
                return null;
            }

            MemoryStream stream = new MemoryStream();
            try
            {
                loaderConfiguration.Document.Save(stream);
                // The bytes are copied out before the finally block closes the memory stream.
                return stream.ToArray();
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Shared by the motor and communication setters, which write different attributes on the
        /// same ParamSet element. It creates the root and ParamSet when needed. For example,
        /// excluding motor and including communication gives ParamSet Motor="0" Communication="1".
        /// </summary>
        private void SetExcludeParameter(ILoaderConfiguration configurationFile, bool value, string excludeAttribute)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            XmlElement rootElement = GetRootElement(configuration.Document);

            XmlElement paramSetElement = rootElement[ParamSetElement];
            if (paramSetElement == null)
            {
                paramSetElement = configuration.Document.CreateElement(ParamSetElement);
                rootElement.AppendChild(paramSetElement);
            }

            paramSetElement.SetAttribute(excludeAttribute, value ? @"0" : @"1");
        }

        /// <summary>
        /// Reads the flag without creating anything. It returns true only when the attribute is
        /// exactly "0". A missing root or ParamSet returns false, and so does a missing attribute,
        /// since GetAttribute then returns an empty string.
        /// </summary>
        private bool GetExcludeParameter(ILoaderConfiguration configurationFile, string excludeAttribute)
        {
            if (configurationFile == null)
            {
                throw new ArgumentNullException(nameof(configurationFile));
            }

            if (!(configurationFile is Model.LoaderConfiguration configuration))
            {
                throw new ArgumentException(Resources.ArgumentInvalidType, nameof(configurationFile));
            }

            XmlElement rootElement = configuration.Document.DocumentElement;
            if (rootElement == null)
            {
                return false;
            }

            XmlElement paramSetElement = rootElement[ParamSetElement];
            if (paramSetElement == null)
            {
                return false;
            }
            return paramSetElement.GetAttribute(excludeAttribute) == @"0";
        }

        /// <summary>
        /// Makes sure a root element exists so that the setters can append children to an empty
        /// document. An existing root is returned as it is, whatever its name.
        /// </summary>
        private XmlElement GetRootElement(XmlDocument document)
        {
            XmlElement rootElement = document.DocumentElement;
            if (rootElement == null)
            {
                rootElement = document.CreateElement(ProjectExportListElement);
                document.AppendChild(rootElement);
            }
            return rootElement;
        }
    }
}
