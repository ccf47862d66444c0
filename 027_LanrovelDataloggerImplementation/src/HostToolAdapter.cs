#region using directives

using Captures = Lanrovel.Datalogger.Implementations.Adapters.HelperClasses.Capture;
using Collections = System.Collections;
using ComponentModel = System.ComponentModel;
using Engineering = Lanrovel.Engineering;
using Gui = Lanrovel.Gui;
using Io = System.IO;
using Platform = System.Text.RegularExpressions;
using ProjectManager = Lanrovel.Model.ProjectManager;
using Windows = System.Windows.Forms;
using Xml = System.Xml;


#endregion

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Provides the host tool adapter
    /// </summary>
    public class HostToolAdapter : Adapter, Lanrovel.Engineering.DataLogger.Contracts.Adapters.IHostToolAdapter
    {
        private Engineering.ParameterMenu.Contracts.Services.IParameterMenu parameterMenu;

        /// <summary>
        /// Occurs when [saving solution/project].
        /// </summary>
        public event ComponentModel.CancelEventHandler SavingSolution;

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        /// <value>The parent form.</value>
        public Windows.Form ParentForm
        {
        	get
            {
                // Gives null when the host's main object is not a Windows Form.
                return Engineering.SystemManager.Main as Windows.Form;
            }
        }

        /// <summary>
        /// Gets the big font.
        /// </summary>
        /// <value>The big font.</value>
        public System.Drawing.Font BigFont
        {
            get
            {
                // Each get creates a new Font. The caller owns it and should dispose it.
                return new System.Drawing.Font("Times New Roman", 13);
            }
        }

        /// <summary>
        /// Gets the font.
        /// </summary>
        /// <value>The font.</value>
        public System.Drawing.Font SmallFont
        {
            get
            {
                // Each get creates a new Font. The caller owns it and should dispose it.
                return new System.Drawing.Font("Times New Roman", 10);
            }
        }

        /// <summary>
        /// Gets hierarchical order of the components for the datalogger feature.
        /// </summary>
        /// <value>The XmlDocument holding the component hierarchy.</value>
        public Xml.XmlDocument GetComponentHierarchy
        {
            get
            {
                Xml.XmlDocument result = null;
                AutomationEntityImage aa = Session.Context as AutomationEntityImage;
                // Returns null when the session context is not an AutomationEntityImage. It also
                // returns null when the context holds no project elements. Callers must handle a
                // null document.
                if (aa != null)
                {
                    Engineering.ReadOnlyCollection<ProjectManager.IProjectElement> projectElements = (Engineering.ReadOnlyCollection<ProjectManager.IProjectElement>)aa.AutomationObject;
                    Engineering.ReadOnlyCollection<ProjectManager.IProjectElement> selectedDevices = Utility.SelectedDevices;
                    if (projectElements != null && projectElements.Count > 0)
                    {
                        result = new Xml.XmlDocument();
                        // The root node carries the same attribute set as the device nodes, except
                        // devicetype, so readers can treat every node the same way. Its display
                        // name "All Devices" is the name GetComponentImage recognises.
                        Xml.XmlNode root = result.CreateNode(Xml.XmlNodeType.Element, "Component", "");

                        Xml.XmlAttribute xmlAttribute = result.CreateAttribute("displayname");
                        xmlAttribute.Value = "All Devices";
                        root.Attributes.Append(xmlAttribute);

                        xmlAttribute = result.CreateAttribute("systemname");
                        xmlAttribute.Value = string.Empty;
                        root.Attributes.Append(xmlAttribute);

                        xmlAttribute = result.CreateAttribute("type");
                        xmlAttribute.Value = string.Empty;
                        root.Attributes.Append(xmlAttribute);

                        xmlAttribute = result.CreateAttribute("isdevice");
                        xmlAttribute.Value = "False";
                        root.Attributes.Append(xmlAttribute);

                        xmlAttribute = result.CreateAttribute("deviceidentity");
                        xmlAttribute.Value = string.Empty;
                        root.Attributes.Append(xmlAttribute);

                        xmlAttribute = result.CreateAttribute("isdeviceselected");
                        xmlAttribute.Value = "False";
                        root.Attributes.Append(xmlAttribute);

                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.DeviceIdentity));
                        System.IO.StringWriter writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);

                        Collections::Generic.List<ProjectManager.IProjectElement> devices = new Collections::Generic.List<ProjectManager.IProjectElement>();
                        foreach (ProjectManager.IProjectElement projectElement in projectElements)
                        {
                            // Only IDevice elements become children. Any other project element is
                            // silently left out of the tree.
                            if (projectElement is Model.Device.IDevice)
                            {
                                devices.Add(projectElement);
                            }
                        }
                        // Sorting before the nodes are built makes the child order follow
                        // DeviceComparer, not the project's element order.
                        devices.Sort(new HelperClasses.DeviceComparer());
                        for (int index = 0; index < devices.Count; index++)
                        {
                            if (devices[index] is Model.Device.IDevice)
                            {
                                Model.Device.IDevice device = (Model.Device.IDevice)devices[index];
                                Xml.XmlNode node = result.CreateNode(Xml.XmlNodeType.Element, "Component", "");
                                xmlAttribute = result.CreateAttribute("displayname");
                                xmlAttribute.Value = Utility.GetDeviceFullName(device);
                                node.Attributes.Append(xmlAttribute);
                                xmlAttribute = result.CreateAttribute("systemname");
                                xmlAttribute.Value = device.SystemName;
                                node.Attributes.Append(xmlAttribute);
                                xmlAttribute = result.CreateAttribute("type");
                                xmlAttribute.Value = "Device";
                                node.Attributes.Append(xmlAttribute);
                                xmlAttribute = result.CreateAttribute("isdevice");
                                xmlAttribute.Value = "True";
                                node.Attributes.Append(xmlAttribute);
                                xmlAttribute = result.CreateAttribute("devicetype");
                                // The devicetype attribute holds the HasCodeParameter result as
                                // "True" or "False", not a device type name. Only device nodes
                                // carry it; the root node does not.
                                Engineering::ParameterMenu.Contracts.Model.IMenuDescription desc = ParameterMenu.GetParameterMenu(device);
                                xmlAttribute.Value = ControllerAdapter.HasCodeParameter(desc, device, ParameterMenu).ToString();
                                node.Attributes.Append(xmlAttribute);
                                // A fresh writer is needed for each device. Reusing one writer
                                // would append every earlier identity to this device's attribute.
                                writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
                                // The device identity is stored as serialized XML text inside an
                                // attribute. Consumers must deserialize it with the same
                                // DeviceIdentity type.
                                serializer.Serialize(writer, Utility.GetDeviceIdentityFromDevice(device));
                                xmlAttribute = result.CreateAttribute("deviceidentity");
                                xmlAttribute.Value = writer.ToString();
                                node.Attributes.Append(xmlAttribute);
                                xmlAttribute = result.CreateAttribute("isdeviceselected");
                                // Selection is decided by membership in Utility.SelectedDevices. A
                                // device that is not in that collection is written as "False".
                                if (selectedDevices.Contains(devices[index]))
                                {
                                    xmlAttribute.Value = "True";
                                }
                                else
                                {
                                    xmlAttribute.Value = "False";
                                }
                                node.Attributes.Append(xmlAttribute);
                                root.AppendChild(node);
                            }
                        }
                        // The root is attached only after all of its children are built, so the
                        // document always has a single root element.
                        result.AppendChild(root);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a values representing whether the calling host allows to load or save a project. False is returned by default.
        /// </summary>
        /// <value><c>true</c> if this instance is project feature supported; otherwise, <c>false</c>.</value>
        public bool IsProjectFeatureSupported
        {
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [parameter list view show tree view].
        /// </summary>
        /// <value><c>true</c> if [parameter list view show tree view]; otherwise, <c>false</c>.</value>
        public bool ParameterListViewShowTreeView
        {
            get
            {
                return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets or sets the Parameter Menu.
        /// </summary>
        /// <value>The Parameter Menu.</value>
        public Engineering::ParameterMenu.Contracts.Services.IParameterMenu ParameterMenu
        {
            get
            {
                // The service is looked up on first use only. A value assigned through the setter
                // takes precedence over the lookup and is never replaced.
                if (parameterMenu == null)
                {
                    parameterMenu = Engineering.SystemManager.GetService<Engineering.ParameterMenu.Contracts.Services.IParameterMenu>();
                }
                return parameterMenu;
            }
            set
            {
                parameterMenu = value;
            }
        }

        /// <summary>
        /// Saves the data set XML to file.
        /// </summary>
        /// <param name="xmlDataSet">The XML data set.</param>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="comments">The comments.</param>
        public void SaveDataSetXmlToFile(string xmlDataSet, string directoryPath, string comments)
        {
            CreateXmlFile(xmlDataSet, directoryPath, comments);
        }

        /// <summary>
        /// Deletes the data logger directory from project.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="groupName">Name of the group.</param>
        public void DeleteDataLoggerDirectoryFromProject(string displayName, string groupName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Prints the document frame.
        /// </summary>
        /// <param name="rectF">The rect F.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="pages"></param>
        /// <param name="footerName"></param>
        /// <returns></returns>
        ///<exception cref="NotImplementedException"/>
        public System.Drawing.RectangleF PrintDocumentFrame(System.Drawing.RectangleF rectF, System.Drawing.Graphics graphics, string pages, string footerName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the graph bitmap.
        /// </summary>
        /// <param name="graphControl">The graph control.</param>
        /// <param name="client"></param>
        /// <param name="under"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetGraphBitmap(Windows.Control graphControl, bool client, bool under)
        {
            // The client and under flags are passed through unchanged to the capture helper.
            return Captures.Control(graphControl, client, under);
        }

        /// <summary>
        /// Gets the component image.
        /// </summary>
        /// <param name="deviceIdentity">The device identity.</param>
        /// <param name="componentName">Name of the component.</param>
        /// <returns></returns>
        public System.Drawing.Image GetComponentImage(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDeviceIdentity deviceIdentity, string componentName)
        {
            // A blank 16x16 bitmap is the fallback. It is returned when the name is not "all
            // devices" and no device can be resolved.
            System.Drawing.Image image = new System.Drawing.Bitmap(16, 16);
            // The comparison uses the invariant culture, so "All Devices" matches in any letter
            // case, whatever the current culture is.
            if (componentName.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "all devices")
            {
                // The as-cast gives null when the resource is missing or is not an Image.
                image = Adapters.Properties.Resources.ResourceManager.GetObject("Project") as System.Drawing.Image;
            }
            // A resolved device icon takes precedence over the project image, even when the name
            // is "all devices".
            if (deviceIdentity != null)
            {
                // The last argument is false, as in GetDeviceFullName, so both methods resolve
                // devices the same way.
                Model.Device.IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceIdentity, false); 
                if (device != null)
                {
                    image = Gui.Common.Icons.GetIcon(device);
                }
            }
            return image;
        }

        /// <summary>
        /// Gets the variable image list.
        /// </summary>
        /// <value>The variable image list.</value>
        public Windows.ImageList GetVariableImageList
        {
            get
            {
                // Each get creates a new ImageList from the stored image stream. The caller owns
                // it.
                return new System.Windows.Forms.ImageList { ImageStream = Adapters.Properties.Resources.ResourceManager.GetObject("imageList.ImageStream") as Windows.ImageListStreamer }; 
            }
        }

        /// <summary>
        /// Determines whether device is selected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if device is selected; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="NotImplementedException"/>
        public bool IsDeviceSelected()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Registers and unregisters the callback to be called in the change of datalogger options
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="toRegister">if set to <c>true</c> [to register].</param>
        public void OptionsChanged(System.EventHandler callback, bool toRegister)
        {

        }

        /// <summary>
        /// Registers the callback to be called when i/o module is changed
        /// </summary>
        /// <param name="callback">the callback to subscribe/registe</param>
        /// <param name="toRegister">determines if register or unregister the callback</param>
        public void IoModuleChanged(Lanrovel.Engineering.DataLogger.Contracts.Model.Application.ElementEventHandler<System.EventArgs> callback, bool toRegister)
        {
        }

        /// <summary>
        /// Gets a value indicating whether contains any device.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if contains any device; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsAnyDevice()
        {
            return true;
        }

        /// <summary>
        /// Gets the data logger file names from project.
        /// </summary>
        /// <param name="groupName">Name of the directory.</param>
        /// <param name="lastConfigurationFileName">Last configuration file name.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"/>
        public Collections::ObjectModel.ReadOnlyCollection<Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.DataLoggerFileInfo> GetDataLoggerFileNamesFromProject(string groupName, string lastConfigurationFileName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Saves the data logger data set XML to project.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="dataSetXml">The data set XML.</param>
        /// <param name="defaultFileNameToSave">The default file name to save.</param>
        /// <param name="groupName">The directory path.</param>
        /// <exception cref="NotImplementedException"/>
        public void SaveDataLoggerDataSetXmlToProject(string displayName, string dataSetXml, string defaultFileNameToSave, string groupName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is default variables exist.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is default variables exist; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultVariablesExist
        {
            get 
            { 
                return true; 
            }
        }

        /// <summary>
        /// Gets the data logger file from project.
        /// </summary>
        /// <param name="fileDisplayName">The display name.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="temporaryFileName">Name of the configuration file.</param>
        /// <returns>
        /// The file path
        /// </returns>
        /// <exception cref="NotImplementedException"/>
        public string GetDataLoggerFileFromProject(string fileDisplayName, string groupName, string temporaryFileName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the print dialog
        /// </summary>
        /// <param name="printContent">File for printing.</param>
        /// <returns></returns>
        public Windows.Form GetPrintDialog(Engineering::DataLogger.Contracts.Model.Application.IPrintData printContent)
        {
            // Reads the caption of the host main window as the project name.
            string projectName = this.ParentForm.Text;
            Platform::Match match = Platform::Regex.Match(projectName, @"v[0-9]*[.*][0-9]*[.*][0-9]*[.*][0-9]*");
            string showTitle = string.Empty;
            if (match.Success)
            {
                showTitle = projectName.Substring(0, match.Index - 1);
            }
            return new Lanrovel.Datalogger.Implementations.Adapters.Print.PrintUserDialog(showTitle, printContent);
        }

        /// <summary>
        /// Gets the full name of the device.
        /// </summary>
        /// <param name="deviceIdentity">The device identity.</param>
        /// <returns></returns>
        public string GetDeviceFullName(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDeviceIdentity deviceIdentity)
        {
            string result = string.Empty;
            if (deviceIdentity != null)
            {
                Model.Device.IDevice device = Utility.GetDeviceFromDeviceIdentity(Session, deviceIdentity, false);
                if (device != null)
                {
                    // Gives an empty string when the identity is null or no matching device is
                    // found.
                    result = Utility.GetDeviceFullName(device);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a value that indicates if printing is applicable in the datalogger
        /// </summary>
        public bool IsPrintAllowed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the active filter background color.
        /// </summary>
        /// <value>The active filter background color.</value>
        public int ActiveFilterBackgroundColor
        {
            get
            {
                // The colour is packed into a single 32-bit ARGB integer.
                return Gui.Common.Colors.FilterActiveColor.ToArgb();
            }
        }

        #region Private Methods

        /// <summary>
        /// Creates the XML file.
        /// </summary>
        /// <param name="xmlString">The XML string.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="comments">The comments.</param>
        private static void CreateXmlFile(string xmlString, string filePath, string comments)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // LoadXml throws XmlException on malformed input before anything is written, so no
            // partial file is created.
            xmlDocument.LoadXml(xmlString);
            // The directoryPath argument is used here as the full file path. An existing file at
            // that path is overwritten.
            xmlDocument.Save(filePath);

            comments = xmlDocument.Prefix;
            xmlDocument.Prefix = comments;
        }

        /// <summary> 
        /// This method is for testing static program analysis
        /// Clients of Lanrovel.Datalogger.Implementations.Adapters module should deal with this functionality
        /// </summary>
        private void TempFunction()
        {
            if (SavingSolution != null)
            {
                SavingSolution(this, new System.ComponentModel.CancelEventArgs());
            }
        }

        #endregion Private Methods
    }
}
