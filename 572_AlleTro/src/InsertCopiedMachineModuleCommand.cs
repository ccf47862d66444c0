using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Factory;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using POUObject;
using AlleTro.CopyMachineModule;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Abstractions;
using System.Drawing;
using AlleTro.Properties;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace AlleTro
{
    /// <summary>
    /// Command for inserting a machine module template, which is in the clipboard, to the object field.
    /// </summary>
    [TypeGuid("{0BBA4B1B-50E1-47B6-8887-1E25B471BE58}")]
    public class InsertCopiedMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {
        #region Fields
        /// <summary>
        /// Handler for copy and paste operations.
        /// </summary>
        private InsertMachineModuleHandler _immh;

        /// <summary>
        /// A copy object, which contains the copied machine module template.
        /// </summary>
        private CopyObject _copyObject;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initialize a new instance of <see cref="InsertCopiedMachineModuleCommand"/>.
        /// </summary>
        public InsertCopiedMachineModuleCommand()
        {
            // The handler is built once per command object, so its clipboard format and paste
            // state are shared by every call.
            _immh = new InsertMachineModuleHandler("Lanrovel_CopiedModule");
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Gets the copy object from the clipboard.
        /// </summary>
        public void GetCopyObjectFromClipboard()
        {
            //Check, if there are any suitable data to paste
            if (_immh.CanPaste)
            {
                //Get the IDataObject from the clipboard
                IDataObject dataObject = Clipboard.GetDataObject();
                //Try to get the copy object from the clipboard
                _copyObject = ClipboardHelper.ExtractFromRootDataObject(dataObject, _immh.CopyString) as CopyObject;

                // _copyObject stays null if the clipboard entry is not a CopyObject, and
                // ExecuteBatch then does nothing.
                return;
            }

            // Reached only when CanPaste is false; callers check CanPaste first, so this signals a
            // clipboard change between the check and the read.
            throw new InvalidOperationException(Resources.NoSuitableClipboardEntry);
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// <see cref="ICommand.Description"/>.
        /// </summary>
        public override string Description
        {
            get { return Resources.InsertCopiedMachineModuleDescription; }
        }

        /// <summary>
        /// <see cref="ICommand.Name"/>.
        /// </summary>
        public override string Name
        {
            get { return Resources.InsertMachineModuleName; }
        }

        /// <summary>
        /// Returns the guid of the <see cref="InsertCopiedMachineModuleCommand"/>.
        /// </summary>
        public static Guid Guid
        {
            // Reads the TypeGuid attribute on this class; indexing [0] throws if the attribute is
            // removed.
            get { return (((TypeGuidAttribute[])typeof(InsertCopiedMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid; }
        }
        #endregion Properties

        #region ICommand Members
        /// <summary>
        /// Returns if the command is enabled.
        /// </summary>
        public override bool Enabled
        {
            // CanPaste is checked last so the clipboard is only inspected when the selection is
            // already a valid insert position.
            get
            {
                //Checks if the current selected node is either the FBModule Sources folder or a subnode of it
                return base.Enabled && _immh.IsValidInsertPosition() && _immh.CanPaste;
            }
        }

        /// <summary>
        /// <see cref="ICommand.LargeIcon"/>.
        /// </summary>
        public override Icon LargeIcon
        {
            get { return Resources.EditPaste; }
        }

        /// <summary>
        /// <see cref="ICommand.SmallIcon"/>.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return this.LargeIcon; }
        }

        /// <summary>
        /// <see cref="ICommand.ToolTipText"/>.
        /// </summary>
        public override string ToolTipText
        {
            get { return this.Description; }
        }

        /// <summary>
        /// Creates the batch arguments used to execute the command later in batch mode.
        /// </summary>
        /// <returns>The batch arguments to execute the command in batch mode.</returns>
        public override string[] CreateBatchArguments()
        {
            // The dialog is created before the clipboard check, so it is built even when nothing
            // can be pasted.
            AddMachineModuleDialog amm = new AddMachineModuleDialog(false);
            if (_immh.CanPaste)
            {
                // Caches the copy object here because ExecuteBatch pastes from _copyObject, not
                // from the clipboard.
                GetCopyObjectFromClipboard();

                if (amm.ShowDialog() == DialogResult.OK)
                {
                    // The dialog's arguments come first and the destination guid last;
                    // ExecuteBatch relies on that order, reading index 0 and 1 and the final
                    // entry.
                    LList<string> batchList = new LList<string>();
                    batchList.AddRange(amm.GetBatchArguments());
                    IMetaObjectStub objectToRead = AlleTroHelper.GetSelectedObject();
                    // A null selection throws here, after the dialog was already confirmed.
                    batchList.Add(objectToRead.ObjectGuid.ToString());
                    return batchList.ToArray();
                }
                // Null means the user cancelled, so no batch run follows.
                return null;
            }
            return null;
        }

        /// <summary>
        /// Executes the command in batch mode, e. g. in case of execution of scripts.
        /// </summary>
        /// <param name="arguments">The arguments to execute the command.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments == null");
            }

            // Without a cached copy object the call returns silently, for example when run from a
            // script without a prior CreateBatchArguments.
            if (_copyObject != null)
            {
                // At least a base name plus one more argument, and at most six; for example
                // {"Base", "GVL_A", guid} gives length 3 and reads the guid from index 2.
                if ((arguments.Length > 1) && (arguments.Length <= 6))
                {
                    string insertBaseName = arguments[0];
                    string destinationGvlName = arguments[1];
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                    //The last argument holds the guid of the selected destination object
                    int lastArgIndex = arguments.Length;
                    Guid guid;
                    // A malformed guid is reported as ArgumentNullException with the name "args",
                    // not as a format error.
                    if (!Guid.TryParse(arguments[lastArgIndex - 1], out guid))
                    {
                        throw new ArgumentNullException("args");
                    }

                    try
                    {
                        IMetaObjectStub mos = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(projectHandle, guid);
                        IMetaObjectStub applicationObject = AlleTroHelper.GetApplication(mos);
                        // Stays null when no stub exists for the guid; Paste then receives a null
                        // destination.
                        ISVNode svnDestination = null;
                        if (mos != null)
                        {
                            svnDestination = AlleTroHelper.GetSVNode(mos.ObjectGuid, projectHandle);
                        }

                        // Set before Paste so the handler names the inserted objects with the
                        // requested base name.
                        _immh.InsertBaseName = insertBaseName;
                        _immh.Paste(svnDestination, _copyObject, insertBaseName, projectHandle);
                        string objectToInsertBaseName = _immh.CopyObjectBaseName;
                        // Template objects are renamed only when the pasted module's own base name
                        // differs from the requested one.
                        if (!objectToInsertBaseName.Equals(insertBaseName))
                        {
                            AlleTroHelper.UpdateTemplateObjects(objectToInsertBaseName, insertBaseName, projectHandle, false);
                        }
                        // Runs after Paste and the rename so the lists reference the final names.
                        AlleTroHelper.UpdateGlobalVariableLists(applicationObject, insertBaseName, destinationGvlName);
                        _immh.ClearACDSlaveAccessSections(applicationObject);
                    }
                    catch (MachineModuleTemplatedInsertException mtie)
                    {
                        // Errors are shown in the message view rather than rethrown, so a failed
                        // paste leaves whatever Paste already created.
                        string errorMsg = Resources.Error_Insert_MM + " " + mtie.Message;
                        APEnvironment.MessageService.Error(errorMsg, "InsertCopiedMM");
                    }
                    catch (MachineModuleTemplateNotFoundExceptions mtex)
                    {
                        string errorMsg = Resources.Error_Insert_MM + " " + mtex.Message;
                        APEnvironment.MessageService.Error(errorMsg, "InsertCopiedMM");
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "InsertCopiedMM");
                    }
                }
                else
                {
                    // Argument counts outside 2 to 6 are reported as a GVL update error.
                    throw new UpdateGVLException(Resources.Error_Insert_MM);
                }
            }
        }

        /// <summary>
        /// Returns if the command is visible or not.
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public override bool IsVisible(bool bContextMenu)
        {
            // Shown only in context menus, and only while the command is enabled.
            return this.Enabled && bContextMenu;
        }
        #endregion ICommand Members
    }
}
