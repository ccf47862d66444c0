using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using AlleTro.ACD;
using AlleTro.Scripting;
using AlleTro.Visu_Adaption;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;

namespace AlleTro
{
    #region Interface
    [TypeGuid("{BBB061C7-76AF-454C-8E9B-987A75D09814}")]
    [SystemInterface("AlleTro.IAlleTroHelper")]
    public class AlleTroHelper : IAlleTroHelper, ISystemInstanceRequiresInitialization
    {
        #region Private member
        public int ProjectHandle { get; private set; }
        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        internal static Guid CFC_SINK_CONNECTION = new Guid("{9E94943E-4951-4DA7-A4E2-1F1BB71A6228}");
        internal static Guid GUID_CFCSOURCECONNECTIONMARK = new Guid("{CFA51168-A508-4D4F-A62D-D65BD44A895B}");

        private static IObjectManager2 _objectMngr = null;

        private static IStructuredView2 _structuredDeviceView;

        private static IStructuredView2 _structuredPOUView;
        
        private static IUndoManager2 _undoMgr = null;
        
        private string _stBaseName;
        
        private IMetaObjectStub _mosMM;
        #endregion

        #region Public Methods

        /// <summary>
        /// Check if a MAP exist underneath a Machine Module
        /// </summary>
        /// <param name="mos"></param>
        /// <returns>true == MAP exists, false =  MAP does not exist</returns>
        internal static bool DoesMAPExists(IMetaObjectStub mos)
        {
            List<string> mmNames = GetAllMachineModuleNames(GetApplication(mos));
            //Check every machine module if it is a MM
            foreach (string mmName in mmNames)
            {
                // Only MM_ module names are checked, and only for application 1's MAP, by name
                // across the whole project.
                if (mmName.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    // Remove the MM_ from the machine module and build a MAP name
                    string stTypeName = mmName.Remove(0, RefactoringConstants.MM_PREFIX.Length);
                    string stMAPName = RefactoringConstants.MAP_PREFIX + stTypeName + "_App1";
                    // Get existing objects under machine module timeline
                    Guid[] guids = GetObjectManager2().GetAllObjects(mos.ProjectHandle, stMAPName);
                    //if there are objects with the name of the MAP found return true
                    if (guids.Length > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


		/// <summary>
		/// Called before compile.
		/// Creates the ACD slave access if the project requests it automatically.
		/// </summary>
        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            // Each check below ends the handler early and silently, so the success message after
            // the try block is still posted even when nothing was created.
            try
            {
                int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (e.ApplicationGuid == Guid.Empty)
                {
                    return;
                }
                IMetaObjectStub ap = GetApplication(nHandle, e.ApplicationGuid);
                IMetaObjectStub machineModuleSources = GetMachineModuleSourceNodeFromAcitveApplication();
                if (machineModuleSources == null)
                {
                    return;
                }
                if (e.ApplicationGuid == Guid.Empty)
                {
                    return;
                }
                if (!IsCommandActive(nHandle))
                {
                    return;
                }
                Guid[] mmtObjGuids = APEnvironment.ObjectMgr.GetAllObjects(nHandle, RefactoringConstants.MMT_OBJECT_NAME);
                if (mmtObjGuids == null || mmtObjGuids.Length == 0)
                {
                    return;
                }
                // Runs only for an active primary project that contains an MMT object and whose
                // MM_Dcl list opts in. Safety applications and applications with a MAP are
                // skipped.
                if (!CreateACDSlaveAccessAutomatically(ap))
                {
                    return;
                }
                if (IsSafetyApplication(ap))
                {
                    return;
                }
                if (DoesMAPExists(ap))
                {
                    return;
                }
                // Reached only when every check above has passed.
                CreateACDSlave(ap);

            }
            catch (System.Exception ex)
            {
                APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(PELTELOR.ElreVia.Core.Messages.Severity.Information, "ACD Slave Access creation failed!"));
                // Rethrowing with "throw ex" resets the stack trace to this line.
                throw ex;
            }
            APEnvironment.MessageStorage.AddMessage(new RefactoringCategory(), new CommandDoneMessage(PELTELOR.ElreVia.Core.Messages.Severity.Information, "ACD Slave Access created!"));
        }

        internal static void CreateACDSlave(IMetaObjectStub applicationObject)
        {
            ICFCImplementationObject mmtOImpl = GetMMTObject(applicationObject);
            ISVNode machineModuleSource = GetFolderObjectGuid(applicationObject, RefactoringConstants.A70_MACHINE_MODULE_SOURCES);

            // The folder is fetched before this check, so a missing A70 folder throws first, even
            // when the MMT also does not exist.
            if (mmtOImpl == null)
            {
                throw new TemplateObjectNotExistingException("POU 'MMT' not existing");
            }
            // The visitor collects the slave data from the MMT diagram. The template type then
            // selects which access code is generated.
            SlaveObserver visitor = new SlaveObserver(machineModuleSource.GetMetaObjectStub());
            mmtOImpl.Accept(visitor);

            //create empty ACD Slave access
            switch (CreateACDSlaveAccess.GetLoadedTemplateType(applicationObject))
            {
                case TemplateType.Standard:
                    CreateACDSlaveAccess.CreateACDAccessStandard(visitor);
                    break;
                case TemplateType.PackML:
                    CreateACDSlaveAccess.CreateACDAccessPackMl(visitor);
                    break;

                default:
                    throw new Exception("Unsupported template type");
            }
        }

        /// <summary>
        /// Subscribes for MMT Changes, only triggered if the Machine Module is not within MAP (indirectly called by MAP Wizard)
        /// </summary>
        private void OnObjectObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Every object modification reaches this handler, and only POUs named MMT are acted
            // on.
            IMetaObjectStub mmt = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (typeof(IPOUObject).IsAssignableFrom(mmt.ObjectType) && mmt.Name == RefactoringConstants.MMT_OBJECT_NAME)
            {
                IMetaObjectStub application = GetApplication(mmt);

                if (application == null)
                {
                    return;
                }

                //Get VISU_Main
                IMetaObject mainVisu = GetMainVisu(application);

                if (mainVisu == null)
                {
                    return;
                }

                // Read MVIS name from MMT Visu element
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                GetReferencedVisualizationOfMain(mainVisu);
                IVisualObject mVisuMain = mainVisu.Object as IVisualObject;
#endif

                // Visu elements are added to VISU_Main for every function block in the MMT.
                List<VisualFrameReference> visualizations = GetVisualizations(GetMMTObject(application), application);

#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                Visu_Adaption.VisuHandler.AddElementToVisu(mVisuMain, visualizations);
#endif
            }
        }



        internal static List<VisualFrameReference> GetVisualizations(ICFCImplementationObject implObject, IMetaObjectStub application)
        {
            if (implObject == null)
            {
                throw new ArgumentNullException("implObject == null");
            }

            List<VisualFrameReference> visualizations = new List<VisualFrameReference>();

            //Check MFB Items if they refree to visualisations
            foreach (ICFCItem cfcItem in implObject.Items)
            {
                if (cfcItem is ICFCElement)
                {
                    ICFCElement cfcElement = cfcItem as ICFCElement;
                    //only look at function blocks
                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        int size = cfcElement.Texts.Count;
                        // The last text of a function block element is its instance name, and the
                        // one before it is the type name. With fewer than two texts this indexing
                        // throws.
                        ICFCText text = cfcElement.Texts[size - 1] as ICFCText;
                        // The visualization name is derived from the type name by turning "MFB"
                        // into "MVis". For example, MFB_Cooler becomes MVis_Cooler.
                        string stVisuName = (cfcElement.Texts[(size) - 2] as ICFCText).Text.Replace("MFB", "MVis");
                        //IF there is an existing visualization name in that MFB then read the visualization name
                        stVisuName = InsertMachineModuleInstanceDialogue.GetVisuName(stVisuName, application);
                        visualizations.Add(new VisualFrameReference(stVisuName, text.Text));                      
                    }
                }
            }

            return visualizations;
        }

        /// <summary>
        /// After the Insert Machine Module Command is executed, the template objects and the global variable lists are updated.
        /// </summary>
        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e == null");
            }

            if (InsertMachineModuleCommand.Guid == e.CommandGuid
                && e.Exception == null)
            {
                int nhandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                // The template is only renamed when the new name differs from the template
                // substring itself.
                if (!RefactoringConstants.TEMPLATE_SUB_STRING.Equals(_stBaseName))
                {
                    UpdateTemplateObjects(RefactoringConstants.TEMPLATE_SUB_STRING, _stBaseName, nhandle, false);
                }

                // _stBaseName holds the name of the new machine module,
                // so we need to remove potentially the suffix
                string rawInstanceName = _stBaseName;
                if (_stBaseName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
                {
                    rawInstanceName = _stBaseName.Replace(RefactoringConstants.PACKML_POSTFIX, "");
                }
                
                // The full name is used as the type, while the instance name loses the PackML
                // suffix.
                UpdateGlobalVariableLists(GetApplication(_mosMM), _stBaseName, rawInstanceName);
            }
        }


