/*
 * Serves the monitor-window parameter list of each device and moves it to and from an XML file.
 * Get and set calls pass through the device's shared MonitorDataElement, and each change raises
 * MonitorParametersChanged. Export writes a MonitorConfiguration root with a FileInfo header and
 * one MonitorSetting per parameter, built by ToXml and CreateXmlAttribute. Import reads the
 * MonitorSetting elements back through SelectMonitorWindows and GetParameter, keeps up to eight
 * matching device parameters, stores them and then raises both events. The element and attribute
 * names are shared constants, so export and import agree on one layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Lanrovel.Engineering;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Model;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.MonitorWindowManager.Properties;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.MonitorWindowManager
{
    /// <summary>
    /// Provides methods for management of monitor windows.
    /// </summary>
    [Component]
    public class MonitorWindowManagerImplementation : IMonitorWindowManager
    {
        /// <summary>
        /// Root element name represents xml structure to Monitor configuration.
        /// </summary>
        private const string RootElementName = "MonitorConfiguration";

        /// <summary>
        /// Root element name represents xml structure to version of Monitor configuration.
        /// </summary>
        private const string FileInfoElementName = "FileInfo";

        /// <summary>
        /// Attribute name represents xml structure to version of Monitor configuration.
        /// </summary>
        private const string VersionAttributeName = "Version";

        /// <summary>
        /// Attribute name represents xml structure to lastChange of Monitor configuration.
        /// </summary>
        private const string LastChangeAttributeName = "LastChange";

        /// <summary>
        /// Element name represents xml structure to MonitorSetting.
        /// </summary>
        private const string MonitorSettingsElementName = "MonitorSetting";

        /// <summary>
        /// Element name represents xml structure to Position.
        /// </summary>
        private const string PositionElementName = "Position";

        /// <summary>
        /// Attribute name represents xml structure to X.
        /// </summary>
        private const string PositionXAttributeName = "X";

        /// <summary>
        /// Attribute name represents xml structure to Y.
        /// </summary>
        private const string PositionYAttributeName = "Y";

        /// <summary>
        /// Element name represents xml structure to Parameter.
        /// </summary>
        private const string ParameterElementName = "Parameter";

        /// <summary>
        /// Attribute name represents xml structure to Code of Parameter.
        /// </summary>
        private const string CodeAttributeName = "Code";

        /// <summary>
        /// Attribute name represents xml structure to Subcode of Parameter.
        /// </summary>
        private const string SubcodeAttributeName = "Subcode";

        /// <summary>
        /// Element name represents xml structure to DisplayName of Parameter.
        /// </summary>
        private const string NameElementName = "Name";

        /// <summary>
        /// Element name represents xml structure to DisplayMode.
        /// </summary>
        private const string DisplayModeElementName = "DisplayMode";

        /// <summary>
        /// Element name represents xml structure to Display.
        /// </summary>
        private const string DisplayElementName = "Display";

        /// <summary>
        /// Represents default display mode of monitor configuration.
        /// </summary>
        private const string DisplayMode = "Text";

        /// <summary>
        /// Represents default display of monitor configuration.
        /// </summary>
        private const string Display = "Current";

        /// <summary>
        /// The Y-value to write in xml
        /// </summary>
        private const string PositionYAttributeValue = "0";

        /// <summary>
        /// Represent supported file format version for monitor configuration file.
        /// </summary>
        private const string fileFormatVersion = "1.0";

        /// <summary>
        /// Internal tracing object.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorWindowManagerImplementation"/> class.
        /// </summary>
        public MonitorWindowManagerImplementation()
        {
            // The tracing object is bound to this instance and brackets the public get and set
            // calls with EnterService and LeaveService.
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <inheritdoc/>
        public Lanrovel.Engineering.ReadOnlyCollection<IParameter> GetMonitorParameters(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The list comes from the device's shared MonitorDataElement, so the first call for a
            // device loads the defaults from its description.
            IEnumerable<IParameter> result = MonitorDataElement.GetInstance(device).GetParameters(device);
            this.tracing.LeaveService(result);
            return new Lanrovel.Engineering.ReadOnlyCollection<IParameter>(result);
        }

        /// <inheritdoc/>
        public void SetMonitorParameters(IDevice device, Lanrovel.Engineering.ReadOnlyCollection<IParameter> parameters)
        {
            this.tracing.EnterService(device, parameters);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Storing takes effect only once the element's list has been loaded by an earlier get.
            // The changed event is raised afterwards either way, and it carries only the device.
            MonitorDataElement.GetInstance(device).StoreParameters(parameters);
            this.MonitorParametersChanged?.Invoke(this, new DeviceEventArgs(device));
            this.tracing.LeaveService();
        }

        /// <inheritdoc/>
        public event System.EventHandler<DeviceEventArgs> MonitorParametersChanged;

        /// <inheritdoc/>
        public void ExportMonitorConfiguration(string filePath, IDevice device)
        {
            // This read happens before the try block, so a null device throws
            // ArgumentNullException to the caller instead of being swallowed by the catch below.
            Lanrovel.Engineering.ReadOnlyCollection<IParameter> parameters = this.GetMonitorParameters(device);
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    // Any existing file is removed before the new document is built. If a later
                    // step fails, the old file is already gone.
                    fileInfo.Delete();
                }

                XmlDocument doc = new XmlDocument();
                XmlNode root = doc.CreateElement(MonitorWindowManagerImplementation.RootElementName);
                doc.AppendChild(root);

                XmlNode fileInfoNode = doc.CreateElement(MonitorWindowManagerImplementation.FileInfoElementName);
                XmlAttribute fileVersionAttribute = doc.CreateAttribute(MonitorWindowManagerImplementation.VersionAttributeName);
                fileVersionAttribute.Value = MonitorWindowManagerImplementation.fileFormatVersion;

                // FileInfo carries the format version "1.0" and the local time of export,
                // formatted with the invariant format info.
                if (fileInfoNode.Attributes is not null)
                {
                    fileInfoNode.Attributes.Append(fileVersionAttribute);

                    XmlAttribute lastChangeAttribute = doc.CreateAttribute(MonitorWindowManagerImplementation.LastChangeAttributeName);
                    lastChangeAttribute.Value = DateTime.Now.ToString(DateTimeFormatInfo.InvariantInfo);
                    fileInfoNode.Attributes.Append(lastChangeAttribute);
                }

                root.AppendChild(fileInfoNode);

                // nodeCount becomes each monitor's X position. The first non-null parameter gets
                // X=0, the second X=1, and so on, and null entries are skipped without using up a
                // position.
                int nodeCount = 0;
                foreach (IParameter parameter in parameters)
                {
                    if (parameter != null)
                    {
                        XmlNode node = MonitorWindowManagerImplementation.ToXml(doc, parameter, nodeCount);
                        nodeCount++;
                        if (node is not null)
                        {
                            root.AppendChild(node);
                        }
                    }
                }

                // Nothing reaches disk until every monitor has been added to the in-memory
                // document.
                doc.Save(filePath);
            }
            catch (UnauthorizedAccessException)
            {
                // Access errors are rethrown with a fixed message and without the original
                // details. Any other exception is caught by the next handler and ignored, so the
                // caller sees no error and may find no file.
                throw new UnauthorizedAccessException("Unauthorized exception.");
            }
            catch (Exception)
            {
                // ignored.
            }
        }

        /// <summary>
        /// Serializes a IParameter to XmlNode
        /// </summary>
        /// <param name="doc">Document object to create elements and attributes</param>
        /// <param name="parameter">Parameter to serialize</param>
        /// <param name="nodeCount">Counts serialized monitors.</param>
        /// <returns>XmlNode with serialized Parameter</returns>
        private static XmlNode ToXml(XmlDocument doc, IParameter parameter, int nodeCount)
        {
            if (parameter == null)
            {
                return null;
            }

            XmlElement monitorSettingElement = doc.CreateElement(MonitorWindowManagerImplementation.MonitorSettingsElementName);

            XmlElement positionElement = doc.CreateElement(MonitorWindowManagerImplementation.PositionElementName);
            // X takes the running index from the export loop, while Y is the constant "0" for
            // every monitor.
            positionElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.PositionXAttributeName, nodeCount));
            positionElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.PositionYAttributeName, MonitorWindowManagerImplementation.PositionYAttributeValue));
            monitorSettingElement.AppendChild(positionElement);

            // Both identifier kinds go into one Parameter element with Code and Subcode
            // attributes. For an IndexId, Index goes into Code and SubIndex into Subcode, so
            // import can read either kind from the same attributes. An identifier of any other
            // type writes no Parameter element.
            if (parameter.Id is CodeId codeId)
            {
                XmlElement codeElement = doc.CreateElement(MonitorWindowManagerImplementation.ParameterElementName);
                codeElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.CodeAttributeName, codeId.Code));
                codeElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.SubcodeAttributeName, codeId.SubCode));
                monitorSettingElement.AppendChild(codeElement);
            }
            else if (parameter.Id is IndexId indexId)
            {
                XmlElement indexElement = doc.CreateElement(MonitorWindowManagerImplementation.ParameterElementName);
                indexElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.CodeAttributeName, indexId.Index));
                indexElement.Attributes.Append(MonitorWindowManagerImplementation.CreateXmlAttribute(doc, MonitorWindowManagerImplementation.SubcodeAttributeName, indexId.SubIndex));
                monitorSettingElement.AppendChild(indexElement);
            }

            // The Name element appears only when FullName is non-empty. It holds DisplayName in a
            // CDATA section, so characters such as < and & are written without escaping.
            if (!string.IsNullOrEmpty(parameter.FullName))
            {
                XmlElement fullNameElement = doc.CreateElement(MonitorWindowManagerImplementation.NameElementName);
                XmlCDataSection cData = doc.CreateCDataSection(parameter.DisplayName);
                fullNameElement.AppendChild(cData);
                monitorSettingElement.AppendChild(fullNameElement);
            }

            // DisplayMode and Display always carry "Text" and "Current", and import rejects any
            // MonitorSetting whose values differ from these.
            XmlElement displayModeElement = doc.CreateElement(MonitorWindowManagerImplementation.DisplayModeElementName);
            displayModeElement.InnerText = MonitorWindowManagerImplementation.DisplayMode;
            monitorSettingElement.AppendChild(displayModeElement);

            XmlElement displayElement = doc.CreateElement(MonitorWindowManagerImplementation.DisplayElementName);
            displayElement.InnerText = MonitorWindowManagerImplementation.Display;
            monitorSettingElement.AppendChild(displayElement);
            return monitorSettingElement;
        }

        /// <summary>
        /// Creates the XML attributie for the given object.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="value">The value of the attribute</param>
        /// <returns>new XmlAttribute</returns>
        private static XmlAttribute CreateXmlAttribute(XmlDocument doc, string attributeName, object value)
        {
            XmlAttribute indexAttribute = doc.CreateAttribute(attributeName);
            // Taking an object lets this one helper write the int positions, codes and subcodes as
            // well as the string Y value.
            indexAttribute.Value = Convert.ToString(value, CultureSettings.InvariantSettings);
            return indexAttribute;
        }

        /// <inheritdoc/>
        public bool ImportMonitorConfiguration(string filePath, IDevice device)
        {
            // Starts true and turns false when any MonitorSetting read before the loop ends cannot
            // be matched. The valid settings are still applied.
            bool result = true;

            if (string.IsNullOrEmpty(filePath))
            {
                // An empty path is also reported as ArgumentNullException, not only a null one.
                throw new ArgumentNullException(nameof(filePath));
            }

            if (!File.Exists(filePath))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.FileNotExists, filePath), nameof(filePath));
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to.
            doc.XmlResolver = null;
            // Malformed XML makes Load throw XmlException, which is not caught here.
            doc.Load(filePath);

            if (doc.DocumentElement == null)
            {
                return false;
            }

            // Only MonitorSetting elements directly under the root are read. The FileInfo element
            // and its version are not checked.
            IEnumerable<XmlNode> xmlNodes = MonitorWindowManagerImplementation.SelectMonitorWindows(doc);
            if (xmlNodes == null)
            {
                return false;
            }

            Collection<IParameter> parameters = new Collection<IParameter>();
            foreach (XmlNode node in xmlNodes)
            {
                IParameter parameter = this.GetParameter(node, device);

                if (parameter != null)
                {
                    parameters.Add(parameter);
                    // At most eight parameters are kept. With ten valid settings, the loop stops
                    // after the eighth, and the remaining nodes are never read, so an invalid one
                    // among them cannot turn the result false.
                    if (parameters.Count == 8)
                    {
                        break;
                    }
                }
                else
                {
                    // A rejected node only marks the result, and the loop goes on to the next
                    // node.
                    result = false;
                }
            }

            // When no setting matched, the stored list is left as it was and neither event is
            // raised.
            if (parameters.Count > 0)
            {
                // As with SetMonitorParameters, storing takes effect only once the element has
                // loaded its list, but both events still fire.
                MonitorDataElement.GetInstance(device).StoreParameters(parameters);
                this.MonitorParametersChanged?.Invoke(this, new DeviceEventArgs(device));
                // MonitorParametersChanged is raised first, then UpdateMonitorWindow with the
                // imported parameters.
                this.UpdateMonitorWindow?.Invoke(this, new UpdateMonitorEventArgs(parameters));
            }

            return result;
        }

        /// <summary>
        /// Gets the parameter from XML node.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        /// <param name="device">The device.</param>
        /// <returns>Parameter from xml.</returns>
        private IParameter GetParameter(XmlNode xmlNode, IDevice device)
        {
            // The indexer returns the first child element named Parameter. A MonitorSetting
            // without one cannot be mapped and yields null.
            XmlNode parameterNode = xmlNode[ParameterElementName];
            if (parameterNode == null || parameterNode.Attributes == null)
            {
                return null;
            }

            int code = 0;
            // A missing Code attribute leaves code at 0, while one that is present but not
            // numeric, such as "x1", rejects the whole node. Subcode follows the same rule.
            if (parameterNode.Attributes[CodeAttributeName] != null && !int.TryParse(parameterNode.Attributes[CodeAttributeName].Value, out code))
            {
                return null;
            }

            int subCode = 0;
            if (parameterNode.Attributes[SubcodeAttributeName] != null && !int.TryParse(parameterNode.Attributes[SubcodeAttributeName].Value, out subCode))
            {
                return null;
            }

            // A missing DisplayMode or Display element is accepted; only a value other than "Text"
            // or "Current" rejects the node.
            XmlNode displayModeNode = xmlNode[DisplayModeElementName];
            if (displayModeNode != null && displayModeNode.InnerText != DisplayMode)
            {
                return null;
            }

            XmlNode displayNode = xmlNode[DisplayElementName];
            if (displayNode != null && displayNode.InnerText != Display)
            {
                return null;
            }

            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            // The identifier type is chosen from the device's first parameter. A code-based device
            // gets CodeId(code, subCode), and any other device gets IndexId(code, subCode), so
            // Code=5 Subcode=2 maps to index 5, subindex 2 on an index device.
            if (parameterManager.GetParameters(device).FirstOrDefault() is ICodeParameter)
            {
                return parameterManager.GetParameter(device, new CodeId(code, subCode));
            }

            return parameterManager.GetParameter(device, new IndexId(code, subCode));
        }

        /// <summary>
        /// Selects only supported monitor windows in the whole document.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <returns>Collection of supported monitor windows.</returns>
        public static IEnumerable<XmlNode> SelectMonitorWindows(XmlDocument doc)
        {
            // Returns an empty collection rather than null when the document has no root or no
            // matching nodes.
            Collection<XmlNode> nodes = new Collection<XmlNode>();

            if (doc.DocumentElement == null)
            {
                return nodes;
            }

            // The name is evaluated relative to the root element, so only its direct
            // MonitorSetting children are found, in document order.
            XmlNodeList monitorWindows = doc.DocumentElement.SelectNodes(MonitorSettingsElementName);
            if (monitorWindows == null)
            {
                return nodes;
            }

            foreach (XmlNode node in monitorWindows)
            {
                // Copying into a Collection exposes the untyped XmlNodeList as an
                // IEnumerable<XmlNode>.
                nodes.Add(node);
            }

            return nodes;
        }

        /// <inheritdoc/>
        public event System.EventHandler<UpdateMonitorEventArgs> UpdateMonitorWindow;
    }
}
