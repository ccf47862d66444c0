/*
 * Gives data logger code access to the host tool and the controller by passing each call on to the
 * IHostToolAdapter or IControllerAdapter from the session. Where an adapter needs strategy values,
 * they are added here. Project file operations take their file group name from the device
 * operation strategy, and where needed its last configuration or temporary file name too. The
 * event-style members pass a callback and toRegister to the adapter. Only LoadDefaultVariables
 * handles failure itself, and UpdateDefaultVariable fetches the channel limit through the
 * IDeviceOperations service.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Xml;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    public class EngineerService : SystemService, IEngineerService
    {
        #region Overridden implementation for all interface methods

        #region IHostToolAdapter implementation
        /// <summary>
        /// Each member fetches the adapter anew from the session, so SetSession must have been
        /// called first or Session is null.
        /// </summary>
        public Form ParentForm => Session.GetAdapter<IHostToolAdapter>().ParentForm;

        /// <summary>
        /// Returns null, not an empty collection, when the host does not support project features;
        /// callers must check before enumerating.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DataLoggerFileInfo> GetDataLoggerFileNamesFromProject
        { 
            get
            {
                var genericAdapter = Session.GetAdapter<IHostToolAdapter>();
                // Both objects are fetched before the feature check, though the strategy names are
                // used only when the feature is supported.
                var genericStrategy = Session.GetStrategy<IDeviceOperationStrategy>();

                return genericAdapter.IsProjectFeatureSupported ?
                    genericAdapter.GetDataLoggerFileNamesFromProject(genericStrategy.DataLoggerFileGroupName, genericStrategy.DataLoggerLastConfigurationFileName) : null;
            }
        }

        /// <summary>
        /// Deletes the named file's directory within the strategy's data logger file group.
        /// </summary>
        public void DeleteDataLoggerFileFromProject(string fileName)
        {
            Session.GetAdapter<IHostToolAdapter>().DeleteDataLoggerDirectoryFromProject(fileName, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileGroupName);
        }

        public void SaveDataSetXmlToFile(string xmlDataSet, string directoryPath, string comments)
        {
            Session.GetAdapter<IHostToolAdapter>().SaveDataSetXmlToFile(xmlDataSet, directoryPath, comments);
        }

        public Font BigFont => Session.GetAdapter<IHostToolAdapter>().BigFont;

        public Font SmallFont => Session.GetAdapter<IHostToolAdapter>().SmallFont;

        public RectangleF PrintDocumentFrame(RectangleF rectF, Graphics graphics, string pages, string footerName)
        {
            return Session.GetAdapter<IHostToolAdapter>().PrintDocumentFrame(rectF, graphics, pages, footerName);
        }

        public Bitmap GetGraphBitmap(Control graphControl, bool client, bool under)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetGraphBitmap(graphControl, client, under);
        }

        /// <summary>
        /// A property backed by the host adapter's own property; each read asks the adapter again.
        /// </summary>
        public XmlDocument GetComponentHierarchy => Session.GetAdapter<IHostToolAdapter>().GetComponentHierarchy;

        public Image GetComponentImage(IDeviceIdentity deviceIdentity, string componentName)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetComponentImage(deviceIdentity, componentName);
        }

        public ImageList GetVariableImageList => Session.GetAdapter<IHostToolAdapter>().GetVariableImageList;

        public bool IsDeviceSelected()
        {
            return Session.GetAdapter<IHostToolAdapter>().IsDeviceSelected();
        }

        /// <summary>
        /// Any exception from the adapter is caught and discarded, so a caller cannot tell whether
        /// default variables were loaded.
        /// </summary>
        public void LoadDefaultVariables(IDataSet dataSet, short maxChannels)
        {
            try
            {
                Session.GetAdapter<IControllerAdapter>().LoadDefaultVariables(dataSet, maxChannels);
            }
            catch
            {
            }
        }

        public bool IsDeviceExists(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().IsDeviceExists(deviceReferenceId);
        }

        public bool IsDeviceConnected(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().IsDeviceConnected(deviceReferenceId);
        }

        /// <summary>
        /// Whether hidden parameters show for a channel is decided entirely by the controller
        /// adapter.
        /// </summary>
        public bool ShowInvisibleParameter(IChannel channel)
        {
            return Session.GetAdapter<IControllerAdapter>().ShowInvisibleParameter(channel);
        }

        public void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue)
        {
            Session.GetAdapter<IControllerAdapter>().UpdateVariableProperty(channelNumber, propertyType, propertyValue);
        }

        public void DeleteDefaultVariable(int channelNumber)
        {
            Session.GetAdapter<IControllerAdapter>().DeleteDefaultVariable(channelNumber);
        }

        /// <summary>
        /// The channel limit comes from the IDeviceOperations system service, which reads it from
        /// the device operation strategy; the short widens to int.
        /// </summary>
        public void UpdateDefaultVariable(IChannel newChannel)
        {
            int maxChannels = Session.GetSystemService<IDeviceOperations>().MaximumChannels;
            Session.GetAdapter<IControllerAdapter>().UpdateDefaultVariable(newChannel, maxChannels);
        }

        /// <summary>
        /// Passes callback and toRegister through unchanged; IOModuleChanged,
        /// DeviceConnectionChanged and DeviceDeleted follow the same pattern.
        /// </summary>
        public void OptionsChanged(EventHandler callback, bool toRegister)
        {
            Session.GetAdapter<IHostToolAdapter>().OptionsChanged(callback, toRegister);
        }

        /// <summary>
        /// Maps to the adapter's IoModuleChanged, spelled differently.
        /// </summary>
        public void IOModuleChanged(ElementEventHandler<EventArgs> callback, bool toRegister)
        {
            Session.GetAdapter<IHostToolAdapter>().IoModuleChanged(callback, toRegister);
        }

        public bool IsParameterExists(IVariable variable)
        {
            return Session.GetAdapter<IControllerAdapter>().IsParameterExists(variable);
        }

        /// <summary>
        /// Maps to the adapter's IsParameterExistsCurrentContext.
        /// </summary>
        public bool IsParameterExistsIncurrentContext(IVariable variable)
        {
            return Session.GetAdapter<IControllerAdapter>().IsParameterExistsCurrentContext(variable);
        }

        public bool ContainsAnyDevice()
        {
            return Session.GetAdapter<IHostToolAdapter>().ContainsAnyDevice();
        }

        /// <summary>
        /// Both accessors go straight to the host adapter, so the setting lives in the host, not
        /// here.
        /// </summary>
        public bool ParameterListViewShowTreeView
        {
            get => Session.GetAdapter<IHostToolAdapter>().ParameterListViewShowTreeView;
            set => Session.GetAdapter<IHostToolAdapter>().ParameterListViewShowTreeView = value;
        }

        public bool IsProjectFeatureSupported => Session.GetAdapter<IHostToolAdapter>().IsProjectFeatureSupported;

        /// <summary>
        /// The adapter takes the display name before the XML, the reverse of this method's
        /// parameters, plus the strategy's temporary file name and file group name.
        /// </summary>
        public void SaveDataLoggerDataSetXmlToProject(string dataSetXml, string displayName)
        {
            Session.GetAdapter<IHostToolAdapter>().SaveDataLoggerDataSetXmlToProject(displayName, dataSetXml, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerTemporaryFileName, Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileGroupName);
        }

        public bool IsDefaultVariablesExist => Session.GetAdapter<IHostToolAdapter>().IsDefaultVariablesExist;

        /// <summary>
        /// Looks the file up within the strategy's file group and also hands over the temporary
        /// file name.
        /// </summary>
        public string GetDataLoggerFileFromProject(string fileDisplayName)
        {
            var genericAdapter = Session.GetAdapter<IHostToolAdapter>();
            var genericStrategy = Session.GetStrategy<IDeviceOperationStrategy>();
            return genericAdapter.GetDataLoggerFileFromProject(fileDisplayName, genericStrategy.DataLoggerFileGroupName, genericStrategy.DataLoggerTemporaryFileName);
        }

        /// <summary>
        /// The returned bool comes from the controller adapter unchanged.
        /// </summary>
        public bool GetDataLoggerChannels(IDataSet dataSet)
        {
            return Session.GetAdapter<IControllerAdapter>().GetDataLoggerChannels(dataSet);
        }

        public Form GetPrintDialog(IPrintData printContent)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetPrintDialog(printContent);
        }

        /// <summary>
        /// Reads from the controller adapter, not the host tool adapter.
        /// </summary>
        public DeviceType GetDeviceType => Session.GetAdapter<IControllerAdapter>().GetDeviceType;

        public void DeviceConnectionChanged(EventHandler<DeviceEventArgs> callback, bool toRegister)
        {
            Session.GetAdapter<IControllerAdapter>().DeviceConnectionChanged(callback, toRegister);
        }

        public void DeviceDeleted(EventHandler<DeviceDeletedEventArgs> callback, bool toRegister)
        {
            Session.GetAdapter<IControllerAdapter>().DeviceDeleted(callback, toRegister);
        }

        /// <summary>
        /// Full names come from the host tool adapter, while the connection state below comes from
        /// the controller adapter.
        /// </summary>
        public string GetDeviceFullName(IDeviceIdentity deviceIdentity)
        {
            return Session.GetAdapter<IHostToolAdapter>().GetDeviceFullName(deviceIdentity);
        }

        /// <summary>
        /// Maps to the adapter's GetConnectionState.
        /// </summary>
        public DLConnectionState GetDeviceConnectionState(IDeviceIdentity deviceReferenceId)
        {
            return Session.GetAdapter<IControllerAdapter>().GetConnectionState(deviceReferenceId);
        }
        #endregion 
        #endregion
    }
}