        /// <summary>
        /// Delegates from CommandManager, is triggered if there is a call to a refactoring command called.
        /// </summary>
        private void OnRefactoringCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            if (e.CommandGuid == RefactoringConstants.GUID_DELETEOBJECT)
            {
                // Each selected MM_ folder is handled on its own. Cancelling one cancels the whole
                // delete, but modules already cleaned up stay cleaned up.
                IMetaObjectStub[] moss = GetSelectedObjects();

                foreach (IMetaObjectStub mos in moss)
                {
                    // Check if selected object is a modules
                    if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // Check if it is a module because it must start with MM_
                        if (mos.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                        {
                            Guid _parentDeviceGuid = SigHelper.GetParentDeviceGuid(mos.ProjectHandle, mos.ObjectGuid);

                            if (_parentDeviceGuid != Guid.Empty)
                            {
                                // Modules below a safety online device are skipped without
                                // prompting.
                                if (SigHelper.IsSafetyOnlineDevice(APEnvironment.OnlineMgr.GetOnlineDevice(_parentDeviceGuid)))
                                {
                                    continue;
                                }
                            }


                            string stMessage = string.Format(Properties.Resources.DeleteRefAlso, mos.Name);
                            PromptResult result = APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Yes, "CommandExecuting");

                            //If user confirms delete references in variable list and pou's
                            if (result == PromptResult.OK)
                            {
                                //Remove RefactoringConstants.MM_PREFIX from the name
                                string stBaseNameNew = mos.Name.Substring(RefactoringConstants.MM_PREFIX.Length);
                                //Cleanup Variable Lists
                                RemoveGVLReferences(stBaseNameNew, string.Empty , true);
                                //Remove MFB from Machine Module Tree
                                RemoveFBFromMachineModuleTree(stBaseNameNew, string.Empty, true, mos);
                                RemoveFBFromTaskList(stBaseNameNew, string.Empty, true, mos);

                                string stFBName = RefactoringConstants.MFB_PREFIX + stBaseNameNew;
                                ACDHandler pouHandler;
                                pouHandler = new ACDHandler();
                                IMetaObjectStub application = GetApplication(mos);
                                //delete ACD Slave Section if it exits
                                CreateACDSlaveAccess.DeleteExistingACDSlaveSections(stFBName, pouHandler, application);
                                //Create a new ACD Slave Access without the deleted module
                                CreateACDSlave(application);
                            }

                            else if (result == PromptResult.Cancel)
                            {
                                e.Cancel(new Exception(Properties.Resources.OperationCanceldByUser));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove the MFB instance from the machine module tree implementation section
        /// </summary>
        /// <param name="cfcImpl"></param>
        /// <param name="stName"></param>
        /// <param name="stType"></param>
        internal static void RemoveMachineModuleInstance(ICFCImplementationObject cfcImpl, string stName, string stType, int nAddress)
        {
            // check if the instance name and function block name is not empty
            if (string.IsNullOrEmpty(stName))
            {
                throw new System.ArgumentNullException("stName == null");
            }
            if (string.IsNullOrEmpty(stType))
            {
                throw new System.ArgumentNullException("stType == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("implObject == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("cfcImpl == null");
            }

            // The list is copied first so that non-matching entries can be cleared during
            // enumeration and the matches removed afterwards without changing the collection.
            ICFCItem[] cfcItems = new ICFCItem[cfcImpl.Items.Count];
            cfcImpl.Items.CopyTo(cfcItems, 0);
            int itemsPos = 0;

            //Search if particular FB instance name and name is used in the MFB call list
            foreach (ICFCItem item in cfcImpl.Items)
            {
                if (item is ICFCElement)
                {
                    ICFCElement cfcElement = item as ICFCElement;
                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        int size = cfcElement.Texts.Count;
                        ICFCText textInstanceName = cfcElement.Texts[size - 1] as ICFCText;
                        ICFCText textTypeName = (cfcElement.Texts[(size) - 2] as ICFCText);
                        if (!(textInstanceName.Text == stName && textTypeName.Text == stType))
                        {
                            // The copy has the same order as Items, so itemsPos marks the
                            // element. Null entries are function blocks that do not match.
                            cfcItems[itemsPos] = null;
                        }
                    }
                }
                itemsPos++;
            }

            // If the instance is found remove the element from the tree
            foreach (ICFCItem item in cfcItems)
            {
                if (item != null && item is ICFCElement)
                {
                    ICFCElement cfcElement = item as ICFCElement;
                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        DeleteAllConnections(cfcElement, cfcImpl);
                        cfcImpl.Items.Remove(cfcElement);

                    }
                }
            }
        }

        /// <summary>
        /// set position of the MFB instance from the machine module tree implementation section
        /// </summary>
        /// <param name="cfcImpl"></param>
        /// <param name="stName"></param>
        /// <param name="stType"></param>
        internal static void SetPosOfFB(ICFCImplementationObject cfcImpl, string stName, string stType, int x, int y)
        {
            // check if the instance name and function block name is not empty
            if (string.IsNullOrEmpty(stName))
            {
                throw new System.ArgumentNullException("stName == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("implObject == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("cfcImpl == null");
            }

            ICFCItem[] cfcItems = new ICFCItem[cfcImpl.Items.Count];
            cfcImpl.Items.CopyTo(cfcItems, 0);

            //Search if particular FB instance name and name is used in the MFB call list
            foreach (ICFCItem item in cfcImpl.Items)
            {
                if (item is ICFCElement)
                {
                    ICFCElement cfcElement = item as ICFCElement;
                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        int size = cfcElement.Texts.Count;
                        ICFCText textInstanceName = cfcElement.Texts[size - 1] as ICFCText;
                        ICFCText textTypeName = (cfcElement.Texts[(size) - 2] as ICFCText);
                        if (textInstanceName.Text == stName && textTypeName.Text == stType)
                        {
                            // Position function block at last position
                            cfcElement.Bounds = new System.Drawing.Rectangle(x + 18, y, cfcElement.Bounds.Width, cfcElement.Bounds.Height);

                            int nNumInput = 0;

                            // position Input VAR_Vis at first position
                            foreach (ICFCItem input in cfcElement.Inputs)
                            {
                                cfcImpl.Find(input.Id);
                                string stDummy;
                                // Two hops are taken: from the input pin to its connection, then
                                // from the connection to the element driving it. Only that element
                                // is moved.
                                ICFCItem link = GetConnectedItem(cfcImpl, input, out stDummy);
                                link = GetConnectedItem(cfcImpl, link, out stDummy);
                                if (link != null)
                                {
                                    // Each connected input element is placed one row lower than
                                    // the previous one, starting 3 rows below y. The block itself
                                    // sits 18 units to the right of x.
                                    link.Bounds = new System.Drawing.Rectangle(x, nNumInput + 3 + y, 0, 0);
                                    nNumInput++;
                                }
                            }
                        }
                    }
                }
            }
        }

        internal static ICFCItem GetConnectedItem(ICFCImplementationObject implObj, ICFCItem item, out string stOutputPinText)
        {
            stOutputPinText = string.Empty;
            if (item != null)
            {
                if (item is ICFCPin)
                {
                    foreach (ICFCItem element in implObj.Items)
                    {
                        if (element is ICFCConnection && (element as ICFCConnection).DestinationPinId == item.Id)
                        {
                            // Set to null, not empty, when a connection is found. Callers that
                            // compare against string.Empty see the difference.
                            stOutputPinText = null;
                            return element;
                        }
                    }
                }
                else if (item is ICFCConnection)
                {
                    foreach (ICFCItem element in implObj.Items)
                    {
                        if (element is ICFCElement)
                        {
                            ICFCElement element2 = (ICFCElement)element;
                            foreach (ICFCPin outputPin in element2.Outputs)
                            {
                                if (outputPin.Id == (item as ICFCConnection).SourcePinId)
                                {
                                    if (outputPin.Direction == PinDirection.Output)
                                    {
                                        // The text of an output pin lies after all input texts.
                                        // With 3 inputs, output index 1 maps to Texts[4].
                                        int iIndex = element2.Outputs.IndexOf(outputPin);
                                        stOutputPinText = (element2.Texts[element2.Inputs.Count + iIndex] as ICFCText).Text;
                                    }
                                    else
                                    {
                                        int iIndex = element2.Inputs.IndexOf(outputPin);
                                        stOutputPinText = (element2.Texts[iIndex] as ICFCText).Text;
                                    }
                                    return element2;
                                }
                            }
                        }


                    }
                }
                else if (TypeGuidAttribute.FromObject(item).Guid == CFC_SINK_CONNECTION)
                {                   
                    string stConnectionName = ((item as ICFCElement).Texts[0] as ICFCText).Text;
                    bool bExecNeg;
                    ICFCElement cfcSourceElem = ACDSlaveObserverHelper.GetSourceConnectionMark(implObj, stConnectionName, null, out bExecNeg);

                    if (cfcSourceElem == null)
                    {
                        throw new NoValidSlaveObjectException("Invalid Connection Mark.");
                    }

                    ICFCPin connectionPin = cfcSourceElem.Inputs[0] as ICFCPin;
                    return GetConnectedItem(implObj, connectionPin, out stOutputPinText);

                }


            }
            return null;
        }

        /// <summary>
        /// Get the Rectangle of the MFB instance from the machine module tree implementation section
        /// </summary>
        internal static System.Drawing.Rectangle GetPosOfFB(ICFCImplementationObject cfcImpl, string stName, string stType)
        {
            // check if the instance name and function block name is not empty
            if (string.IsNullOrEmpty(stName))
            {
                throw new System.ArgumentNullException("stName == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("implObject == null");
            }
            if (cfcImpl == null)
            {
                throw new System.ArgumentNullException("cfcImpl == null");
            }

            ICFCItem[] cfcItems = new ICFCItem[cfcImpl.Items.Count];
            cfcImpl.Items.CopyTo(cfcItems, 0);

            //Search if particular FB instance name and name is used in the MFB call list
            foreach (ICFCItem item in cfcImpl.Items)
            {
                if (item is ICFCElement)
                {
                    ICFCElement cfcElement = item as ICFCElement;
                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        int size = cfcElement.Texts.Count;
                        ICFCText textInstanceName = cfcElement.Texts[size - 1] as ICFCText;
                        ICFCText textTypeName = (cfcElement.Texts[(size) - 2] as ICFCText);
                        if (textInstanceName.Text == stName && textTypeName.Text == stType)
                        {
                            return cfcElement.Bounds;
                        }
                    }
                }
            }
            return System.Drawing.Rectangle.Empty;
        }



        internal static void DeleteAllConnections(ICFCElement element, ICFCImplementationObject cfcImpl)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element == null");
            }
            if (cfcImpl == null)
            {
                throw new ArgumentNullException("cfcImpl == null");
            }

            //Find all Connnections of FB and remove accordingly connections
            IList<ICFCConnection> associatedConnections = GetAssociatedConnections(cfcImpl, element);
            foreach (ICFCConnection connection in associatedConnections)
            {
                if (connection.SourcePin == null)
                {
                    continue;
                }
                else
                {
                    // Only the element at the source end of each connection is removed, and only
                    // when it is not a function block. Input elements that feed the block go with
                    // it, while other blocks stay.
                    ICFCItem connectedElement = (connection.SourcePin as ICFCPin).OwningList.Owner as ICFCItem;
                    if (connectedElement is ICFCElement && (connectedElement as ICFCElement).KindOfCall == KindOfCall.FunctionBlock)
                    {
                        continue;
                    }
                    cfcImpl.Items.Remove(connectedElement);
                }
            }
        }

        /// <summary>
        /// Subscribes for object creation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // check if a machine module has been added
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType))
            {
				// Check if it is a module because it begins with MM_
				if (APEnvironment.ObjectMgr.GetObjectToRead( e.ProjectHandle, e.ObjectGuid ).Name.StartsWith( RefactoringConstants.MM_PREFIX ))
				{
					// Three characters are stripped, which assumes the MM_ prefix is that length.
					_stBaseName = mos.Name.Substring( 3 );
                    _mosMM = mos;

                    // If a user does a undo or redo find out the machine module instance which is affected
                    IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.ProjectHandle);

                    // Only undo and redo are handled here. A normal insert is handled in
                    // OnCommandExecuted after the command has finished.
                    if (undoManager.InRedo || undoManager.InUndo)
                    {
                        IMetaObjectStub application = GetApplication(mos);

                        // Unlike the command path, the PackML suffix is kept in the instance name
                        // here.
                        if (!RefactoringConstants.TEMPLATE_SUB_STRING.Equals(_stBaseName))
                        {
                            UpdateTemplateObjects(RefactoringConstants.TEMPLATE_SUB_STRING, _stBaseName, e.ProjectHandle, false);
                        }

                        //Add new machine module declaration to application variable lists
                        UpdateGlobalVariableLists(application, _stBaseName, _stBaseName);
                    }
				}                
            }
        }


        private void ObjectMgr_ObjectRemoving(object sender, PELTELOR.ElreVia.Core.Objects.ObjectCancelEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e == null");
            }

            IMetaObjectStub mos = GetObjectManager2().GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType) && mos.Name.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                string stMessage = string.Format(Properties.Resources.DeleteRefAlso, mos.Name);

                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(mos.ProjectHandle);

                // if the machine module is currently removed off an undo or redo operation, then the references of inserted global variables and machine module tree must be removed.
                if (undoManager.InRedo || undoManager.InUndo)
                {
                    //Remove RefactoringConstants.MM_PREFIX from the name

                    string stBaseNameNew = mos.Name.Substring(RefactoringConstants.MM_PREFIX.Length);
                    //Cleanup Variable Lists
                    RemoveGVLReferences(stBaseNameNew, string.Empty, true);
                    //Remove MFB from Machine Module Tree
                    RemoveFBFromMachineModuleTree(stBaseNameNew, string.Empty, true, mos);
                    RemoveFBFromTaskList(stBaseNameNew, string.Empty, true, mos);

                }
            }

        }

        internal static IMetaObject GetMainVisu(IMetaObjectStub applicatioin)
        {
            if (applicatioin == null)
            {
                throw new System.ArgumentNullException("applicatioin == null");
            }
            foreach (Guid objGuid in applicatioin.SubObjectGuids)
            {
                IMetaObjectStub subObj = APEnvironment.ObjectMgr.GetMetaObjectStub(applicatioin.ProjectHandle, objGuid);

#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                if (typeof(IVisualObject).IsAssignableFrom(subObj.ObjectType)
                    && subObj.Name == RefactoringConstants.VISU_OBJECTS_Main)
                {
                    return APEnvironment.ObjectMgr.GetObjectToRead(applicatioin.ProjectHandle, objGuid);
                }
#endif
            }
            return null;
        }


        internal static IPSNode AddActionToMFB(IProjectStructure projStructure, Guid parentObjectGuid, string stFolderName, string stActionName)
        {
            Guid actionObjGuid = new Guid("{00393DE5-D8B3-4ff3-845F-37AAB59A22C5}");
            Guid implementationObjGuid = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

            IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(actionObjGuid);
            IObject objectToInsert = APEnvironment.CreateFolderObject();
            IObject actionObj = factory.Create(new string[1] { implementationObjGuid.ToString() });

            IPSNode parentNode = projStructure.FindNode(parentObjectGuid, true);
            IPSNode addedFolder;
            IPSNode iPsNodeAction = null;


            //Create the Folder if it does not exists
            if (!PSNodeExists(parentNode, stFolderName, out addedFolder))
            {
                addedFolder = parentNode.AddNode(Guid.NewGuid(), objectToInsert, stFolderName, -1);
            }

            //create the MFB Action
            if (addedFolder != null && !PSNodeExists(addedFolder, stActionName, out iPsNodeAction))
            {
                iPsNodeAction = addedFolder.AddNode(Guid.NewGuid(), actionObj, stActionName, -1);
            }
            // return reference of the action
            return iPsNodeAction;
        }

        /// <summary>
        /// Check if a PSNode exists with the name and the type FolderObject
        /// </summary>
        /// <param name="psNode">Structure Node to Check</param>
        /// <param name="stName">Name of the Structure Node to find</param>
        /// <param name="existingChildNode">If the childNode has been found the reference will be returned, else null</param>
        /// <returns></returns>
        internal static bool PSNodeExists(IPSNode psNode, string stName, out IPSNode existingChildNode)
        {
            bool bFolderAlreadyExists = false;
            existingChildNode = null;
            //Check if the folder already exists
            foreach (IPSNode tempNode in psNode.GetNodes())
            {
                if (tempNode.GetName(true) == stName)
                {
                    existingChildNode = tempNode;
                    bFolderAlreadyExists = true;
                    break;
                }
            }
            return bFolderAlreadyExists;
        }


        internal static Template GetEmptyMMTemplateType()
        {
            IMetaObjectStub selectedObject = GetSelectedObject();

            Template eReturnValue = Template.MM;
            
            //Selected object is null, no selection
            if ( selectedObject != null )
            {
                IMetaObjectStub application = GetApplication(selectedObject);

                //Useful to check the exiting template if anything will be overwritten
                ISVNode application_ = GetSVNode(application.ObjectGuid, application.ProjectHandle);

                //Get Cyclic Folder
                ISVNode applicationCyclic = GetMachineModuleTemplate(GetStructuredDeviceView(selectedObject.ProjectHandle), application_);

                if (applicationCyclic != null)
                {
                    eReturnValue = GetTemplateType(application, applicationCyclic.Name);
                }
            }
            
            return eReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mosApplication"></param>
        /// <param name="stMachineModuleName"></param>
        /// <returns>TRUE = is a machine module template, FALSE = is not a machine module template</returns>
        internal static Template GetTemplateType(IMetaObjectStub mosApplication, string stMachineModuleName)
        {
            // Only exactly empty is rejected, while null goes on to throw on EndsWith.
            if (stMachineModuleName == string.Empty)
            {
                throw new ArgumentException("stMachineModuleName == string.Empty");
            }

            Template eTemplateEndingReturnValue;

            // if the module to be inserted ends with "_PackML" the PackML template type is chosen
            // no other checks are performed in order to distinguish between realtime and standard template
            // because the Pack Ml template plugin will do this later.
            // It is occurring here to close a gap in the condition within the second if statement below
            if (stMachineModuleName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
            {
                eTemplateEndingReturnValue = Template.PACK;
            }
            else
            {

                string stMachineModuleRawName = GetMachineModuleRawName(stMachineModuleName);

                //check if the Timeline for realtime does exists
                string stMachineModuleMAPName = RefactoringConstants.MAP_PREFIX + stMachineModuleRawName + "_App" + 1;

                // PackML is recognized by name alone. Otherwise a missing MAP_..._App1 means FAST,
                // and an existing one means MM.
                if (GetObjectGuidByName(mosApplication, stMachineModuleMAPName) == Guid.Empty)
                {
                    eTemplateEndingReturnValue = Template.FAST;
                }
                else
                {
                    eTemplateEndingReturnValue = Template.MM;
                }
            }

            return eTemplateEndingReturnValue;
        }


        internal static bool IsMachineModuleTemplateExisting(string stMMName, IMetaObject metaObject)
        {

            if (string.IsNullOrEmpty(stMMName))
            {
                throw new ArgumentException("stMMName");
            }
            IMetaObjectStub cdelem = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
            IMetaObjectStub application = GetApplication(cdelem);
            List<IMetaObjectStub> machineModules = new List<IMetaObjectStub>();
            GetAllMachineModulesFromApp(application, true, ref machineModules);
            GetAllMachineModulesFromLibs(ref machineModules);

            foreach (var machineModule in machineModules)
            {
                string machineModuleName = machineModule.Name.Trim();
                if (stMMName.Equals(machineModuleName))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Compute the function block name from the instance name
        /// <example>
        /// stInstanceName is <cref>MM_App_1.MAP_Main.MAP_MAIN_App1</cref>
        /// getFunctionBlockName is MAP_Main
        /// </example>
        /// </summary>
        /// <param name="stInstanceName"></param>
        /// <returns></returns>
        internal static string GetFBNameFromInstanceName(string stInstanceName)
        {
            if (string.IsNullOrEmpty(stInstanceName))
            {
                throw new ArgumentException("stInstanceName");
            }


            // Exactly three dot-separated parts are required, otherwise InvalidOperationException.
            // A.B.C becomes MAP_PREFIX + "B_C".
            string[] components = stInstanceName.Split('.');

            if (components == null || components.Length != 3)
            {
                throw new InvalidOperationException("components");
            }

            return RefactoringConstants.MAP_PREFIX + components[1] + '_' + components[2];

        }
        /// <summary>
        /// Remove the FBinstance from the a11 task lists
        /// </summary>
        /// <param name="stBaseName"></param>
        /// <param name="stIdentifier"></param>
        /// <param name="bRemoveAll"></param>
        public static void RemoveFBFromTaskList(string stBaseName, string stIdentifier, bool bRemoveAll, IMetaObjectStub mos)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentException("stBaseName");
            }
            IMetaObjectStub app = GetApplication(mos);
            ISVNode appStatus = GetSVNode(app.ObjectGuid, app.ProjectHandle);
            // Open editors are saved first so that the task objects read below reflect any pending
            // edits.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            foreach (ISVNode child in appStatus.Children)
            {
                // Get the folder Module App calls
                if (typeof(IFolderObject).IsAssignableFrom(child.ObjectType)
                    && child.Name == RefactoringConstants.A11_MODULE_APP_CALLS)
                {
                    //Iterate through all task
                    foreach (ISVNode task in child.Children)
                    {
                        bool isAlreadyOpen = false;
                        IMetaObject mo = null;
                        try
                        {
                            // Check if Task is already openend 
                            foreach (var editor in APEnvironment.Engine.EditorManager.GetEditors(task.ProjectHandle, task.ObjectGuid))
                            {
                                mo = editor.GetObjectToModify();
                                isAlreadyOpen = true;
                                break;
                            }
                            if (mo == null)
                            {
                                mo = task.GetObjectToModify();
                            }
                            INWLImplementationObject nwl = (mo.Object as IPOUObject).Implementation as INWLImplementationObject;
                            if (nwl != null && nwl.NetworkList != null)
                            {
                                INetwork[] networks = nwl.NetworkList;
                                int nCount = networks.Length;
                                List<int> iRemoveIndices = new List<int>();
                                // Iterate through all networks from the bottom and remove if block found
                                for (int iCount = nCount - 1; iCount >= 0; iCount--)
                                {
                                    var network = networks[iCount];
                                    string[] stInstanceNames;
                                    // The name set does not depend on the network. With
                                    // bRemoveAll, all three MAP_ type names for App1 to App3 are
                                    // matched; otherwise, the three MM_Dcl instance names are
                                    // matched.
                                    if (!bRemoveAll)
                                    {
                                        //Create instance names of the FB
                                        stInstanceNames = CreateFBInstanceNames(stIdentifier);
                                    }
                                    else
                                    {
                                        //Create only representation of the type because all have the same types
                                        stInstanceNames = CreateFBTypeName(stBaseName);
                                    }
                                    if (ContainsInstanceChecker.CheckRemoveFromNetwork(network, stInstanceNames, bRemoveAll))
                                    {
                                        iRemoveIndices.Add(iCount);
                                    }
                                }
                                foreach (int idx in iRemoveIndices)
                                {
                                    nwl.RemoveNetwork(idx);
                                }
                            }
                        }
                        finally
                        {
                            if (!isAlreadyOpen && mo != null && mo.IsToModify)
                            {
                                GetObjectManager2().SetObject(mo, true);
                            }
                            else
                            {
                                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Remove the FBinstance from the a70 template
        /// </summary>
        /// <param name="stBaseName"></param>
        /// <param name="stIdentifier"></param>
        /// <param name="bRemoveAll"></param>
        public static void RemoveFBFromMachineModuleTree(string stBaseName, string stIdentifier, bool bRemoveAll, IMetaObjectStub mosSelectedObject)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentException("stBaseName");
            }
            IMetaObjectStub app = GetApplication(mosSelectedObject);
            ISVNode appStatus = GetSVNode(app.ObjectGuid, app.ProjectHandle);

            foreach (ISVNode child in appStatus.Children)
            {
                // Get the folder Machine Module Sources
                if (typeof(IFolderObject).IsAssignableFrom(child.ObjectType)
                    && child.Name == RefactoringConstants.A10_MACHINE_MODULE_TREE)
                {
                    //Iterate through all machine modules
                    foreach (ISVNode machineModule in child.Children)
                    {
                        IMetaObject mo = null;
                        bool bIsPouObj = false;
                        try
                        {
                            //Open Machine Module
                            mo = machineModule.GetObjectToModify();

                            // Get the POU Object of the machine module
                            IPOUObject pouObject = mo.Object as IPOUObject;

                            if (pouObject != null)
                            {
                                bIsPouObj = true;
                                //get the cfc implementation of the pou object
                                ICFCImplementationObject cfcImpl = pouObject.Implementation as ICFCImplementationObject;
                                if (cfcImpl != null)
                                {
                                    // list of FBs to delete
                                    List<ICFCItem> lstDeleteItems = new List<ICFCItem>();

                                    //Search if particular FB instance name and name is used in the MFB call list
                                    foreach (ICFCItem item in cfcImpl.Items)
                                    {
                                        if (item is ICFCElement)
                                        {
                                            ICFCElement cfcElement = item as ICFCElement;
                                            if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                                            {
                                                // Pin texts come first in Texts: inputs, then
                                                // outputs. The type name and the instance name
                                                // follow directly after them.
                                                int nTextIndex = cfcElement.Inputs.Count + cfcElement.Outputs.Count;
                                                string stTypeName = (cfcElement.Texts[nTextIndex] as ICFCText).Text;
                                                string stInstanceName = (cfcElement.Texts[nTextIndex + 1] as ICFCText).Text;
                                                if (stTypeName == "MFB_" + stBaseName)
                                                {
                                                    string stInstanceWithDeclListPrefix = RefactoringConstants.VARLIST_MM_Dcl + '.' + stIdentifier;
                                                    if (bRemoveAll == true || stInstanceWithDeclListPrefix == stInstanceName)
                                                    {
                                                        lstDeleteItems.Add(cfcElement);
                                                        lstDeleteItems.AddRange(GetAssociatedConnections(cfcImpl, cfcElement));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Connections are collected together with the block. A
                                    // connection's source element is removed before the connection
                                    // itself, unless that source is a function block.
                                    foreach (ICFCItem item in lstDeleteItems)
                                    {
                                        if (item is ICFCConnection)
                                        {
                                            ICFCConnection con = item as ICFCConnection;
                                            if (con.SourcePin == null || con.SourcePin.OwningList == null)
                                                continue;

                                            ICFCItem connectedElement = con.SourcePin.OwningList.Owner as ICFCItem;


                                            if (connectedElement is ICFCElement && (connectedElement as ICFCElement).KindOfCall == KindOfCall.FunctionBlock)
                                            {
                                                continue;
                                            }

                                            cfcImpl.Items.Remove(connectedElement);
                                        }
                                        cfcImpl.Items.Remove(item);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Only POU objects are committed with the save flag set. Other objects
                            // are still released, but without it.
                            if (mo != null && mo.IsToModify)
                            {
                                GetObjectManager2().SetObject(mo, bIsPouObj);
                            }
                        }
                    }
                }
            }
        }

        internal static List<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            List<ICFCConnection> ret = new List<ICFCConnection>();
            foreach (ICFCItem item in implObj.Items)
            {
                ICFCConnection connection = item as ICFCConnection;
                if (connection != null)
                {
                    if (connection.SourcePin == pin || connection.DestinationPin == pin)
                    {
                        ret.Add(connection);
                    }
                }
            }
            return ret;
        }
        internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCElement element)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            LList<ICFCConnection> ret = new LList<ICFCConnection>();

            foreach (ICFCConnection item in implObj.Items.OfType<ICFCConnection>())
            {
                ICFCConnection connection = item as ICFCConnection;
                if (connection != null)
                {
                    if ((connection.SourcePin != null && connection.SourcePin.OwningList == element.Outputs)
                        || (connection.SourcePin != null && connection.SourcePin.OwningList == element.Inputs)
                        || (connection.DestinationPin != null && connection.DestinationPin.OwningList == element.Outputs)
                        || (connection.DestinationPin != null && connection.DestinationPin.OwningList == element.Inputs))
                    {
                        ret.Add(connection);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// searches the Machine Module Template below the given node.
        /// </summary>
        /// <param name="currentNode">the node to start the search at</param>
        /// <returns>the Machine Module Template node, or null if none was found</returns>
        internal static ISVNode GetMachineModuleTemplate(IStructuredView structuredView, ISVNode currentNode)
        {
            ISVNode rootNode = null;
            if (currentNode == null)
            {
                IMetaObjectStub selectedObj = GetApplication(GetSelectedObject());
                if (selectedObj != null)
                {
                    currentNode = structuredView.GetNode(selectedObj.ObjectGuid);
                }
            }

            if (currentNode != null)
            {
                foreach (ISVNode child in currentNode.Children)
                {
                    if (typeof(IFolderObject).IsAssignableFrom(child.ObjectType))
                    {
                        // Returns the first folder, depth first, whose name starts with the
                        // empty-template name.
                        if (child.Name.StartsWith(RefactoringConstants.EMPTY_MODULE_TEMPLATE))
                        {
                            return child;
                        }
                        else
                        {
                            ISVNode subNode = GetMachineModuleTemplate(structuredView, child);

                            if (subNode != null && subNode.IsFolder)
                            {
                                return subNode;
                            }
                        }
                    }
                }
            }
            else
            {
                // Throws when no start node is given and no application can be found from the
                // selection.
                throw new InvalidOperationException("No application found!");
            }

            return rootNode;
        }
        /// <summary>
        /// gets the currently selected meta object stub
        /// </summary>
        /// <remarks>returns null, if not exactly one treeNode is selected</remarks>
        /// <returns>a instance of IMetaObjectStub, representing the currently selected meta object or null</returns>
        internal static IMetaObjectStub GetSelectedObject()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;


            if (primaryProject != null)
            {
                ISVNode[] selectedSVNode = primaryProject.SelectedSVNodes;
                // More or fewer than one selected node gives null.
                if (selectedSVNode.Length == 1)
                {
                    return selectedSVNode[0].GetMetaObjectStub();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        internal static IMetaObjectStub[] GetSelectedObjects()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            List<IMetaObjectStub> selectedObjects = new List<IMetaObjectStub>();
            if (primaryProject != null)
            {
                foreach (ISVNode node in primaryProject.SelectedSVNodes)
                {
                    selectedObjects.Add(node.GetMetaObjectStub());
                }
            }
            else
            {
                // No primary project gives null rather than an empty array.
                return null;
            }

            return selectedObjects.ToArray();
        }

        /// <summary>
        /// check if the given meta object stub is the Machine Module Template.
        /// </summary>
        /// <returns>whether the given mos is the Machine Module Template or not.</returns>
        internal static bool IsMachineModuleTemplate(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos == null");
            }
            if (mos != null)
            {
                ISVNode node = GetSVNode(mos.ObjectGuid, mos.ProjectHandle);
                // Leaves and POUs do not count; only folders named MM_ do.
                return node.IsFolder && node.Name.StartsWith(RefactoringConstants.MM_PREFIX);
            }
            return false;
        }

        internal static IStructuredView2 GetStructuredView(int nProjectHandle, Guid viewGuid)
        {
            if (viewGuid == GUID_SVDEVICES)
            {
                return GetStructuredDeviceView(nProjectHandle);
            }
            else if (viewGuid == GUID_SVPOUS)
            {
                return GetStructuredPOUView(nProjectHandle);
            }
            else
            {
                return null;
            }
        }
        internal static IObjectManager2 GetObjectManager2()
        {
            // Cached on first use for the lifetime of the process.
            if (_objectMngr == null)
            {
                _objectMngr = APEnvironment.ObjectMgr;
            }
            return _objectMngr;
        }


        internal static IUndoManager2 GetUndoManager()
        {
            // Cached against the primary project that is open at the first call. A later change of
            // the primary project is not picked up.
            if (_undoMgr == null)
            {
                int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                _undoMgr = APEnvironment.ObjectMgr.GetUndoManager(handle) as IUndoManager2;
            }
            return _undoMgr;
        }

        internal static string GenerateNewObjectName(string stOldObjectName, string stNewBaseObjectName, string stMMCopyObjectBaseName)
        {
            //Old NewName = MM_Remote_Cooler.MFB_MVIS_Remote_Cooler_DC   || MM_Remote_Cooler.HMI_Page_Remote_Cooler 

            if (stOldObjectName.Contains(stMMCopyObjectBaseName))
            {
                //Newname =  MFB_MVIS_CD_Remote_Cooler_6AX_DC          || HMI_Page_CD_Remote_Cooler_6AX
                return stOldObjectName.Replace(stMMCopyObjectBaseName, stNewBaseObjectName);
            }
            //Newname =  MM_Remote_Cooler.MFB_MVIS_Remote_Cooler_DC   || MM_Remote_Cooler.HMI_Page_Remote_Cooler 
            return stOldObjectName;
        }

        internal static ISVNode GetSVNode(Guid objectGuid, int nProjectHandle)
        {
            ISVNode svNode = null;

            IStructuredView2 view = GetStructuredDeviceView(nProjectHandle);
            if (view != null)
            {
                svNode = view.GetNode(objectGuid);
            }

            // Device tree nodes are looked up first and the POU tree is only a fallback. An object
            // present in neither view yields null.
            if (svNode == null)
            {
                view = GetStructuredPOUView(nProjectHandle);
                svNode = view.GetNode(objectGuid);
            }

            return svNode;
        }

        internal static IPSNode GetPSNode(int nProjectHandle, Guid objectGuid)
        {
            IProjectStructure6 psView = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure6;

            if (psView == null)
            {
                return null;
            }

            return psView.FindNode(objectGuid, true);
        }

        internal static IPSNode GetChildNodeByName(IPSNode root, string stChildNode)
        {
            foreach (IPSNode node in root.GetNodes())
            {
                if (node.GetName(true) == stChildNode)
                {
                    return node;
                }
            }

            return null;
        }



        internal static CopyObject GetMachineModuleTemplateRoot()
        {

            //get selected objectt
            IMetaObjectStub selectedObj = GetSelectedObject();
            //get the machine module template of the selected object
            return GetMachineModuleTemplateRoot(APEnvironment.Engine.Projects.PrimaryProject.Handle, selectedObj.ObjectGuid);
        }





        internal static CopyObject GetMachineModuleTemplateRoot(int nLibProjectHandle, Guid rootMMGuid)
        {
            return GetMachineModuleObjects(GetSVNode(rootMMGuid, nLibProjectHandle), null);

        }

        internal static void CreateAddObjectData(CopyObject co, string stBaseName, string _stMMCopyObjectBaseName, out IObject objectToInsert, out string stName)
        {
            IObjectProperty[] objectProperty;
            IObject objImported;
            Guid guidNewObject, guidLastParent;
            GetObjectManager2().ImportObject(co.MetaObjectData, co.ObjectData, out guidNewObject, out guidLastParent, out objImported, out stName, out objectProperty);
            stName = GenerateNewObjectName(stName, stBaseName, _stMMCopyObjectBaseName);
            co.UpdatePath(stBaseName);
            objectToInsert = objImported.Clone() as IObject;

            IMetaObjectStub moSelectedObj = GetSelectedObject();
        }

        public static void GetMachineModuleSVNodes(List<ISVNode> machineModuleNodes, ISVNode parent)
        {
            machineModuleNodes.Add(parent);
            foreach (var item in parent.Children)
            {
                // Nodes with children are added and also descended into. Leaves are added once, so
                // this is a pre-order list.
                if (item.Children.Length != 0)
                {
                    GetMachineModuleSVNodes(machineModuleNodes, item);
                }
                else
                {
                    machineModuleNodes.Add(item);
                }
            }

        }
        internal static IStructuredView GetActiveStructuredView()
        {
            INavigatorControl navigator = ActiveNavigatorControl;
            IStructuredView activeView = null;

            if (navigator != null)
            {
                int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                activeView = APEnvironment.ObjectMgr.GetStructuredView(handle, navigator.StructuredViewGuid);
            }

            return activeView;
        }

        internal static ISVNode[] GetModeFBs(int nProjectHandle, Guid guidAppX, int nAppIdx)
        {
            IMetaObjectStub moInstanceName = GetObjectManager2().GetMetaObjectStub(nProjectHandle, guidAppX);

            //Get the device SVNode
            ISVNode deviceSVNode = GetStructuredView(nProjectHandle, GUID_SVDEVICES).GetNode(guidAppX);

            // compute the application folder of the instance name MM_xy.MAP_Type.MAP_Type_apn
            string devname = string.Format("{0}{1}", RefactoringConstants.FOLDER_MODAPP, nAppIdx);

            // Mode FBs are found only when the MAP sits directly in the folder for the requested
            // application index.
            if (deviceSVNode.Parent.Name == devname)
            {
                foreach (var modes in deviceSVNode.Parent.Children)
                {
                    if (modes.Name == RefactoringConstants.FOLDER_MODES)
                        return modes.Children;
                }
            }
            return null;

        }

        /// <summary>
        /// Get the Folder Guid Modes from the corresponding MAP object
        /// </summary>
        /// <param name="applicationObject">Application object</param>
        /// <param name="nProjectHandle">Handle to the primary project</param>
        /// <param name="sMachineModuleName">Name of machine module, either with MM_ oder without the prefix</param>
        /// <returns>Guid of Modes, Guid.empty if not found</returns>
        internal static Guid GetModesFolderFromMachineModule(IMetaObjectStub applicationObject, int nProjectHandle, string sMachineModuleName)
        {
            //Remove MM_ prefix from name if it exists
            if (sMachineModuleName.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                sMachineModuleName = sMachineModuleName.Remove(0, RefactoringConstants.MM_PREFIX.Length);
            }

            //Get MAP to name from corresponding machine module
            string sMAPName = RefactoringConstants.MAP_PREFIX + sMachineModuleName + "_App1";

            //Get corresponding MAP object to machine module
            Guid mapGuid =  GetObjectGuidByName(applicationObject, sMAPName);

            //Get the device SVNode
            ISVNode deviceSVNode = GetStructuredView(nProjectHandle, GUID_SVDEVICES).GetNode(mapGuid);

            // compute the application folder of the instance name MM_xy.MAP_Type.MAP_Type_apn
            string devname = string.Format("{0}1", RefactoringConstants.FOLDER_MODAPP);

            // Only application 1 is looked at. A missing MAP gives an empty Guid, and the node
            // lookup then fails.
            if (deviceSVNode.Parent.Name == devname)
            {
                foreach (var modes in deviceSVNode.Parent.Children)
                {
                    if (modes.Name == RefactoringConstants.FOLDER_MODES)
                        return modes.ObjectGuid;
                }
            }
            return Guid.Empty;

        }

        internal static IMetaObjectStub GetApplication(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                throw new ArgumentException();
            }
            return GetApplication(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid));
        }



        internal static IMetaObjectStub GetApplication(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new System.ArgumentNullException("mos == null");
            }

            // An application stub is returned as it is. Otherwise the device or POU tree is walked
            // upwards.
            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                return mos;
            }
            ISVNode node = GetSVNode(mos.ObjectGuid, mos.ProjectHandle);
            while (node.Parent != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(node.ObjectType))
                {
                    return (node as ISVNode).GetMetaObjectStub();
                }
                else
                {
                    node = GetSVNode(node.Parent.ObjectGuid, node.ProjectHandle);
                    // Reaching a node whose parent has an empty Guid means the top of the tree was
                    // reached without finding an application, so null is returned.
                    if (node.Parent.ObjectGuid == Guid.Empty)
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        internal static void CreateMissingVarialbeLists(ISVNode folderObject)
        {
            if (folderObject == null)
            {
                throw new ArgumentNullException("folderObject == null");
            }
            List<string> listPendingFBs = new List<string>() {RefactoringConstants.VARLIST_MM_Dcl, 
                                                                                        RefactoringConstants.VARLIST_MM_IO,
                                                                                        RefactoringConstants.VARLIST_MM_Par,
                                                                                        RefactoringConstants.VARLIST_MM_Vis,
                                                                                        RefactoringConstants.VARLIST_MM_PD};

            foreach (ISVNode child in folderObject.Children)
            {
                // The comparison ignores case. Any list already present, under any casing, is not
                // created again.
                listPendingFBs.RemoveAll(n => string.Equals(n, child.Name, StringComparison.CurrentCultureIgnoreCase));
            }
            if (listPendingFBs.Count > 0)
            {
                foreach (string name in listPendingFBs)
                {
                    IGVLObject gvlObject = APEnvironment.CreateGVLObject();
                    Guid guid = Guid.NewGuid();
                    folderObject.AddObject(guid, gvlObject, name, -1);
                }
            }
        }

        internal static string GetDeclarationGVL(string stGVLName, string stBaseName, string stInstanceBaseName)
        {
            
            #region Checking method parameters

            if (string.IsNullOrEmpty(stGVLName))
            {
                throw new ArgumentNullException("stGVLName == null");
            }
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            if (string.IsNullOrEmpty(stInstanceBaseName))
            {
                throw new ArgumentNullException("stInstanceBaseName == null");
            }

            #endregion

            StringBuilder declarationLine = new StringBuilder();
            declarationLine.Append("\t");

            //Check for each GVL name the correct datatype and variable prefix
            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Dcl))
            {
                declarationLine.Append(stInstanceBaseName);
                declarationLine.Append("\t:\t");
                declarationLine.Append(RefactoringConstants.MFB_PREFIX + stBaseName + ";");
                // The MM_ name is written as a trailing comment after the declaration.
                declarationLine.Append("\t\t///" + RefactoringConstants.MM_PREFIX + stBaseName);
            }
            else if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_IO))
            {
                declarationLine.Append(RefactoringConstants.SC_SUBSTRING + stInstanceBaseName);
                declarationLine.Append("\t:\t");
                declarationLine.Append(RefactoringConstants.MIO_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName + ";");
            }
            else if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Par))
            {
                declarationLine.Append(RefactoringConstants.SC_SUBSTRING + stInstanceBaseName);
                declarationLine.Append("\t:\t");
                declarationLine.Append(RefactoringConstants.MPAR_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName + ";");
            }
            else if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Vis))
            {
                declarationLine.Append(RefactoringConstants.SC_SUBSTRING + stInstanceBaseName);
                declarationLine.Append("\t:\t");
                declarationLine.Append(RefactoringConstants.MVIS_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName + ";");
            }
            else if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_PD))
            {
                declarationLine.Append(RefactoringConstants.SC_SUBSTRING + stInstanceBaseName);
                declarationLine.Append("\t:\t");
                declarationLine.Append(RefactoringConstants.MPD_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName + ";");
            }
            // An unknown list name still yields a tab and a newline, so an empty line is inserted.
            declarationLine.Append("\n");
            return declarationLine.ToString();
        }

        internal static string GetIdentifier(string stGVLName, string stBaseName)
        {
            #region Checking method parameters
            if (string.IsNullOrEmpty(stGVLName))
            {
                throw new ArgumentNullException("stGVLName == null");
            }
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            #endregion

            //Check for each GVL name the correct datatype and variable prefix
            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Dcl))
            {
                return RefactoringConstants.MFB_PREFIX + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_IO))
            {
                return RefactoringConstants.MIO_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Par))
            {
                return RefactoringConstants.MPAR_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Vis))
            {
                return RefactoringConstants.MVIS_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }
            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_PD))
            {
                return RefactoringConstants.MPD_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            return string.Empty;
        }

        internal static string GetTypeOfGVLs(string stGVLName, string stBaseName)
        {
            #region Checking method parameters
            if (string.IsNullOrEmpty(stGVLName))
            {
                throw new ArgumentNullException("stGVLName == null");
            }
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            #endregion

            //Check for each GVL name the correct datatype and variable prefix
            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Dcl))
            {
                return RefactoringConstants.MFB_PREFIX + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_IO))
            {
                return RefactoringConstants.MIO_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Par))
            {
                return RefactoringConstants.MPAR_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_Vis))
            {
                return RefactoringConstants.MVIS_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }
            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_PD))
            {
                return RefactoringConstants.MPD_PREFIX + RefactoringConstants.SC_SUBSTRING + stBaseName;
            }

            return string.Empty;
        }

        internal static void AddDeclarationToGVL(IObjectManager2 objMgr, int nProjectHandle, Guid objectGuid, string stDeclaration)
        {
            //Get GVL object of attributed guid
            IMetaObject metaObject = null;
            try
            {
                IMetaObjectStub metaObjectStub = objMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(IGVLObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                        metaObject =  objMgr.GetObjectToModify(nProjectHandle, objectGuid);
                       
                        //Get text document of interface
                        ITextVarDeclObject textInterface = (metaObject.Object as IGVLObject).Interface as ITextVarDeclObject;
                        StringBuilder stringBuilder = new StringBuilder(textInterface.TextDocument.Text);

                        //If GVL is empty add "VAR" and "END_VAR" to string builder
                        if (textInterface.TextDocument.Text.Trim() == string.Empty)
                        {
                            stringBuilder.AppendLine(RefactoringConstants.BEGIN_VAR);
                            stringBuilder.AppendLine(RefactoringConstants.END_VAR);
                        }

                        //Find position of "END_VAR" string and write new line
                        int iPosition = stringBuilder.ToString().IndexOf(RefactoringConstants.END_VAR);
                        stringBuilder.Insert(iPosition, stDeclaration);
                        stringBuilder.AppendLine();

                        //Write declartion of machine module to gvl
                        textInterface.TextDocument.Text = stringBuilder.ToString();
                }
            }
            finally
            {
                if (metaObject != null && metaObject.IsToModify)
                {
                    objMgr.SetObject(metaObject, true);
                }
            }
        }

        /// <summary>
        /// Removes MFB_Prefix from type name
        /// <example>
        /// MFB_MM_XY is replaced with MM_XX 
        /// </example>
        /// </summary>
        /// <param name="sTypeNameWithPrefix"> MM name with Prefix "MFB_"</param>
        internal static string RemoveMFB_Prefix(string sTypeNameWithPrefix)
        {
            string sReturnValue = sTypeNameWithPrefix;

            if (sTypeNameWithPrefix.StartsWith(RefactoringConstants.MFB_PREFIX, StringComparison.InvariantCultureIgnoreCase))
            {
                int MFBprefixLength = RefactoringConstants.MFB_PREFIX.Length;
                sReturnValue = sReturnValue.Remove(0, MFBprefixLength);
            }
            return sReturnValue;
        }

        /// <summary>
        /// Removes "MM_DCL" namespace of instance names
        /// <example>
        /// MM_DCL.Test_CD.MAP_Test_CD_App1 is replaced with Test_CD.MAP_Test_CD_App1
        /// </example>
        /// </summary>
        /// <param name="sInstanceNameWithNamespace"> Instance name </param>
        internal static string RemoveMM_DCL_Namespace(string sInstanceNameWithNamespace)
        {
            string sReturnValue = sInstanceNameWithNamespace;

            if (sInstanceNameWithNamespace.StartsWith(RefactoringConstants.VARLIST_MM_Dcl, StringComparison.InvariantCultureIgnoreCase))
            {
                int MM_DCLnamespaceLength = RefactoringConstants.VARLIST_MM_Dcl.Length + 1;
                sReturnValue = sInstanceNameWithNamespace.Remove(0, MM_DCLnamespaceLength);
            }
            return sReturnValue;
        }

        /// <summary>
        /// Removes the FB instance names from the global variable lists
        /// </summary>
        /// <param name="stBaseName"></param>
        /// <param name="stIdentifier"></param>
        /// <param name="bRemoveAll"></param>
        internal static void RemoveGVLReferences(string stBaseName, string stIdentifier, bool bRemoveAll)
        {
            IObjectManager2 objMng = GetObjectManager2();
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            try
            {
                // Every failure, including a missing list, is swallowed, so callers never see
                // errors from cleanup.
                foreach (var guid in objMng.GetAllObjects(nProjHandle, RefactoringConstants.A55_VARLIST))
                {
                    IMetaObjectStub stub = objMng.GetMetaObjectStub(nProjHandle, guid);
                    if (typeof(IFolderObject).IsAssignableFrom(stub.ObjectType))
                    {
                        foreach (var child in GetSVNode(stub.ObjectGuid, nProjHandle).Children)
                        {
                            if (typeof(IGVLObject).IsAssignableFrom(child.ObjectType))
                            {
                                if (!bRemoveAll)
                                {
                                    // The identifier found for the first list is kept for all
                                    // following lists, because stIdentifier is only filled while
                                    // it is still empty.
                                    if (stIdentifier == string.Empty)
                                    {
                                        stIdentifier = GetIdentifier(child.Name, stBaseName);
                                    }
                                    RemoveDeclaration(objMng, nProjHandle, child.ObjectGuid, stIdentifier, bRemoveAll);
                                }
                                else
                                {
                                    stIdentifier = GetTypeOfGVLs(child.Name, stBaseName);
                                    RemoveDeclaration(objMng, nProjHandle, child.ObjectGuid, stIdentifier, bRemoveAll);
                                }

                            }
                        }
                    }
                }
            }
            catch { }
        }

        internal static bool IsCommandActive(int handle)
        {
            IProjectInfoObject3 projInfoObj = GetProjectInfoObject(handle);
            if (projInfoObj == null)
            {
                return false;
            }
            if (projInfoObj.ContainsValue("AT_PlugIn"))
            {
                System.Version version = new System.Version(1, 0, 0, 0);
                return (projInfoObj.GetValue("AT_PlugIn") as IVersion).ToVersion() >= version;
            }
            return false;
        }

        internal static bool IsMMFixedFromLib(int handle)
        {
            IProjectInfoObject3 projInfoObj = GetProjectInfoObject(handle);

            bool bMMFixed = false;
            // Defaults to false when the key is absent. A present key must hold a bool, or the
            // cast throws.
            if (projInfoObj.ContainsValue("AT_MMfixed"))
            {
                bMMFixed = (bool)projInfoObj.GetValue("AT_MMfixed");
            }
            return bMMFixed;
        }

        internal static bool IsMMTemplateObjectFromLib(int handle)
        {
            IProjectInfoObject3 projInfoObj = GetProjectInfoObject(handle);
            return projInfoObj.ContainsValue("AT_TemplateStandard") || projInfoObj.ContainsValue("AT_TemplatePackML");
        }

        internal static IVersion GetProjectVersion(int handle)
        {
            IProjectInfoObject3 projInfoObj = GetProjectInfoObject(handle);

            if (projInfoObj.ContainsValue("Version"))
            {
                return projInfoObj.GetValue("Version") as IVersion;
            }
            return null;
        }
        internal static IMetaObject GetMachineModuleTemplateToRead(string stBaseName)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentException("stBaseName");
            }
            IMetaObject mOBaseObject = null;
            string stMMTemplateName = RefactoringConstants.MM_PREFIX + stBaseName;

            // Find objects with machine module name plus prefix MM_ in project
            int projecthandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = GetObjectManager2().GetAllObjects(projecthandle, stMMTemplateName);

            // only if the primary project does not contain the template, search the libraries
            if (guids.Length == 0)
            {
                foreach (IProject subproject in APEnvironment.Engine.Projects.Projects)
                {
                    if (subproject.Library == true && IsMMTemplateObjectFromLib(subproject.Handle))
                    {
                        guids = GetObjectManager2().GetAllObjects(subproject.Handle, stMMTemplateName);
                        // Only a library holding exactly one match is accepted, and the first such
                        // library wins.
                        if (guids.Length == 1)
                        {
                            projecthandle = subproject.Handle;
                            break;
                        }
                    }

                }
            }
            if (guids.Length == 0)
            {
                throw new MachineModuleTemplateNotFoundExceptions();
            }

            // at the time we get only 1 object...this will change if we have device specific module templates
            IMetaObjectStub metaObjectStub = GetObjectManager2().GetMetaObjectStub(projecthandle, guids[0]);

            // Only folder objects whose names really start with MM_ are returned; other hits give
            // null.
            if (typeof(IFolderObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                mOBaseObject = GetObjectManager2().GetObjectToRead(projecthandle, metaObjectStub.ObjectGuid);

                // only take folder object, that starts with MM_
                if (mOBaseObject.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    return mOBaseObject;
                }
            }
            return null;
        }

        internal static string GetMachineModuleBaseName(string stGVLName, string stFBObjectName)
        {
            #region Checking method parameters
            if (string.IsNullOrEmpty(stGVLName))
            {
                throw new ArgumentNullException("stGVLName");
            }

            if (string.IsNullOrEmpty(stFBObjectName))
            {
                throw new ArgumentNullException("stFBObjectName");
            }
            #endregion

            // Everything up to and including the first underscore is dropped. For non-Dcl lists
            // the SC_SUBSTRING prefix is removed as well.
            int iBasenameStartIndex = stFBObjectName.IndexOf('_');
            string stBaseNameSection = stFBObjectName.Remove(0, iBasenameStartIndex + 1);

            if (stGVLName.Equals(RefactoringConstants.VARLIST_MM_IO) ||
                stGVLName.Equals(RefactoringConstants.VARLIST_MM_Par) ||
                stGVLName.Equals(RefactoringConstants.VARLIST_MM_Vis) ||
                stGVLName.Equals(RefactoringConstants.VARLIST_MM_PD))
            {
                int itrimLength = RefactoringConstants.SC_SUBSTRING.Length;
                stBaseNameSection = stBaseNameSection.Remove(0, itrimLength);
            }
            return stBaseNameSection;
        }

        /// <summary>
        /// This methods receives the machine module name as found in the device tree ex.: MM_TestMachineModule_PackML_xxx
        /// and returns the raw machine module name excluding type extensions etc. in this example: TestMachineModule
        /// </summary>
        /// <param name="sMachineModuleNameFromDeviceTree">Name of the machine module as found in the device tree</param>
        /// <returns>Raw name without type extensions</returns>
        internal static string GetMachineModuleRawName(string sMachineModuleNameFromDeviceTree)
        {
            string rawName = string.Empty;

            if (sMachineModuleNameFromDeviceTree.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                rawName = sMachineModuleNameFromDeviceTree.Remove(0, RefactoringConstants.MM_PREFIX.Length);
            }

            if (rawName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
            {                
                // The first occurrence of the suffix is removed, which is the trailing one only
                // when the suffix does not appear earlier in the name.
                int index = rawName.IndexOf(RefactoringConstants.PACKML_POSTFIX);
                rawName = rawName.Remove(index, RefactoringConstants.PACKML_POSTFIX.Length);
            }

            // Names without MM_ prefix come back unchanged. For MM_Cooler_PackML the result is
            // Cooler, assuming PACKML_POSTFIX is "_PackML".
            if (rawName == string.Empty)
            {
                return sMachineModuleNameFromDeviceTree;
            }
            return rawName;
        }

        internal static List<string> GetAllMachineModuleNames(IMetaObjectStub applicationObject)
        {
            #region Check parameters
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            #endregion

            List<string> sMMNames = new List<string>();

            ISVNode machineModuleSource = GetFolderObjectGuid(applicationObject, RefactoringConstants.A70_MACHINE_MODULE_SOURCES);
            foreach (ISVNode child in machineModuleSource.Children)
            {
                if (child.IsFolder && child.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                {
                    sMMNames.Add(child.Name);
                }
            }

            return sMMNames;
        }

        internal static void GetAllDUTObjectByPrefix(string stPrefix, IMetaObjectStub mos, ref List<IMetaObjectStub> dutObjects)
        {
            #region Check method parameters
            if (mos == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            if (dutObjects == null)
            {
                dutObjects = new List<IMetaObjectStub>();
            }
            #endregion

            bool bContinue = false;

            ISVNode modulesSv = GetSVNode(mos.ObjectGuid, mos.ProjectHandle);

            // Read .NET Object name without regard of alias names
            // Get true virtual itemname
            if (modulesSv.Name.StartsWith(stPrefix) && typeof(IDUTObject).IsAssignableFrom(modulesSv.ObjectType))
            {
                dutObjects.Add(modulesSv.GetMetaObjectStub());
                bContinue = false;
            }
            // Lets search in the childs also for machine modules
            else if (typeof(IFolderObject).IsAssignableFrom(modulesSv.ObjectType))
            {
                bContinue = true;
            }

            if (bContinue)
            {
                foreach (ISVNode svNode in modulesSv.Children)
                {
                    IMetaObjectStub module = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, svNode.ObjectGuid);


                    GetAllDUTObjectByPrefix(stPrefix, module, ref dutObjects);

                }
            }
        }

        /// <summary>
        /// get all machine modules by a given meta object stub (post order)
        /// </summary>
        /// <param name="mos"></param>
        /// <returns></returns>
        internal static void GetAllMachineModulesFromApp(IMetaObjectStub mos, bool bWithEmptyModule, ref List<IMetaObjectStub> machineModules)
        {
            #region Check method parameters
            if (mos == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            if (machineModules == null)
            {
                machineModules = new List<IMetaObjectStub>();
            }
            #endregion

            bool bContinue = false;

            ISVNode modulesSv = GetSVNode(mos.ObjectGuid, mos.ProjectHandle);

            // Read .NET Object name without regard of alias names
            // Get true virtual itemname
            if (modulesSv.Children.Length > 0)
            {
                if (typeof(IFolderObject).IsAssignableFrom(modulesSv.ObjectType))
                {
                    // C# gives & higher precedence than |, so this reads (starts with MM_ and is
                    // not the empty template) | bWithEmptyModule. When bWithEmptyModule is true,
                    // every folder with children is taken as a module and not searched further,
                    // whatever its name.
                    if (modulesSv.Name.StartsWith(RefactoringConstants.MM_PREFIX) && !modulesSv.Name.Equals(RefactoringConstants.EMPTY_MODULE_TEMPLATE) | bWithEmptyModule)
                    {
                        machineModules.Add(modulesSv.GetMetaObjectStub());
                        bContinue = false;
                        // A folder taken as a machine module is not searched further, so nested
                        // modules are never collected.
                        return;
                    }
                    // Lets search in the childs also for machine modules
                    bContinue = true;

                }
                else
                {
                    // Lets search in the childs also for machine modules
                    bContinue = true;
                }



            }

            if (bContinue)
            {
                foreach (ISVNode svNode in modulesSv.Children)
                {
                    IMetaObjectStub module = GetObjectManager2().GetMetaObjectStub(mos.ProjectHandle, svNode.ObjectGuid);

                    GetAllMachineModulesFromApp(module, bWithEmptyModule, ref machineModules);

                }
            }
        }


        internal static bool IsOnline(Guid gdApp)
        {
            IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(gdApp);
            return onlineApplication != null && onlineApplication.IsLoggedIn;
        }


        internal static bool IsActiveApplicationOnline()
        {
            return IsOnline(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
        }

        internal static void GetAllMachineModulesFromLibs(ref List<IMetaObjectStub> machineModules)
        {

            foreach (IProject5 project5 in APEnvironment.Engine.Projects.Projects)
            {
                if (!project5.Library)
                {
                    continue;
                }
                foreach (var guid in GetObjectManager2().GetAllObjects(project5.Handle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project5.Handle, guid);

                    // collect all machine modules of the library
                    if (mos.Name.StartsWith(RefactoringConstants.MM_PREFIX))
                    {
                        machineModules.Add(mos);
                    }
                }
            }
        }

        internal static string GetInstanceName(string stPRGName, string stVarName)
        {
            if (string.IsNullOrEmpty(stPRGName))
            {
                throw new ArgumentException(stPRGName);
            }
            if (!stPRGName.StartsWith(RefactoringConstants.MAP_PREFIX))
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.Error_Start_PRG_Name, RefactoringConstants.MAP_PREFIX));
            }

            string[] stComponents = stPRGName.Split('_');
            int nCount = stComponents.Length;
            // The last underscore part, preceded by a dot, must start with APP_POSTFIX. For
            // example, MAP_X_App1 gives ".App1".
            string stApplication = '.' + stComponents[nCount - 1];

            if (!stApplication.StartsWith(RefactoringConstants.APP_POSTFIX))
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.Error_End_PRG_Name, RefactoringConstants.APP_POSTFIX));
            }

            // For example, stVarName Cooler with MAP_Cooler_App1 gives MM_Dcl's name plus
            // ".Cooler.App1".
            return RefactoringConstants.VARLIST_MM_Dcl + '.' + stVarName + stApplication;
        }

        internal static bool IsMachineModuleType(string stType)
        {
            if (string.IsNullOrEmpty(stType))
            {
                throw new ArgumentException("stType");
            }

            List<string> prefixes = new List<string>(new string[]{RefactoringConstants.MPAR_PREFIX, RefactoringConstants.MIO_PREFIX, 
                                                                                                RefactoringConstants.MVIS_PREFIX, RefactoringConstants.MPD_PREFIX});
            bool bReturnValue = false;

            foreach (string prefix in prefixes)
            {
                if (stType.StartsWith(prefix))
                {
                    bReturnValue = true;
                    break;
                }
            }
            return bReturnValue;
        }

        internal static bool TaskListContains(string stInstanceName)
        {
            if (string.IsNullOrEmpty(stInstanceName))
            {
                throw new ArgumentException("stPRGName");
            }

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = GetObjectManager2().GetAllObjects(nProjectHandle, RefactoringConstants.A11_MODULE_APP_CALLS);

            // Exactly one Module App Calls object must exist in the primary project.
            if (guids == null || guids.Length != 1)
            {
                throw new InvalidOperationException("Module App calls invalid.");
            }

            ISVNode child = GetSVNode(guids[0], nProjectHandle);

            if (!typeof(IFolderObject).IsAssignableFrom(child.ObjectType))
            {
                throw new InvalidOperationException("This is not a floder object.");
            }

            foreach (ISVNode item in child.Children)
            {
                IPreCompileContext context;
                ISignature3 sig = APEnvironment.LanguageModelMgr.FindSignature(item.ObjectGuid, out context) as ISignature3;

                ICompiledPOU compiledPou = context.GetCompiledPOU(sig.ObjectGuid);

                // Tasks are searched in the compiled parse tree, so the result depends on the last
                // precompile.
                bool bLettersFound = TaskListVisitor.ContainsInstanceCall(stInstanceName, compiledPou.ParseTree);
                if (bLettersFound)
                {
                    return bLettersFound;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the machine module name.
        /// </summary>
        /// <param name="stFBName">Name of the machine module instance.</param>
        /// <returns>corresponding machine module name.</returns>
        internal static string GetMachineModuleName(string stFBName)
        {
            if (string.IsNullOrEmpty(stFBName))
            {
                throw new ArgumentException(stFBName);
            }
            string[] stComponents = stFBName.Split('.');

            if (stComponents == null || stComponents.Length != 3)
            {
                throw new InvalidOperationException(stFBName);
            }
            // The middle part of a three-part name is the module. For example, MM_Dcl.Cooler.App1
            // becomes MM_ prefix + Cooler.
            return RefactoringConstants.MM_PREFIX + stComponents[1];
        }

        /// <summary>
        /// Gets the object guid by given name. 
        /// </summary>
        /// <param name="application">application object</param>
        /// <param name="stName">sub object name</param>
        /// <returns>sub object guid</returns>
        internal static Guid GetObjectGuidByName(IMetaObjectStub application, string stName)
        {
            #region Check method parameters
            if (application == null)
            {
                throw new ArgumentNullException("application == null");
            }

            if (string.IsNullOrEmpty(stName))
            {
                throw new ArgumentException("stName");
            }
            #endregion

            foreach (Guid guid in application.SubObjectGuids)
            {
                IMetaObjectStub mos = GetObjectManager2().GetMetaObjectStub(application.ProjectHandle, guid);

                if (mos.Name.Equals(stName))
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the machine module guid.
        /// </summary>
        /// <param name="mosApplication">Application object stub.</param>
        /// <param name="stMachineModuleName">Name of machine module instance.</param>
        /// <returns>Machine module Guid.</returns>
        internal static Guid GetMachineModuleGuid(IMetaObjectStub mosApplication, string stMachineModuleName)
        {
            #region Check method parameters
            if (mosApplication == null)
            {
                throw new ArgumentNullException("mosApplication == null");
            }

            if (string.IsNullOrEmpty(stMachineModuleName))
            {
                throw new ArgumentNullException("stMachineModuleName");
            }
            #endregion

            ISVNode machineModuleSources = GetFolderObjectGuid(mosApplication, RefactoringConstants.A70_MACHINE_MODULE_SOURCES);

            //Iterate through Machine Module Sources
            foreach (ISVNode singleMachineModuleSource in machineModuleSources.Children)
            {
                if (singleMachineModuleSource.Name == stMachineModuleName)
                {
                    return singleMachineModuleSource.ObjectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the object guid by given name from the libraries. 
        /// </summary>
        /// <param name="stName">sub object name</param>
        /// <returns>sub object guid</returns>
        private static Guid GetObjectGuidByNameFromLib(string stName)
        {
            if (string.IsNullOrEmpty(stName))
            {
                throw new ArgumentException("stName");
            }

            foreach (var project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.Library)
                {
                    Guid[] o = GetObjectManager2().GetAllObjects(project.Handle, stName);
                    if (o != null && o.Length == 1)
                    {
                        return o[0];
                    }
                }
            }

            return Guid.Empty;
        }

        internal static IEditorView OpenEditor(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);

            return APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, null);
        }

        internal static void AddVisualizations(IMetaObjectStub applicationObject, List<VisualFrameReference> visualizations)
        {
            #region Check method parameters
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            
            #endregion
            ISVNode visuFolder = GetFolderObjectGuid(applicationObject, RefactoringConstants.A20_VISUALISATION);

            // iterate through the visualisation folder and search for the VISU_Main object
            foreach (ISVNode visu in visuFolder.Children)
            {
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                if (visu.Name == RefactoringConstants.VISU_OBJECTS_Main && typeof(IVisualObject).IsAssignableFrom(visu.ObjectType))
                {
                    IMetaObject metaObjectVISU = null;
                    try
                    {
                        metaObjectVISU = visu.GetObjectToModify();
                        VisuHandler.AddElementToVisu(metaObjectVISU.Object as IVisualObject, visualizations);
                    }
                    finally
                    {
                        if (metaObjectVISU != null && metaObjectVISU.IsToModify)
                        {
                            APEnvironment.ObjectMgr.SetObject(metaObjectVISU, true);
                        }
                    }
                }
#endif
            }

        }

        internal static ICFCElement CreateInputElement(string stName)
        {
            // create input element without input pin but constant and output pin and disable connectability
            ICFCElement connElement = APEnvironment.CreateCFCInputElement();
            connElement.Texts.Clear();
            ICFCPin pin = APEnvironment.CreateCFCOutputPin();
            connElement.Inputs.Clear();
            connElement.Outputs.Clear();
            connElement.Outputs.Add(pin);
            connElement.Texts.Add(CreateCFCText(true, stName));
            return connElement;
        }

        internal static ICFCText CreateCFCText(bool bModifiable, string stText)
        {
            ICFCText text = APEnvironment.CreateCFCText();
            text.Modifiable = bModifiable;
            text.Text = stText;
            return text;
        }

        /// <summary>
        /// Declares an instance of the machine module type in the application's list of machine module instances
        /// (MM_Dcl), the list that GetMachineModuleInstances reads back. Declared by no part: written from the script
        /// object's insert_machine_module_instance; the address is the one the script asks for, given back.
        /// </summary>
        internal static long InsertMachineModuleInstance(IMetaObjectStub applicationObject, string stName, string stType, int nAddress)
        {
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject");
            }
            if (string.IsNullOrEmpty(stName) || string.IsNullOrEmpty(stType))
            {
                throw new ArgumentException("stName, stType");
            }
            ISVNode vl = GetGVLNode(RefactoringConstants.VARLIST_MM_Dcl);
            AddDeclarationToGVL(GetObjectManager2(), vl.ProjectHandle, vl.ObjectGuid, stName + " : " + stType + ";");
            return nAddress;
        }

        internal static List<MachineModuleInstanceStorageWrapper> GetMachineModuleInstances()
        {
            IObjectManager2 objMngr = GetObjectManager2();
            List<MachineModuleInstanceStorageWrapper> returnValue = new List<MachineModuleInstanceStorageWrapper>();

            ISVNode vl = GetGVLNode(RefactoringConstants.VARLIST_MM_Dcl);
            IMetaObject mo = objMngr.GetObjectToRead(vl.ProjectHandle, vl.ObjectGuid);

            IPreCompileContext context;
            var signature = APEnvironment.LanguageModelMgr.FindSignature(vl.ObjectGuid, out context) as ISignature3;
            IVariable[] allVars = signature.All;
            foreach (var v in allVars)
            {
                // The order index is always -1 here. Names are qualified with the MM_Dcl list
                // name.
                returnValue.Add(new MachineModuleInstanceStorageWrapper(RefactoringConstants.VARLIST_MM_Dcl + "." + v.OrgName, v.Type + "", -1));
            }
            return returnValue;
        }

        internal static string GetMachineModuleInstanceName(string stFBInstanceName)
        {
            if (string.IsNullOrEmpty(stFBInstanceName))
            {
                throw new ArgumentException("stFBInstanceName");
            }

            string[] s = stFBInstanceName.Split('.');
            if (s == null || s.Length != 3)
            {
                throw new InvalidOperationException("GetMachineModuleInstanceName.stFBInstanceName is not valid.");
            }
            // Returns the middle part of a three-part dotted name. Any other shape throws.
            return s[1];
        }

        /// <summary>
        /// Get MMT Typename from InstanceName MM_Instancename.Typename_DC
        /// </summary>
        /// <param name="stInstanceName">MM_TestMachien.MFB_TestMachine</param>
        /// <returns></returns>
        internal static string GetMMTypeName(string stInstanceName)
        {
            IObjectManager2 objMngr = GetObjectManager2();
            ISVNode vl = GetGVLNode(RefactoringConstants.VARLIST_MM_Dcl);
            IMetaObject mo = objMngr.GetObjectToRead(vl.ProjectHandle, vl.ObjectGuid);

            IPreCompileContext context;
            var signature = APEnvironment.LanguageModelMgr.FindSignature(vl.ObjectGuid, out context) as ISignature3;
            IVariable[] allVars = signature.All;
            if(allVars.Length == 0)
            {
                return string.Empty;
            }
            foreach (IVariable v in allVars)
            {
                // Looks for a declaration whose type is the instance name with MM_ replaced by
                // MFB_. Every MM_ occurrence is replaced, not only the leading one.
                if ((v.Type + "").Equals(stInstanceName.Replace(RefactoringConstants.MM_PREFIX, RefactoringConstants.MFB_PREFIX)))
                {
                    return v.OriginalType + "";
                }
            }
            return string.Empty;
        }

        private static ISVNode GetGVLNode(string stType)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IObjectManager2 objMngr = GetObjectManager2();

            foreach (Guid guid in objMngr.GetAllObjects(projectHandle, RefactoringConstants.A55_VARLIST))
            {
                IMetaObjectStub stub = objMngr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(IFolderObject).IsAssignableFrom(stub.ObjectType))
                {
                    ISVNode node = GetSVNode(stub.ObjectGuid, projectHandle);

                    CreateMissingVarialbeLists(node);
                    foreach (ISVNode child in node.Children)
                    {
                        // Only lists under the active application count. Missing lists are created
                        // as a side effect before the search.
                        if (typeof(IGVLObject).IsAssignableFrom(child.ObjectType) && child.Name == stType && IsObjectUnderActiveApplication(child.GetMetaObjectStub()))
                        {
                            return child;
                        }
                    }
                }
            }
            // This method never returns null; a missing list throws instead.
            throw new InvalidOperationException("Type: " + stType + " not existing.");
        }

        internal static bool IsObjectUnderActiveApplication(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos");
            }
            IMetaObjectStub activeApplication = GetApplication(mos);
            return activeApplication.ObjectGuid == APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
        }

        private static void RemoveDeclaration(IObjectManager2 objMgr, int nProjectHandle, Guid objectGuid, string stIdentifier, bool bRemoveAll)
        {
            IMetaObject metaObject = null;
            try
            {
                IMetaObjectStub metaObjectStub = objMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(IGVLObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    metaObject = objMgr.GetObjectToModify(nProjectHandle, objectGuid);

                    ITextVarDeclObject textDocument = (metaObject.Object as IGVLObject).Interface as ITextVarDeclObject;
                    string[] lines = textDocument.TextDocument.Text.Split('\n');

                    List<string> textlines = null;

                    if (bRemoveAll)
                    {
                        textlines = RemoveAll(lines, stIdentifier);
                    }
                    else
                    {
                        textlines = RemoveInstance(lines, stIdentifier);
                    }
                    StringBuilder sb = new StringBuilder();
                    foreach (string textline in textlines)
                    {
                        sb.AppendLine(textline);
                    }
                    textDocument.TextDocument.Text = sb.ToString();
                }
            }
            finally
            {
                // CleanList runs before the object is committed, so the cleaned-up declaration
                // list is the one that gets stored.
                if (metaObject != null && metaObject.Object is IPersistentGVLObject2)
                {
                    (metaObject.Object as IPersistentGVLObject2).CleanList();
                }
                if (metaObject != null && metaObject.IsToModify)
                {
                    objMgr.SetObject(metaObject, true);
                }
            }
        }
        /// <summary>
        /// remove the identifier line from the Global Variable list
        /// </summary>
        /// <param name="interfaceLines"></param>
        /// <param name="stIdentifier"></param>
        private static List<string> RemoveInstance(string[] interfaceLines, string stIdentifier)
        {
            List<string> lines = new List<string>(interfaceLines);

            for (int i = interfaceLines.Length - 1; i >= 0; i--)
            {
                string[] words = interfaceLines[i].Split(':');
                // Only lines with exactly one colon count as declarations. An empty identifier
                // never removes anything.
                if (words.Length == 2 && stIdentifier != string.Empty)
                {
                    // Matches the identifier with or without a two-character leading prefix in
                    // either direction. This covers names that carry the SC_SUBSTRING-style prefix
                    // on only one side.
                    if (words[0].Trim() == stIdentifier || words[0].Trim() == stIdentifier.Remove(0, 2) || words[0].Trim().Remove(0, 2) == stIdentifier)
                    {
                        lines.RemoveAt(i);
                    }
                }
            }
            return lines;
        }
        /// <summary>
        /// remove all lines declaring the given type from the Global Variable list
        /// </summary>
        /// <param name="interfaceLines"></param>
        /// <param name="stIdentifier"></param>
        /// <returns></returns>
        private static List<string> RemoveAll(string[] interfaceLines, string stIdentifier)
        {
            List<string> lines = new List<string>(interfaceLines);

            for (int i = interfaceLines.Length - 1; i >= 0; i--)
            {
                string[] words = interfaceLines[i].Split(':');
                if (words.Length == 2)
                {
                    string[] types = words[1].Split(';');
                    // Only the text before the first semicolon is compared, so a trailing comment
                    // after the type does not affect the match.
                    if (stIdentifier != string.Empty && types[0].Trim() == stIdentifier)
                    {
                        lines.RemoveAt(i);
                    }
                }
            }
            return lines;
        }

        private bool IsSafetyApplication(IMetaObjectStub applicationObject)
        {
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }

            IMetaObject applicationMo = APEnvironment.ObjectMgr.GetObjectToRead(applicationObject.ProjectHandle, applicationObject.ObjectGuid);
            object o = applicationMo.Object;
            if (o == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            // The application counts as safety only when the first TypeGuid attribute on its
            // object type equals this fixed Guid.
            object[] a = o.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return (a != null) && (a.Length != 0) && ((a[0] as TypeGuidAttribute).Guid == new Guid("4E1BF013-712B-4565-8A68-46A3FFEFE3F0"));
        }


        private bool CreateACDSlaveAccessAutomatically(IMetaObjectStub applicationObject)
        {
            #region Checking method parameters
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            #endregion


            ISVNode machineTemplate = GetGVLNode(RefactoringConstants.VARLIST_MM_Dcl);
            if (machineTemplate == null)
            {
                return false;
            }

            IMetaObject signatureElement = APEnvironment.ObjectMgr.GetObjectToRead(machineTemplate.ProjectHandle, machineTemplate.ObjectGuid);
            IPreCompileContext context;
            var sig = APEnvironment.LanguageModelMgr.FindSignature(machineTemplate.ObjectGuid, out context) as ISignature3;

            // ACD access is created automatically only when the MM_Dcl list carries this
            // attribute.
            if (sig.Attributes == null)
            {
                return false;
            }
            foreach (string t in sig.Attributes)
            {
                if (t.Equals(RefactoringConstants.CREATE_ACD_SLAVE_ACCESS_AUTOMATICALLY))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Update the declaration in all GlobalVariable lists, on insert of a new machine module
        /// </summary>
        /// <param name="applicationObject"></param>
        /// <param name="stBaseName"></param>
        internal static void UpdateGlobalVariableLists(IMetaObjectStub applicationObject, string stBaseName, string stInstanceBaseName)
        {
            #region Checking method parameters
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            #endregion
            IObjectManager2 objMngr = GetObjectManager2();
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            try
            {
                ISVNode varlist = GetFolderObjectGuid(applicationObject, RefactoringConstants.A55_VARLIST);

                //Check if all GVLs exists and creates missing GVLs
                CreateMissingVarialbeLists(varlist);

                foreach (ISVNode child in varlist.Children)
                {
                    if (typeof(IGVLObject).IsAssignableFrom(child.ObjectType))
                    {
                        //Get string with declaration of the machine module depending on GVL type
                        string stDeclaration = GetDeclarationGVL(child.Name, stBaseName, stInstanceBaseName);

                        //Write declartion of machine module to gvl
                        AddDeclarationToGVL(objMngr, projHandle, child.ObjectGuid, stDeclaration);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new UpdateGVLException(ex.Message);
            }
        }

        internal static void RenameGlobalVariableLists(IMetaObjectStub applicationObject, string stOldBaseName, string stNewBaseName)
        {

            if (string.IsNullOrEmpty(stOldBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            IObjectManager2 objMngr = GetObjectManager2();

            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = null;
            try
            {
                //Get folder "GlobalVariableLists" of parameter machine module
                ISVNode varlist = GetFolderObjectGuid(applicationObject, RefactoringConstants.A55_VARLIST);                

                //Iterate through all global variable list
                foreach (ISVNode child in varlist.Children)
                {
                    // Every list is committed in its own finally block. A failure in one list
                    // still commits the lists already changed before it is wrapped and rethrown.
                    try
                    {
                        if (typeof(IGVLObject).IsAssignableFrom(child.ObjectType))
                        {
                            metaObject = GetObjectManager2().GetObjectToModify(child.ProjectHandle, child.ObjectGuid);
                            IGVLObject varDeclaration = metaObject.Object as IGVLObject;

                            // The trailing semicolon limits the replacement to the type part of a
                            // declaration, so instance names that contain the base name are left
                            // unchanged.
                            string stSearchIdentifier = GetIdentifier(metaObject.Name, stOldBaseName) + ';';
                            string stExchangeIdentifier = GetIdentifier(metaObject.Name, stNewBaseName) + ';';

                            //Get text document of interface
                            ITextVarDeclObject textInterface = varDeclaration.Interface as ITextVarDeclObject;
                            StringBuilder stringBuilder = new StringBuilder(textInterface.TextDocument.Text);

                            string stTextDoc = textInterface.TextDocument.Text;
                            //If GVL is not empty replace old Instance template name with new Instance template name
                            if (textInterface.TextDocument.Text.Trim() != string.Empty)
                            {
                                stringBuilder.Replace(stSearchIdentifier, stExchangeIdentifier);
                            }

                            textInterface.TextDocument.Text = stringBuilder.ToString();
                        }
                    }
                    finally
                    {
                        if (metaObject != null && metaObject.IsToModify)
                        {
                            objMngr.SetObject(metaObject, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new UpdateGVLException(ex.Message);
            }
        }

        internal static ISVNode GetFolderObjectGuid(IMetaObjectStub applicationObject, string stFolderName)
        {
            #region Checking method parameters
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            if (string.IsNullOrEmpty(stFolderName))
            {
                throw new ArgumentException("stFolderName");
            }
            #endregion

            //Read folder GVL
            ISVNode applicationSVNode = GetSVNode(applicationObject.ObjectGuid, applicationObject.ProjectHandle);

            foreach (ISVNode singleObject in applicationSVNode.Children)
            {
                if (singleObject.IsFolder && stFolderName.Equals(singleObject.Name))
                {
                    return singleObject;
                }
            }
            // A missing folder throws rather than returning null.
            throw new InvalidOperationException("Folder not found.");
        }



        internal static bool IsInstanceExisting(string stBaseName)
        {
            // An instance exists when its name is the first word on any line of MM_Dcl, compared
            // after trimming.
            IGVLObject gvlObject = GetGVLObject(RefactoringConstants.VARLIST_MM_Dcl);
            if (gvlObject == null)
            {
                return false;
            }
            string stText = (gvlObject.Interface as ITextVarDeclObject).TextDocument.Text;

            StringReader stringReader = new StringReader(stText);

            string stCurrentLine = stringReader.ReadLine();

            while (stCurrentLine != null)
            {
                string stTrimmedLine = GetIdentifier(stCurrentLine);

                if (stBaseName.Trim().Equals(stTrimmedLine.Trim()))
                {
                    return true;
                }
                stCurrentLine = stringReader.ReadLine();
            }
            return false;
        }
        #endregion


        internal static IMetaObjectStub GetMMTMOS(IMetaObjectStub applicationObject)
        {
            #region Check method parameters
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            #endregion

            Guid[] subObjectGuids = applicationObject.SubObjectGuids;
            IMetaObjectStub mmtObject = null;
            foreach (Guid guid in subObjectGuids)
            {
                mmtObject = GetObjectManager2().GetMetaObjectStub(applicationObject.ProjectHandle, guid);
                if (mmtObject.Name == RefactoringConstants.MMT_OBJECT_NAME)
                {
                    return mmtObject;
                }
            }

            return null;
        }


        internal static IMetaObjectStub GetMachineModuleSourceNodeFromAcitveApplication()
        {
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ISVNode ap = GetSVNode(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, nHandle);
            foreach (ISVNode child in ap.Children)
            {
                if (child.Name == RefactoringConstants.A70_MACHINE_MODULE_SOURCES)
                {
                    return child.GetMetaObjectStub();
                }
            }
            return null;
        }

        /// <summary>
        /// The CFC implementation of the application's machine module tree (the POU named MMT), read only; null where
        /// the application has no MMT or it is no CFC POU. Declared by no part: written from its callers, which walk the
        /// tree's items and read its visualizations.
        /// </summary>
        internal static ICFCImplementationObject GetMMTObject(IMetaObjectStub applicationObject)
        {
            IMetaObjectStub mmtStub = GetMMTMOS(applicationObject);
            if (mmtStub == null)
            {
                return null;
            }
            IPOUObject mmtObject = GetObjectManager2().GetObjectToRead(mmtStub.ProjectHandle, mmtStub.ObjectGuid).Object as IPOUObject;
            return mmtObject == null ? null : mmtObject.Implementation as ICFCImplementationObject;
        }

        internal static IPOUObject GetMMTObjectToModify(IMetaObjectStub applicationObject)
        {
            #region parameter check
            if (applicationObject == null)
            {
                throw new ArgumentNullException("applicationObject == null");
            }
            #endregion

            Guid[] subObjectGuids = applicationObject.SubObjectGuids;
            IMetaObject metaObjectMMTTemplate = null;
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                IMetaObjectStub subObject0 = GetObjectManager2().GetMetaObjectStub(applicationObject.ProjectHandle, subObjectGuid);
                if (subObject0.Name == RefactoringConstants.MMT_OBJECT_NAME)
                {
                    metaObjectMMTTemplate = GetObjectManager2().GetObjectToModify(applicationObject.ProjectHandle, subObjectGuid);
                    break;
                }
            }

            IPOUObject mmtObject = null;

            //check whether the MMT object does exist and if its object is POU object
            if (metaObjectMMTTemplate != null)
            {
                mmtObject = metaObjectMMTTemplate.Object as IPOUObject;

                if (mmtObject == null)
                {
                    throw new Exception("MMT object is not of type CFC");
                }
            }
            else
            {
                throw new InvalidOperationException("MMT object does not exist.");
            }
            return mmtObject;
        }

        private static string GetIdentifier(string stCurrentLine)
        {
            if (stCurrentLine == null)
            {
                throw new ArgumentNullException("stCurrentLine == null");
            }
            // Null separators split on any whitespace, and RemoveEmptyEntries drops the empty
            // parts.
            string[] lineWords = stCurrentLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (lineWords == null || lineWords.Length == 0)
            {
                return string.Empty;
            }
            return lineWords[0];
        }

        internal static IGVLObject GetGVLObject(string stGVLName)
        {
            //Get handle of active project
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Guid of global variable list
            IGVLObject gvlResult = null;
            try
            {
                IObjectManager2 objMngr = GetObjectManager2();
            //Search active project for folder object of Type GlobalVariableList
                foreach (Guid objectGuid in objMngr.GetAllObjects(nProjectHandle, RefactoringConstants.A55_VARLIST))
                {
                    IMetaObjectStub mo = objMngr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (typeof(IFolderObject).IsAssignableFrom(mo.ObjectType))
                    {
                        // Search folder object of GlobalVariableList in active applcikation
                        foreach (var guid in GetSVNode(mo.ObjectGuid, nProjectHandle).Children)
                        {
                            if (typeof(IGVLObject).IsAssignableFrom(guid.ObjectType))
                            {
                                mo = guid.GetMetaObjectStub();

                                // if the object is GlobalVariableList and has the correct name --> 
                                if (typeof(IGVLObject).IsAssignableFrom(mo.ObjectType) && mo.Name.Equals(stGVLName))        // Searching Parameter List
                                {

                                    gvlResult = guid.GetObjectToRead().Object as IGVLObject;

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // "throw ex" resets the stack trace. Without a matching list, null is returned.
                throw ex;
            }
            return gvlResult;
        }


        /// <summary>
        /// Updates the new machine module with used MSM and insert the new base name to the machine module template.
        /// </summary>
        /// <param name="stOldBaseName">Old base name.</param>
        /// <param name="stNewBaseName">New base name.</param>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="bRename">true if the objects are searched by the old base name</param>
        internal static void UpdateTemplateObjects(string stOldBaseName, string stNewBaseName, int nProjectHandle, bool bRename)
        {
            #region Checking method parameters
            if (string.IsNullOrEmpty(stNewBaseName))
            {
                throw new ArgumentNullException("stBaseName == null");
            }
            #endregion

            IObjectManager2 objMngr = GetObjectManager2();

            try
            {
                string sCompleteSubString = string.Empty;

                // The folder lookup below matches by name substring, so other objects whose names
                // contain this text are included as long as they are folders.
                if (bRename)
                {
                    sCompleteSubString = RefactoringConstants.MM_PREFIX + stOldBaseName;
                }
                else
                {
                    sCompleteSubString = RefactoringConstants.MM_PREFIX + stNewBaseName;
                }


                // With bRename the search uses the old MM_ name; otherwise it uses the new one,
                // because an inserted module already has its new folder name.
                Guid[] matchingObjects = objMngr.GetAllObjects(nProjectHandle, sCompleteSubString);

                foreach (Guid objectGuid in matchingObjects)
                {
                    IMetaObjectStub child2 = objMngr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (typeof(IFolderObject).IsAssignableFrom(child2.ObjectType))
                    {
                        // Search folder object of GlobalVariableList in active applcikation
                        ISVNode child = GetSVNode(child2.ObjectGuid, nProjectHandle);
                        // The PackML suffix is stripped from the new name only once the first
                        // matching folder is found. That stripped name is then used for all later
                        // folders.
                        if (stNewBaseName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
                        {
                            stNewBaseName = stNewBaseName.Replace(RefactoringConstants.PACKML_POSTFIX, "");
                        }
                        ReplaceTemplateStringsRecursively(stOldBaseName, stNewBaseName, child);
                    }
                }
            }
            catch (Exception ex)
            {
                //Show Message in Message Window
                throw new UpdateFBException(Properties.Resources.Error_UpdateMFB + " " + ex.Message);
            }
        }

        internal static IMetaObject LibraryManagerToRead()
        {
            IMetaObjectStub application = GetApplication(GetSelectedObject());
            if (application == null)
            {
                return null;
            }

            Guid applicationLibMan = GetApplicationLibMan(application.ProjectHandle, application.ObjectGuid);
            return APEnvironment.ObjectMgr.GetObjectToRead(application.ProjectHandle, applicationLibMan);
        }

        internal static IProjectInfoObject3 GetProjectInfoObject(int nProjectHandle)
        {
            IProjectInfoObject3 vers = null;
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (typeof(IProjectInfoObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ObjectType))
                {
                    vers = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IProjectInfoObject3;
                    break;
                }
            }
            return vers;
        }

        private static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
        {
            foreach (Guid subObjectGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid).SubObjectGuids)
            {
                IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
                if (typeof(ILibManObject).IsAssignableFrom(subObject.ObjectType))
                {
                    return subObjectGuid;
                }
            }
            return Guid.Empty;
        }

        private static string[] CreateFBInstanceNames(string stBaseName)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentException("stBaseName");
            }
            // Only applications 1 to 3 are covered, and any higher numbered instance is not
            // matched.
            string stInstName1 = RefactoringConstants.VARLIST_MM_Dcl + '.' + stBaseName + RefactoringConstants.APP_POSTFIX + "1";
            string stInstName2 = RefactoringConstants.VARLIST_MM_Dcl + '.' + stBaseName + RefactoringConstants.APP_POSTFIX + "2";
            string stInstName3 = RefactoringConstants.VARLIST_MM_Dcl + '.' + stBaseName + RefactoringConstants.APP_POSTFIX + "3";


            return new string[]{stInstName1, stInstName2, stInstName3};
        }

        private static string[] CreateFBTypeName(string stBaseName)
        {
            if (string.IsNullOrEmpty(stBaseName))
            {
                throw new ArgumentException("stBaseName");
            }
            // The dot in APP_POSTFIX becomes an underscore, so the result is a MAP_ type name such
            // as MAP_Cooler_App1 through _App3.
            string stInstName1 = RefactoringConstants.MAP_PREFIX + stBaseName + RefactoringConstants.APP_POSTFIX.Replace('.', '_') + "1";
            string stInstName2 = RefactoringConstants.MAP_PREFIX + stBaseName + RefactoringConstants.APP_POSTFIX.Replace('.', '_') + "2";
            string stInstName3 = RefactoringConstants.MAP_PREFIX + stBaseName + RefactoringConstants.APP_POSTFIX.Replace('.', '_') + "3";


            return new string[]{stInstName1, stInstName2, stInstName3};
        }

        /// <summary>
        /// Update the visualization object and replaces all refrenced strings from the Template with the new machine module base name inputes by the user.
        /// </summary>
        /// <param name="svNode">sv node</param>
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
        private static void UpdateVisuObject(IVisualObject visualObject, string stOldBaseName,
            string stNewBaseName, ISVNode svNode)
        {
            #region Checking method parameters
            if (visualObject == null)
            {
                throw new ArgumentNullException("visualObject == null");
            }
            #endregion

            ITextDocument textDoc = visualObject.Interface;

            //Replace instance name references into visu variable declaration
            string textDocString = textDoc.Text;
            textDocString = textDocString.Replace(stOldBaseName, stNewBaseName);
            textDoc.Text = textDocString;

            //iterate through all visu elements
            foreach (IVisualElem currentVisuElement in visualObject.VisualElemList)
            {
                //replace channel references to variable declaration or parameters
                string stText = currentVisuElement.Text;
                stText = stText.Replace(stOldBaseName, stNewBaseName);
                currentVisuElement.Text = stText;
                if (currentVisuElement.IsFrame)
                {
                    IVisualElem11 visuElem11 = currentVisuElement as IVisualElem11;
                    // change all references of animations within the visu element
                    foreach (IVisualElemMember visuElemMemberItem in visuElem11.MemberList)
                    {
                        if (visuElemMemberItem.Value != null && visuElemMemberItem.Value is IVisualizationNode4)
                        {
                            IVisualizationNode4 node = (IVisualizationNode4)visuElemMemberItem.Value;
                            {
                                string stReferencedVisualization = node.ReferencedVisualization;

                                if (!string.IsNullOrEmpty(stReferencedVisualization))
                                {
                                    stReferencedVisualization = stReferencedVisualization.Replace(stOldBaseName, stNewBaseName);
                                    node.UpdateReferencedVisualization(stReferencedVisualization);
                                }
                            }
                        }
                    }

                    // change all references of referenced visualizations
                    IVisualFrameInfo5 FrameInfo = visuElem11.FrameInformation as IVisualFrameInfo5;
                    if (FrameInfo != null)
                    {
                        string[] newNames;
                        string stMessage;

                        try
                        {
                            if (GetNewVisualizationNames(stOldBaseName, stNewBaseName, svNode, FrameInfo.ContainedVisualizations, out newNames, out stMessage))
                            {
                                FrameInfo.UpdateReferenceNames(newNames);
                            }
                            // Any unreferenced visualization aborts the update after the reference
                            // names have been written. The message is rethrown as an
                            // UpdateVisualizationException.
                            if (stMessage != string.Empty)
                            {
                                throw new IndexOutOfRangeException(stMessage);
                            }

                        }
                        catch(Exception ex)
                        {
                            throw new UpdateVisualizationException(ex.Message);
                        }
                        
                    }
                }
            }
        }
#endif

        internal static bool IsMachineModuleTemplateAlreadyExisting(string stIdentifier, Guid selectedObject)
        {
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            bool bIdentifierExists = false;

            ISVNode parentNode = GetSVNode(selectedObject, nHandle);

            if (stIdentifier.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                // The result of Remove is discarded, so a name given with MM_ is compared as it
                // stands.
                stIdentifier.Remove(0, RefactoringConstants.MM_PREFIX.Length);
            }
            else
            {
                stIdentifier = RefactoringConstants.MM_PREFIX + stIdentifier;
            }
            foreach (ISVNode child in parentNode.Children)
            {
                // Children are matched by full name, so only direct children of the selected node
                // count.
                string stFullname = APEnvironment.ObjectMgr.GetFullName(nHandle, child.ObjectGuid);
                if (stFullname.Equals(stIdentifier))
                {
                    bIdentifierExists = true;
                    break;
                }
            }

            return bIdentifierExists;
        }

        internal static bool GetNewVisualizationNames(string stOldBaseName, string stInsertBaseName, ISVNode svNode,
            string[] containedVisualizations, out string[] stsNewNames, out string stMessage)
        {
            #region Checking parameters
            if (svNode == null)
            {
                throw new ArgumentException("svNode == null");
            }
            if (string.IsNullOrEmpty(stInsertBaseName))
            {
                throw new ArgumentException("stInsertBaseName");
            }
            #endregion

            stMessage = string.Empty;
            int nCounter = 0;
            stsNewNames = new string[containedVisualizations.Length];
            // Sibling folders of the visualization are scanned, one level deep, for the names to
            // assign.
            ISVNode svParent = svNode.Parent;
            bool bReturnValue = false;
            //iterate through the child nodes
            foreach (ISVNode child in svParent.Children)
            {
                //get childs
                if (child.IsFolder)
                {
                    for (int index = 0; index < child.ChildCount; index++)
                    {
                        string stChildName = child.Children[index].Name;

                        // Turns the child's current name back into the template name so it can be
                        // checked against the names VISU_Main references.
                        string stActualTemplateName_ = Replace(stChildName, stInsertBaseName, stOldBaseName);

                        //Check if the old visu name used by the template machine module is referenced in the VISU_Main
                        if (!CheckIfVisuIsReferenced(containedVisualizations, stActualTemplateName_))
                        {
                            stMessage = string.Format(Properties.Resources.ExceptionVisuIndexOutOfRange, stChildName);
                        }

                        // Do not replace names if there are more MFB in the Template than the VISU_Main, exception is thrown
                        else if(nCounter < containedVisualizations.Length)
                        {
                            // compute the old visu name within the children of the folder
                            string stNewVisuName = Replace(stChildName, stOldBaseName, stInsertBaseName);
                            stsNewNames[nCounter] = stNewVisuName;
                            bReturnValue = true;
                            nCounter++;
                        }
                        
                    }
                }
            }
            return bReturnValue;
        }

        private static bool CheckIfVisuIsReferenced(string[] containedVisualizations, string stOldVisuName)
        {
            foreach (string sVisuListName in containedVisualizations)
            {
                if (stOldVisuName.Equals(sVisuListName))
                {
                    return true;
                }
            }
            return false;
        }

        private static void UpdatePOUObject(IPOUObject pouObject, string stOldBaseName,
            string stNewBaseName)
        {
            #region Checking method parameters
            if (pouObject == null)
            {
                throw new ArgumentNullException("pouObject == null");
            }
            #endregion

            //Update implementation section of POU
            UpdateImplementation(pouObject.Implementation, stOldBaseName, stNewBaseName);

            ITextVarDeclObject textInterface = pouObject.Interface as ITextVarDeclObject;
            string stTextDoc = textInterface.TextDocument.Text;
            textInterface.TextDocument.Text = Replace(stTextDoc, stOldBaseName, stNewBaseName);
        }


        private static void UpdatePOUMethodObject(IPOUMethodObject pouMethodObject, string stOldBaseName,
            string stNewBaseName)
        {
            #region Checking method parameters
            if (pouMethodObject == null)
            {
                throw new ArgumentNullException("pouMethodObject == null");
            }
            #endregion

            //Update implementation section of POUMethod
            UpdateImplementation(pouMethodObject.Implementation, stOldBaseName, stNewBaseName);

            ITextVarDeclObject textInterface = pouMethodObject.Interface as ITextVarDeclObject;
            string stTextDoc = textInterface.TextDocument.Text;
            textInterface.TextDocument.Text = Replace(stTextDoc, stOldBaseName, stNewBaseName);
        }

        private static void UpdateActionObject(IActionObject actionObject, string stOldBaseName,
            string stNewBaseName)
        {
            #region Checking method parameters
            if (actionObject == null)
            {
                throw new ArgumentNullException("actionObject == null");
            }
            #endregion

            //Update implementation section of Action
            UpdateImplementation(actionObject.Implementation, stOldBaseName, stNewBaseName);
        }

        /// <summary>
        /// Replace the base name in the function block and program calls of a CFC implementation.
        /// </summary>
        /// <param name="implementation"></param>
        /// <param name="stOldBaseName"></param>
        /// <param name="stNewBaseName"></param>
        private static void ReplaceCFCPOUBaseName(ICFCImplementationObject implementation,
            string stOldBaseName, string stNewBaseName)
        {
            #region Checking method parameters
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation == null");
            }
            #endregion
            foreach (ICFCItem item in implementation.Items)
            {
                // get function block elements
                if (item is ICFCElement)
                {
                    ICFCElement cfcElement = item as ICFCElement;

                    if (cfcElement.KindOfCall == KindOfCall.FunctionBlock)
                    {
                        int size = cfcElement.Texts.Count;
                        ICFCText textInstanceName = cfcElement.Texts[size - 1] as ICFCText;
                        ICFCText textTypeName = (cfcElement.Texts[(size) - 2] as ICFCText);
                        // Both the block type and the instance name are renamed. For a program
                        // call only the first text is renamed.
                        textTypeName.Text = Replace(textTypeName.Text, stOldBaseName, stNewBaseName);

                        // replace reference because of new MFB/Channel (MFB_MYEMPTYMODULE_Template_DC --> MFB_MYCENTRIFUGE_DC)
                        textInstanceName.Text = Replace(textInstanceName.Text, stOldBaseName, stNewBaseName);
                    }
                    else if(cfcElement.KindOfCall == KindOfCall.Program)
                    {
                        ICFCText textInstanceName = cfcElement.Texts[0] as ICFCText;
                        textInstanceName.Text = Replace(textInstanceName.Text, stOldBaseName, stNewBaseName);
                    }
                }                
            }
        }

        private static void UpdateDUTObject(IDUTObject dutObject, string stOldName,
            string stInsertNewName)
        {
            #region Checking method parameters
            if (dutObject == null)
            {
                throw new ArgumentNullException("dutObject == null");
            }
            #endregion
            ITextVarDeclObject textInterface = dutObject.Interface as ITextVarDeclObject;

            //if PackML remove the affix in order to prevent wrong naming of the simple structure
            //e.g. no STRUCT_MM_MyMachine.STRUCT_MAP_MyMachine_App1.....Norm_ST_MyMachine_App1 but only STRUCT_MM_MyMachine.STRUCT_MAP_MyMachine_App1.....
            string sTmpNewName = stInsertNewName;
            // Removes the PackML suffix so that derived structure names do not carry it.
            if(sTmpNewName.EndsWith(RefactoringConstants.PACKML_POSTFIX))
            {
                sTmpNewName = sTmpNewName.Replace(RefactoringConstants.PACKML_POSTFIX, "");
            }
            
            string stTextDoc = textInterface.TextDocument.Text;
            textInterface.TextDocument.Text = Replace(stTextDoc, stOldName, sTmpNewName);
        }


        private static void UpdateImplementation(IImplementationObject implementationObject, string stOldBaseName
            , string stNewBaseName)
        {
            #region Checking method parameters
            if (implementationObject == null)
            {
                throw new ArgumentNullException("implementationObject == null");
            }
            #endregion

            // Implementation Object is STObject
            if (implementationObject is ISTImplementationObject)
            {
                ISTImplementationObject stImplementation = implementationObject as ISTImplementationObject;

                //check whether implementation is ST type. or not?
                if (!(implementationObject is ISTImplementationObject))
                {
                    // This check can never be true, because the enclosing branch has already
                    // established the type.
                    throw new InvalidPOUTypeException(String.Format(Properties.Resources.Err_Invalid_POU_Type,
                        implementationObject.OwnerObject.MetaObject.Name));
                }
                //read text document of implementation 
                string stTextDoc = stImplementation.TextDocument.Text;
                //replace old base name's references with new base name.
                stTextDoc = Replace(stTextDoc, stOldBaseName, stNewBaseName);
                //write it to implementation text document.
                stImplementation.TextDocument.Text = stTextDoc;
            }
            else if (implementationObject is ICFCImplementationObject) // Implementation Object is CFCObject
            {
                ICFCImplementationObject cfcImplementation = implementationObject as ICFCImplementationObject;

                //check whether implementation language is cfc or not?
                if (!(implementationObject is ICFCImplementationObject))
                {
                    throw new InvalidPOUTypeException(String.Format(Properties.Resources.Err_Invalid_POU_Type,
                        implementationObject.OwnerObject.MetaObject.Name));
                }
                //perform this operation; depends upon the kind of call
                ReplaceCFCPOUBaseName(cfcImplementation, stOldBaseName, stNewBaseName);
            }
            else if (implementationObject is INWLImplementationObject2)
            {
                INWLImplementationObject2 nwlImplementation = implementationObject as INWLImplementationObject2;

                //check whether implementation language is nwl or not?
                if (!(implementationObject is INWLImplementationObject2))
                {
                    throw new InvalidPOUTypeException(String.Format(Properties.Resources.Err_Invalid_POU_Type,
                        implementationObject.OwnerObject.MetaObject.Name));
                }

                NWLRename nWLRename = new NWLRename(stOldBaseName, stNewBaseName);
                
                //call Accept method of INWLImplementationObject2 object which accepts a NWLRename object
                nwlImplementation.Accept(nWLRename);
            }
        }

       
        /// <summary>
        /// Replaces every occurrence of stOldName with stInsertNewName, but leaves an occurrence
        /// alone when it already sits inside the new name and both names have the same length. That
        /// way, text that already carries the new name is not renamed a second time.
        /// </summary>
        internal static string Replace(string stSource, string stOldName, string stInsertNewName)
        {
            if (!stSource.Contains(stOldName))
            {
                return stSource;
            }

            int nNewNameLength = stInsertNewName.Length;
            int nOldNameLength = stOldName.Length;

            //If parts of final variable name are contained in old name
            int nRemoveWordIdx = stInsertNewName.IndexOf(stOldName);
            if (nRemoveWordIdx == -1)
            {
                nRemoveWordIdx = 0;
            }

            //Find all occurences of the old name and replace it with the new name
            int x = 0;
            while (x != -1)
            {
                //search for old name at index x and return position in the string or -1
                x = stSource.IndexOf(stOldName, x);

                // -1 means that no string was found
                if (x != -1)
                {
                    string stTemp = string.Empty;
                    // The candidate window is only read when it fits fully inside the source.
                    // Otherwise stTemp stays empty and the occurrence is replaced.
                    if (x - nRemoveWordIdx >= 0 && stSource.Length > x - nRemoveWordIdx + nNewNameLength)
                    {
                        stTemp = stSource.Substring(x - nRemoveWordIdx, nNewNameLength);
                    }
                    //Check if no MFB with name of new string is existing
                    if (stTemp != stInsertNewName || nNewNameLength != nOldNameLength)
                    {
                        //Remove the old string
                        stSource = stSource.Remove(x, nOldNameLength);
                        //Insert new string at position x
                        stSource = stSource.Insert(x, stInsertNewName);
                    }
                    // Scanning resumes after the inserted text. When the new name contains the old
                    // one, this stops the loop from finding and replacing its own insertion again.
                    x += nNewNameLength;
                }
            }
            return stSource;
        }

        private static IStructuredView2 GetStructuredPOUView(int nProjectHandle)
        {
            // The view is cached per project handle and fetched again when a different project is
            // asked for.
            if ((_structuredPOUView == null) || (nProjectHandle != _structuredPOUView.ProjectHandle))
            {
                _structuredPOUView = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, GUID_SVPOUS) as IStructuredView2;
            }
            return _structuredPOUView;
        }
        internal static INavigatorControl ActiveNavigatorControl
        {
            get
            {

                if (APEnvironment.Engine.Frame == null)
                {
                    return null;
                }
                // get the active window/view
                return (APEnvironment.Engine.Frame.ActiveView as INavigatorControl);
            }
        }

        internal static IStructuredView2 GetStructuredDeviceView(int nProjectHandle)
        {
            if ((_structuredDeviceView == null) || (nProjectHandle != _structuredDeviceView.ProjectHandle))
            {
                _structuredDeviceView = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, GUID_SVDEVICES) as IStructuredView2;
            }
            return _structuredDeviceView;
        }

        private static CopyObject GetMachineModuleObjects(ISVNode svNode, CopyObject parentObject)
        {
            #region Checking method parameters
            if (svNode == null)
            {
                throw new ArgumentNullException("svNode == null");
            }
            #endregion
            CopyObject co = null;
            if (parentObject == null)
            {
                //ObjectName only
                // also put the first object to the parentObject otherwise set the parent object and the child object is added automatically
                co = new CopyObject(svNode.ObjectGuid, svNode.ProjectHandle, svNode.Name, Guid.Empty, svNode.ObjectType.ToString());
                parentObject = co;
            }
            else
            {
                co = new CopyObject(svNode.ObjectGuid, svNode.ProjectHandle, svNode.Name, parentObject.BaseObjectGuid, svNode.ObjectType.ToString());
            }
            co.IsFolder = typeof(IFolderObject).IsAssignableFrom(svNode.ObjectType);

            for (int index = 0; index < svNode.ChildCount; index++)
            {
                GetMachineModuleObjects(svNode.GetChild(index), co);
            }

            // Only non-root nodes are attached. The root returns itself with all descendants.
            if (parentObject != co)
            {
                parentObject.AddChild(co);
            }
            return parentObject;
        }


        internal static void ReplaceTemplateStringsRecursively(string stOldBaseName, string stNewBaseName, ISVNode svNode)
        {
            if (typeof(IPOUObject).IsAssignableFrom(svNode.ObjectType) ||
                typeof(IDUTObject).IsAssignableFrom(svNode.ObjectType) ||
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                typeof(IVisualObject).IsAssignableFrom(svNode.ObjectType) ||
#endif
                typeof(IPOUMethodObject).IsAssignableFrom(svNode.ObjectType) ||
                typeof(IActionObject).IsAssignableFrom(svNode.ObjectType))
            {
                IMetaObject metaObject = null;
                try
                {
                    metaObject = svNode.GetObjectToModify();
                    if (typeof(IPOUObject).IsAssignableFrom(svNode.ObjectType))
                    {
                        UpdatePOUObject(metaObject.Object as IPOUObject, stOldBaseName, stNewBaseName);
                    }
                    else if (typeof(IPOUMethodObject).IsAssignableFrom(svNode.ObjectType))
                    {
                        UpdatePOUMethodObject(metaObject.Object as IPOUMethodObject, stOldBaseName, stNewBaseName);
                    }
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
                    else if (typeof(IVisualObject).IsAssignableFrom(svNode.ObjectType))
                    {
                        // Visualizations are renamed only when no MAP object is found, as
                        // DoesMAPExists judges from this node's application.
                        if (!DoesMAPExists(svNode.GetMetaObjectStub()))
                        {
                            IVisualObject visualObject = metaObject.Object as IVisualObject;
                            try
                            {
                                UpdateVisuObject(visualObject, stOldBaseName, stNewBaseName, svNode);
                            }
                            catch (Exception ex)
                            {
                                APEnvironment.Engine.MessageService.Error(ex.Message);
                            }
                        }
                    }
#endif
                    else if (typeof(IActionObject).IsAssignableFrom(svNode.ObjectType))
                    {
                        UpdateActionObject(metaObject.Object as IActionObject, stOldBaseName, stNewBaseName);
                    }
                    else
                    {
                        UpdateDUTObject(metaObject.Object as IDUTObject, stOldBaseName, stNewBaseName);
                    }

                }
                finally
                {
                    if (metaObject != null && metaObject.IsToModify)
                    {
                        GetObjectManager2().SetObject(metaObject, true);
                    }
                }
            }

            // Children are visited whether or not this node was updated, so folders are passed
            // through.
            if (svNode.ChildCount > 0)
            {
                foreach (ISVNode child in svNode.Children)
                {
                    ReplaceTemplateStringsRecursively(stOldBaseName, stNewBaseName, child);

                }
            }
        }
        /// <summary>
        /// Reads Machinemodule which is the corresponding module for the given DUTObject
        /// </summary>
        /// <param name="mosDutObject">DUTObject within a module</param>
        /// <returns>Machine module</returns>
        internal static IMetaObjectStub GetMachineModule(IMetaObjectStub mosDutObject)
        {
            if (mosDutObject == null)
            {
                throw new System.ArgumentNullException("mosDutObject == null");
            }
            ISVNode msv = GetSVNode(mosDutObject.ObjectGuid, mosDutObject.ProjectHandle);

            while (msv != null)
            {
                // The nearest enclosing MM_ folder is returned, or null at the root.
                if (msv.Name.StartsWith(RefactoringConstants.MM_PREFIX) && msv.IsFolder)
                {
                    return msv.GetMetaObjectStub();

                }
                else
                {
                    msv = msv.Parent;

                }
            }
            return null;
        }
        public void OnAllSystemInstancesAvailable()
        {
            (APEnvironment.Engine.CommandManager as ICommandManager3).CommandExecuting += OnRefactoringCommandExecuting;

            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoving += ObjectMgr_ObjectRemoving;

            (APEnvironment.Engine.CommandManager as ICommandManager3).CommandExecuted += OnCommandExecuted;
            APEnvironment.LanguageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;
        }
    }
    #endregion
}
