/*
 * Inserts a copied machine-module template at the selected navigator position.
 * CreateBatchArguments loads the copy object from the clipboard and collects the arguments through
 * a dialog. ExecuteBatch then pastes that cached copy object through the handler under the new
 * base name. With the three optional flags, it also adds actions to the module's MFB_ function
 * block. The cached _copyObject is shared state: ExecuteBatch does nothing unless
 * GetCopyObjectFromClipboard has already run on the same instance. Errors raised during the paste
 * are shown through the message service rather than thrown.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.NavigatorControl;


namespace AlleTro
{
    using AlleTro.CopyMachineModule;
    using AlleTro.Properties;

    [TypeGuid("{34851864-E26E-49C0-9373-BA0EC0702615}")]
    public class InsertMachineModuleCommand : AbstractMachineModuleTemplateCommand
    {
        /// <summary>
        /// Set only by GetCopyObjectFromClipboard and null until then, which turns ExecuteBatch
        /// into a no-op.
        /// </summary>
        private CopyObject _copyObject;
        /// <summary>
        /// Built once per command with the clipboard format name the copy command writes; it also
        /// holds InsertBaseName between the paste and AddActions.
        /// </summary>
        private InsertMachineModuleHandler _immh;

        public InsertMachineModuleCommand()
        {
            _immh = new InsertMachineModuleHandler("Lanrovel_ModuleTemplate");
        }

        #region Property Method Implementations

        public static Guid Guid
        {
            // Reads the GUID from this class's TypeGuid attribute; index [0] depends on the
            // attribute declared on the class.
            get { return ((TypeGuidAttribute)typeof(InsertMachineModuleCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
        
        #endregion

        #region Interface Method Implementations

        public override string[] CreateBatchArguments()
        {
            AddMachineModuleDialog dialog = new AddMachineModuleDialog(true);
            //Only create batch arguments, only use batch arguments.
            GetCopyObjectFromClipboard();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                return dialog.GetBatchArguments();
            }            
            // A cancelled dialog yields null, and ExecuteBatch throws ArgumentNullException if it
            // receives it.
            return null;
        }

        public override string Description
        {
            get { return Resources.InsertMachineModuleDescription; }
        }

        public override bool Enabled
        {
            // Needs the base rule plus a valid insert position and pasteable clipboard data, both
            // reported by the handler.
            get { return base.Enabled && _immh.IsValidInsertPosition() && _immh.CanPaste; }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            //arguments: base name - target GUID - B02 - B04 - B05
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments == null");
            }
            // Without a cached copy object the call returns silently, even with well-formed
            // arguments.
            if (_copyObject != null)
            {
                //If the command was executed by the UI, the optional parameters B02, B04 and B05 are not available.
                if (arguments.Length == 2 || arguments.Length == 5)
                {
                    // arguments[0] is the base name, used both for the paste and later to build
                    // the MFB_ block name.
                    string newRootName = arguments[0];
                    int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                    try
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub parentNode = AlleTroHelper.GetSelectedObject();
                        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationObject = AlleTroHelper.GetApplication(parentNode);
                        PELTELOR.ElreVia.Core.Objects.ISVNode treeViewParentNode = null;
                        if (parentNode != null)
                        {
                            // With nothing selected, treeViewParentNode stays null and is passed
                            // to Paste as is.
                            treeViewParentNode = AlleTroHelper.GetSVNode(parentNode.ObjectGuid, nProjectHandle);
                        }
                        // Must be set before AddActions, which builds the block name from
                        // InsertBaseName; for example, base "Conveyor" gives "MFB_Conveyor".
                        _immh.InsertBaseName = newRootName;

                        bool changedGVL;
                        _immh.Paste(treeViewParentNode, _copyObject, newRootName, out changedGVL);

                        if (arguments.Length == 5)
                        {
                            // Only the five-argument form adds actions; the two-argument form
                            // pastes the module alone.
                            AddActions(arguments, nProjectHandle, applicationObject);
                        }
                    }
                    catch (MachineModuleTemplatedInsertException mme)
                    {
                        string message = Resources.Error_Insert_MM + " " + mme.Message;
                        // The two template exceptions get the localized insert-error prefix, while
                        // any other exception is shown with its bare message; none is rethrown.
                        APEnvironment.MessageService.Error(message, "InsertMachineModuleCommand");
                    }
                    catch (MachineModuleTemplateNotFoundExceptions mtnfe)
                    {
                        string message = Resources.Error_Insert_MM + " " + mtnfe.Message;
                        APEnvironment.MessageService.Error(message, "InsertMachineModuleCommand");
                    }
                    catch (Exception e)
                    {
                        APEnvironment.MessageService.Error(e.Message, "InsertMachineModuleCommand");
                    }
                }
                else
                {
                    // Any length other than 2 or 5 throws here, outside the try, so this one
                    // reaches the caller.
                    throw new UpdateGVLException(Resources.Error_Insert_MM);
                }
            }
        }

        internal void AddActions(string[] arguments, int nProjectHandle, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationObject)
        {
            //assume length of 5 
            if (arguments == null || arguments.Length != 5)
            {
                // Checked again in ParseArguments; a wrong array fails before any object lookup.
                throw new ArgumentException("arguments");
            }

            bool bAddReadInputs;
            bool bAddWriteOutputs;
            bool bAddMultiTaskCalls;
            ParseArguments(arguments, out bAddReadInputs, out bAddWriteOutputs, out bAddMultiTaskCalls);

            string moduleFunctionBlockName = string.Format("{0}{1}", RefactoringConstants.MFB_PREFIX, _immh.InsertBaseName);
            Guid parentGuid = AlleTroHelper.GetObjectGuidByName(applicationObject, moduleFunctionBlockName);
            if (parentGuid == Guid.Empty)
            {
                // Thrown when no object named MFB_<base> exists under the application; when called
                // from ExecuteBatch, the generic catch there reports it.
                throw new InvalidOperationException("parentGuid == Guid.Emtpy");
            }

            PELTELOR.ElreVia.Core.Objects.IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);

            if (bAddReadInputs)
            {
                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB02_INPUT_FOLDER_NAME, RefactoringConstants.READ_INPUT_NAME);
            }
            if (bAddWriteOutputs)
            {
                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB04_OUTPUT_FOLDER_NAME, RefactoringConstants.WRITE_OUTPUT_NAME);
            }
            if (bAddMultiTaskCalls)
            {
                // The multitask flag adds two actions, logic first and then free, to the same
                // folder.
                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME, RefactoringConstants.MULTI_TASK_LOGIC);
                AlleTroHelper.AddActionToMFB(ps, parentGuid, RefactoringConstants.MFB05_MULTITASK_FOLDER_NAME, RefactoringConstants.MULTI_TASK_FREE);
            }      
        }

        private void ParseArguments(string[] arguments, out bool bAddReadInputs, out bool bAddWriteOutputs, out bool bAddMultiTaskCalls)
        {
            if (arguments == null || arguments.Length != 5)
            {
                throw new ArgumentException("arguments");
            }

            // Indices 2, 3 and 4 are the read-inputs, write-outputs and multitask flags.
            // Boolean.TryParse accepts "true" or "False" in any case, but a value such as "1"
            // throws.
            if (false == Boolean.TryParse(arguments[2], out bAddReadInputs))
            {
                throw new ArgumentException("arguments");
            }

            if (false == Boolean.TryParse(arguments[3], out bAddWriteOutputs))
            {
                throw new ArgumentException("arguments");
            }

            if (false == Boolean.TryParse(arguments[4], out bAddMultiTaskCalls))
            {
                throw new ArgumentException("arguments");
            }
        }

        public override bool IsVisible(bool bContextMenu)
        {            
            // Visible only in the navigator context menu with a selection, a device view, a valid
            // insert position, pasteable data and an existing template; every other path returns
            // false.
            if (APEnvironment.Engine.Frame == null)
            {
                return false;
            }

            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub selectedObject = AlleTroHelper.GetSelectedObject();

            if (selectedObject == null)
            {
                return false;
            }

            //Check if there is a DeviceView
            PELTELOR.ElreVia.Core.Objects.IStructuredView deviceView = AlleTroHelper.GetStructuredDeviceView(selectedObject.ProjectHandle);
            if (deviceView == null)
            {
                return false;
            }

            //Check if there is an empty module template (only from the navigator)
            if (bContextMenu && _immh.IsValidInsertPosition() && _immh.CanPaste && APEnvironment.Engine.Frame.ActiveView as INavigatorControl != null)
            {
                //Needs device
                if (AlleTroHelper.GetMachineModuleTemplate(deviceView,null) == null)
                {
                    // Without a template in the device view, the command stays hidden even when
                    // pasting would be possible.
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public override string Name
        {
            get { return Resources.InsertEmptyModuleName; }
        }

        public override string ToolTipText
        {
            get { return Description; }
        }

        public override System.Drawing.Icon LargeIcon
        {
            get { return Resources.EditPaste; }
        }

        public override System.Drawing.Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        #endregion

        #region Public Helper Method Implementations

        public void GetCopyObjectFromClipboard()
        {
            if (_immh.CanPaste)
            {
                IDataObject dataObject = Clipboard.GetDataObject();
                // The "as" cast leaves _copyObject null if the entry is not a CopyObject, and
                // ExecuteBatch then does nothing.
                _copyObject = ClipboardHelper.ExtractFromRootDataObject(dataObject, _immh.CopyString) as CopyObject;
                return;
            }
            // Reached only when the handler reports nothing pasteable.
            throw new InvalidOperationException(Resources.NoSuitableClipboardEntry);
        }
        #endregion
    }
}
