/*
 * Exports the error-list structures under the selected machine-module sources folder to a
 * PLCopenXML file. CreateBatchArguments asks for a target through a dialog and returns it as the
 * single argument, or none if cancelled. ExecuteBatch names the file after the primary project and
 * calls ExportErrorTextObjects. That method gathers every DUT with the error-list prefix below the
 * selection, marks each one for export and writes them through the platform's export service,
 * reporting any exception as an error message. Enabled and IsVisible both require that folder to
 * be selected and a navigator to be the active view.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using System.IO;

using AlleTro.Properties;
using System.Windows.Forms;
using _3S.ElreVia.NavigatorControl;


namespace AlleTro
{
    [TypeGuid("{99A2F091-E463-4222-8A93-E834DE166F84}")]
    public class ExportCommand : AbstractMachineModuleTemplateCommand
    {
        private static Guid plcOpenExportService = new Guid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}");



        public override string[] CreateBatchArguments()
        {
            ExportErrorTextDialogue dlg = new ExportErrorTextDialogue();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // ExecuteBatch uses this path as the folder for the output file.
                return new string[] { dlg.FilePath };
            }
            else
                return new string[] { };
        }

        public override string Description
        {
            get
            {
                return Resources.ExportErrorTextDescription;
            }
        }


        public override bool Enabled
        {
            get
            {
                return base.Enabled && IsValidExportPosition() && APEnvironment.Engine.Frame.ActiveView is INavigatorControl;
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments == null");


            // An empty array means the dialog was cancelled, so nothing is exported.
            if (arguments.Length == 0)
                return;

            if (arguments.Length != 1)
                throw new ArgumentException("arguments.Length != 1");

            string stTargetDir = arguments[0];
            // A primary project at ".../Plant.project" gives "Plant.xml" in the chosen folder,
            // replacing any file of that name the stream creation overwrites.
            string stFileName = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) + ".xml";

            string stFilePath = System.IO.Path.Combine(stTargetDir, stFileName);
            // The export runs against the primary project's handle.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ExportErrorTextObjects(nProjectHandle, stFilePath);

        }

        public override bool IsVisible(bool bContextMenu)
        {
            // Frame is checked first because the next condition reads Frame.ActiveView. The
            // command appears only in context menus.
            if (APEnvironment.Engine.Frame == null)
                return false;
            else if (base.Enabled && bContextMenu && IsValidExportPosition() && APEnvironment.Engine.Frame.ActiveView is INavigatorControl)
                return true;
            else
            {
                return false;
            }

        }
        public override string Name
        {
            get
            {
                return Resources.ExportErrorTextName;
            }
        }


        public override System.Drawing.Icon LargeIcon
        {
            get
            {
                // Reuses the small icon, so both sizes show the same image.
                return this.SmallIcon;
            }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                return Resources.Export;
            }
        }

        public override string ToolTipText
        {
            get
            {
                // The tooltip repeats the description text.
                return this.Description;
            }
        }

        #region Private Functions

        private Boolean IsValidExportPosition()
        {
            // Returns true only for a folder named A70_MACHINE_MODULE_SOURCES. With no selection
            // it returns false.
            var selObj = AlleTroHelper.GetSelectedObject();
            if (selObj != null)
            {
                var node = AlleTroHelper.GetSVNode(selObj.ObjectGuid, selObj.ProjectHandle);
                return node.IsFolder && node.Name == RefactoringConstants.A70_MACHINE_MODULE_SOURCES;
            }
            else
                return false;
        }

        private void ExportErrorTextObjects(int nProjectHandle, string stFilePath)
        {


            try
            {

                // The as cast yields null if the service lacks version 3. GetAllExportStructures
                // then throws, and the catch below turns that into a message.
                IPLCopenXMLExportService3 service = APEnvironment.CreatePLCopenXMLExportService() as IPLCopenXMLExportService3;
                List<IPLCopenXMLExportObject> exportObjects = GetAllExportStructures(service, nProjectHandle);           
       
                IPLCopenXMLExportSettings xmlExportSettings = service.CreateExportSettings();
                xmlExportSettings.ExportDeclarationsAsPlainText = true;
                xmlExportSettings.ExportFolderStructure = true;
                // The stream is disposed whether Export returns or throws.
                using (Stream fileStream = AuthFile.Create(stFilePath))
                {
                    service.Export(nProjectHandle, exportObjects, fileStream, xmlExportSettings, new PLCopenXMLExportReporter());
                }
            }
            catch (Exception ex)
            {
                // The exception text is followed directly by "PLCopenXMLExportError" with no
                // separator. Nothing is rethrown, so ExecuteBatch always completes normally.
                APEnvironment.MessageService.Error(ex.Message + "PLCopenXMLExportError", "PLCopenXMLExportError");

            }


        }
        private List<IPLCopenXMLExportObject> GetAllExportStructures(IPLCopenXMLExportService3 service, int nProjectHandle)
        {
            if (service == null)
                throw new ArgumentNullException("service == null");
            List<IPLCopenXMLExportObject> objects = new List<IPLCopenXMLExportObject>();
            IMetaObjectStub selObj = AlleTroHelper.GetSelectedObject();
            List<IMetaObjectStub> errorDuts = new List<IMetaObjectStub>();
            // The helper fills errorDuts through ref, searching from the selected object that
            // Enabled has already checked.
            AlleTroHelper.GetAllDUTObjectByPrefix(RefactoringConstants.ERRORLIST_STRUCTURE_PREFIX, selObj, ref errorDuts);


            // If no DUT matches, the list stays empty and Export still runs with it.
            foreach (var errorDut in errorDuts)
            {
                IPLCopenXMLExportObject errorListObject = service.CreateExportObject(nProjectHandle, errorDut.ObjectGuid);
                errorListObject.MarkedForExport = true;
                objects.Add(errorListObject);
            }

            return objects;

        }


        #endregion
    }
}
