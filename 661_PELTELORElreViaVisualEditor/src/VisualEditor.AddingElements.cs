namespace PELTELOR.ElreVia.VisualEditor
{
    #pragma warning disable 1591

    #region Using Directives

    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using System.Xml;
    using System.Linq;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
    using IMetaObject = PELTELOR.ElreVia.Core.Objects.IMetaObject;
    using PELTELOR.ElreVia.PropertyView2;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.TrendRecordingObjects;
    using PELTELOR.ElreVia.RuntimeStorage;
    using PELTELOR.ElreVia.ToolBox;
    using PELTELOR.ElreVia.Utilities;

#pragma warning restore 1591

    #endregion using Directives

    public partial class VisualEditor : UserControl, IVisualEditor3, IEditorView, IKeyHandlingView,
        IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally,
        IVisualEditorCopyPasteCounter, IPropertyView2Support
    {
        /// <summary>
        /// executes a list of actions that are able to revert themselves on Undo(), e.g.
        /// AddVisualElemActions, RemoveVisualElemActions or PropertyViewModelActions. If redo 
        /// is true, the Redo() method of the given actions is called 
        /// before the action gets added to the UNDO manager.
        ///
        /// If an exception occurs during redo, all performed actions are undone and the
        /// exceptions is rethrown to the caller.
        ///
        /// After all actions are done, EndCompoundAction is called
        /// </summary>
        /// <param name="actions">List of actions to execute</param>
        /// <param name="bRedo">true: call REdo</param>
        internal void PerformUndoActions(IEnumerable<IUndoableAction> actions, bool bRedo)
        {
            Debug.Assert(actions != null);

            // Any() enumerates the sequence once and the loops enumerate it again. A lazily built
            // sequence must yield the same actions each time.
            if (!actions.Any())
            {
                // no actions -> no compound action -> return
                return;
            }

            try
            {
                // All actions are grouped into one compound action, so a single undo reverts them
                // together.
                _undoMgr.BeginCompoundAction(String.Empty);

                foreach (IUndoableAction action in actions)
                {
                    // Null entries are skipped both when performing and when reverting, so callers
                    // may pass sparse arrays.
                    if (action != null)
                    {
                        if (bRedo)
                        {
                            // With bRedo false the caller must already have executed the actions.
                            // Here they are only recorded for undo.
                            action.Redo();
                        }
                        _undoMgr.AddAction(action);
                    }
                }
            }
            catch
            {
                // On failure, Undo is called on every non-null action in the list, not only on the
                // ones reached before the exception. Exceptions from Undo are swallowed so that
                // the original exception is the one rethrown.
                try
                {
                    // undo all performed actions
                    foreach (IUndoableAction action in actions)
                    {
                        if (action != null)
                            action.Undo();
                    }
                }
                catch
                {
                }

                // pass through the exception
                throw;
            }
            finally
            {
                // EndCompoundAction runs on success and on failure alike, so a begun compound
                // action is always closed. On empty input Begin is never called, which is why the
                // early return above must stay before the try.
                _undoMgr.EndCompoundAction();
            }
        }

        internal void SetImageRect(string stImageID, IVisualElem6 elem6)
        {
            // The root node cast assumes IPropertyViewNode2, and the type lookup assumes the
            // element also implements IVisualElem2.
            IPropertyViewNode2 propertyRootNode = (IPropertyViewNode2)elem6.GetPropertyRootNode();

            IPropertyViewNode imageIDNode = null;
            for (int c = 0; c < propertyRootNode.ChildCount; c++)
            {
                IPropertyViewNode child = propertyRootNode.GetChild(c);
                ITypeNode childTypeNode = ((IVisualElem2)elem6).GetTypeNodeByObject(child);
                // The first child whose type node has the editor type "Image", compared ignoring
                // case, is used.
                if (childTypeNode != null 
                    && childTypeNode.Attributes != null
                    && childTypeNode.Attributes.HasAttribute("EditorType")
                    && String.Compare(childTypeNode.Attributes.GetAttributeValue("EditorType").ToString(), "Image"
                    , StringComparison.OrdinalIgnoreCase) == 0)
                {
                    imageIDNode = child;
                    break;
                }
            }

            // Elements without an image property are left unchanged.
            if (imageIDNode != null)
            {
                IPropertyViewNode[] aNodes = { imageIDNode };

                ArrayList oChangedObjects = new ArrayList();
                oChangedObjects.Add(stImageID);

                PropertyViewModelEventArgs e = new PropertyViewModelEventArgs(aNodes, oChangedObjects);

                // The change runs through the normal property-changed path as a single node and
                // value pair, so it is handled like a user edit.
                this.OnPropertiesChanged(null, e);
            }
        }

        /// <summary>
        /// check whether a dialog need to be popped up after adding a new visual element.
        /// 
        /// Doing this asynchronously, because we want to have the element already displayed on the screen and the
        /// ProperyView updated
        /// </summary>
        /// <param name="visElem">Element which is added to the visualisation</param>        
        internal void ScheduleOpenElementSpecificConfigurationDialog(IVisualElem visElem)
        {
            // A frame takes precedence over the image check. The trend check runs in addition to
            // either one.
            if (visElem.IsFrame)
            {
                ScheduleOpenFrameSelectionDialog();
            }
            else if (visElem.ElementName == "Image")
            {
                ScheduleChooseImageDialog();
            }
            ScheduleOpenTrendRecordingEditorIfNecessary(visElem);
        }

        #region Adding and Removing and Moving Elements

        /// <summary>
        /// this method is used to copy an element instance in the middle of the last node. If no element exists, then the element instance is inserted
        /// for the visualization.        
        /// optCreator is the element creator that is used if the element instance Elem is null. If optCreator is also null, an exception is thrown.
        /// 
        /// If no current visualisation object is present, then false is returned
        /// </summary>                
        /// <param name="optCreator">element creator using this interface to create new instances of an element</param>
        /// <param name="visElem">visualisation element that is copied to the current visualisation object</param>
        /// <param name="bUpdate">boolean value that determines if the user interface (property view, visualisation window) should be updated or not</param>
        /// <param name="elementIsNew">specifies whether the element adding should be handled as if it was newly created or not</param>
        /// <returns>true if element was added successfully</returns>
        internal bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate, bool elementIsNew = false)
        { 
            return AddVisualElement(optCreator, visElem, bUpdate, CurrentVisualObject.UniqueIdentifier, elementIsNew);
        }

        /// <summary>
        /// this method is used to copy an element instance in the middle of the last node. If no element exists, then the element instance is inserted
        /// for the visualization.        
        /// optCreator is the element creator that is used if the element instance Elem is null. If optCreator is also null, an exception is thrown.
        /// 
        /// If no current visualisation object is present, then false is returned
        /// </summary>                
        /// <param name="optCreator">element creator using this interface to create new instances of an element</param>
        /// <param name="visElem">visualisation element that is copied to the current visualisation object</param>
        /// <param name="bUpdate">boolean value that determines if the user interface (property view, visualisation window) should be updated or not</param>
        /// <param name="stInstanceName">instance name for visualization</param>
        /// <param name="elementIsNew">specifies whether the element adding should be handled as if it was newly created or not</param>
        /// <returns>true if element was added successfully</returns>
        internal bool AddVisualElement(IVisualElementCreator optCreator, IVisualElem visElem, bool bUpdate, string stInstanceName, bool elementIsNew = false)
        {
            string elementTypeName = "<unknown>";
            try
            {
                // The guard blocks re-entrant adds, for example from event handlers fired while an
                // element is being added. The finally below always clears it, including on the
                // early returns.
                if (_bInAddVisualElement)
                {
                    return false;
                }

                _bInAddVisualElement = true;

                // Returns false when the object cannot be opened for modification. This check
                // precedes the argument check, so a missing creator is not reported in that case.
                if (GetObjectToModify() == null)
                {
                    return false;
                }

                if (visElem == null && optCreator == null)
                {
                    throw new ArgumentNullException("An IVisualElementCreator must be passed when no element instance is passed", "optCreator");
                }

                DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);

                // Is now a serial number which ist generated for the whole
                // alrdy. existing element hierarchy
                int nId = UniqueId;
                if (visElem == null)
                {
                    Debug.Assert(optCreator != null, "optCreator != null");
                    // case one: adding whole element
                    visElem = optCreator.Create(stInstanceName, nId, EditorContext, true, _hotkeysProvider, CurrentHotkeysConfiguration);
                }
                else
                {
                    // Configure element instance by the evironment
                    visElem.InstanceName = stInstanceName;
                    // A passed-in instance gets a new id only if it implements IVisualElem6.
                    // Otherwise it keeps whatever id it already carries.
                    if (visElem is IVisualElem6)
                    {
                        (visElem as IVisualElem6).Id = nId;
                    }
                }

                // The type name is captured before any further step so that the error message
                // below can name the element. It stays "<unknown>" if creation itself throws.
                elementTypeName = visElem.TypeName;

                if (visElem != null)
                {
                    // Reading access, event attachment and initial values are set before the add
                    // action runs, so the element is complete when it enters the list and the undo
                    // history.
                    AssignToElementForReading(visElem);
                    AttachToElement(visElem);
                    DetermineInitialValues(visElem);

                    // The insertion index is the current count, so the new element is appended at
                    // the end of the list.
                    AddVisualElemAction action = new AddVisualElemAction(this, visElem, 
                        CurrentVisualElemList.Count, elementIsNew);

                    PerformUndoActions(new IUndoableAction[] { action }, true);
                    // Grouping follows the add so that it sees the element already in the list.
                    // Holding Shift changes the grouping behaviour.
                    GroupOrUngroupIfNecessary(ShiftPressed);

                    if (bUpdate)
                    {
                        UpdatePropertyView();
                        Invalidate();
                    }
                }

                // Libraries, text lists and trend objects are added after the element is in place.
                // A failure in any of them reaches the general catch and returns false, even
                // though the element add has already been recorded for undo.
                InsertTraceLibraryIfNecessary(visElem);
                AddSystemTextlistIfNecessary(visElem);

                Guid guidApplicaton;
                if (HaveToCreateTrendRecordingObjects(visElem, out guidApplicaton) == true)
                {
                    TrendElementCreation trendElementCreation= new TrendElementCreation(this, visElem, guidApplicaton);
                    trendElementCreation.InsertObjectsIfNecessary();                
                }

                // Dialogs are only scheduled when the UI is updated, so silent or batch adds never
                // open configurators.
                if (bUpdate)
                {
                    // configurators must be opened after the visu is updated
                    ScheduleOpenElementSpecificConfigurationDialog(visElem);
                }

                // The signature check runs last, so a failing or unsigned control does not prevent
                // the add.
                CheckAcceptedElementHash(visElem);
                
                // Everything worked fine
                return true;
            }
            catch (ShowInMessageBoxException ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "AddVisualElementExceptionToExplicitlyShow");
                return false;
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddingElementError_Pattern"), 
                    elementTypeName, ex.Message);
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, errorMessage));
                return false;
            }
            finally 
            {
                _bInAddVisualElement = false;
            }
        }

        /// <summary>
        /// Checks the accepted HTML5 control hash of the given element and updates settings file.
        /// </summary>
        /// <param name="visElem">The inserted visualization element.</param>
        private void CheckAcceptedElementHash(IVisualElem visElem)
        {
            // Only HTML5 controls are handled. Every other element type returns here without
            // touching the project.
            IVisualElementIdentification visualElementIdentification = APEnvironment.VisualElementRepository.FindInstalledElement(visElem.TypeName);
            IHtml5VisualElementIdentification html5Identification = visualElementIdentification as IHtml5VisualElementIdentification;
            if (html5Identification == null)
            {
                return;
            }

            VerificationResult signatureVerificationResult;
            ISignatureInfo signatureInfo;
            signatureVerificationResult = APEnvironment.CreateVisualElementSigning().VerifyHtml5Control(visualElementIdentification, out signatureInfo);
            // Only a successful verification is recorded. Unsigned or invalid controls leave the
            // stored references unchanged.
            if (signatureVerificationResult != VerificationResult.Ok)
            {
                // control is unsigned or invalid -> no need for further verification
                return;
            }

            var accepted = APEnvironment.CreateHtml5ControlHashService().CalculateHash(html5Identification);
            var referencesProvider = APEnvironment.CreateHtml5ControlReferencesProvider();

            // References are loaded, changed and saved as a whole per project. A reference is
            // keyed by name and company and created on first use.
            var references = referencesProvider.LoadFromProject(ProjectHandle);
            var reference = references.FindReference(visualElementIdentification.Name, html5Identification.Company);
            if (reference == null)
            {
                reference = references.CreateReference(visualElementIdentification.Name, html5Identification.Company);
                references.AddReference(reference);
            }

            reference.AcceptedHashValue = accepted.StringRepresentation;

            // The signature hash and verification result are stored only when the reference
            // supports IHtml5ControlReference2. Otherwise only the content hash is stored.
            var reference2 = reference as IHtml5ControlReference2;
            if (reference2 != null)
            {
                reference2.AcceptedSignatureHashValue = signatureInfo.SignatureHash;
                reference2.AcceptedVerificationResult = (VerificationResult)signatureVerificationResult;
            }

            referencesProvider.SaveToProject(ProjectHandle, references);
        }

        /// <summary>
        /// Determines whether trend recording objects have to be created
        /// </summary>
        /// <param name="visElem">The element added to the Visualisation</param>
        /// <param name="guidApplication"> TheGuid of the object in which the Visualisations are created</param>
        /// <returns>true if objects have to be created, false if not</returns>
        private bool HaveToCreateTrendRecordingObjects(IVisualElem visElem, out Guid guidApplication)
        {
            guidApplication = Guid.Empty;
            // Both the element name and the type name must match. The type comparison ignores
            // case.
            if ((visElem.ElementName == "Trend") && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                // Trend objects are created only when the visualisation lies below an application.
                // Without one the out value is Guid.Empty.
                IMetaObjectStub moApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid,
                    typeof(IApplicationObject));
                if (moApplication != null)
                {
                    guidApplication = moApplication.ObjectGuid;
                    return true;
                }
            }
            guidApplication = Guid.Empty;
            return false;
        }

        /// <summary>
        /// searches the object, which implements the typeToFind and has the objectname stObjectName
        /// </summary>
        /// <param name="nProjectHandle">The visualisation to be checked</param>
        /// <param name="typeToFind">the interface name the searched object has to implement</param>
        /// <param name="stObjectName">the name the object has to have</param>        
        /// <returns>current trend objects IMetaObject</returns>
        private IMetaObject getCurrentTrendObject(int nProjectHandle, Type typeToFind, string stObjectName)
        {
            APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            IMetaObject moTrend = null;
            // The filter is lazy. Count, First and the loop below each re-enumerate it and repeat
            // the stub lookups.
            IEnumerable<Guid> trendObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle).Where(gd =>
                {
                    IMetaObjectStub moAll = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
                    return moAll.Name == stObjectName && ReflectionHelper.CheckImplementsInterface(moAll.ObjectType, typeToFind.FullName);
                });

            // With exactly one match that object is used directly, whatever its application. With
            // none the loop finds nothing and null is returned.
            if (trendObjects.Count() == 1)
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, trendObjects.First());
            }

            // now search the right tracereader which is in the application of the visu
            foreach (Guid gd in trendObjects)
            {
                IMetaObjectStub moAll = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
                if (Utilities.GetApplicationGuid(moAll) == Utilities.GetApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, Editor.ObjectGuid)))
                {
                    moTrend = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gd);
                    break;
                }
            }
            return moTrend;
        }

        /// <summary>
        /// This method checks, whether a TrendRecording element was selected.
        /// </summary>
        private void OpenTrendRecordingEditor()
        {
            IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
            // The editor opens only for a single selection. Multiple or empty selections do
            // nothing.
            if (1 == selectedElements.Length)
            {
                if (selectedElements[0].ElementName == "Trend" && selectedElements[0].TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
                {
                    IVisualElemMember impTrendRecording = selectedElements[0].GetVisualElemMember("m_sTrendRecording");
                    if (impTrendRecording != null)
                    {
                        var trendRecordingName = impTrendRecording.Value as string;
                        // A trend element with no recording name set opens nothing.
                        if (string.IsNullOrEmpty(trendRecordingName) == false)
                        {
                            OpenTrendRecordingConfiguratior(selectedElements, trendRecordingName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Open the dialog to edit the Tracefile the VisualElemTracereader should read
        /// </summary>
        /// <param name="selection">the selected Visualisation elements</param>
        /// <param name="stTrendRecordingName">the name of the object to which the tracefile has to be assigned</param>
        private void OpenTrendRecordingConfiguratior(IVisualElem[] selection, string stTrendRecordingName)
        {
            IMetaObject mo = getCurrentTrendObject(this._nProjectHandle, typeof(ITrendRecordingObject2), stTrendRecordingName);

            IMetaObject moToEdit = null;
            if (mo != null)
            {
                moToEdit = OpenTrendRecordingConfiguratorGetObjectToModify(mo);
            }
            // Returns without a dialog when the recording is not found or cannot be opened for
            // modification.
            if (moToEdit == null)
            {
                return;
            }

            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                _metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));

            Guid applicationObjectGuid = metaObjectStub != null ? metaObjectStub.ObjectGuid : Guid.Empty;

            bool bModified = false;
            ITrendRecordingObject2 tracerec = moToEdit.Object as ITrendRecordingObject2;
            if (tracerec != null && tracerec.Packet != null)
            {
                ITraceConfigDialog4 dlg = APEnvironment.CreateTraceConfigDialog();
                var configEditor = dlg as ITraceConfigEditor;
                // Older dialogs take the selected element. Newer ones take a storage configurator
                // and the visualization consumer instead.
                if (configEditor == null)
                {
                    dlg.Initialize(_nProjectHandle, applicationObjectGuid, _objectGuid, tracerec.Packet, selection[0]);
                }
                else
                {
                    var storageConfigurator = APEnvironment.CreateStandaloneTrendStorageConfigurator();
                    storageConfigurator.Initialize(tracerec);
                    configEditor.Initialize(
                        _nProjectHandle,
                        applicationObjectGuid,
                        _objectGuid,
                        tracerec.Packet,
                        ETraceMgrPacketConsumer.Visualization,
                        storageConfigurator,
                        true);
                }

                DialogResult result = dlg.ShowDialogAndStorePosition(this);
                bModified = DialogResult.OK == result;

                // The edited packet is copied back only on OK and only for dialogs that expose
                // ModifiedPacket.
                if (bModified)
                {
                    var packetConfigEditor = configEditor as IConfigurationDialog2;
                    if (packetConfigEditor != null)
                    {
                        tracerec.Packet = packetConfigEditor.ModifiedPacket;
                    }
                }
            }
            // SetObject runs even when the dialog was cancelled or not shown, so the object opened
            // for modification is always handed back. The flag tells whether it changed.
            APEnvironment.ObjectMgr.SetObject(moToEdit, bModified, null);
        }

        /// <summary>
        /// Gets a <see cref="IMetaObject"/> to modify from IMetaObject
        /// </summary>
        /// <param name="moTrendRecording">The trend recording <see cref="IMetaObject"/></param>
        /// <returns>A <see cref="IMetaObject"/> that can be modified.</returns>
        private static IMetaObject OpenTrendRecordingConfiguratorGetObjectToModify(IMetaObject moTrendRecording)
        {
            IMetaObject moToEdit = null;
            if (moTrendRecording.IsToModify)
            {
                moToEdit = moTrendRecording;
            }
            else
            {
                // Failing to get the object for modification yields null instead of an exception,
                // and the caller then skips the dialog.
                try
                {
                    moToEdit = APEnvironment.ObjectMgr.GetObjectToModify(moTrendRecording.ProjectHandle, moTrendRecording.ObjectGuid);
                }
                catch (Exception)
                {
                }
            }

            return moToEdit;
        }

        /// <summary>
        /// This schedules a method, which checks whether a trend element was selected to open the trend recording editor automatically
        /// </summary>
        /// <param name="visElem">the element to check for opening the trend recording editor</param>
        private void ScheduleOpenTrendRecordingEditorIfNecessary(IVisualElem visElem)
        {
            if ((visElem.ElementName == "Trend") && visElem.TypeName.Equals("VisuFbElemTrend", StringComparison.OrdinalIgnoreCase))
            {
                // The dialog is deferred to the primary thread so the new element and the property
                // view are shown first.
                APEnvironment.Engine.InvokeInPrimaryThread(new VisualEditor.VoidDelegate(
                    delegate()
                    {
                        try
                        {
                            this.Cursor = Cursors.WaitCursor;
                            OpenTrendRecordingEditor();
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        finally
                        {
                            this.Cursor = Cursors.Default;
                        }
                    }), null, true);
            }
        }

        /// <summary>
        /// this method checks if the library VisuTraceMgr is included in the project and otherwise includes it. This is necessary to be able to reference 
        /// the Visuelements VisuFbElemTrace and VisuFbElemRuntimeTrace in Visualisations.
        /// </summary>
        /// <param name="visElem">the visual element that is added to the current visualisation to check if the libary has to be inserted</param>
        private void InsertTraceLibraryIfNecessary(IVisualElem visElem)
        {
            bool binserttracelib = visElem.TypeName.Equals("VisuFbElemTrace", StringComparison.OrdinalIgnoreCase);
            
            bool binsertcmptracelib = visElem.TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase);
            
            if (binserttracelib || binsertcmptracelib)
            {
                IMetaObjectStub moApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid,
                    typeof(IApplicationObject));
                Guid applicationObjectGuid = Guid.Empty;
                if (moApplication != null)
                {
                    applicationObjectGuid = moApplication.ObjectGuid;
                }
                // Exactly one library is inserted, chosen by the type. With no owning application,
                // Guid.Empty is passed.
                if(binserttracelib)
                {
                    LibraryUtility.TryToInsertTraceManagerLibrary(_metaObject.ProjectHandle, applicationObjectGuid);
                }
                else
                {
                    LibraryUtility.TryToInsertCmpTraceMgrLibrary(_metaObject.ProjectHandle, applicationObjectGuid);
                }
            }
        }
        
        /// <summary>
        /// this method checks if the Systemtextlist used in VisuFbCalendarElement and VisuFbDateTimePicker exists to indicate this global text list was already added e.g. in the global textlist editor.
        /// If it does not exist and the visualisation belongs to an application, the command creating it is executed.
        /// </summary>
        /// <param name="visElem">the visual element that is added to the current visualisation to check if the text list has to be added</param>
        private void AddSystemTextlistIfNecessary(IVisualElem visElem)
        {
            bool btextlistcalendar = visElem.TypeName.Equals("VisuFbCalendarElement", StringComparison.OrdinalIgnoreCase);            
            bool btextlistdatetime = visElem.TypeName.Equals("VisuFbDateTimePicker", StringComparison.OrdinalIgnoreCase);
            if(btextlistcalendar || btextlistdatetime)
            {
                // A negative handle means there is no primary project, and nothing is created.
                int nActiveProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (nActiveProjectHandle > -1)
                {
                    // An existing system text list is left alone, so the command does not run
                    // twice.
                    if (APEnvironment.ObjectMgr.ExistsObject(nActiveProjectHandle, Utilities.SystemTextListObject))
                    {
                        // in globalobjects systemtextlist exists
                        return;
                    }
                    IMetaObjectStub moAppOfVisu = APEnvironment.ObjectMgrUtilities.FindOwningObject(nActiveProjectHandle, ObjectGuid, typeof(IApplicationObject));
                    if (null == moAppOfVisu)
                    {
                        //visu is not in a application
                        return;
                    }
                    // execute command CreateSystemTextlist
                    if (APEnvironment.Engine.CommandManager is ICommandManager2)
                    {
                        ((ICommandManager2)(APEnvironment.Engine.CommandManager)).ExecuteStandardCommand(Utilities.CreateSystemTextListCommand, false);
                    }
                    else
                    {
                        IStandardCommand listCommand = APEnvironment.Engine.CommandManager.GetCommand(Utilities.CreateSystemTextListCommand) as IStandardCommand;
                        if (null != listCommand)
                        {
                            string[] batchArgs = listCommand.CreateBatchArguments();
                            if(null != batchArgs)
                            {
                                listCommand.ExecuteBatch(batchArgs);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// this method is scheduled by the method AddVisualElement if a Frame element is added to the current visualisation
        /// it schedules the method executeFrameSelection
        /// </summary>
        private void ScheduleOpenFrameSelectionDialog()
        {
            APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(
                delegate()
                {
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        ExecuteFrameSelection(true);
                    }
                    catch (InvalidOperationException)
                    {
                        // This shouldn't happen, because ExecuteFrameSelection just shows a dialog
                        // if  a VisualEditor view is the ActiveView. If a InvalidOperationException
                        // happens, that normally means, that a modal dialog is open. In such cases
                        // it isn't very nice to open another modal dialog.
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }), null, true);
        }

        /// <summary>
        /// this method is scheduled by the method AddVisualElement if an Image element is added to the current visualisation
        /// it schedules the method ExecuteChooseImage
        /// </summary>
        private void ScheduleChooseImageDialog()
        {
            APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(
                delegate()
                {
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        ExecuteChooseImage();
                    }
                    catch (InvalidOperationException)
                    {
                        // same as in ScheduleOpenFrameSelectionDialog()
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }), null, true);
        }
        #endregion // Adding and Removing and Moving Elements


        #region Private Methods

        /// <summary>
        /// Raises nElemId so that it lies above the id of this element and all of its nested
        /// elements.
        /// </summary>
        private void CheckMaxElementId(IVisualElem6 elem, ref int nElemId)
        {
            // Elements that are not IVisualElem6 arrive as null and are skipped, including nested
            // ones.
            if (elem != null)
            {
                if (elem.Id > nElemId)
                {
                    // The running value becomes one above the larger id, not the id itself. For
                    // ids 3 and 5 the result is 6 after the 5 is seen.
                    nElemId = elem.Id + 1;
                }
                // Nested elements are visited recursively, so ids inside groups also count toward
                // the maximum. The cast assumes every IVisualElem6 here also implements
                // IVisualElem5.
                if ((elem as IVisualElem5).NestedElements != null)
                {
                    foreach (IVisualElem elemNest in (elem as IVisualElem5).NestedElements)
                    {
                        CheckMaxElementId(elemNest as IVisualElem6, ref nElemId);
                    }
                }
            }
        }

        /// <summary>
        /// Some Visualisations could not be handled if the elementid starts at something different 
        /// like 0 -> because of SetUseNonCompactElementId() element id's will now be calculated newly.
        /// They start with max id of all existing element id's; next time they are added starting with unused id.
        /// </summary>
        public void SetUseNonCompactElementId()
        {
            // The -1 start means an empty element list yields _nNextElementId 0. For a maximum id
            // of 7, CheckMaxElementId raises the running value to 8 and the next id becomes 9.
            int nElemId = -1;
            // The recalculation runs only once. Later calls keep the counter already running, so
            // ids that were handed out are not issued again.
            if (_bUseNonCompactElementId == false)
            {
                IVisualElemList elemList = CurrentVisualElemList;
                for (int c = 0; c < elemList.Count; c++)
                {
                    CheckMaxElementId(elemList.GetVisualElem(c) as IVisualElem6, ref nElemId);
                }
                _nNextElementId = nElemId + 1;
                _bUseNonCompactElementId = true;
            }
        }

        /// <summary>
        /// returns the next unique id
        ///
        /// "Unique" means, that this method returns a new value
        /// every time it is called.
        ///
        /// It is guaranteed, that for each project (loaded at the same time)
        /// every vis object has the same value for it's
        /// IVisualObject3::UniqueId property.
        /// </summary>
        public int UniqueId
        {
            get
            {
                if (_bUseNonCompactElementId == false)
                {
                    // Compact mode takes the id from the visual object itself. It falls back to -1
                    // when the object does not implement IVisualObject3.
                    return CurrentVisualObject as IVisualObject3 == null ? -1 : (CurrentVisualObject as IVisualObject3).UniqueId;
                }
                // Non-compact mode hands out a fresh value on every read and advances the counter.
                // Reading the property twice therefore consumes two ids.
                return _nNextElementId++;
            }
        }

        /// <summary>
        /// Deletes the selected elements. If all of them share the same group parent, they are removed from that group.
        /// </summary>
        private void DeleteSelectedElements()
        {
            if(GetObjectToModify() == null)
            {
                return;
            }

            IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;

            bool ungroupElements;
            // Selections that share one group parent are taken out of that group instead of being
            // deleted. The parent is read from the last selected element.
            if (HasSameNestedElementParent(selectedElements, out ungroupElements) && ungroupElements)
            {
                List<Guid> elementIdentifications = new List<Guid>();
                foreach (IVisualElem visElem in selectedElements)
                {
                    elementIdentifications.Add(visElem.Identification);
                }

                RemoveElementsFromGroup(((IVisualElem13)selectedElements[selectedElements.Length - 1]).NestedElementParent.Identification, elementIdentifications.ToArray(), false);
            }
            else
            {
                List<IUndoableAction> actions = new List<IUndoableAction>(selectedElements.Length);

                foreach (IVisualElem currentElem in selectedElements)
                {
                    // Each element is detached and removed before the next is processed. Its list
                    // position and id are captured just before removal, so the stored index
                    // reflects the earlier removals.
                    DetachFromElement(currentElem);
                    RemoveVisualElemAction removeVisualElementAction = new RemoveVisualElemAction(
                        this, currentElem, CurrentVisualElemList.FindElement(currentElem), FindElementId(currentElem));
                    removeVisualElementAction.Redo();

                    actions.Add(removeVisualElementAction);
                }
                
                // passing false for bRedo, since we already did it inside the above loop
                PerformUndoActions(actions, false);
            }

            UpdatePropertyView();
            Invalidate();
            // After deletion the toolbox becomes the active view.
            APEnvironment.Engine.Frame.ActiveView = _toolBoxView;
        }

        /// <summary>
        /// method to determine the default values of the bit field elemens in the visuelements
        /// </summary>
        /// <param name="element">element of visual object</param>
        private void DetermineInitialValues(IVisualElem element)
        {
            if (element.DescriptionTree != null && element.DescriptionTree.TypeNodes != null)
            {
                foreach (ITypeNode typeNode in element.DescriptionTree.TypeNodes)
                {
                    DetermineInitialValues(element, typeNode);
                }
            }
        }

        /// <summary>
        /// method to determine the default values of the bit field elemens in the visuelements
        /// </summary>
        /// <param name="element">element of visual object</param>
        /// <param name="typeNode">type node of the element</param>
        private void DetermineInitialValues(IVisualElem element, ITypeNode typeNode)
        {
            IBasicTypeNode basicTypeNode = typeNode as IBasicTypeNode;
            // Only basic type nodes marked with an InitialValueProvider attribute get a computed
            // value. The attribute must hold a valid GUID, otherwise the Guid constructor throws.
            if (basicTypeNode != null && basicTypeNode.Attributes.HasAttribute("InitialValueProvider"))
            {
                string providerIdString = basicTypeNode.Attributes.GetAttributeValue("InitialValueProvider");

                IInitialValueProvider provider = APEnvironment.TryCreateInitialValueProvider(new Guid(providerIdString));
                if (provider != null)
                {
                    basicTypeNode.Value = provider.GetInitialValue(basicTypeNode);

                    // The value is written to the type node and, if a member exists at the same
                    // path, to that member too.
                    IVisualElemMember member = element.GetVisualElemMember(basicTypeNode.CompletePath);
                    if (member != null)
                    {
                        member.Value = basicTypeNode.Value;
                    }
                }
                else
                {
                    string message = String.Format(Strings.NoIInitialValueProvider_Error, providerIdString);
                    APEnvironment.MessageService.Error(message, "VisualEditor_NoIInitialValueProvider_Error");
                }
            }

            // Children are walked recursively, so nested fields get initial values too.
            int nChildCount = typeNode.ChildCount;
            if (0 < nChildCount)
            {
                for (int icnt = 0; icnt < nChildCount; icnt++)
                {
                    DetermineInitialValues(element, typeNode.GetChild(icnt));
                }
            }
        }

        /// <summary>
        /// Attaches this view to the ElementChanged Event of an VisualElement. The reason
        /// for doing this is to get the possibility to update the visualisation and the 
        /// PropertyView if the ElementChanged Event is fired.
        /// </summary>
        /// <param name="element">element of visual object</param>
        internal void AttachToElement(IVisualElem element)
        {
            Debug.Assert(element != null);

            // Each attach must be paired with DetachFromElement, otherwise the element keeps this
            // view alive and keeps raising updates into it.
            element.ElementChanged += new VisualElementChangedHandler(this.OnVisualElementChanged);

            // Attach to either the event handler used pre ELREVIA 3.5.11.0 or the one used since ELREVIA 3.5.11.0
            // (Due to the structures in COM and the SDK the old interface needs to be implemented explicitly
            //  if (and only if) it is used.)
            IVisualElem18 element18 = element as IVisualElem18;
            // Only one hotkey event is subscribed. The access-rights variant takes precedence over
            // the older one, and the detach below must follow the same choice.
            if (element18 != null)
            {
                element18.HotkeysWithAccessRightsChanged += new EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights>(this.OnVisualElementHotkeysWithAccessRightsChanged);
            }
            else
            {
                IVisualElem7 element7 = element as IVisualElem7;
                if (element7 != null)
                {
                    element7.HotkeysChanged += new VisualElementHotkeyConfigurationChangedEventHandler(this.OnVisualElementHotkeysChanged);
                }
            }
        }

        /// <summary>
        /// Detaches this view from the ElementChanged Event of an VisualElement.
        /// </summary>
        /// <param name="element">element of visual object</param>
        internal void DetachFromElement(IVisualElem element)
        {
            Debug.Assert(element != null);

            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            element.ElementChanged -= new VisualElementChangedHandler(this.OnVisualElementChanged);

            // Detach from either the event handler used pre ELREVIA 3.5.11.0 or the one used since ELREVIA 3.5.11.0
            // (Due to the structures in COM and the SDK the old interface needs to be implemented explicitly
            //  if (and only if) it is used.)
            IVisualElem18 element18 = element as IVisualElem18;
            if (element18 != null)
            {
                element18.HotkeysWithAccessRightsChanged -= new EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights>(this.OnVisualElementHotkeysWithAccessRightsChanged);
            }
            else
            {
                IVisualElem7 element7 = element as IVisualElem7;
                if (element7 != null)
                {
                    element7.HotkeysChanged -= new VisualElementHotkeyConfigurationChangedEventHandler(this.OnVisualElementHotkeysChanged);
                }
            }
        }

        #endregion

        #region Event handlers

        private void OnVisualElementHotkeysChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Hotkey changes are ignored when the object cannot be opened for modification.
            if (GetObjectToModify() == null)
            {
                return;
            }

            HandleOnVisualElementHotkeysChangedEvent(sender, e, null, false);
        }

        private void OnVisualElementHotkeysWithAccessRightsChanged(object sender, VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights e)
        {
            if (e == null)
            {
                return;
            }

            if (GetObjectToModify() == null)
            {
                return;
            }

            HandleOnVisualElementHotkeysChangedEvent(sender, null, e, true);
        }

#endregion // Event handlers
    }
}
