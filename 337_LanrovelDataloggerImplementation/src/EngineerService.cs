using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// EngineerService class for performing Engineering operations respectively.
    /// </summary>
    public class EngineerService : SystemService, IEngineerService
    {
        #region Public Properties
        /// <summary>
        /// Read Only Property to Get the Parent Form window.
        /// </summary>
        public Form ParentForm
        {
            get
            {
                return Session.GetAdapter<IHostToolAdapter>().ParentForm;
            }
        }

        /// <summary>
        /// GetDataLoggerFileNamesFromProject
        /// </summary>
        public ReadOnlyCollection<DataLoggerFileInfo> GetDataLoggerFileNamesFromProject
        {
            get
            {
                IHostToolAdapter ide = Session.GetAdapter<IHostToolAdapter>();
                IDeviceOperationStrategy deviceOperationStrategy = Session.GetStrategy<IDeviceOperationStrategy>();
                // Project files are listed only when the host tool supports projects; otherwise
                // null is returned, not an empty collection, so callers must check for null.
                if (ide.IsProjectFeatureSupported)
                {
                    return ide.GetDataLoggerFileNamesFromProject(deviceOperationStrategy.DataLoggerFileGroupName, deviceOperationStrategy.DataLoggerLastConfigurationFileName);
                }

                return null;
            }
        }
        #endregion Public Properties

        #region Public Functions
        /// <summary>
        /// DeleteDataLoggerFileFromProject
        /// </summary>
        /// <param name="fileName">file Name</param>
        public void DeleteDataLoggerFileFromProject(string fileName)
        {
            // Removes the whole directory for the file within the data-logger group, not only the
            // single file.
            Session.GetAdapter<IHostToolAdapter>().DeleteDataLoggerDirectoryFromProject(fileName, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileGroupName);
        }

        /// <summary>
        /// Saves the DataSet as an xml to the system and adds the information to the DTM storage.
        /// </summary>
        /// <param name="xmlDataSet">dataset in xml format.</param>
        /// <param name="directoryPath">path for storing files.</param>
        /// <param name="comments">comments for user reference.</param>
        public void SaveDataSetXmlToFile(string xmlDataSet, string directoryPath, string comments)
        {
            Session.GetAdapter<IHostToolAdapter>().SaveDataSetXmlToFile(xmlDataSet, directoryPath, comments);
        }

        /// <summary>
        /// user defined font
        /// </summary>
        /// <value>Font</value>
        public Font BigFont
        {
            get { return Session.GetAdapter<IHostToolAdapter>().BigFont; }
        }

        /// <summary>
        /// user defined font
        /// </summary>
        /// <value>Font</value>
        public Font SmallFont
        {
            get { return Session.GetAdapter<IHostToolAdapter>().SmallFont; }
        }

        /// <summary>
        /// PrintDocumentFrame
        /// </summary>
        /// <param name="rectF">RectangleF</param>
        /// <param name="graphics">Graphics</param>
        /// <param name="pages">pages</param>
        /// <param name="footerName">footerName</param>
        /// <returns>RectangleF</returns>
        public RectangleF PrintDocumentFrame(RectangleF rectF, Graphics graphics, string pages, string footerName)
        {
            return Session.GetAdapter<IHostToolAdapter>().PrintDocumentFrame(rectF, graphics, pages, footerName);
        }

        /// <summary>
        /// GetGraphBitmap
        /// </summary>
        /// <param name="graphControl">graph Control</param>
        /// <param name="client">client</param>
        /// <param name="under">under</param>
        /// <returns>Bitmap</returns>
        public Bitmap GetGraphBitmap(Control graphControl, bool client, bool under)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetGraphBitmap(graphControl, client, under);
        }

        /// <summary>
        /// GetComponentHierarchy
        /// </summary>
        /// <value>document</value>
        public XmlDocument GetComponentHierarchy
        {
            get
            {
                return Session.GetAdapter<IHostToolAdapter>().GetComponentHierarchy;
            }
        }

        /// <summary>
        /// This GetComponentImage will get the component file which is included along with the tool.
        /// </summary>
        /// <param name="deviceIdentity">identity of selected device</param>
        /// <param name="componentName">fileName of the component</param>
        /// <returns>Image</returns>
        public Image GetComponentImage(IDeviceIdentity deviceIdentity, string componentName)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetComponentImage(deviceIdentity, componentName);
        }

        /// <summary>
        /// Image List with variable icons.
        /// </summary>
        /// <value>ImageList</value>
        public ImageList GetVariableImageList
        {
            get
            {
                return Session.GetAdapter<IHostToolAdapter>().GetVariableImageList;
            }
        }

        /// <summary>
        /// IsDeviceSelected
        /// </summary>
        /// <returns>True/False value.</returns>
        public bool IsDeviceSelected()
        {
            return Session.GetAdapter<IHostToolAdapter>().IsDeviceSelected();
        }

        /// <summary>
        /// This function is loading default variables to the given dataset
        /// </summary>
        /// <param name="dataSet">online dataset in which default variables are set</param>
        /// <param name="maxChannels">max number of channels</param>
        public void LoadDefaultVariables(IDataSet dataSet, short maxChannels)
        {
            // Any exception from the adapter is swallowed, so the dataset can end up with no
            // default variables or only some of them, and the caller is not told.
            try
            {
                Session.GetAdapter<IControllerAdapter>().LoadDefaultVariables(dataSet, maxChannels);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Verifies whether device is exist in Engineer.
        /// </summary>
        /// <param name="deviceReferenceId">device Reference Id</param>		
        /// <returns>True/False value.</returns>
        public bool IsDeviceExists(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().IsDeviceExists(deviceReferenceId);
        }

        /// <summary>
        /// this function gets the online communication status of device.
        /// </summary>
        /// <param name="deviceReferenceId">device Reference Id</param>            
        /// <returns>True/False value.</returns>
        public bool IsDeviceConnected(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().IsDeviceConnected(deviceReferenceId);
        }

        /// <summary>
        ///  ShowInvisibleParameter
        /// </summary>
        /// <param name="channel">channel</param>
        /// <returns>bool</returns>
        public bool ShowInvisibleParameter(IChannel channel)
        {
            return Session.GetAdapter<IControllerAdapter>().ShowInvisibleParameter(channel);
        }

        /// <summary>
        /// This function will help me to maintaining my Default variables in sychronization with my Channel Variables
        /// </summary>             
        /// <param name="channelNumber">the channel number for which property change has occured</param>
        /// <param name="propertyType">property which is changed</param>
        /// <param name="propertyValue">property value of channel variable</param>
        public void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue)
        {
            Session.GetAdapter<IControllerAdapter>().UpdateVariableProperty(channelNumber, propertyType, propertyValue);
        }

        /// <summary>
        /// This function will help me to Delete the invisible Default variables after deleting the Channels
        /// </summary>             
        /// <param name="channelNumber">the channel number for which property change has occured</param>
        public void DeleteDefaultVariable(int channelNumber)
        {
            Session.GetAdapter<IControllerAdapter>().DeleteDefaultVariable(channelNumber);
        }

        /// <summary>
        /// This function will help me to Delete and Add the Default variables in case of Adding and Deleting the Channels respectively
        /// </summary>             
        /// <param name="newChannel">channel</param>
        public void UpdateDefaultVariable(IChannel newChannel)
        {
            // The channel limit is read from the device operations service each time, so that
            // service must be registered in the same session.
            int channels = Session.GetSystemService<IDeviceOperations>().MaximumChannels;
            Session.GetAdapter<IControllerAdapter>().UpdateDefaultVariable(newChannel, channels);
        }

        /// <summary>
        /// This function will add or remove the call back delegate
        /// </summary>
        /// <param name="callback">delegate function for call back to DLL</param>
        /// <param name="toRegister">True-Add Call back, False- Remove Call back</param>
        public void OptionsChanged(EventHandler callback, bool toRegister)
        {
            // The same callback must be passed with false to unregister it; otherwise the host
            // tool keeps a reference to it.
            Session.GetAdapter<IHostToolAdapter>().OptionsChanged(callback, toRegister);
        }

        /// <summary>
        /// This function will add or remove the call back delegate
        /// </summary>
        /// <param name="callback">delegate function for call back to DLL</param>
        /// <param name="toRegister">True-Add Call back, False- Remove Call back</param>
        public void IOModuleChanged(ElementEventHandler<EventArgs> callback, bool toRegister)
        {
            // Registration follows the same pattern as OptionsChanged: pass false with the same
            // callback to remove it.
            Session.GetAdapter<IHostToolAdapter>().IoModuleChanged(callback, toRegister);
        }

        /// <summary>
        /// This function will help me to check whether parameter exist or not
        /// </summary>
        /// <param name="variable">variable for which Parameter is required</param>
        public bool IsParameterExists(IVariable variable)
        {
            // Unlike the method below, this check does not depend on whether the device is
            // currently online or offline.
            return Session.GetAdapter<IControllerAdapter>().IsParameterExists(variable);
        }

        /// <summary>
        /// This function will help me to check whether parameter exist or not in current Device context(Online/Offline)
        /// </summary>
        /// <param name="variable">variable for which Parameter is required</param>
        public bool IsParameterExistsIncurrentContext(IVariable variable)
        {
            return Session.GetAdapter<IControllerAdapter>().IsParameterExistsCurrentContext(variable);
        }

        /// <summary>
        /// This function is used to check weather the device is used in engineer
        /// </summary>
        public bool ContainsAnyDevice()
        {
            return Session.GetAdapter<IHostToolAdapter>().ContainsAnyDevice();
        }

        /// <summary>
        /// Get or Sets the value for showing varaibles in treeview or listview
        /// </summary>
        /// <value>true to show variables in treeview</value>
        public bool ParameterListViewShowTreeView
        {
            // Both getter and setter go straight to the host tool adapter, so the setting is not
            // kept in this service.
            get { return Session.GetAdapter<IHostToolAdapter>().ParameterListViewShowTreeView; }
            set { Session.GetAdapter<IHostToolAdapter>().ParameterListViewShowTreeView = value; }
        }

        /// <summary>
        /// it will tell whether the IDE support project feature or not,
        /// </summary>
        public bool IsProjectFeatureSupported
        {
            get { return Session.GetAdapter<IHostToolAdapter>().IsProjectFeatureSupported; }
        }

        /// <summary>
        /// This Stores the file in the project
        /// </summary>
        /// <param name="dataSetXml">dataset xml </param>
        /// <param name="displayName">file display name</param>
        public void SaveDataLoggerDataSetXmlToProject(string dataSetXml, string displayName)
        {
            // The adapter takes the display name before the XML, the reverse of this method's
            // parameter order.
            Session.GetAdapter<IHostToolAdapter>().SaveDataLoggerDataSetXmlToProject(displayName, dataSetXml, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerTemporaryFileName, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileGroupName);
        }

        /// <summary>
        /// Returns whether default variables are exist on device
        /// </summary>
        public bool IsDefaultVariablesExist
        {
            get
            {
                return Session.GetAdapter<IHostToolAdapter>().IsDefaultVariablesExist;
            }
        }

        /// <summary>
        /// Get DataLogger File names	
        /// </summary>
        /// <param name="fileDisplayName">fileDisplayName</param>
        /// <returns>file Path</returns>
        public string GetDataLoggerFileFromProject(string fileDisplayName)
        {
            IHostToolAdapter adapter = Session.GetAdapter<IHostToolAdapter>();
            IDeviceOperationStrategy deviceOperationStrategy = Session.GetStrategy<IDeviceOperationStrategy>();
            // Uses the same group and temporary file names as saving to the project, so a saved
            // file can be found again here.
            return adapter.GetDataLoggerFileFromProject(fileDisplayName, deviceOperationStrategy.DataLoggerFileGroupName, deviceOperationStrategy.DataLoggerTemporaryFileName);
        }

        /// <summary>
        /// This function will get all the Edit Data Logger channels from the controller
        /// </summary>                 
        /// <param name="dataSet">IDataSet object.</param>
        /// <returns>False if the device does not exist else true</returns>
        public bool GetDataLoggerChannels(IDataSet dataSet)
        {
            // Returns false when the device does not exist, and the dataset is then left unfilled.
            return Session.GetAdapter<IControllerAdapter>().GetDataLoggerChannels(dataSet);
        }

        /// <summary>
        /// This function will get the print dialog form those functionality of below parameters is given below
        /// </summary>             
        /// <param name="printContent">printContent</param>
        /// <returns>form</returns>
        public Form GetPrintDialog(IPrintData printContent)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetPrintDialog(printContent);
        }

        /// <summary>
        /// Get's the device type
        /// </summary>
        public DeviceType GetDeviceType
        {
            get
            {
                return Session.GetAdapter<IControllerAdapter>().GetDeviceType;
            }
        }

        /// <summary>
        /// Function to register the 'Device State Changed' event.
        /// </summary>
        /// <param name="callback">Callback function.</param>
        /// <param name="toRegister">True to register and False to De-Register</param>
        public void DeviceConnectionChanged(EventHandler<DeviceEventArgs> callback, bool toRegister)
        {
            // Pass the same callback with false to unregister it; without that the adapter keeps a
            // reference to the subscriber.
            Session.GetAdapter<IControllerAdapter>().DeviceConnectionChanged(callback, toRegister);
        }

        /// <summary>
        /// Function to register the 'Device State Changed' event.
        /// </summary>
        /// <param name="callback">Callback function.</param>
        /// <param name="toRegister">True to register and False to De-Register</param>
        public void DeviceDeleted(EventHandler<DeviceDeletedEventArgs> callback, bool toRegister)
        {
            // Registration follows the same pattern as DeviceConnectionChanged.
            Session.GetAdapter<IControllerAdapter>().DeviceDeleted(callback, toRegister);
        }

        /// <summary>
        /// This function gets device full name for the selected device
        /// </summary>
        /// <param name="deviceIdentity">device Identity</param>
        /// <returns>String DeviceFullName</returns>
        public string GetDeviceFullName(IDeviceIdentity deviceIdentity)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetDeviceFullName(deviceIdentity);
        }

        /// <summary>
        /// this function gets the online communication state of device.
        /// </summary>
        /// <param name="deviceReferenceId">device Reference Id</param>            
        /// <returns>True/False value.</returns>
        public DLConnectionState GetDeviceConnectionState(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().GetConnectionState(deviceReferenceId);
        }
        #endregion Public Functions
    }
}
