using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    /// <summary>
    /// This command is used to export an lda file of a controller device
    /// </summary>
    [TypeGuid("{AC78B665-4C5C-45D5-886B-B2C01C1738B0}")]
    public class CommandExportLDA : IStandardCommand
    {
        #region Constants and Fields

        static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

        static readonly String[] BATCH_COMMAND = new String[] { "file", "CommandExportLda" };
        #endregion

        #region IStandardCommand Member

        /// <summary>
        /// Cerate BatchArguments for a command.
        /// </summary>
        /// <returns>An array of batch arguments.</returns>
        public string[] CreateBatchArguments()
        {
            return new String[0];
        }

        /// <summary>
        /// Event when the command-object has been added to a user-interface component.
        /// </summary>
        public void AddedToUI()
        {
            // nothing to do
        }

        /// <summary>
        /// Get the batch command sequence of the command to identify the command in batch file (e. g. "menu","file","new").
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Finds out to which category a command belongs.
        /// </summary>
        /// <value>One of the Category enum values.</value>
        public Guid Category
        {
            get
            {
                return GUID_FILECOMMANDCATEGORY;
            }
        }

        /// <summary>
        /// Get the description of the command. "The base class returns the name of the command."
        /// </summary>
        /// <value>Command description.</value>
        public String Description
        {
            get
            {
                return Properties.Resources.ExportLdaDescription;
            }
        }

        /// <summary>
        /// Indicates whether the command is currently enabled (as a button, menu item, etc).
        /// </summary>
        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Execute command with the specific batch arguments.
        /// </summary>
        /// <param name="arguments">Batch arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                // The script call passes [0] the target file and [1] the device GUID. No dialog is
                // shown; the dialog object only holds the file name.
                if (arguments != null && arguments.Length == 2)   // via Python Script
                {
                    Guid deviceGuid = new Guid(arguments[1]);
                    int iPrimaryProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    // A GUID that is not a project object makes GetObjectToRead fail. An object
                    // that is not a device ends the call without a message.
                    if (!(SystemInstances.ObjectMgr.GetObjectToRead(iPrimaryProject, deviceGuid).Object is IDeviceObject))
                        return;
                    LesControllerDevice lesController =
                        APEnvironment.LanrovelLesAdapter.GetLesDevice(deviceGuid) as LesControllerDevice;
                    // Export is offered only for adapter controller devices whose description asks
                    // for an LPK file.
                    if (((lesController != null) && (lesController.DevDescCustomItems.LpkFile.Create)))
                    {
                        string lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesController.DeviceObjectGuid);
                        // The LPK file must already exist. If it does not, the user is told it has
                        // not been created yet.
                        if (!string.IsNullOrEmpty(lpkFileName) && File.Exists(lpkFileName))
                        {
                            SaveFileDialog dialog = new SaveFileDialog();
                            dialog.DefaultExt = "lda";
                            dialog.Filter = Properties.Resources.ExportLdaFileFilter;
                            dialog.Title = Properties.Resources.ExportLdaDescription;
                            dialog.FileName = "";
                            dialog.FileName = arguments[0];
                            try
                            {
                                // An existing target file is deleted before CreateFiles runs. If
                                // generation then fails, the old file is already gone.
                                if (File.Exists(dialog.FileName))
                                {
                                    File.Delete(dialog.FileName);
                                }
                                if (!LdaGenerator.CreateFiles(lesController.DeviceObjectGuid, dialog.FileName))
                                    SystemInstances.Engine.MessageService.Error("Device application export failed");
                            }
                            catch(Exception ex)
                            {
                                // The message names the LPK file, not the target file, even when
                                // the delete or the generation is what failed.
                                SystemInstances.Engine.MessageService.Error(string.Format(Properties.Resources.ErrorCopyFile,
                                    lpkFileName, ex.Message));
                            }
                        }
                        else
                        {
                            SystemInstances.Engine.MessageService.Information(Properties.Resources.CommandLpkFileNotCreatedYet);
                            return;

                        }
                    }
                }
                else
                {
                    ISVNode[] selectedNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
                    // The context-menu path works only on exactly one selected node.
                    if (selectedNodes.Length != 1)
                        return;
                    int iPrimaryProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    if (!(SystemInstances.ObjectMgr.GetObjectToRead(iPrimaryProject,
                        selectedNodes[0].GetMetaObjectStub().ObjectGuid).Object is IDeviceObject))
                        return;
                    LesControllerDevice lesController =
                        APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedNodes[0].GetMetaObjectStub().ObjectGuid) as LesControllerDevice;
                    if ((lesController != null) && (lesController.DevDescCustomItems.LpkFile.Create))
                    {
                        string lpkFileName = APEnvironment.LanrovelParameter.GetPlcProjectLpkFileName(lesController.DeviceObjectGuid);
                        if (!string.IsNullOrEmpty(lpkFileName) && File.Exists(lpkFileName))
                        {

                            SaveFileDialog dialog = new SaveFileDialog();
                            dialog.DefaultExt = "lda";
                            dialog.Filter = Properties.Resources.ExportLdaFileFilter;
                            dialog.Title = Properties.Resources.ExportLdaDescription;
                            dialog.FileName = "";
                            // A given file name skips the save dialog. Cancelling the dialog
                            // exports nothing.
                            if (((arguments != null)) && (arguments.Length >= 1))
                            {
                                dialog.FileName = arguments[0];
                            }
                            else
                            {
                                if (dialog.ShowDialog(SystemInstances.FrameForm) != System.Windows.Forms.DialogResult.OK)
                                    return;
                            }
                            try
                            {
                                if (File.Exists(dialog.FileName))
                                {
                                    File.Delete(dialog.FileName);
                                }
                                if (!LdaGenerator.CreateFiles(lesController.DeviceObjectGuid, dialog.FileName))
                                    SystemInstances.Engine.MessageService.Error("Device application export failed");
                            }
                            catch(Exception ex)
                            {
                                SystemInstances.Engine.MessageService.Error(string.Format(Properties.Resources.ErrorCopyFile,
                                    lpkFileName,ex.Message));
                            }
                        }
                        else
                        {
                            SystemInstances.Engine.MessageService.Information(Properties.Resources.CommandLpkFileNotCreatedYet);
                            return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the command should be visible for a certain context.
        /// </summary>
        /// <param name="bContextMenu">True, if the command would like to appear in a context menu.</param>
        /// <returns>True, if this command would like to appear in the specified context.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command shows only in the context menu, and only for a single selected
            // controller that creates an LPK file. This matches the checks in ExecuteBatch.
            if (!bContextMenu)
                return false;
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                ISVNode[] selectedNodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (selectedNodes.Length != 1)
                    return false;
                var lesController =
                        APEnvironment.LanrovelLesAdapter.GetLesDevice(
                        selectedNodes[0].GetMetaObjectStub().ObjectGuid
                        ) as LesControllerDevice;
                if (((lesController != null) && (lesController.DevDescCustomItems.LpkFile.Create)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the large picture of the command.
        /// </summary>
        /// <value>Large picture of the command.</value>
        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Finds out the name of the command.
        /// </summary>
        /// <value>Name of command.</value>
        public String Name
        {
            get
            {
                return Properties.Resources.ExportLdaDescription;
            }
        }

        /// <summary>
        /// Event when the command-object is removed from a user-interface component.
        /// </summary>
        public void RemovedFromUI()
        {
            // nothing to do
        }

        /// <summary>
        /// Get the small picture of the command.
        /// </summary>
        /// <value>Small picture of the command.</value>
        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Get the tool tip text of the command.
        /// </summary>
        /// <value>Tool tip text of the command.</value>
        public String ToolTipText
        {
            get
            {
                return Properties.Resources.ExportLdaDescription;
            }
        }

        #endregion
    }// CommandExportLDA
}
