/*
 * Declares what the data logger needs from its host tool. It covers saving data set XML to a file
 * or into the project, reading and deleting project data logger files, supplying a parent form,
 * fonts, images and print dialogs, and registering option and module change callbacks. As an
 * IAdapter, an implementation also carries a name, a version and a session given through
 * SetSession.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System.Xml;

namespace Lanrovel.Engineering.DataLogger.Contracts.Adapters
{
    public interface IHostToolAdapter : IAdapter
    {
        /// <summary>
        /// A CancelEventHandler, so subscribers get CancelEventArgs on which they can set Cancel.
        /// </summary>
        event CancelEventHandler SavingSolution;
        void SaveDataSetXmlToFile(string xmlDataSet, string directoryPath, string comments);
        void DeleteDataLoggerDirectoryFromProject(string displayName, string groupName);
        Form ParentForm { get; }
        Font BigFont { get; }
        Font SmallFont { get; }
        RectangleF PrintDocumentFrame(RectangleF rectF, Graphics graphics, string pages, string footerName);
        Bitmap GetGraphBitmap(Control graphControl, bool client, bool under);
        XmlDocument GetComponentHierarchy { get; }
        Image GetComponentImage(IDeviceIdentity deviceIdentity, string componentName);
        ImageList GetVariableImageList { get; }
        bool IsDeviceSelected();
        /// <summary>
        /// One method both adds and removes a callback, and the toRegister flag picks which.
        /// </summary>
        void OptionsChanged(System.EventHandler callback, bool toRegister);
        void IoModuleChanged(ElementEventHandler<System.EventArgs> callback, bool toRegister);
        bool ContainsAnyDevice();
        bool IsProjectFeatureSupported { get; }
        bool ParameterListViewShowTreeView { get; set; }
        ReadOnlyCollection<DataLoggerFileInfo> GetDataLoggerFileNamesFromProject(string groupName, string lastConfigurationFileName);
        void SaveDataLoggerDataSetXmlToProject(string displayName, string dataSetXml, string defaultFileNameToSave, string groupName);
        bool IsDefaultVariablesExist { get; }
        string GetDataLoggerFileFromProject(string fileDisplayName, string groupName, string temporaryFileName);
        Form GetPrintDialog(IPrintData printContent);
        string GetDeviceFullName(IDeviceIdentity deviceIdentity);
        bool IsPrintAllowed { get; }
        /// <summary>
        /// An int rather than a Color, so each caller converts it itself.
        /// </summary>
        int ActiveFilterBackgroundColor { get; }
    }
}
