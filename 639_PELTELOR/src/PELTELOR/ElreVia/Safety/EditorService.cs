/*
 * Connects the safety editor to two project-wide actions: preparing for printing, and the
 * visibility and batch run of the one command whose TypeGuid equals CMDGUID_GOTODEFINITION.
 * PrepareForPrinting first closes device editors of logical devices and application editors that
 * have a parameter page. It then walks every object of the primary project, builds a readable
 * safety object for each safety code object or logical device, and runs consistency checks that
 * throw on a corrupt object. The exception message is shown and printing is refused.
 * CommandIsVisible and CommandExecuteBatch handle the matching command when a safety application
 * or task editor is the active front view, and otherwise defer to the original command.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using APEnv = _3S.ElreVia.SafetyEditor.APEnvironment;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.LogicalIO;

namespace PELTELOR.ElreVia.Safety
{
    [TypeGuid("{A74D7A88-7986-4C6F-8E1A-4814186E5571}")]
    public class EditorService : IEditorService
    {
        /// <summary>
        /// Compared with the TypeGuid attribute of incoming commands; only the command carrying
        /// this GUID gets the safety-specific handling below.
        /// </summary>
        private static readonly Guid CMDGUID_GOTODEFINITION = new Guid("{D19A9182-FC62-4EA5-BD01-CAD58E092281}");

        #region Constructors

        public EditorService()
        {
        }

        #endregion

        /// <summary>
        /// Prepare all objects of current project for printing.
        /// </summary>
        public bool PrepareForPrinting()
        {
            // Editors are closed first, even when no primary project is open and nothing gets
            // checked.
            CloseAllSPTEditors();
            // check for errors in safety object.
            if (APEnv.Engine.Projects.PrimaryProject != null)
            {
                // Any exception from the check ends the check at the first failing object. That
                // includes a SafetyException from the presentation-base test and errors while
                // reading an object. The message is shown and false is returned.
                try
                {
                    AssertNoCorruptedObjectInProject(APEnv.Engine.Projects.PrimaryProject.Handle);
                }
                catch (Exception ex)
                {
                    APEnv.Engine.MessageService.Error(ex.Message);
                    return false;
                }
            }

            // Also reached when there is no primary project, so printing proceeds without any
            // check.
            return true;
        }

        private void CloseAllSPTEditors()
        {
            IEditor[] editors = APEnv.Engine.EditorManager.GetEditors();
            foreach (IEditor editor in editors)
            {
                if (editor is IDeviceEditorFrame)
                {
                    IDeviceObject deviceObj = ((IDeviceEditorFrame)editor).GetDeviceObject(false);
                    // Only device editors whose device object is an ILogicalDevice are closed;
                    // such an editor that isn't also an IEditorView stays open.
                    if (deviceObj is ILogicalDevice)
                    {
                        if (editor is IEditorView)
                        {
                            APEnv.Engine.Frame.CloseView((IEditorView)editor); // close the views to avoid errors while detaching views 
                            // The device editor is saved between closing its view and closing the
                            // editor; application editors below are closed without a save call.
                            editor.Save(false);
                            APEnv.Engine.EditorManager.CloseEditor(editor); //close editor to avoid problems while printing it will be shown new while detaching
                        }
                    }
                }
                else if (editor is SafetyApplicationEditor)
                {
                    bool bHasAppParameterPage = ((SafetyApplicationEditor)editor).HasAppParameterPage;
                    // Application editors without a parameter page are left open.
                    if (bHasAppParameterPage)
                    {
                        APEnv.Engine.Frame.CloseView((IEditorView)editor); // close the views to avoid errors while detaching views 
                        APEnv.Engine.EditorManager.CloseEditor(editor); //close editor to avoid problems while printing it will be shown new while detaching
                    }
                }
            }
        }

        /// <summary>
        /// Walks every object GUID of the project and lets the first failing check throw. If the
        /// handle no longer names a project, it returns without checking.
        /// </summary>
        private void AssertNoCorruptedObjectInProject(int nProjectHandle)
        {
            if (APEnv.Engine.Projects.GetProjectByHandle(nProjectHandle) != null)
            {
                foreach (Guid objectGuid in APEnv.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    ISafetyCodeObject safetyObject = null;
                    ISafetyCodeObject mappingObject = null;

                    // Listed objects that no longer exist are skipped before their stub is
                    // fetched.
                    if (!APEnv.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                        continue;

                    IMetaObjectStub stub = APEnv.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

                    // The type is decided from the stub before loading, so only safety code
                    // objects and logical devices are read; all other objects are passed over.
                    if (typeof(ISafetyCodeObject).IsAssignableFrom(stub.ObjectType))
                    {
                        safetyObject = (ISafetyCodeObject)APEnv.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
                    }
                    else if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) && typeof(ILogicalDevice).IsAssignableFrom(stub.ObjectType))
                    {
                        IDeviceObject deviceObj = (IDeviceObject)APEnv.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
                        // A type that implements ILogicalDevice is handled only when this instance
                        // reports IsLogical as true.
                        if (((ILogicalDevice)deviceObj).IsLogical)
                        {
                            // try to get save SafetyProtParamObject 
                            object safetProtParamObject = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                            // The device may carry two binary blobs: the parameter blob becomes
                            // the safety object checked below, and the mapping blob becomes a
                            // second object; either may be absent.
                            if (safetProtParamObject != null)
                            {
                                byte[] serializeBlob = (byte[])safetProtParamObject;
                                SafetyProtParamAuxObject sppao = new SafetyProtParamAuxObject(deviceObj, serializeBlob);
                                // The aux object gets its ParameterInfo before
                                // ReadFromDeviceObject and ReadConfigParametersFromLogicalDevDesc
                                // run.
                                IOHelpers.ReadParameterInfoFromDeviceObject(deviceObj, out ParameterInfo pInfo, out List<ParameterInfo> pInfos);
                                sppao.PInfo = pInfo;
                                sppao.ReadFromDeviceObject();
                                sppao.ReadConfigParametersFromLogicalDevDesc();
                                safetyObject = sppao;
                            }

                            // try to get save SafetyMappingObject 
                            safetProtParamObject = IOHelpers.GetCustomItemFromDeviceObject(deviceObj, typeof(byte[]), IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);

                            if (safetProtParamObject != null)
                            {
                                byte[] serializeBlob = (byte[])safetProtParamObject;

                                SafetyMappingAuxObject sppao = new SafetyMappingAuxObject(deviceObj, serializeBlob);
                                sppao.InitializeMappingObject(deviceObj);
                                sppao.ReadFromDeviceObject();
                                mappingObject = sppao;
                            }
                        }
                    }

                    // The mapping object is checked only when a parameter object was found too, so
                    // a device with only a mapping blob is not checked.
                    if (safetyObject != null)
                    {
                        try
                        {
                            // The order is object consistency, then presentation base, then
                            // mapping object; the first failure throws and leaves the rest
                            // unchecked.
                            AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting(safetyObject);
                            CheckPresentationBaseForDocumentProject(safetyObject);
                            if (mappingObject != null)
                                AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting(mappingObject);
                        }
                        catch (Exception)
                        {
                            // Rethrows the same exception so PrepareForPrinting's handler receives
                            // it with its original message.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a false presentation-base check into a SafetyException whose message names the
        /// object; PrepareForPrinting shows that message.
        /// </summary>
        private static void CheckPresentationBaseForDocumentProject(ISafetyCodeObject codeObj)
        {
            if (!codeObj.CheckPresentationBaseConsistency())
            {
                throw new SafetyException(String.Format(StringsSafety.CorruptObjectAbortPrinting, codeObj.ObjectName));
            }
        }

        /// <summary>
        /// Reads the first TypeGuid attribute of the command's type; a command type without one
        /// makes the [0] index throw IndexOutOfRangeException.
        /// </summary>
        public bool CommandIsVisible(bool bContextMenu, PELTELOR.ElreVia.Core.Commands.ICommand originalCommand)
        {
            // Visibility
            if (((TypeGuidAttribute)originalCommand.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid == CMDGUID_GOTODEFINITION)
            {
                // The goto command is forced visible only when all these hold: it is a context
                // menu, a primary project and a frame exist, and the front editor view is also the
                // active view. In every other case the original command decides.
                if (bContextMenu)
                {
                    if (APEnv.Engine.Projects.PrimaryProject != null && APEnv.Engine.Frame != null &&
                        APEnv.Engine.Frame.ActiveView == APEnv.Engine.Frame.EditorViewInFront &&
                        APEnv.Engine.Frame.EditorViewInFront != null)
                    {
                        // Show if editorviewInFront is SafetyProgramEditor 
                        if (APEnv.Engine.Frame.EditorViewInFront is SafetyApplicationEditor)
                        {
                            SafetyApplicationEditor safetyApplicationEditor =
                                         (SafetyApplicationEditor)APEnv.Engine.Frame.EditorViewInFront;

                            // Exactly one selected node is needed. With zero or several selections
                            // the code falls through to originalCommand.IsVisible, which may still
                            // return true.
                            if (safetyApplicationEditor.ObjectTableView.SelectedNodes.Count == 1)
                                return true;
                        }
                        // Show if editorviewInFront is SafetyTaskEditor 
                        else if (APEnv.Engine.Frame.EditorViewInFront is SafetyTaskEditor)
                        {
                            SafetyTaskEditor safetyTaskEditor =
                                         (SafetyTaskEditor)APEnv.Engine.Frame.EditorViewInFront;

                            if (safetyTaskEditor.TaskTableView.SelectedNodes.Count == 1)
                                return true;
                        }
                    }
                }
            }

            return originalCommand.IsVisible(bContextMenu);
        }

        public void CommandExecuteBatch(string[] arguments, PELTELOR.ElreVia.Core.Commands.ICommand originalCommand)
        {
            // For the goto command, a null argument array throws ArgumentNullException. Any
            // argument throws BatchTooManyArgumentsException (two arguments report 2 against 0
            // allowed), and a missing frame throws BatchInteractiveException.
            if (((TypeGuidAttribute)originalCommand.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid == CMDGUID_GOTODEFINITION)
            {
                if (arguments == null)
                    throw new ArgumentNullException("arguments");
                else if (arguments.Length != 0)
                    throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, 0);
                if (APEnv.Engine.Frame == null)
                    throw new BatchInteractiveException(originalCommand.BatchCommand);

                // Unlike CommandIsVisible, this path checks neither the primary project nor the
                // selection count before jumping from the table view.
                if (APEnv.Engine.Frame.ActiveView == APEnv.Engine.Frame.EditorViewInFront &&
                    APEnv.Engine.Frame.EditorViewInFront != null)
                {
                    if (APEnv.Engine.Frame.EditorViewInFront is SafetyApplicationEditor)
                    {
                        SafetyApplicationEditor safetyApplicationEditor =
                                 (SafetyApplicationEditor)APEnv.Engine.Frame.EditorViewInFront;
                        safetyApplicationEditor.GotoSafetyObject(safetyApplicationEditor.ObjectTableView);
                        return;
                    }
                    else if (APEnv.Engine.Frame.EditorViewInFront is SafetyTaskEditor)
                    {
                        SafetyTaskEditor safetyTaskEditor =
                                 (SafetyTaskEditor)APEnv.Engine.Frame.EditorViewInFront;
                        safetyTaskEditor.GotoProgramObject(safetyTaskEditor.TaskTableView);
                        return;
                    }
                }
            }

            // Reached for all other commands. It is also reached for the goto command when the
            // front view isn't a safety application or task editor, or isn't the active view.
            originalCommand.ExecuteBatch(arguments);
        }
    }
}
