/*
 * Paints visual elements offline by running their generated IEC code inside a visualization
 * instance and turning the paint commands it produces into command streams, raw byte buffers or
 * static-element buffers. Initialize builds the generated-assembly factories, paint flags, command
 * reader, dummy visualization and styles, then creates the visualization instance and sets its
 * client data; the drawing and bounding-rectangle calls all rely on that shared state. Each draw
 * resets shared command and text state, creates the element from its type name, sets byte order
 * and scaling, initializes and draws it, then sends the result to a static buffer, an accumulated
 * paint stream or the command reader. Missing element types are reported as error messages, which
 * are cleared again before each new attempt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.Messages;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    [TypeGuid("{417E3EB5-BBB3-410a-82BD-3FB019091184}")]
    public class GeneratedAssemblyBasedOfflinePainter : IVisualElementPainter7, IVisualElementPainterIecElemCaller2
    {
        /// <summary>
        /// Reads the project-level option that selects wide (Unicode) strings for static-element
        /// painting; InitDrawElementHelp uses it to choose the string encoding.
        /// </summary>
        static class OptionsHelper
        {
            private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
            private const string UNICODE_STRINGS = "UnicodeStrings";

            /// <summary>
            /// Yields false when the value is absent or not stored as a bool, so the cast only runs
            /// on a stored bool.
            /// </summary>
            public static bool UnicodeStrings { get { return OptionKeyProject.HasValue(UNICODE_STRINGS, typeof(bool)) && (bool)OptionKeyProject[UNICODE_STRINGS]; } }

            /// <summary>
            /// Resolves the project option root and the sub key again on every read; nothing is
            /// cached.
            /// </summary>
            private static IOptionKey OptionKeyProject { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); } }
        }

        /// <summary>
        /// Settings source handed to the visualization instance for offline painting. It answers a
        /// few fixed keys and returns the caller's default for every other key.
        /// </summary>
        internal class OfflinePaintingVisuSettingsManager : IVisuSettingsMgr
        {
            public string GetStringValue(string stKey, string stDefault, IGlobalContext globalContext)
            {
                // No string setting is overridden, so the caller's default always comes back.
                return stDefault;
            }

            public int GetDintValue(string stKey, int diDefault, IGlobalContext globalContext)
            {
                switch (stKey)
                {
                    case "Memory.PaintbufferSize":
                        // Fixed paint buffer size used for every offline instance, whatever the
                        // caller's default is.
                        return 80000;

                    case "General.FeatureFlag":
                        // Returns only bit 2 (value 4), so every other feature bit reads as
                        // cleared.
                        return 1 << 2; // don't want to be a calling instance

                    default:
                        return diDefault;
                }
            }

            public bool GetBoolValue(string stKey, bool bDefault, IGlobalContext globalContext)
            {
                // Only this key is forced to true; every other bool key returns its default.
                if ("ZGeneral.AntialiasingPerSingleVisu" == stKey)
                {
                    return true;
                }
                return bDefault;
            }
        }

        private IGeneratedElementObjectFactory _elemFactory;
        private IGeneratedAssemblyObjectFactory _objectFactory;
        private IEnumValueLookup _enumLookup;
        private IGeneratedVisualizationInstance _visualizationInstance;
        private ICommandReaderUtility _commandReader;
        /// <summary>
        /// Shared by all draw and bounding-rectangle calls; the algorithm version set through
        /// CallGetCompleteSurroundingRect stays on it for later calls.
        /// </summary>
        private DummyVisualization _dummyVisu;
        private IVisualisationFactoryCreateArguments _createArguments;
        /// <summary>
        /// Dynamic and Static paint flags combined in Initialize and passed to every element draw.
        /// </summary>
        private long _lPaintFlags;
        /// <summary>
        /// Accumulates boxed bytes from each draw while MaintainPaintBuffer is true;
        /// _paintStreamCmd counts the commands they hold.
        /// </summary>
        private readonly ArrayList _paintStream = new ArrayList();
        private bool _bAntialiasingPerSingleVisuElementPossible;

        private bool _maintainPaintBuffer;
        private int _paintStreamCmd;

        /// <summary>
        /// Set only by the four-argument constructor; it stays null after the parameterless one and
        /// is read only when no device object can be found.
        /// </summary>
        private readonly IVisualElemTargetConstraint[] _targetConstraints;
        private GeneratedAccessWrapper _generatedAssemblyAccess;
        private VisualizationGeneratedAccess _generatedAccess;
        private OfflineRenderer OfflineRenderer { get; }

        /// <summary>
        /// Leaves every factory and the visualization instance unset, so one of the Initialize
        /// overloads must run before any draw or rectangle call.
        /// </summary>
        public GeneratedAssemblyBasedOfflinePainter()
        {
        }

        public bool MaintainPaintBuffer
        {
            get { return _maintainPaintBuffer; }
            set
            {
                _maintainPaintBuffer = value;
                // Turning the buffer on discards earlier data; turning it off keeps what was
                // collected so GetPaintBuffer can still return it.
                if (_maintainPaintBuffer)
                {
                    _paintStream.Clear();
                    _paintStreamCmd = 0;
                }
            }
        }

        public bool UseOnline { get; set; }

        internal byte[] GetPaintBuffer(out int cmdCount)
        {
            // Returns the commands gathered since MaintainPaintBuffer was last set to true, copied
            // into a new byte array.
            cmdCount = _paintStreamCmd;
            return (byte[]) _paintStream.ToArray(typeof(byte));
        }

        public GeneratedAssemblyBasedOfflinePainter(int nProjectHandle, Guid gdVisu, IVisualElemTargetConstraint[] targetConstraints, OfflineRenderer offlineRenderer)
        {
            _targetConstraints = targetConstraints;
            OfflineRenderer = offlineRenderer;
            // Initialize relies on _targetConstraints already being stored, because the
            // antialiasing check at its end reads them.
            Initialize(nProjectHandle, gdVisu);
        }

        /// <summary>
        /// Called from Initialize after the factories and enum lookup are set; _createArguments
        /// captures those fields, so the order there matters.
        /// </summary>
        private void CreateVisualizationInstance(int nProjectHandle, Guid gdVisu, VisuStylesWrapper stylesWrapper)
        {
            var visuOnlineMgr = APEnvironment.CreateVisuGeneratedOnlineMgr();
            var visuMsgMgr = APEnvironment.CreateVisuGeneratedMessageMgr();
            // The message manager is initialized without an application handle or object guid.
            visuMsgMgr.Initialize(-1, Guid.Empty);

            var visuGeneratedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);
            // This factory comes from a separate access object for integrated visualization, not
            // from the offline-painting _generatedAccess used to create the instance.
            IGeneratedAssemblyObjectFactory factory = visuGeneratedAccess.GetObjectFactory();

            // Uses the first open editor for this visualization that is a Windows Forms control;
            // with none open, no Graphics object is passed on.
            var activeEditor = (Control)((IEngine)APEnvironment.Engine).EditorManager.GetEditors(nProjectHandle, gdVisu).OfType<Control>().FirstOrDefault();

            var activization = new RequiredExternalMethods(visuOnlineMgr, visuMsgMgr, factory, Guid.Empty, activeEditor?.CreateGraphics());

            IVisuSettingsMgr settingsMgr = new OfflinePaintingVisuSettingsManager();

            Debug.Assert(stylesWrapper != null, "stylesWrapper != null");

            // The instance is built from the offline-painting access object, the fixed settings
            // manager above and the chosen styles.
            _visualizationInstance = _generatedAccess.CreateVisualizationInstance(settingsMgr, activization, visuOnlineMgr, stylesWrapper);
            // The instance needs the activization object to be created, so the link back to the
            // instance can only be set afterwards.
            activization.VisualizationInstance = _visualizationInstance;

            _visualizationInstance.VisualizationData = APEnvironment.CreateVisuGeneratedVisualizationData();

            // only used for OnlineTime
            if (_visualizationInstance.VisualizationData is IVisualizationData4 visuData)
            {
                visuData.VisualizationStyle = stylesWrapper;
            }

            // Bundles the instance, factories, enum lookup and managers; every element's
            // configured values are assigned through these arguments.
            _createArguments = new VisualisationFactoryCreateArguments(_visualizationInstance, _elemFactory, _objectFactory, _enumLookup, visuOnlineMgr, visuMsgMgr);

            // All later calls on client data, command buffers and mappings go through this
            // wrapper, so it must exist before InitializeInstanceAndClientData runs.
            _generatedAssemblyAccess = new GeneratedAccessWrapper(_visualizationInstance);
        }

        internal IVisualisationFactoryCreateArguments CreateArguments => _createArguments;

        /// <summary>
        /// Sets the starting client state: wide strings on, UTF-8 off, offline mode, an invalidated
        /// infinite rectangle and the current client paint version. InitDrawElementHelp changes
        /// some of these again before each draw.
        /// </summary>
        private void InitializeInstanceAndClientData()
        {
            Debug.Assert(_generatedAssemblyAccess != null);

            _generatedAssemblyAccess.SetUseWString(true);
            _generatedAssemblyAccess.SetUseUTF8String(false);

            _generatedAssemblyAccess.SetVisualizationOnline(false);

            _generatedAssemblyAccess.InvalidateInfiniteRectangle();
            _generatedAssemblyAccess.SetClientPaintVersion(ClientPaintVersionUtilities.VersionNumber);
        }

        public IOfflinePaintCommandStream DrawElement(string stElementType, ITypeNodeTree elemDesc)
        {
            // This overload always throws; the element-based overloads are the ones to call.
            throw new InvalidOperationException("The method IVisualElementPainter.DrawElement is not implemented. Use the overload IVisualElementPainter2.DrawElement instead");
        }

        public IOfflinePaintCommandStream DrawElement(IVisualElem elem)
        {
            // An empty scaling size means no scaling factors are passed to the element.
            return DrawElement(elem, SizeF.Empty);
        }

        public void Initialize(int nProjectHandle, Guid gdVisu)
        {
            // Chains to the three-argument overload with an empty namespace, which in turn
            // initializes without online styles.
            Initialize(nProjectHandle, gdVisu, string.Empty);
        }

        public IOfflinePaintCommandStream DrawElement(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, ref bool bStaticElement)
        {
            // Uses the antialiasing result computed during Initialize rather than checking it per
            // element.
            return DrawElement(elem, bForStaticElements, staticElementBuffer, byteOrder, ref bStaticElement, SizeF.Empty, _bAntialiasingPerSingleVisuElementPossible);
        }

        /// <summary>
        /// Resets the command buffer, dummy text properties and drawing context; the static-element
        /// path resets only the first two.
        /// </summary>
        private void ResetGlobalState()
        {
            _generatedAssemblyAccess.ResetCommandBuffer();
            _generatedAssemblyAccess.ResetDummyTextProperties();
            _generatedAssemblyAccess.ResetDrawingContext();
        }

        /// <summary>
        /// Wraps the commands in an input buffer and lets the shared command reader turn them into
        /// an offline command stream.
        /// </summary>
        private IOfflinePaintCommandStream EvaluatePaintResult(IGeneratedPaintResult paintResult)
        {
            IPaintCommandBuffer buffer;
            if (paintResult.AvailableCommandCount > 0)
            {
                buffer = new InputCommandBuffer(paintResult.AvailableCommandCount, paintResult.PaintInformation, true /* Not used for Offline */);
            }
            else
            {
                // With no commands, an empty buffer still yields a stream from the reader instead
                // of null.
                buffer = new InputCommandBuffer(0, new byte[0], true /* Not used for Offline */);
            }

            _commandReader.Initialize(buffer);
            return _commandReader.ReadOfflineCommands();
        }

        /// <summary>
        /// Converts a paint result into raw bytes in the renderer's byte order. It returns an empty
        /// array with a count of zero when there are no commands or the reader lacks the
        /// buffer-reading interface.
        /// </summary>
        private byte[] GetPaintBuffer(IGeneratedPaintResult paintResult, out int cmdCount)
        {
            cmdCount = 0;
            if (paintResult.AvailableCommandCount > 0)
            {
                // The last argument marks the buffer as little-endian only when the offline
                // renderer uses little-endian order.
                IPaintCommandBuffer buffer = new InputCommandBuffer(paintResult.AvailableCommandCount, paintResult.PaintInformation, OfflineRenderer.ByteOrderUsed == ByteOrder.LittleEndian);

                if (_commandReader is ICommandReaderUtility2 commandReader)
                {
                    // The count is taken from the buffer, so callers accumulating _paintStreamCmd
                    // get the number of commands actually read.
                    cmdCount = buffer.CommandCount;

                    commandReader.Initialize(buffer);

                    return commandReader.ReadOfflineBuffer();
                }
            }
            return new byte[0];
        }

        internal IOfflinePaintCommandStream DrawElement2(IVisualElem elem, SizeF scalingFactors)
        {
            bool bStaticElement = false;

            // Unlike the public overload with scaling factors, this one follows the offline
            // renderer's byte order instead of always using little-endian.
            return DrawElement(elem, false, null, OfflineRenderer.ByteOrderUsed, ref bStaticElement, scalingFactors, _bAntialiasingPerSingleVisuElementPossible);
        }

        public void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace)
        {
            // Initializes for offline use only: no online styles, application project handle -1
            // and an empty application guid.
            Initialize(projectHandle, visuObjectGuid, stNamespace, false, -1, Guid.Empty);
        }

        public IOfflinePaintCommandStream DrawElement(IVisualElem elem, SizeF scalingFactors)
        {
            bool bStaticElement = false;

            // Always draws little-endian and as a dynamic element, with no static buffer.
            return DrawElement(elem, false, null, ByteOrder.LittleEndian, ref bStaticElement, scalingFactors, _bAntialiasingPerSingleVisuElementPossible);
        }

        public void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace, bool bUsePainterForOnline, Guid applicationGuid)
        {
            // The visualization's project handle is also used as the application's project handle.
            Initialize(projectHandle, visuObjectGuid, stNamespace, bUsePainterForOnline, projectHandle, applicationGuid);
        }

        /// <summary>
        /// Main initialization; every other Initialize overload ends here. The steps run in order
        /// because later steps read what earlier ones set: factories, paint flags, reader, dummy
        /// visualization, styles, instance, client data, then antialiasing.
        /// </summary>
        public void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace, bool bUsePainterForOnline, int applicationProjectHandle, Guid applicationGuid)
        {
            _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.OfflinePainting);
            _elemFactory = _generatedAccess.GetElementFactory();
            _objectFactory = _generatedAccess.GetObjectFactory();
            _enumLookup = _generatedAccess.GetEnumValueLookup();
            long lPaintDynamicFlag, lPaintStaticFlag;

            // Both flag values are read from the generated assembly's enum by name, not
            // hard-coded.
            lPaintDynamicFlag = (long)_enumLookup.GetEnumValue("VisuEnumPaintFlags", "Dynamic");
            lPaintStaticFlag = (long)_enumLookup.GetEnumValue("VisuEnumPaintFlags", "Static");

            _lPaintFlags = lPaintDynamicFlag | lPaintStaticFlag;

            _commandReader = APEnvironment.CreateCommandReaderHelper();

            _dummyVisu = new DummyVisualization(stNamespace);

            VisuStylesWrapper onlineStylesWrapper = null;
            // Online styles are tried only when the painter serves online use; when none are found
            // the offline styles are used instead.
            if (bUsePainterForOnline)
                onlineStylesWrapper = GetOnlineStylesWrapper(applicationProjectHandle, applicationGuid);
            VisuStylesWrapper stylesWrapper = onlineStylesWrapper ?? GetOfflineStylesWrapper(projectHandle, visuObjectGuid);

            CreateVisualizationInstance(projectHandle, visuObjectGuid, stylesWrapper);
            InitializeInstanceAndClientData();

            _bAntialiasingPerSingleVisuElementPossible = IsAntialiasingPerSingleVisuElementPossible(projectHandle, visuObjectGuid, bUsePainterForOnline, applicationProjectHandle, applicationGuid);
        }

        public IGeneratedPaintResult2 DrawElementRaw(IVisualElem elem, SizeF scalingFactors)
        {
            bool isStaticElement = false;

            // Runs the full draw but returns the raw paint result; null comes back when nothing
            // was drawn or the result is not an IGeneratedPaintResult2.
            return DrawElementHelp(elem, false, null, ByteOrder.LittleEndian, ref isStaticElement, scalingFactors, _bAntialiasingPerSingleVisuElementPossible) as IGeneratedPaintResult2;
        }

        public IVisuStructSimpleRectangle CallGetCompleteSurroundingRect(IVisualElem elem, int version)
        {
            // The version is stored on the shared dummy visualization and stays in effect for
            // every later call.
            _dummyVisu.algoVersion = version;
            return CallGetCompleteSurroundingRect(elem);
        }

        /// <summary>
        /// Computes an element's full surrounding rectangle by creating its generated counterpart
        /// and asking the wrapper, without drawing. It returns null when the element type cannot be
        /// created.
        /// </summary>
        public IVisuStructSimpleRectangle CallGetCompleteSurroundingRect(IVisualElem elem)
        {
            if (elem == null)
            {
                throw new ArgumentNullException(nameof(elem));
            }

            // create a pattern with '{0}' placeholder to remove the message again later
            string stMessagePattern = string.Format(Strings.ElementNotInstalled_Pattern, elem.TypeName);
            // Clears an error left by an earlier failed attempt for this type, so a type that now
            // resolves leaves no stale message and a repeated failure does not add a duplicate.
            RemoveMaybeExistingMessage(stMessagePattern);

            IVisualElementIEC visuElem = _elemFactory.CreateElement(elem.TypeName, _visualizationInstance.GlobalContext);
            if (visuElem == null)
            {
                var visuElemRepo = (IVisualElementRepository)APEnvironment.VisualElementRepository;

                // HTML does not have an elem reader, CoT returns null result
                if(visuElemRepo.FindInstalledElement(elem.TypeName) is IHtml5VisualElementIdentification)
                {
                    // HTML5 elements have no generated element, so they quietly give null without
                    // an error message.
                    return null;
                }

                APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new IntegratedVisuMessage(stMessagePattern, Severity.Error));
                return null;
            }

            // Links the generated element to the editor element before the wrapper computes the
            // rectangle.
            _generatedAssemblyAccess.AddMapping(visuElem, elem);

            var iecElemWrapper = new VisualElementIecWrapper(visuElem, elem, false);
            return iecElemWrapper.GetCompleteSurroundingRect(_createArguments, _visualizationInstance.GlobalContext, elem, _dummyVisu, _generatedAssemblyAccess.ClientData);
        }

        /// <summary>
        /// Converts the structured rectangle into a Rectangle. It returns an empty Rectangle when
        /// the element gives no result or a point is missing.
        /// </summary>
        public Rectangle CallGetCompleteSurroundingRect2(IVisualElem elem)
        {
            var rcRectangle = new Rectangle();
            if (CallGetCompleteSurroundingRect(elem) is IVisuStructSimpleRectangle2 structRect)
            {
                if (structRect.Get_pttopleft() is IVisuStructPoint2 structPointTopLeft)
                {
                    if (structRect.Get_ptbottomright() is IVisuStructPoint2 structPointBottomRight)
                    {
                        // Width and height are corner differences minus one; top-left (10, 20) and
                        // bottom-right (110, 70) give a rectangle at (10, 20) sized 99 by 49.
                        var rcWidth = (int)structPointBottomRight.Get_ix() - (int)structPointTopLeft.Get_ix() - 1;
                        var rcHeight = (int)structPointBottomRight.Get_iy() - (int)structPointTopLeft.Get_iy() - 1;
                        rcRectangle = new Rectangle((int)structPointTopLeft.Get_ix(), (int)structPointTopLeft.Get_iy(), rcWidth, rcHeight);
                    }
                }
            }
            return rcRectangle;
        }

        /// <summary>
        /// Decides whether antialiasing can be applied per element. It is false unless the compiler
        /// version check passes; the device's target settings are preferred, and the target
        /// constraints are used only when no owning device object is found.
        /// </summary>
        private bool IsAntialiasingPerSingleVisuElementPossible(int iProjectHandle, Guid visuObjectGuid, bool bUsePainterForOnline,int iApplicationProjectHandle, Guid applicationGuid)
        {
            bool bAliasing = false;

            if (CompilerVersions.GE_V35_12)
            {
                // first try: find device object in live device (works in simulation and online)
                IMetaObjectStub device = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(iProjectHandle, visuObjectGuid, typeof(IDeviceObject));

                // second try: find device object in online application
                if (device == null && bUsePainterForOnline)
                    device = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(iApplicationProjectHandle, applicationGuid, typeof(IDeviceObject));

                if (device == null)
                {
                    if (_targetConstraints != null)
                    {
                        // The first constraint with the matching name wins; its Tag is converted
                        // to bool.
                        foreach (var ruleParams in _targetConstraints)
                        {
                            if ("TargetvisualizationAntialiasingPerSingleElement" == ruleParams.Name)
                            {
                                bAliasing = Convert.ToBoolean(ruleParams.Tag);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(device.ProjectHandle, device.ObjectGuid).Object as IDeviceObject;
                    var deviceObjEx = deviceObject as IDeviceObject5;
                    // Uses the non-simulation device identification when the device supports it,
                    // so target settings match the real device rather than the simulation.
                    var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObjEx != null ? deviceObjEx.DeviceIdentificationNoSimulation : deviceObject.DeviceIdentification);

                    bAliasing = LocalTargetSettings.TargetvisualizationAntialiasingPerSingleElement.GetBoolValue(targetSettings);
                }
            }

            return bAliasing;
        }

        /// <summary>
        /// Looks up the visualization manager in the application's project: the first one found
        /// when no application guid is given, otherwise the one belonging to that application. It
        /// returns null when none is found.
        /// </summary>
        private VisuStylesWrapper GetOnlineStylesWrapper(int hAppProject, Guid gdApp)
        {
            var gdVisuMgr = Guid.Empty;
            if (gdApp == Guid.Empty)
            {
                // the application object is not available, try to get the first visu manager found
                var oVisuAppMgr = Utilities.FindAllVisualizationManagers(hAppProject).FirstOrDefault();
                gdVisuMgr = oVisuAppMgr?.ObjectGuid ?? Guid.Empty;
            }
            else
                gdVisuMgr = Utilities.FindVisualManager(hAppProject, gdApp);

            if (gdVisuMgr != Guid.Empty)
                return VisuStylesWrapper.CreateForOnlineMode(hAppProject, gdVisuMgr, _objectFactory);
            return null;
        }

        private VisuStylesWrapper GetOfflineStylesWrapper(int hVisuProject, Guid gdVisu)
        {
            return VisuStylesWrapper.CreateForOfflinePainting(hVisuProject, gdVisu, _objectFactory);
        }

        /// <summary>
        /// During Initialization of elements in the visu-generated assembly
        /// polygons are recognized as static. Code changes cannot be supported like this.
        /// So we change the result in this case. 
        /// </summary>
        private void CheckPolygonDynamicPointArray(IVisualElem elem, bool bForStaticElements, ref bool bStaticElement)
        {
            // Can only switch an element from static to dynamic, never the other way, and acts
            // only in static mode on polygon elements.
            if (bForStaticElements)
            {
                if (elem.TypeName == "VisuFbElemPolygon")
                {
                    if (elem is IVisualElem18 polygonPointArray)
                    {
                        // A non-empty value in either of these two members makes the polygon
                        // dynamic; a null member or an empty value leaves the flag unchanged.
                        IVisualElemMember member = polygonPointArray.GetVisualElemMember(0x4CA560A4);
                        if (member!=null && member.Value != null && !String.IsNullOrEmpty(member.Value.ToString()))
                            bStaticElement = false;

                        member = polygonPointArray.GetVisualElemMember(0xBDCB303F);
                        if (member != null && member.Value != null && !String.IsNullOrEmpty(member.Value.ToString()))
                            bStaticElement = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the element was not drawn or was routed to a static buffer; otherwise
        /// the command reader turns the paint result into a stream.
        /// </summary>
        private IOfflinePaintCommandStream DrawElement(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, ref bool bStaticElement, SizeF scalingFactors, bool bAntialiasingPerSingleVisuElementPossible)
        {
            IGeneratedPaintResult paintResult = DrawElementHelp(elem, bForStaticElements, staticElementBuffer, byteOrder, ref bStaticElement, scalingFactors, bAntialiasingPerSingleVisuElementPossible);
            if (paintResult == null)
            {
                return null;
            }

            return EvaluatePaintResult(paintResult);
        }

        /// <summary>
        /// Prepares shared state before each draw. In static mode the string encoding follows the
        /// Unicode option, falling back to the project's UTF-8 setting, and the drawing context is
        /// kept; in dynamic mode all global state is reset.
        /// </summary>
        private void InitDrawElementHelp(bool bForStaticElements)
        {
            if (bForStaticElements)
            {
                if (OptionsHelper.UnicodeStrings)
                    _generatedAssemblyAccess.SetUseWString(true);
                else
                {
                    var bUseUTF8 = APEnvironment.CreateVisualProjectSettings().UseUtf8Encoding;
                    _generatedAssemblyAccess.SetUseUTF8String(bUseUTF8);
                }
                _generatedAssemblyAccess.SetUseWString(OptionsHelper.UnicodeStrings);
                _generatedAssemblyAccess.ResetCommandBuffer();
                _generatedAssemblyAccess.ResetDummyTextProperties();
            }
            else
            {
                ResetGlobalState();
            }

            // Applied on every draw, so changing UseOnline affects the next draw.
            _generatedAssemblyAccess.SetVisualizationOnline(UseOnline);
        }

        /// <summary>
        /// Sends the paint result on. In static mode with a buffer and at least one command it
        /// appends to that buffer only when the element was classified static, and returns null
        /// either way. Otherwise the result is returned, and its bytes are added to the paint
        /// stream while MaintainPaintBuffer is on.
        /// </summary>
        private IGeneratedPaintResult HandleDrawElementHelpResult(bool bForStaticElements, IStaticElementBuffer staticElementBuffer, bool bStaticElement)
        {
            if (bForStaticElements && (_visualizationInstance.PaintResult is IGeneratedPaintResult2 paintResultForStaticElements) && _visualizationInstance.PaintResult.AvailableCommandCount > 0 && staticElementBuffer != null)
            {
                if (bStaticElement)
                    staticElementBuffer.AddBuffer(paintResultForStaticElements.PaintInformation, paintResultForStaticElements.AvailableUsedBufferSize, paintResultForStaticElements.AvailableCommandCount);
                return null;
            }

            if (_maintainPaintBuffer)
            {
                int cmdCount;
                _paintStream.AddRange(GetPaintBuffer(_visualizationInstance.PaintResult, out cmdCount));
                _paintStreamCmd += cmdCount;
            }

            return _visualizationInstance.PaintResult;
        }

        /// <summary>
        /// Shared core of every draw. It creates the generated element, configures and initializes
        /// it, and draws it with the combined paint flags. The finally block releases the
        /// instance's paint information on every exit, including early returns and exceptions.
        /// </summary>
        private IGeneratedPaintResult DrawElementHelp(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, ref bool bStaticElement, SizeF scalingFactors, bool bAntialiasingPerSingleVisuElementPossible)
        {
            if (elem == null)
            {
                throw new ArgumentNullException(nameof(elem));
            }

            try
            {
                InitDrawElementHelp(bForStaticElements);

                // create a pattern with '{0}' placeholder to remove the message again later
                string stMessagePattern = string.Format(Strings.ElementNotInstalled_Pattern, elem.TypeName);
                // Removes a stale error for this type so that only a current failure stays
                // visible.
                RemoveMaybeExistingMessage(stMessagePattern);

                IVisualElementIEC visuElem = _elemFactory.CreateElement(elem.TypeName, _visualizationInstance.GlobalContext);
                if (visuElem == null)
                {
                    APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new IntegratedVisuMessage(stMessagePattern, Severity.Error));
                    return null;
                }

                // pass scaling factors to visu elem
                if (!scalingFactors.IsEmpty)
                {
                    // Elements that cannot take scaling factors are drawn unscaled without error.
                    if (visuElem is IVisualElementOfflineScalingIEC elemScalable)
                    {
                        elemScalable.SetOfflineScalingFactors(scalingFactors.Width, scalingFactors.Height, _visualizationInstance.GlobalContext);
                    }
                }

                var iecElemWrapper = new VisualElementIecWrapper(visuElem, elem, bAntialiasingPerSingleVisuElementPossible);

                // reset bit mask for ByteOrder
                if (_visualizationInstance.GlobalContext is IGlobalContext3 ctx3)
                {
                    long flags = ctx3.GetFlags();
                    // Bit 0 of the context flags encodes byte order: set for big-endian, cleared
                    // otherwise. Flags 6 become 7 for big-endian, and 7 becomes 6 for
                    // little-endian.
                    long bitmask = 1 << 0;
                    if (byteOrder == ByteOrder.BigEndian)
                    {
                        flags |= bitmask;
                    }
                    else
                    {
                        flags &= ~bitmask;
                    }
                    ctx3.SetFlags(flags);
                }

                _generatedAssemblyAccess.AddMapping(visuElem, elem);
                iecElemWrapper.AssignConfiguredValues(_createArguments, elem.DescriptionTree, _visualizationInstance.GlobalContext, elem, bForStaticElements, OfflineRenderer);
                // Initialization decides whether the element counts as static and reports it
                // through bStaticElement, before the polygon check may override it.
                iecElemWrapper.Initialize(_dummyVisu, _generatedAssemblyAccess.ClientData, _visualizationInstance.GlobalContext, ref bStaticElement);
                CheckPolygonDynamicPointArray(elem, bForStaticElements, ref bStaticElement);

                // don't draw if we are initializing staticElemCache, but didn't use element as static
                if (bForStaticElements && staticElementBuffer == null)
                {
                    // A static pass without a buffer only classifies the element through
                    // initialization and skips drawing.
                    return null;
                }

                if (bForStaticElements)
                {
                    // Switches the generated code to static-element drawing only for the static
                    // pass.
                    _generatedAssemblyAccess.SetStaticElementDrawing(true);
                }

                iecElemWrapper.DrawElement(_lPaintFlags, _visualizationInstance.GlobalContext);

                // Static-buffer appends and paint-stream copies happen here, before the finally
                // block releases the paint information.
                return HandleDrawElementHelpResult(bForStaticElements, staticElementBuffer, bStaticElement);
            }
            finally
            {
                _visualizationInstance.PaintResult.ReleasePaintInformation();
            }
        }

        /// <summary>
        /// Removes only error messages whose text equals the given text exactly; message stores
        /// without the extended interface are left unchanged.
        /// </summary>
        private void RemoveMaybeExistingMessage(string stMessage)
        {
            if (APEnvironment.MessageStorage is IMessageStorage2 extended)
            {
                extended.RemoveMessages(VisualMessageCategory.Singleton, msg => msg.Severity == Severity.Error && String.Equals(stMessage, msg.Text));
            }
        }
    }
}
