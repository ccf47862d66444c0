/*
 * Makes sure a device with a fixed type, id and version exists in the device repository, and
 * generates its description when it is missing. An embedded XML template is run through an
 * embedded XSLT, with the library placeholder path passed as a parameter. The output is then
 * patched so two resource settings name their Implementation variants, and the final XML is
 * imported into the repository. The device identification is created lazily and cached in a static
 * field, which UninstallDevice clears. Generation failures are swallowed, leaving the device
 * absent.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    class VisuConverterDevice
    {
        /// <summary>
        /// Together these three values form the identification used both to look the device up and
        /// to remove it.
        /// </summary>
        internal const int TYPE = 4097;
        internal const string ID = "0000 0004";
        internal const string VERSION = "3.5.17.0";

        /// <summary>
        /// Filled on first read of DeviceIdentification and reset to null by UninstallDevice.
        /// </summary>
        private static IDeviceIdentification _deviceIdentification;

        private const IRepositorySource _deviceRepo = null;

        /// <summary>
        /// Private; all members are static.
        /// </summary>
        private VisuConverterDevice()
        {
        }

        public static IDeviceIdentification DeviceIdentification
        {
            get
            {
                // Created once and reused until UninstallDevice clears it.
                if(null == _deviceIdentification)
                {
                    _deviceIdentification = APEnvironment.DeviceRepository.CreateDeviceIdentification(TYPE, ID, VERSION);
                }

                return _deviceIdentification;
            }
        }

        private static void GenerateAndInstallDevice(string stLibraryPlaceholderPath)
        {
            // A null path falls back to Placeholder.xml under the template folder; if that file is
            // absent, nothing is generated and the device stays missing.
            if(null == stLibraryPlaceholderPath)
            {
                stLibraryPlaceholderPath = GetPlaceholderXmlPath();
            }

            if(!AuthFile.Exists(stLibraryPlaceholderPath))
            {
                return;
            }

            Stream templateXmlStream = null;
            Stream trafoStream = null;
            MemoryStream tmpStream = null;
            try
            {
                // Load resources
                Assembly a = Assembly.GetAssembly(typeof(VisuConverterDevice));
                // Both resources are read from this assembly by full manifest name; a mismatched
                // name gives a null stream, so XmlReader.Create throws and the catch below
                // swallows it.
                templateXmlStream = a.GetManifestResourceStream(@"PELTELOR.ElreVia.VisualElemRepository.Resources.visucodegenerator_template.xml");
                trafoStream = a.GetManifestResourceStream(@"PELTELOR.ElreVia.VisualElemRepository.Resources.visucodegenerator.xslt");

                // Prepare transform
                var oSettings = new XsltSettings(true, false);
                var oTrafo = new XslCompiledTransform(true);
                using(XmlReader trafo = XmlReader.Create(trafoStream))
                {
                    oTrafo.Load(trafo, oSettings, new XmlUrlResolver());

                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    writerSettings.Indent = true;
                    writerSettings.NamespaceHandling = NamespaceHandling.OmitDuplicates;

                    using(XmlReader input = XmlReader.Create(templateXmlStream))
                    {
                        // First transformation: Replace values from visu template
                        tmpStream = new MemoryStream();
                        using(XmlWriter output = XmlWriter.Create(new StreamWriter(tmpStream), writerSettings))
                        {
                            XsltArgumentList arguments = new XsltArgumentList();
                            // The stylesheet receives the path as parameter placeholderpath in the
                            // empty namespace.
                            arguments.AddParam("placeholderpath", "", stLibraryPlaceholderPath);
                            oTrafo.Transform(input, arguments, output);
                        }

                        using(var deviceDescriptionStream = new MemoryStream())
                        {
                            // The transformed XML in tmpStream is patched into
                            // deviceDescriptionStream; tmpStream is set to null right after, so
                            // the finally block no longer disposes it.
                            AdjustLibraryPlaceholderToRemoveNotImplementedByDevice(tmpStream, deviceDescriptionStream);
                            tmpStream = null;
                            // The patch step leaves the output positioned at its end, so it is
                            // rewound before import reads it.
                            deviceDescriptionStream.Seek(0, SeekOrigin.Begin);
                            APEnvironment.DeviceRepository.ImportDevice(deviceDescriptionStream, null, String.Empty);
                        }
                    }
                }
            }
            catch(Exception)
            {
                // no log possible
            }
            finally
            {
                // The resource streams, and tmpStream if still held, are closed whether or not
                // generation succeeded.
                if(null != templateXmlStream)
                {
                    templateXmlStream.Close();
                }

                if(null != trafoStream)
                {
                    trafoStream.Close();
                }

                if(null != tmpStream)
                {
                    tmpStream.Dispose();
                }
            }
        }

        /// <summary>
        /// The template folder comes from the OEM customization FileCommands/TemplateFolder when
        /// set, otherwise Templates under the component root folder; the file is
        /// Library_Template/Placeholder.xml inside it.
        /// </summary>
        private static string GetPlaceholderXmlPath()
        {
            string stFileCommandsSettingsPath;
            if(APEnvironment.Engine.OEMCustomization.HasValue(@"FileCommands", @"TemplateFolder"))
            {
                stFileCommandsSettingsPath = APEnvironment.Engine.OEMCustomization.GetStringValue(@"FileCommands", @"TemplateFolder");
            }
            else
            {
                stFileCommandsSettingsPath = Path.Combine(ComponentManager.Singleton.RootFolder, "Templates");
            }

            return Path.Combine(stFileCommandsSettingsPath, @"Library_Template", "Placeholder.xml");
        }

        /// <summary>
        /// For each listed resource whose plain setting and "&lt;name&gt; Implementation" setting
        /// both have a value node, the Implementation value becomes the plain value with every
        /// occurrence of the name replaced, e.g. "CmpEventMgr" becomes "CmpEventMgr
        /// Implementation". A resource with either node missing is left unchanged.
        /// </summary>
        private static void AdjustLibraryPlaceholderToRemoveNotImplementedByDevice(MemoryStream input, MemoryStream output)
        {
            // these resources are not implemented in general, but are stated in template
            string[] aResourcesToRemove = new[] { "CmpEventMgr", "SysSem" };
            using(XmlWriter xtw = XmlWriter.Create(new StreamWriter(output)))
            {
                input.Seek(0, SeekOrigin.Begin);

                var xmlDocument = new XmlDocument();
                xmlDocument.Load(input);

                var namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                // The ts prefix binds the TargetSettings schema namespace that the setting and
                // value elements use, without which the XPath queries find nothing.
                namespaceManager.AddNamespace("ts", "http://www.3s-software.com/schemas/TargetSettings-0.1.xsd");
                foreach(var resourceName in aResourcesToRemove)
                {
                    var settingValueNode = xmlDocument.SelectSingleNode(string.Format("//ts:setting[@name=\"{0}\"]/ts:value", resourceName), namespaceManager);
                    var settingImplementationValueNode = xmlDocument.SelectSingleNode(string.Format("//ts:setting[@name=\"{0} Implementation\"]/ts:value", resourceName), namespaceManager);
                    if(null != settingValueNode && null != settingImplementationValueNode)
                    {
                        settingImplementationValueNode.InnerXml = settingValueNode.InnerXml.Replace(resourceName, string.Format("{0} Implementation", resourceName));
                    }
                }

                // save resulting xml to new stream
                xmlDocument.Save(xtw);
            }

            // Only the input is rewound here; the output stays at its end, so the caller must seek
            // it before reading.
            input.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Generates and installs only when the repository lacks the device; a failed generation
        /// leaves it missing, so the next call tries again.
        /// </summary>
        internal static void AssureDeviceIsAvailable(string stLibraryPlaceholderPath)
        {
            if(null == APEnvironment.DeviceRepository.GetDevice(VisuConverterDevice.DeviceIdentification))
            {
                VisuConverterDevice.GenerateAndInstallDevice(stLibraryPlaceholderPath);
            }
        }

        /// <summary>
        /// Removes the device only when present, and clears the cached identification so the next
        /// access creates it anew.
        /// </summary>
        internal static void UninstallDevice()
        {
            IDeviceRepository repository = APEnvironment.DeviceRepository;
            PELTELOR.ElreVia.DeviceObject.IRepositorySource source = null;
            if(null != repository.GetDevice(DeviceIdentification))
            {
                repository.RemoveDevice(DeviceIdentification, source);
                _deviceIdentification = null;
            }
        }
    }
}
