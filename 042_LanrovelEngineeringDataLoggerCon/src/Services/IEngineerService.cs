/*
 * System service bundling engineering host functions: project data logger files, fonts, images and
 * print support, device existence, connection and type queries, default variables for channels,
 * and callbacks for option, module, device connection and deletion events. Much of it matches
 * IHostToolAdapter, but project calls here take fewer arguments and no group names.
 */
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Drawing;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System.Xml;

namespace Lanrovel.Engineering.DataLogger.Contracts.Services
{
    public interface IEngineerService : ISystemService
    {
        /// <summary>
        /// A property here, while the adapter's version is a method taking a group name and last
        /// configuration file name.
        /// </summary>
        ReadOnlyCollection<DataLoggerFileInfo> GetDataLoggerFileNamesFromProject { get; }
        Form ParentForm { get; }
        void DeleteDataLoggerFileFromProject(string fileName);
        void SaveDataSetXmlToFile(string xmlDataSet,string directoryPath, string comments);
        Font BigFont { get; }
        Font SmallFont { get; }
        RectangleF PrintDocumentFrame(RectangleF rectF, Graphics graphics, string pages, string footerName);
        Bitmap GetGraphBitmap(Control graphControl, bool client, bool under);
        XmlDocument GetComponentHierarchy { get; }
        Image GetComponentImage(IDeviceIdentity deviceIdentity, string componentName);
        ImageList GetVariableImageList { get; }
        bool IsDeviceSelected();
        /// <summary>
        /// maxChannels is a short, like IDeviceOperations.MaximumChannels.
        /// </summary>
        void LoadDefaultVariables(IDataSet dataSet, short maxChannels);
        bool IsDeviceExists(IDeviceIdentity deviceReferenceId);
        bool IsDeviceConnected(IDeviceIdentity deviceReferenceId);
        /// <summary>
        /// Where IsDeviceConnected gives a bool, this returns a DLConnectionState, which also has
        /// Error and None.
        /// </summary>
        DLConnectionState GetDeviceConnectionState(IDeviceIdentity deviceReferenceId);
        bool ShowInvisibleParameter(IChannel channel);
        /// <summary>
        /// The property is named by a string and its value is an untyped object, so a wrong name or
        /// type shows only at run time.
        /// </summary>
        void UpdateVariableProperty(int channelNumber, string propertyType, object propertyValue);
        void DeleteDefaultVariable(int channelNumber);
        void UpdateDefaultVariable(IChannel newChannel);
        void OptionsChanged(EventHandler callback, bool toRegister);
        /// <summary>
        /// Spelled IOModuleChanged here but IoModuleChanged on IHostToolAdapter, so forwarding code
        /// must use both names.
        /// </summary>
        void IOModuleChanged(ElementEventHandler<System.EventArgs> callback, bool toRegister);
        bool IsParameterExists(IVariable variable);
        bool IsParameterExistsIncurrentContext(IVariable variable);
        bool ContainsAnyDevice();
        bool ParameterListViewShowTreeView { get; set; }
        bool IsProjectFeatureSupported { get; }
        /// <summary>
        /// Takes the XML first and the display name second, the reverse of
        /// IHostToolAdapter.SaveDataLoggerDataSetXmlToProject, so forwarding calls must swap them.
        /// </summary>
        void SaveDataLoggerDataSetXmlToProject(string dataSetXml, string displayName);
        bool IsDefaultVariablesExist { get; }
        string GetDataLoggerFileFromProject(string fileDisplayName);
        bool GetDataLoggerChannels(IDataSet dataSet);
        Form GetPrintDialog(IPrintData printContent);
        /// <summary>
        /// A property, despite its Get prefix.
        /// </summary>
        DeviceType GetDeviceType { get; }
        /// <summary>
        /// Like the other callback members, one method adds or removes the handler, chosen by
        /// toRegister.
        /// </summary>
        void DeviceConnectionChanged(EventHandler<DeviceEventArgs> callback, bool toRegister);
        void DeviceDeleted(EventHandler<DeviceDeletedEventArgs> callback, bool toRegister);
        string GetDeviceFullName(IDeviceIdentity deviceIdentity);
    }
}
