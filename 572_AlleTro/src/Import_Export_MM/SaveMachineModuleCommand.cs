/*
 * Implements a batch command that saves the machine module template of the primary project,
 * identified by a type GUID, to an .export file in the user's documents folder.
 * CreateBatchArguments collects the name parts and GUID from a dialog. ExecuteBatch checks them,
 * asks before overwriting, and writes the template root through a binary archive writer. The
 * command is enabled and visible only when the navigator has a suitable machine-module folder
 * selected and the active application is offline.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;

using AlleTro.Properties;

namespace AlleTro.Import_Export_MM
{
    [TypeGuid("{BC1AB8D8-9BF8-4956-BBA5-1EBE8974C50E}")]
    public class SaveMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {
        private static readonly Guid GUID_COMPACTXMLARCHIVEWRITER = new Guid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}");
        /// <summary>
        /// Reads the GUID from the class's TypeGuid attribute by reflection, so it always matches
        /// the attribute value above.
        /// </summary>
        public static Guid Guid { get { return ((TypeGuidAttribute)typeof(SaveMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        #region Overrides
        public override string Description { get { return Resources.SaveMMCommand; } }

        /// <summary>
        /// Enabled only for a valid navigator selection while the active application is offline.
        /// IsValidPosition reads Frame.ActiveView, so the Frame null check must run first; the order of
        /// operands matters here.
        /// </summary>
        public override bool Enabled { get { return APEnvironment.Engine.Frame != null && IsValidPosition() && !AlleTroHelper.IsActiveApplicationOnline(); } }

        public override Icon LargeIcon { get { return Resources.FileSave; } }

        public override string Name { get { return Resources.SaveMMCommand; } }

        public override Icon SmallIcon { get { return LargeIcon; } }

        public override string ToolTipText { get { return Description; } }
        #endregion

        #region Batch Operations
        /// <summary>
        /// Returns the dialog's arguments only when the user confirms with OK; cancelling returns
        /// null.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            SafeMachineModuleDialogue dlg = new SafeMachineModuleDialogue();
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                return dlg.GetBatchArguments();
            }
            return null;
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Expects at least three arguments: arguments[0] and arguments[1] form the file name,
            // and arguments[2] is the template type GUID; any extra arguments are ignored.
            // Example: "Conveyor", "V2" and a GUID give Conveyor_V2.export.
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 3);

            // Files are always written under "Documents\Lanrovel\Application Template".
            // CreateDirectory also creates any missing parent folders.
            string exportPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                                            , "Lanrovel"
                                            , "Application Template");

            if (!Directory.Exists((exportPath)))
                Directory.CreateDirectory(exportPath);

            string file = Path.Combine(exportPath, arguments[0] + "_" + arguments[1] + ".export");

            // A malformed GUID aborts with a batch error, before any existing file is touched.
            if (!Guid.TryParse(arguments[2], out Guid guidForType))
                throw new BatchInteractiveException(BatchCommand);

            // Verify file can be overwritten (if exists)
            if (AuthFile.Exists(file))
            {
                string promptMessage = string.Format(Resources.PromptDoYouWantToOverwrite, Path.GetFileName(file));
                // Declining leaves the existing file untouched and returns without saving or
                // reporting an error.
                if (APEnvironment.MessageService.Prompt(promptMessage, PromptChoice.YesNo, PromptResult.Yes, "DoYouWantToOverwrite") == PromptResult.Yes)
                {
                    AuthFile.Delete(file);
                }
                else
                {
                    return;
                }
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // The template root is looked up in the primary project by the GUID from the
            // arguments, not taken from the navigator selection.
            CopyObject root = AlleTroHelper.GetMachineModuleTemplateRoot(projectHandle, guidForType);
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();

            // FileMode.Create creates the file or truncates one that still exists; the using block
            // closes the stream after Save.
            using (var stream = new AuthFileStream(file, FileMode.Create))
            {
                writer.Initialize(stream, Encoding.Unicode);
                writer.Save(root);
            }
        }

        /// <summary>
        /// Visibility mirrors Enabled, the same in context menus as elsewhere.
        /// </summary>
        public override bool IsVisible(bool bContextMenu) { return Enabled; }
        #endregion

        private bool IsValidPosition()
        {
            if (APEnvironment.Engine.Frame.ActiveView is INavigatorControl)
            {
                IMetaObjectStub selectedObject = AlleTroHelper.GetSelectedObject();
                if (selectedObject != null)
                {
                    // Try and get the SVN node for the guid in the specified project instance
                    if (AlleTroHelper.IsCommandActive(selectedObject.ProjectHandle))
                    {
                        ISVNode node = AlleTroHelper.GetSVNode(selectedObject.ObjectGuid, selectedObject.ProjectHandle);
                        // A folder counts as removable when its name contains the template
                        // substring, unless it sits directly under the machine-module sources
                        // folder; template folders placed there are still allowed.
                        bool isInRemovableFolder = node.Name.Contains(RefactoringConstants.TEMPLATE_SUB_STRING) && (node.Parent.Name != RefactoringConstants.A70_MACHINE_MODULE_SOURCES);
                        return node.IsFolder && node.Name.StartsWith(RefactoringConstants.MM_PREFIX) && !isInRemovableFolder;
                    }
                }
            }
            return false;
        }
    }
}
