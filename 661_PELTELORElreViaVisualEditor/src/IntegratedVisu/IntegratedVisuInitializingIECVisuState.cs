/*
 * Builds the runtime objects for an integrated visualization and hands the connection over to the
 * online state. Connect creates the settings, the online and message managers, the generated
 * instance and its data, and then initializes the online manager with that instance. It then
 * builds the start visualization and every visualization and dialog the collector reports,
 * registers them, and runs one cycle. The result is passed on through followUp: an
 * IntegratedVisuOnlineState on success, or a RuntimeConnectionErrorState if any exception is
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Connection state used only while Connect runs; it reports UInt32.MaxValue as client id,
    /// whereas the online state reports the instance's own ClientId.
    /// </summary>
    public class IntegratedVisuInitializingIECVisuState : IntegratedVisuRuntimeConnectionStateBase
    {
        public IntegratedVisuInitializingIECVisuState(IntegratedVisuRuntimeConnection connection)
            : base(connection)
        {
        }
        
        public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
        {
            // Two project handles are in play: the primary project supplies settings, styles and
            // the visualization manager, while nProjectHandle is the project that holds the start
            // visualization.
            int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid gdVisualisationManager = Utilities.FindVisualManager(nPrimaryProjectHandle, Connection.ApplicationGuid);
            try
            {
                VisuSettingsManager settings = new VisuSettingsManager(nPrimaryProjectHandle, gdVisualisationManager);

                IVisuOnlineManager onlineManager = APEnvironment.CreateVisuGeneratedOnlineMgr();
                IVisuMessageManager messageManager = APEnvironment.CreateVisuGeneratedMessageMgr();
                // The message manager is tied to the start visualization's project, not to the
                // primary project.
                messageManager.Initialize(nProjectHandle, gdStartVisuObject);

                // This separate generated access supplies only the factory handed to the external
                // methods; the styles and the instance come from
                // IntegratedVisuConnection.GeneratedAccess.
                VisualizationGeneratedAccess generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);
                IGeneratedAssemblyObjectFactory factory = generatedAccess.GetObjectFactory();

                RequiredExternalMethods externalMethods = new RequiredExternalMethods(onlineManager,
                    messageManager, factory, Connection.ApplicationGuid);

                VisuStylesWrapper stylesWrapper = VisuStylesWrapper.CreateForOnlineMode(
                    nPrimaryProjectHandle, gdVisualisationManager, IntegratedVisuConnection.GeneratedAccess.GetObjectFactory());
                // Debug.Assert runs only in debug builds, so a null wrapper would reach
                // CreateVisualizationInstance in release builds.
                Debug.Assert(stylesWrapper != null, "stylesWrapper != null");

                IGeneratedVisualizationInstance instance = IntegratedVisuConnection.GeneratedAccess.CreateVisualizationInstance(
                    settings, externalMethods, onlineManager, stylesWrapper);

                IVisualizationData3 newData = APEnvironment.CreateVisuGeneratedVisualizationData();
                instance.VisualizationData = newData;
                
                {
                    // The style and client-id setters live on optional interfaces; a data object
                    // that lacks one of them simply skips that assignment.
                    IVisualizationData4 newData4 = newData as IVisualizationData4;
                    if(newData4 != null)
                        newData4.VisualizationStyle = stylesWrapper;
                }
                
                {
                    IVisualizationData5 newData5 = newData as IVisualizationData5;
                    if(newData5 != null)
                        newData5.CurrentClientID = Connection.CurrentClientID;
                }

                IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgsFactory = APEnvironment.CreateVisuGeneratedOnlineVarRefCreateArgumentsFactory();
                onlineVarRefCreateArgsFactory.Initialize(Connection.ApplicationGuid);
                newData.SetOnlineVarRefCreateArgumentsFactory(onlineVarRefCreateArgsFactory);

                // The instance needs externalMethods to be created, so the back reference can only
                // be set afterwards; the connection keeps both for the online state's event
                // posting and invalidation.
                externalMethods.VisualizationInstance = instance;
                IntegratedVisuConnection.VisualizationInstance = instance;
                IntegratedVisuConnection.ExternalMethods = externalMethods;

                // A direct cast: an online manager without this interface throws
                // InvalidCastException, which the general catch below turns into an error state.
                IVisuOnlineManagerInitialized initialized = (IVisuOnlineManagerInitialized)onlineManager;
                IVisuOnlineManagerInitialized2 initialized2 = initialized as IVisuOnlineManagerInitialized2;
                // The second interface is preferred when present because its Initialize also
                // receives the start visualization's project handle.
                if (initialized2 == null)
                {
                    initialized.Initialize(Connection.ApplicationGuid, instance, messageManager);
                }
                else
                {
                    initialized2.Initialize(Connection.ApplicationGuid, nProjectHandle, instance, messageManager);
                }

                // The returned sequence always starts with the start visualization; dialogs are
                // registered inside that call and are not part of it.
                IEnumerable<IVisualisationIEC> allVisu = GetAllReferencedVisualizatons(nProjectHandle, gdStartVisuObject, nPrimaryProjectHandle, Connection.ApplicationGuid,
                    instance, onlineManager, messageManager);
                foreach (var iec_visu in allVisu)
                {
                    // Each visualization is also recorded in AllVisualizations, so that the online
                    // state's Disconnected can dispose it.
                    instance.VisuManager.RegisterVisu(iec_visu, instance.GlobalContext);
                    IntegratedVisuConnection.AllVisualizations.Add(iec_visu);
                }
                // One cycle runs before the handoff, so the instance has already executed once
                // when the online state receives its first event.
                instance.CyclicCall();
                
                // The initialized online manager passes to the online state, which owns it from
                // here on and disposes it on disconnect.
                followUp = new IntegratedVisuOnlineState(IntegratedVisuConnection, initialized);
            }
            catch (GeneratedAssemblyLoadingFailedException e)
            {
                // Assembly loading failures get a localized message wrapped around the original
                // text, keeping the original exception as the inner exception.
                followUp = new RuntimeConnectionErrorState(Connection, new Exception(string.Format(Strings.IntegratedVisuNotPossible_Error,
                    e.Message), e));
            }
            catch (Exception e)
            {
                followUp = new RuntimeConnectionErrorState(Connection, e);
            }
            // False is returned on every path; success or failure is signalled only through
            // followUp.
            return false;
        }
        
        public override UInt32 ExternClientId
        {
            get { return UInt32.MaxValue; }
        }

        public override RuntimeConnectionState ConnectionState
        {
            get { return RuntimeConnectionState.RegisteringInVisualization; }
        }
        
        /// <summary>
        /// Returns the start visualization first, followed by each collected visualization except
        /// the start one, while dialogs are registered straight with the dialog manager as they are
        /// created.
        /// </summary>
        private IEnumerable<IVisualisationIEC> GetAllReferencedVisualizatons(int nProjectHandleStartVisu,
            Guid gdStartVisu, int nPrimaryProjectHandle, Guid gdApplication, IGeneratedVisualizationInstance instance, IVisuOnlineManager visuOnlineManager,
            IVisuMessageManager visuMessageManager)
        {
            List<IVisualisationIEC> visualizationsToRegister = new List<IVisualisationIEC>();
            // The start visualization is created before the collector is asked, so it is present
            // even when the collector reports nothing.
            IVisualisationIEC visuIec = CreateVisualizationObject(instance, nPrimaryProjectHandle, nProjectHandleStartVisu, gdStartVisu, visuOnlineManager, visuMessageManager);
            visualizationsToRegister.Add(visuIec);

            IVisualizationCollector2 collector = APEnvironment.CreateVisualizationCollector2();
            // The primary project's handle is passed for the application and the start screen's
            // handle for the screen project; the three flags switch on all collection options this call takes.
            collector.Initialize(nPrimaryProjectHandle, gdApplication, nProjectHandleStartVisu, gdStartVisu, true, true, true);
            // A null or empty array skips the loop, leaving a list of one element.
            IVisualObjectId[] visuToCollect = collector.VisualizationsToInstantiate;
            IVisualisationIEC additionalVisu = null;
            if (visuToCollect != null && visuToCollect.Length > 0)
            {
                // The skip requires both the project handle and the object guid to match; the same
                // guid in another project is still created.
                for (int nIdx = 0; nIdx < visuToCollect.Length; nIdx++)
                {
                    //when collecting all we also return the start visu, so skip this
                    if(visuToCollect[nIdx].ProjectHandle == nProjectHandleStartVisu)
                        if (visuToCollect[nIdx].VisualObject.Equals(gdStartVisu))
                            continue;

                    additionalVisu = CreateVisualizationObject(instance, nPrimaryProjectHandle, visuToCollect[nIdx].ProjectHandle, visuToCollect[nIdx].VisualObject,
                        visuOnlineManager, visuMessageManager);
                    visualizationsToRegister.Add(additionalVisu);
                }
            }
            
            //add dialogs
            IVisualObjectId[] dialogsToCollect = collector.DialogsToInstantiate;
            // Dialog problems only add messages to the message manager; they never stop the
            // visualizations from being returned.
            if (dialogsToCollect != null && dialogsToCollect.Length > 0)
            {
                //############## Dialog handling #########################
                IGlobalContext glob_context = instance.GlobalContext;
                //Dialog Manager Base is NOT registered as a global object in Visu Environment!
                IDialogManagerBase dlg_manager_base = instance.VisuManager.GetDialogManagerBase(glob_context);
                // Without a dialog manager, one error is logged and no dialog is created at all.
                if (dlg_manager_base == null)
                    visuMessageManager.AddError("Unable to retrieve dialog manager", 0);
                else
                {
                    for (int nIndex = 0; nIndex < dialogsToCollect.Length; nIndex++)
                    {
                        // for IntegratedVisu NotSupported in DialogIEC
                        string dialogName;
                        // A flagged dialog is reported by name and skipped, and the remaining
                        // dialogs are still processed.
                        if (DialogNotSupported(dialogsToCollect[nIndex].VisualObject,
                                               dialogsToCollect[nIndex].ProjectHandle, out dialogName))
                        {
                            string errMsg = string.Format(Strings.Warning_DialogNotSupportedinIV, dialogName);
                            visuMessageManager.AddError(errMsg, 0);
                            continue;
                        }

                        IVisualisationDialogIEC iecDialog = CreateVisualizationDialogObject(
                                instance, nPrimaryProjectHandle, dialogsToCollect[nIndex].ProjectHandle, dialogsToCollect[nIndex].VisualObject, visuOnlineManager, visuMessageManager);
                        // A null dialog is logged and the loop moves on to the next one.
                        if (iecDialog == null)
                            visuMessageManager.AddError(string.Format("Unable to create dialog", new object[] { }),0);
                        else
                            dlg_manager_base.RegisterDialog(iecDialog, glob_context);
                    }
                }
            }
            
            return visualizationsToRegister;
        }

        /// <summary>
        /// Reads the dialog object to fetch its name, which is set even when the result is false,
        /// and reports true only if the object is an IVisualObject whose interface text contains
        /// the marker, using a case-sensitive ordinal match.
        /// </summary>
        private bool DialogNotSupported(Guid gdVisualObj, int nDialogProjectHandle, out string stDialogName)
        {
            stDialogName = string.Empty;
            IMetaObject dlg_obj = APEnvironment.ObjectMgr.GetObjectToRead(nDialogProjectHandle, gdVisualObj);
            stDialogName = dlg_obj.Name;
            IVisualObject visual_obj = dlg_obj.Object as IVisualObject;
            if (visual_obj != null
                && (visual_obj.Interface.Text.Contains("NotSupportedInIV")))
            {
                // Dialog is not supported in IntegratedVisu
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both application guid arguments receive the connection's ApplicationGuid, the
        /// application project is the primary one and the visualization project is the one the
        /// collector named; the factories and the enum lookup come from the connection.
        /// </summary>
        private IVisualisationIEC CreateVisualizationObject(IGeneratedVisualizationInstance instance, int nProjectHandleApp, int nProjectHandleVisu,
            Guid gdVisu, IVisuOnlineManager visuOnlineManager,
            IVisuMessageManager visuMessageManager)
        {
            Debug.Assert(instance != null);
            IGeneratedAssemblyObjectFactory factory = IntegratedVisuConnection.ObjectFactory;
            IGeneratedElementObjectFactory elemFactory = IntegratedVisuConnection.ElementFactory;
            IEnumValueLookup lookup = IntegratedVisuConnection.EnumLookupTable;
            VisualisationFactoryCreateArguments args = new VisualisationFactoryCreateArguments(nProjectHandleApp,
                nProjectHandleVisu, gdVisu, IntegratedVisuConnection.ApplicationGuid, IntegratedVisuConnection.ApplicationGuid, instance, elemFactory,
                factory, lookup, instance.GlobalContext, visuOnlineManager, visuMessageManager);
            IVisualisationIEC visualization = APEnvironment.CreateVisualisationFactory().CreateVisualization(args);
            return visualization;
        }

        /// <summary>
        /// Builds the same arguments as CreateVisualizationObject but asks the factory for a
        /// dialog, so the two methods must be changed together.
        /// </summary>
        private IVisualisationDialogIEC CreateVisualizationDialogObject(IGeneratedVisualizationInstance instance, int nProjectHandleApp, int nProjectHandleDialog,
            Guid gdVisu, IVisuOnlineManager visuOnlineManager,
            IVisuMessageManager visuMessageManager)
        {
            Debug.Assert(instance != null);
            IGeneratedAssemblyObjectFactory factory = IntegratedVisuConnection.ObjectFactory;
            IGeneratedElementObjectFactory elemFactory = IntegratedVisuConnection.ElementFactory;
            IEnumValueLookup lookup = IntegratedVisuConnection.EnumLookupTable;
            VisualisationFactoryCreateArguments args = new VisualisationFactoryCreateArguments(nProjectHandleApp,
                nProjectHandleDialog, gdVisu, IntegratedVisuConnection.ApplicationGuid, IntegratedVisuConnection.ApplicationGuid, instance, elemFactory, factory,
                lookup, instance.GlobalContext, visuOnlineManager, visuMessageManager);
            IVisualisationDialogIEC dialog = APEnvironment.CreateVisualisationFactory().
                CreateVisualizationDialog(args);
            return dialog;
        }
    }
}
