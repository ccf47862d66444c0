/*
 * Runs one visualization at online time. On the first call into most interface methods it builds
 * element instances from the visual object, registers their mappings, collects initial and update
 * assignments and creates the input delegate; later calls work on those cached arrays. Update
 * evaluates each element's update assignments and pushes values and error states into the parallel
 * _updateAssignable entries, then lets every element update itself. Paint draws the background and
 * each paintable element, and HandleInput offers an event to the elements from the last to the
 * first. Most of these calls make this instance the message manager's current visualization and
 * remove it again in a finally block, so messages are attributed to it only while it works.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    using PELTELOR.ElreVia.Compression;
    using PELTELOR.ElreVia.Core.Application;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Project;
    using PELTELOR.ElreVia.OnlineExpressionInterpreter;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.ConvertedIECCode;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.VisuGenerated.Assignments;
    using PELTELOR.ElreVia.VisuGenerated.Input;
    using PELTELOR.ElreVia.VisuGenerated.Online;
    using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
    using PELTELOR.ElreVia.VisuGenerated.Visualisation.Placeholder;
    using PELTELOR.ElreVia.VisuGenerated.VisualElement;
    using PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualObject;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using PELTELOR.ElreVia.ImagePool;
    // The visual element model and the visual object, one assembly with this part, have service locators and utilities of
    // those names too.
    using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;
    using Utilities = PELTELOR.ElreVia.VisuGenerated.Utilities;

    /// <summary>
    /// This class represents the instance of a visualization that iis used during online mode as well
    /// as in a PLC Browser Project.
    /// An instance of this class aggregates the following objects
    /// 1. For each Visual Element in the visualization an instance of <see cref="IVisualElementIEC"/>.
    /// 2. An instance of <see cref="IVisuOnlineExpression"/> for those visual elements/parameters that are bound
    ///    to PLC Variables.
    /// 3. An instance of <see cref="IInputDelegate"/> for managing elements' input handling.
    /// </summary>
    internal class VisualisationIec : IDisposable, IOnlineVarRefProvider2, IOnlineVarRefProvider, IVisualisationIEC,
        IVisualElementIEC, IVisualisationIECCreateArgumentsAccess, IVisualisationIECFrameAccess,
        IVisualisationIECInstanceCreator, IVisualisationIECParameterAccess3, IVisualisationIECParameterAccess2,
        IVisualisationIECParameterAccess, IVisualisationCallerInfo
    {
        #region Members

        /// <value>A flag indicating whether the associated f/b visualization needs updating or not.</value>
        private ConvertedIECCode.BoolWrapper _bDrawBackground = new ConvertedIECCode.BoolWrapper(false);

        /// <summary>
        /// Wrapped create arguments from the constructor. Almost every method reads the message
        /// manager, online manager, object factory, global context or project handles from here, so
        /// it must be set before anything else runs.
        /// </summary>
        protected VisualisationFactoryCreateArguments _createArguments;

        /// <summary>
        /// Source of the visual object, which is read lazily in Initialize,
        /// VisualisationParameters, FrameParameters and DetermineVisualizationParameters. It is
        /// also asked for the maximal element count when an element info request needs it.
        /// </summary>
        private IVisualObjectWrapper _visualObjectWrapper;

        /// <value>The <see cref="IVisualObject"/> for this visualization</value>
        protected IVisualObject _visualObject;

        /// <value>The hierarchical Visual Elements in this visualization.</value>
        private HierarchicalVisualElement[] _hierarchicalVisualElements;

        /// <summary>
        /// Built in the constructor; turns the visual element list into the hierarchical array,
        /// links nested elements and flattens the hierarchy again wherever a method needs every
        /// element.
        /// </summary>
        private HierarchicalVisualElementHelper _hierarchicalVisualElementHelper;

        /// <value>A <see cref="IVisualisationIEC"/> object of the parent visualization (if there is one).</value>
        private IVisualisationIEC _parentVisu;

        /// <value>An array of aggregated <see cref="IVisualElementIEC"/> instances.</value>
        private IVisualElementIEC[] _ElemArray;

        /// <summary>
        /// Parallel to _ElemArray: entry i holds the Id of the same element cast to short. It stays
        /// 0 where the source element is not an IVisualElem6, and it is empty when there is no
        /// visual object.
        /// </summary>
        private short[] _ElemIdArray;
        /// <summary>
        /// Parallel to _ElemArray; Paint skips entries that are false (HTML5 based elements). It is
        /// left null when there is no visual object, but Paint never reads it then because
        /// _ElemArray is empty.
        /// </summary>
        private bool[] _ElemToPaintArray;

        /// <value>The instance of <see cref="IVisuStructClientData"/>.</value>
        private IVisuStructClientData _pCurrentClientData;

        /// <value>The namespace of the visualization</value>
        private string _stNamespace;

        /// <summary>The namespace of the calling visualization</summary>
        private string _stCallerNamespace;

        /// <summary>
        /// Handed on to the visualization node processor and to every input delegate, so nested
        /// visualizations are created through the same factory.
        /// </summary>
        private IVisualisationFactory _visualisationFactory;

        /// <value>The global context access.</value>
        internal IVisuGlobalContextAccess _globalContextAccess;

        /// <summary>
        /// Receives the drawing, element numbering and frame path calls. The constructor requires
        /// the global context to implement both this interface and IVisuGlobalContextAccess.
        /// </summary>
        private IVisuGlobalContextProxy _globalContextProxy;

        /// <summary>
        /// Stays true until Initialize(parent, context) has been called. SetClientData checks it
        /// and supplies a null parent itself, so a top-level instance still gets its parent state
        /// set once.
        /// </summary>
        private bool _bToInitialize = true;

        /// <summary>
        /// Set only at the very end of a successful Initialize run; while it is false every guarded
        /// public method tries the build again.
        /// </summary>
        private bool _bInitialized;

        /// <value>A flag indicating wether this instance is in the state of being initialized.</value>
        private bool _bDuringInitialization;

        /// <value>An array of aggregated <see cref="IInputDelegate"/> instances.</value>
        private List<InputDelegate> _inputDelegates = new List<InputDelegate>();

        /// <value>An array of update assignments for this visualization</value>
        private UpdateAssignments[] _updateAssignments;

        /// <value>Stores the updatable objects belonging to the update assignments.
        /// To set the assignables with an updateassignment in Update(), these objects are needed.</value>
        private IVisualElementIECGenericAccess[] _updateAssignable;

        /// <value>The instance of <see cref="IVisualisationParameters"/> created for this instance or null.
        /// If it is null and the <see cref="VisualisationIec.VisualisationParameters"/> property is accessed
        /// then the instance is created.</value>
        private IVisualisationParameters3 _visualisationParameters;

        /// <value> A mapping from visual element instances to instances of code that handles VisuElementError info.</value>
        protected Hashtable _htErrorTooltipInputHandler = new Hashtable();

        /// <summary>
        /// Computed once during Initialize from the visual object's size; each coordinate is cast
        /// to short, and it is 0,0 when there is no visual object.
        /// </summary>
        private IVisuStructPoint _visualizationSize;

        /// <summary>
        /// Reports element failures; it is built from the create arguments so the reports go to the
        /// same message manager this instance uses.
        /// </summary>
        private ExceptionHandler _exceptionHandler;

        /// <summary>
        /// true, if the visualization is excluded from build.
        /// </summary>
        protected bool _bIsExcludedFromBuild = false;
        #endregion

        #region Construction

        /// <summary>
        /// Only stores collaborators and checks the global context; element creation is deferred to
        /// the parameterless Initialize so that building happens on first use.
        /// </summary>
        internal VisualisationIec(IVisualisationFactoryCreateArguments createArguments,
            IVisualObjectWrapper visualObjectWrapper, IVisualisationFactory visualisationFactory)
        {
            this._visualObjectWrapper = visualObjectWrapper;
            // Stored as the concrete VisualisationFactoryCreateArguments type, which the protected
            // field and the rest of the class need.
            this._createArguments = new VisualisationFactoryCreateArguments(createArguments);
            this._visualisationFactory = visualisationFactory;
            _exceptionHandler = new ExceptionHandler(_createArguments);
            _globalContextAccess = createArguments.GlobalContext as IVisuGlobalContextAccess;
            _globalContextProxy = createArguments.GlobalContext as IVisuGlobalContextProxy;
            // Both casts must succeed on the same global context object; otherwise an exception is
            // thrown and no instance exists.
            if (_globalContextAccess == null)
            {
                throw new Exception("Global context parameter is no IGlobalContextAccess");
            }
            if (_globalContextProxy == null)
            {
                throw new Exception("Global context parameter is no IGlobalContextProxy");
            }
            // The helper gets VisualizationData, which reads _createArguments, so this step has to
            // follow the assignment of _createArguments above.
            _hierarchicalVisualElementHelper =
                new HierarchicalVisualElementHelper(this, _createArguments, this.VisualizationData);
            _bInitialized = false;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the element instances, their assignments and the input handling on first use.
        /// </summary>
        private void Initialize()
        {
            // Skips the build when it is already done or while it is in progress, so a call back
            // into a guarded method during element initialization returns at once instead of
            // recursing.
            if (!_bInitialized && !_bDuringInitialization)
            {
                try
                {
                    // Paired with AfterProcessing in the finally block, so the collector is
                    // notified of the end of processing even when building throws.
                    Utilities.TypeNodeCollector5.BeforeProcessing(this);
                    // The visual object may be null here; the branch below then builds an empty
                    // visualization with one input delegate and no elements.
                    _visualObject = _visualObjectWrapper.VisualObject;
                    if (_visualObject != null)
                    {
                        // The excluded-from-build flag is used later by GetUpdateRects, which
                        // throws while it is set.
                        _bIsExcludedFromBuild = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsExcludedFromBuild(
                            _visualObject.MetaObject.ProjectHandle, _visualObject.MetaObject.ObjectGuid);
                    }
                    // Messages raised while elements and assignments are built are attributed to
                    // this visualization and filtered; both settings are undone in the finally
                    // block.
                    _createArguments.VisuMessageManager.SetCurrentVisualization(this);
                    _createArguments.VisuMessageManager.Filter = true;
                    // The flag is set only after the collector's BeforeProcessing and the message
                    // manager setup, and it is reset in the finally block, so a failed
                    // initialization is tried again on the next call.
                    _bDuringInitialization = true;

                    // The ITypeNodeCollector4 form is optional; when it is present, assignments
                    // are collected with a lookup of elements by instance name, which is built
                    // further down.
                    ITypeNodeCollector3 typeNodeCollector = Utilities.TypeNodeCollector5;
                    ITypeNodeCollector4 typeNodeCollector4 = typeNodeCollector as ITypeNodeCollector4;
                    typeNodeCollector.Initialize(_createArguments, SearchPathAlgorithms, this,
                        DynamicArrayProcessor.CreateInstance(_createArguments),
                        VisualizationNodeProcessor.CreateInstance(_visualisationFactory, _createArguments),
                        ComplexElementCallProcessor.GetInstance());
                    InputVariablesChecker inputVariablesChecker = new InputVariablesChecker(_createArguments);
                    IGlobalContext globalContext = _createArguments.GlobalContext;
                    // Must run after _visualObject is assigned, because the size is read from it;
                    // with no visual object it yields 0,0.
                    _visualizationSize = CalculateVisuSize(globalContext);

                    // Without a visual object, _updateAssignable stays null. Update and the
                    // activation pass still work because they iterate over the empty
                    // _updateAssignments array.
                    if (_visualObject == null)
                    {
                        _ElemArray = new IVisualElementIEC[0];
                        _ElemIdArray = new short[0];
                        _inputDelegates.Add(new InputDelegate(_createArguments, null, null, this,
                            inputVariablesChecker.RegisterInputVariables(null, null), typeNodeCollector,
                            _visualisationFactory));
                        _updateAssignments = new UpdateAssignments[0];
                    }
                    else
                    {
                        // The hierarchical array fixes the order of _ElemArray, _ElemIdArray and
                        // _ElemToPaintArray. Nested elements are linked before any per-element
                        // data is computed.
                        _hierarchicalVisualElements =
                            _hierarchicalVisualElementHelper.CreateHierarchicalVisualElementArray(_visualObject.VisualElemList);
                        _hierarchicalVisualElementHelper.SetNestedElements(_hierarchicalVisualElements);
                        int elementCount = _hierarchicalVisualElements.Length;
                        _ElemArray = new IVisualElementIEC[elementCount];
                        _ElemIdArray = new short[elementCount];
                        _ElemToPaintArray = new bool[elementCount];
                        VisualizationData visualizationData = this.VisualizationData;
                        IElementCounter2 elementCounter = new VisualObject.ElementCountUtilities();
                        elementCounter.Initialize(SearchPathAlgorithms, this.VisualizationData.ElementCountCache);

                        // For each entry of the hierarchical array, this loop fills the three
                        // parallel arrays and the sub-element count that GetUpdateRects uses to
                        // advance its index.
                        for (int i = 0; i < elementCount; i++)
                        {
                            _ElemArray[i] = _hierarchicalVisualElements[i].VisualElementIEC;
                            IVisualElem visualElem = _hierarchicalVisualElements[i].VisualElem;
                            IVisualElem6 visualElem6 = visualElem as IVisualElem6;
                            if (visualElem6 != null)
                            {
                                // The Id is cast to short, so Ids outside the short range wrap
                                // around.
                                _ElemIdArray[i] = (short)visualElem6.Id;
                                // Plain elements count as 1. Frames and elements with nested
                                // elements get the counter's maximal element count, used as the
                                // index step in GetUpdateRects.
                                _hierarchicalVisualElements[i].SubElementCount =
                                    CalculateSubElementCount(visualElem6, elementCounter);
                            }
                            // Runs the element type's additional checks, which may store messages,
                            // and sets the paint flag to false for HTML5 based elements.
                            CheckAttributesInElement(visualElem, _visualObject, out _ElemToPaintArray[i]);
                        }

                        // Mappings, instances and assignments are built from this flattened array,
                        // while _ElemArray keeps the hierarchical order; the two can differ in
                        // length.
                        PELTELOR.ElreVia.VisuGenerated.VisualElement.VisualElement[] flatElements =
                            _hierarchicalVisualElementHelper.RetrieveFlatVisualElementArray(_hierarchicalVisualElements);
                        for (int i = 0; i < flatElements.Length; i++)
                        {
                            // Registers each element instance three times in the shared
                            // visualization data: with its top-level position, with its Id when it
                            // has one, and with its source element.
                            visualizationData.AddMapping(flatElements[i].VisualElementIEC, flatElements[i].TopLevelPosition);
                            IVisualElem6 flatElem6 = flatElements[i].VisualElem as IVisualElem6;
                            if (flatElem6 != null)
                            {
                                visualizationData.AddMappingId(flatElements[i].VisualElementIEC, flatElem6.Id);
                            }
                            visualizationData.AddMapping(flatElements[i].VisualElementIEC, flatElements[i].VisualElem);
                        }
                        // Stored before CreateInstances, which registers the input variables
                        // through this checker and creates the input delegate for all flattened
                        // elements.
                        visualizationData.InputVariablesChecker = inputVariablesChecker;
                        CreateInstances(flatElements, typeNodeCollector, inputVariablesChecker, null, globalContext);

                        // _updateAssignments and _updateAssignable are parallel by index with
                        // flatElements. Update and the visibility activation pair entry i of one
                        // with entry i of the other.
                        _updateAssignments = new UpdateAssignments[flatElements.Length];
                        _updateAssignable = new IVisualElementIECGenericAccess[flatElements.Length];

                        // The name lookup stays null when the collector lacks ITypeNodeCollector4;
                        // the other collector overload does not take it.
                        Dictionary<string, IVisualElementIEC> elementsByName = null;
                        if (typeNodeCollector4 != null)
                        {
                            elementsByName = new Dictionary<string, IVisualElementIEC>();
                            foreach (HierarchicalVisualElement hierarchicalElement in _hierarchicalVisualElements)
                            {
                                // A repeated top-level name is reported through the exception
                                // handler, and that element's nested elements are not added to the
                                // lookup either.
                                if (elementsByName.ContainsKey(hierarchicalElement.VisualElem.InstanceName))
                                {
                                    _exceptionHandler.HandleException(hierarchicalElement, new Exception(
                                        string.Format(StringsVisuGenerated.ElementNameAmbigous_Pattern,
                                            hierarchicalElement.VisualElem.InstanceName)));
                                }
                                else
                                {
                                    elementsByName.Add(hierarchicalElement.VisualElem.InstanceName,
                                        hierarchicalElement.VisualElementIEC);
                                    if (hierarchicalElement.NestedElements != null)
                                    {
                                        foreach (HierarchicalVisualElement nestedElement in hierarchicalElement.NestedElements)
                                        {
                                            // A repeated nested name is reported with the
                                            // not-unique pattern, and the first element of that
                                            // name stays in the lookup.
                                            if (elementsByName.ContainsKey(nestedElement.VisualElem.InstanceName))
                                            {
                                                _exceptionHandler.HandleException(nestedElement, new Exception(
                                                    string.Format(StringsVisuGenerated.ElementNameNotUnique_Pattern,
                                                        nestedElement.VisualElem.InstanceName)));
                                            }
                                            else
                                            {
                                                elementsByName.Add(nestedElement.VisualElem.InstanceName,
                                                    nestedElement.VisualElementIEC);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < flatElements.Length; i++)
                        {
                            IVisualElementIECGenericAccess assignable =
                                (IVisualElementIECGenericAccess)flatElements[i].VisualElementIEC;
                            _updateAssignments[i] = new UpdateAssignments();
                            _updateAssignable[i] = assignable;
                            // Dummy elements get an empty update list and no initial values, so
                            // Update passes them an empty value table.
                            if (assignable is DummyVisualElementIec)
                            {
                                _updateAssignments[i].Assignments = new IUpdateAssignment[0];
                            }
                            else
                            {
                                IAssignmentsBundle assignmentsBundle = null;
                                if (typeNodeCollector4 == null)
                                {
                                    assignmentsBundle = typeNodeCollector.CollectAssignments(flatElements[i], this, _visualObject);
                                }
                                else
                                {
                                    assignmentsBundle = typeNodeCollector4.CollectAssignments(flatElements[i], this,
                                        _visualObject, elementsByName);
                                }

                                IAssignment[] initializeAssignments = assignmentsBundle.InitializeAssignments;
                                for (int j = 0; j < initializeAssignments.Length; j++)
                                {
                                    IAssignment assignment = initializeAssignments[j];
                                    // A value that pairs a variable with a conversion is split
                                    // into two copies: slot j receives the copy holding the
                                    // variable, and the copy holding the conversion is appended.
                                    // The loop bound is read again on each pass, so appended
                                    // entries are visited too. Example: three assignments with the
                                    // pair at index 1 become four entries: the one at 0, the
                                    // variable copy, the one at 2, then the conversion copy.
                                    if (assignment.Value is IVariableWithConversion)
                                    {
                                        IVariableWithConversion variableWithConversion =
                                            (IVariableWithConversion)assignment.Value;
                                        Assignment variableAssignment =
                                            (Assignment)assignment.CreateCopy(variableWithConversion.Variable);
                                        initializeAssignments[j] = variableAssignment;
                                        Assignment conversionAssignment =
                                            (Assignment)assignment.CreateCopy(variableWithConversion.Conversion);
                                        // The conversion copy's Id becomes the original Id plus
                                        // 17, so the two copies of one assignment carry different
                                        // Ids.
                                        conversionAssignment.Id = conversionAssignment.Id + 17;
                                        IAssignment[] extendedAssignments = new IAssignment[initializeAssignments.Length + 1];
                                        initializeAssignments.CopyTo(extendedAssignments, 0);
                                        extendedAssignments[extendedAssignments.Length - 1] = conversionAssignment;
                                        initializeAssignments = extendedAssignments;
                                    }
                                }

                                IUpdateAssignment[] updateAssignments = assignmentsBundle.UpdateAssignments;
                                // Initial values are pushed into the element once, here; later
                                // values come only from the update assignments evaluated in
                                // Update.
                                assignable.SetValuesGeneric(AssignmentTools.Instance.GetAssignments(initializeAssignments));
                                _updateAssignments[i].Assignments = updateAssignments;
                                // The foreach casts each entry to UpdateAssignment, so every
                                // collected update assignment must be of that type or a subtype.
                                foreach (UpdateAssignment updateAssignment in updateAssignments)
                                {
                                    VariableWithConversionUpdateAssignment conversionUpdateAssignment =
                                        updateAssignment as VariableWithConversionUpdateAssignment;
                                    if (conversionUpdateAssignment != null)
                                    {
                                        // Conversion-backed update assignments need the online
                                        // manager for monitoring, which is why they receive it
                                        // before the first Update.
                                        conversionUpdateAssignment.OnlineManager =
                                            (OnlineManager)_createArguments.VisuOnlineManager;
                                    }
                                }
                            }
                        }

                        IMetaObject metaObject = _visualObject.MetaObject;
                        // The interface check runs once per project handle and object Guid within
                        // the shared visualization data, so several instances of the same
                        // visualization report the errors only once.
                        if (!this.VisualizationData.InterfaceErrorChecks.WasAlreadyChecked(metaObject.ProjectHandle,
                            metaObject.ObjectGuid))
                        {
                            CheckVisualizationInterface();
                            this.VisualizationData.InterfaceErrorChecks.Add(metaObject.ProjectHandle, metaObject.ObjectGuid);
                        }

                        // Element numbers are assigned to the whole array before any element is
                        // initialized.
                        _globalContextProxy.Visu_FctAssignElemNumbers(_ElemArray, _ElemArray.Length, 0, globalContext);
                        // Each element is initialized separately; a failure is reported for that
                        // index and the remaining elements are still initialized.
                        for (int i = 0; i < _ElemArray.Length; i++)
                        {
                            try
                            {
                                _ElemArray[i].Initialize(this, globalContext);
                            }
                            catch (Exception ex)
                            {
                                HandleException(i, ex);
                            }
                        }

                        // Only a visualization without a parent sets the frame path information,
                        // using each frame's instance name, an empty prefix and 0.
                        if (_parentVisu == null && flatElements != null)
                        {
                            for (int i = 0; i < flatElements.Length; i++)
                            {
                                if (flatElements[i].VisualElementIEC is IFrameElementBase)
                                {
                                    _globalContextProxy.Visu_FctCallFrameSetPathElementInfo(flatElements[i].VisualElementIEC,
                                        this, flatElements[i].VisualElem.InstanceName, String.Empty, 0,
                                        _globalContextAccess);
                                }
                            }
                        }

                        // Static state and the additional client data size are queried per
                        // element; the size returned is not kept here, and failures are reported
                        // per index.
                        for (int i = 0; i < _ElemArray.Length; i++)
                        {
                            try
                            {
                                _ElemArray[i].SetStaticState(globalContext);
                                IVisualElementIEC2 visualElementIec2 = _ElemArray[i] as IVisualElementIEC2;
                                if (visualElementIec2 != null)
                                {
                                    visualElementIec2.GetAdditionalClientDataSize(globalContext);
                                }
                            }
                            catch (Exception ex)
                            {
                                HandleException(i, ex);
                            }
                        }

                        // Finally every source element is updated with the online flag, after all
                        // instances exist.
                        foreach (PELTELOR.ElreVia.VisuGenerated.VisualElement.VisualElement flatElement in flatElements)
                        {
                            flatElement.VisualElem.Update(VisualUpdateFlags.Online);
                        }
                    }
                    _bInitialized = true;
                }
                finally
                {
                    // Undoes the setup made at the start of the build in reverse order, whether or
                    // not the build succeeded.
                    _createArguments.VisuMessageManager.Filter = false;
                    _createArguments.VisuMessageManager.RemoveCurrentVisualization();
                    Utilities.TypeNodeCollector5.AfterProcessing(this);
                    _bDuringInitialization = false;
                }
            }
        }

        /// <summary>
        /// Checks the interface of the visualization and reports the errors found.
        /// </summary>
        private void CheckVisualizationInterface()
        {
            // Runs three passes: the frame interface configuration checks, the interface service's
            // own messages, and the ParameterStringOf attribute checks. Each pass drops messages
            // of severity Text or Information.
            Debug.Assert(_visualObject != null);
            IVisualObject9 visualObject9 = _visualObject as IVisualObject9;
            if (visualObject9 != null && visualObject9.FrameInterfaceConfiguration != null)
            {
                IHierarchicalPropertiesConfigurationChecker checker =
                    APEnvironment.CreateHierarchicalPropertiesConfigurationChecker();
                foreach (IHierarchicalPropertiesNodeBase node in visualObject9.FrameInterfaceConfiguration.EntriesFlat)
                {
                    if (node is IHierarchicalPropertyNode)
                    {
                        checker.Initialize(visualObject9.FrameInterfaceConfiguration, node,
                            visualObject9.MetaObject.ProjectHandle, visualObject9.MetaObject.ObjectGuid);
                        foreach (IVisualInterfaceErrorMessage checkMessage in checker.DoChecks(CheckTypes.FrameInterface))
                        {
                            if (checkMessage.Severity != Severity.Text && checkMessage.Severity != Severity.Information)
                            {
                                _createArguments.VisuMessageManager.AddError(checkMessage.Message, checkMessage.SourcePosition);
                            }
                        }
                    }
                }
            }

            IVisualInterfaceService3 interfaceService = APEnvironment.CreateVisualInterfaceService();
            interfaceService.Initialize(_visualObject);
            foreach (IVisualInterfaceErrorMessage errorMessage in interfaceService.GetErrorMessages())
            {
                if (errorMessage.Severity != Severity.Text && errorMessage.Severity != Severity.Information)
                {
                    _createArguments.VisuMessageManager.AddError(errorMessage.Message, errorMessage.SourcePosition);
                }
            }

            // ParameterStringOf sources are first collected as name and variable pairs, because a
            // source may be declared after the variable that refers to it.
            List<KeyValuePair<string, IVisualInterfaceVariable2>> parameterStringSources =
                new List<KeyValuePair<string, IVisualInterfaceVariable2>>();
            IVisualInterfaceVariable[] variables = interfaceService.GetVariables(GetVariablesRequest.None);
            foreach (IVisualInterfaceVariable variable in variables)
            {
                IVisualInterfaceVariable2 variable2 = variable as IVisualInterfaceVariable2;
                string sourceName;
                if (variable2 != null && variable2.Attributes.TryGetValue("ParameterStringOf", out sourceName))
                {
                    // An empty source name is reported and no pair is collected; the input-only
                    // check below still runs for that variable.
                    if (String.IsNullOrEmpty(sourceName))
                    {
                        string missingSourceMessage = string.Format(
                            StringsVisuGenerated.ParameterStringOfMissingSource_Error_Pattern, "ParameterStringOf");
                        _createArguments.VisuMessageManager.AddError(missingSourceMessage, variable2.SourcePosition);
                    }
                    else
                    {
                        parameterStringSources.Add(new KeyValuePair<string, IVisualInterfaceVariable2>(sourceName, variable2));
                    }
                    // The attribute is accepted only on VarInput variables; any other kind gets an
                    // error in addition to any source error.
                    if (variable.VariableType != Operator.VarInput)
                    {
                        string onlyInputsMessage = string.Format(
                            StringsVisuGenerated.ParameterStringOfOnlyOnInputs_Error_Pattern, "ParameterStringOf");
                        _createArguments.VisuMessageManager.AddError(onlyInputsMessage, variable2.SourcePosition);
                    }
                }
            }

            // Each source name is compared case-insensitively with all interface variables.
            // Example: input A carrying ParameterStringOf = Other with no variable named Other
            // produces the missing-source-variable error at A's position.
            foreach (KeyValuePair<string, IVisualInterfaceVariable2> parameterStringSource in parameterStringSources)
            {
                bool bSourceFound = false;
                foreach (IVisualInterfaceVariable variable in variables)
                {
                    if (Utilities.EqualsIgnoreCase(variable.Name, parameterStringSource.Key))
                    {
                        bSourceFound = true;
                        break;
                    }
                }
                if (!bSourceFound)
                {
                    string missingSourceVarMessage = string.Format(
                        StringsVisuGenerated.ParameterStringOfMissingSourceVar_Error_Pattern, parameterStringSource.Key,
                        "ParameterStringOf");
                    _createArguments.VisuMessageManager.AddError(missingSourceVarMessage,
                        parameterStringSource.Value.SourcePosition);
                }
            }
        }

        private short CalculateSubElementCount(IVisualElem6 visualElem6, IElementCounter2 countUtils2)
        {
            // Plain elements count as 1. Elements with at least one nested element, and frames,
            // get the maximal count for the containing project and online application, cast to
            // short.
            if ((visualElem6.NestedElements != null && visualElem6.NestedElements.Length != 0) || visualElem6.IsFrame)
            {
                return (short)countUtils2.CalculateMaximalElementCountInElement(visualElem6,
                    _createArguments.VisuContainingProjectHandle, _createArguments.OnlineApplication);
            }
            return 1;
        }

        private IVisualObjectSearchAlgorithms2 SearchPathAlgorithms
        {
            get { return this.VisualizationData.SearchPathAlgorithms; }
        }

        private IElementErrorHandling ErrorHandling
        {
            get { return this.VisualizationData.ErrorHandling; }
        }

        private VisualizationData VisualizationData
        {
            // The cast assumes that the visualization instance's data object is this assembly's
            // VisualizationData; any other type throws InvalidCastException.
            get { return (VisualizationData)_createArguments.VisualizationInstance.VisualizationData; }
        }

        private IVisuStructPoint CalculateVisuSize(IGlobalContext globalContext)
        {
            short sx = 0;
            short sy = 0;
            if (_visualObject != null)
            {
                Size size = _visualObject.Size;
                // Width and height are cast to short, so sizes above 32767 wrap around.
                sx = (short)size.Width;
                sy = (short)size.Height;
            }
            return _createArguments.VisuAssemblyObjectFactory.CreateIVisuStructPoint(sx, sy, globalContext);
        }

        internal string CallerNamesapce
        {
            get { return _stCallerNamespace; }
            set { _stCallerNamespace = value; }
        }

        #endregion

        #region Public Implementation of IVisualisationIEC

        /// <summary>Changes a specified parameter of the visualization.</summary>
        /// <param name="dwFlags">Identification of parameter.</param>
        /// <param name="dwParam">Value of the parameter.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool SetVisuFlagsInternal(long dwFlags, long dwParam, IGlobalContext globalContext)
        {
            this.Initialize();
            // Only the full-repaint flag is handled: a nonzero parameter sets the background flag
            // that Paint hands to the draw functions, and zero clears it.
            if (dwFlags == this._globalContextAccess.GetVisuVfSetFullRRepaintValue())
            {
                this._bDrawBackground.value = ((dwParam != 0));
            }
            return false;
        }

        /// <summary>Calculates size of the visualization.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>An object, that defines a point.</returns>
        public IVisuStructPoint GetSize(IGlobalContext globalContext)
        {
            this.Initialize();
            return _visualizationSize;
        }

        /// <summary>Gets a list of contained Visual Elements (including elements that are registered via a
        /// memberlist).</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>List of IVisuElements.</returns>
        public IVisualElementIEC[] GetElementArray(ShortWrapper nElementCount, IGlobalContext globalContext)
        {
            this.Initialize();

            int nLen = _ElemArray.Length;
            // The count is written into the caller's wrapper as a short, and the array itself is
            // returned rather than a new one.
            nElementCount.value = (short)nLen;
            return _ElemArray;
        }

        /// <summary>Gets a list of unique Ids for each contained Visual Element</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>List of unique Ids.</returns>
        public short[] GetElementIdArray(ShortWrapper nElementCount, IGlobalContext globalContext)
        {
            this.Initialize();
            int nLen = _ElemIdArray.Length;

            nElementCount.value = (short)nLen;
            return _ElemIdArray;
        }

        /// <summary>Returns the object, that is responsible for compiling text lists</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>A <see cref="IVisuTextTranslator"/> object.</returns>
        public IVisuTextTranslator GetTranslator(IGlobalContext globalContext)
        {
            this.Initialize();
            IVisuTextTranslator translator = null;
            // The translator comes from the context passed in, not from the stored one; a context
            // without IVisuGlobalContextAccess yields null.
            if (globalContext is IVisuGlobalContextAccess)
            {
                translator = ((IVisuGlobalContextAccess)globalContext).GetDynamicTextTranslator();
            }

            return translator;
        }

        /// <summary>Returns the name of the visualization.</summary>
        /// <param name="bFullName">If true, the function will also return the namespace part of instance name.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>The name of the function block to which this visualization belongs to.</returns>
        public string GetName(bool bFullName, IGlobalContext globalContext)
        {
            string result = null;
            // The name comes from the object manager for the visual object's Guid in the
            // containing project.
            string name = ObjectManagerAccess.GetObjectToRead(this._createArguments.VisuContainingProjectHandle,
                this._createArguments.VisualObject).Name;
            string namespaceName = GetNamespace(globalContext);
            // Example: namespace "Lib" and name "Main" give "Lib.Main" for a full name; with an
            // empty namespace, or without a full name, the result is "Main".
            if (bFullName && namespaceName.Length > 0)
            {
                result = namespaceName + "." + name;
            }
            else
            {
                result = name;
            }
            return result;
        }

        /// <summary>
        /// Method to determine the namespace of the visualization.
        /// The visualization may be embedded by a complex element (e. g. the Matrix element) or alone
        /// </summary>
        /// <param name="globalContext">The global context, not used in this method</param>
        /// <returns>the namespace of the visu</returns>
        public string GetNamespace(IGlobalContext globalContext)
        {
            if (_stNamespace == null)
            {
                // The path is resolved once and cached, including the empty result, so later calls
                // skip the lookup.
                string stVisuPath = VisualizationData.SearchPathAlgorithms.GetVisualizationPathWithContext(
                    _createArguments.VisuContainingProjectHandle, _createArguments.VisualObject,
                    _createArguments.OnlineApplicationProjectHandle, _createArguments.OnlineApplication);
                Debug.Assert(stVisuPath != null);
                // Everything before the last dot is the namespace. Example: "App.Lib.Main" gives
                // "App.Lib"; a path without a dot gives an empty string.
                int lastPosOfDot = stVisuPath.LastIndexOf('.');
                if (lastPosOfDot >= 0)
                {
                    _stNamespace = stVisuPath.Substring(0, lastPosOfDot);
                }
                else
                {
                    _stNamespace = null;
                }
                if (_stNamespace == null)
                {
                    _stNamespace = String.Empty;
                }
            }
            return _stNamespace;
        }

        /// <summary>Returns the data that the visualization has stored internally.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>An internal data object.</returns>
        public IVisuStructClientData GetClientData(IGlobalContext globalContext)
        {
            Initialize();
            return null;
        }

        /// <summary>Can be used to store internal data in the visualization object.</summary>
        /// <param name="pClientData">An internal data object.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool SetClientData(IVisuStructClientData pClientData, IGlobalContext globalContext)
        {
            Initialize();
            // When no parent visualization was passed in yet, a null parent is recorded and static
            // state is set before the client data is distributed.
            if (this._bToInitialize)
            {
                Initialize(null, globalContext);
                SetStaticState(globalContext);
            }
            this._pCurrentClientData = pClientData;
            // The same client data object goes to every element, every input delegate and the
            // shared visualization data. Paint reads it from _pCurrentClientData for background
            // and deactivation drawing.
            for (int i = 0; i < this._ElemArray.Length; i++)
            {
                _ElemArray[i].SetClientData(pClientData, globalContext);
            }
            foreach (InputDelegate inputDelegate in _inputDelegates)
            {
                inputDelegate.CurrentClientData = pClientData;
            }
            this.VisualizationData.ClientData = pClientData;
            return false;
        }

        /// <summary>Determines whether a point is contained in the visualization.</summary>
        /// <param name="pt">The point</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>True if the point is contained in the visualization, False if not.</returns>
        public bool ContainsPoint(IVisuStructPoint pt, IGlobalContext globalContext)
        {
            this.Initialize();
            return false;
        }

        /// <summary>Causes the visualization to redraw itself.</summary>
        /// <param name="dwFlags">Specifies the type of redrawing.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>   
        public bool Paint(long dwFlags, IGlobalContext globalContext)
        {

            try
            {
                // The current-visualization and filter settings are undone in the finally block
                // even if an element throws outside its own handler.
                _createArguments.VisuMessageManager.SetCurrentVisualization(this);
                _createArguments.VisuMessageManager.Filter = true;
                Initialize();

                short sxBmp = 0;
                short syBmp = 0;

                // These defaults apply when the visual object is missing or its element list lacks
                // background settings.
                long dwFlag = this._globalContextAccess.GetVisuDbfFixedValue();
                long dwColor = 0xFFFFFF;

                string stBitmapId = String.Empty;

                // Falls das unterliegende Objekt eine Background-Eigenschaft hat !
                if (_visualObject != null && _visualObject.VisualElemList is IVisualElemList3)
                {
                    IBackgroundSettings background = ((IVisualElemList3)this._visualObject.VisualElemList).Background;

                    int iNormalBackgroundColor = background.BackgroundColor;
                    var bgSettings2 = background as IBackgroundSettings2;
                    // A named background color is mapped through the active style; otherwise the
                    // raw color integer is used.
                    if (bgSettings2 != null && bgSettings2.NamedBackgroundColor != null &&
                        NamedColorHelper.IsNamedColor(bgSettings2.NamedBackgroundColor))
                    {
                        IVisualizationStyle activeStyle = Utilities.GetStyleIfAvailable(_createArguments);
                        LongWrapper dwMappedColor = new LongWrapper();
                        dwColor = activeStyle.GetColor(bgSettings2.NamedBackgroundColor.GetCanonicalName(), (long)iNormalBackgroundColor, dwMappedColor, globalContext);
                    }
                    else
                    {
                        // The cast through uint keeps the 32 bits of the stored color as a
                        // non-negative value. Example: -1 becomes 4294967295.
                        dwColor = (uint)iNormalBackgroundColor;
                    }

                    if (background.UseBackgroundBitmap)
                    {
                        stBitmapId = background.BackgroundBitmapId;
                    }

                    // The bitmap size only feeds the background point; it stays 0,0 when no bitmap
                    // is set, no image pool is found or the image is missing.
                    if (!String.IsNullOrEmpty(stBitmapId))
                    {
                        IMetaObject metaObject = _visualObject.MetaObject;
                        IImagePoolObject imagePoolObject = GetImagePoolFromId(stBitmapId, metaObject.ProjectHandle,
                            metaObject.ObjectGuid);
                        if (imagePoolObject != null)
                        {
                            string stImageName = stBitmapId;
                            // The image pool is searched with the full id, but the image is looked
                            // up by its last dotted part. Example: "Pool.Sub.Logo" looks up
                            // "Logo".
                            if (stBitmapId.Contains("."))
                            {
                                string[] astImageName = stBitmapId.Split('.');
                                stImageName = astImageName[astImageName.Length - 1];
                            }
                            Image image = imagePoolObject.GetImageFromID(stImageName);
                            if (image != null)
                            {
                                sxBmp = (short)image.Width;
                                syBmp = (short)image.Height;
                            }
                        }
                    }
                    // With the background color switched off, the no-background-color flag is
                    // added to the fixed draw flag.
                    if (!background.UseBackgroundColor)
                    {
                        dwFlag |= this._globalContextAccess.GetVisuDbfNoBgColorValue();
                    }
                }

                IVisuStructPoint ptBackground = this._createArguments.VisuAssemblyObjectFactory.CreateIVisuStructPoint(sxBmp, syBmp, globalContext);

                long paintBackgroundFlag = (long)this._createArguments.EnumValueLookup.GetEnumValue("VisuEnumPaintFlags", "Background");
                // The background is drawn only when the caller's paint flags contain the flag that
                // the enum lookup returns for Background.
                if ((dwFlags & paintBackgroundFlag) != 0)
                {
                    bool drawStatic = _parentVisu == null;//only draw static elements at top level, because each element has to handle it's parents' statics itself.
                    // The newest proxy interface is tried first, then IVisuGlobalContextProxy4,
                    // then the base proxy; the base call takes no static-drawing argument.
                    var visuGlobalContextProxy7 = _globalContextProxy as IVisuGlobalContextProxy7;

                    if (visuGlobalContextProxy7 != null)
                    {
                        visuGlobalContextProxy7.Visu_FctDrawBackgroundAndStaticElements2Converted(_pCurrentClientData,
                                                                                 _bDrawBackground, this, stBitmapId,
                                                                                 ptBackground, dwFlag, dwColor, dwFlags, drawStatic, globalContext);
                    }
                    else
                    {
                        var visuGlobalContextProxy4 = _globalContextProxy as IVisuGlobalContextProxy4;

                        if (visuGlobalContextProxy4 == null)
                        {
                            _globalContextProxy.Visu_FctHandleVisuDrawBackground(_pCurrentClientData,
                                                                                 this, stBitmapId,
                                                                                 ptBackground, dwFlag, dwColor,
                                                                                 _bDrawBackground, globalContext);
                        }
                        else
                        {
                            visuGlobalContextProxy4.Visu_FctHandleVisuDrawBackground2(_pCurrentClientData,
                                                                                      this, stBitmapId,
                                                                                      ptBackground, dwFlag, dwColor,
                                                                                      _bDrawBackground,
                                                                                      drawStatic, globalContext);
                        }
                    }
                }
                // Without IVisuGlobalContextProxy5 no element is treated as deactivated, and all
                // of them are painted with their normal look.
                var globalContextProxy5 = _globalContextProxy as IVisuGlobalContextProxy5;
                // Next for each element in the Visualization repaint the Elements
                for (int i = 0; i < this._ElemArray.Length; i++)
                {
                    try
                    {
                        // Elements flagged in _ElemToPaintArray as false are skipped.
                        if (!this._ElemToPaintArray[i])
                            continue;
                        bool bDeactivated = false;
                        // For a deactivated element the deactivated look is switched on for its
                        // paint call only and switched off again afterwards.
                        if (globalContextProxy5 != null)
                        {
                            bDeactivated = globalContextProxy5.VisuFctIsDeactivated(_ElemArray[i], globalContext);
                            if (bDeactivated)
                            {
                                globalContextProxy5.VisuFctSetElementLookDeactive(_pCurrentClientData, true, globalContext);
                            }
                        }

                        _ElemArray[i].Paint(dwFlags, globalContext);

                        if (bDeactivated)
                        {
                            globalContextProxy5.VisuFctSetElementLookDeactive(_pCurrentClientData, false, globalContext);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing element is reported by index, and painting goes on with the
                        // next element.
                        HandleException(i, e);
                    }
                }
            }
            finally
            {
                _createArguments.VisuMessageManager.Filter = false;
                _createArguments.VisuMessageManager.RemoveCurrentVisualization();
            }
            return false;
        }

        private void HandleException(int i, Exception ex) {
            // The source position and hint are taken from the visual object's element list at the
            // same index, and only when the index is inside that list.
            IVisualSourcePosition2 srcPos = APEnvironment.CreateVisualSourcePosition();
            IVisualElemList elemList = _visualObject?.VisualElemList;
            string hint = String.Empty;
            // Elements named "Table" add a hint to the report; others report with an empty hint.
            if(elemList!= null && i < elemList.Count) {
                IVisualElem6 visuElem = (IVisualElem6)elemList[i];
                srcPos.SetElementNumber((short)visuElem.Id);
                if(visuElem.ElementName.Equals("Table"))
                {
                    hint = StringsVisuGenerated.HintReconfigureDataArray;
                }
            }
            _exceptionHandler.HandleException(_ElemArray[i], ex, srcPos.Position, hint);
        }

        /// <summary>Gets several properties of a font.</summary>
        /// <param name="font">The font</param>
        /// <param name="dwOptAlignment">Specifies the alignment of the placed text</param>
        /// <param name="dwFlags">Specifies additional properties</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool GetTextProperties(IVisuStructFont font, LongWrapper dwOptAlignment, LongWrapper dwFlags,
                                      IGlobalContext globalContext)
        {
            this.Initialize();
            return false;
        }

        /// <summary>Returns the bounding rectangle of a visualization (used for e.g. invalidating a window).</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>The bounding rectangle.</returns>
        public IVisuStructSimpleRectangle GetSurroundingRect(IGlobalContext globalContext)
        {
            this.Initialize();
            IVisuStructPoint ptZero = this._createArguments.VisuAssemblyObjectFactory.CreateIVisuStructPoint(0, 0, globalContext);
            IVisuStructSimpleRectangle rectCur = this._createArguments.VisuAssemblyObjectFactory.CreateIVisuStructSimpleRectangle(ptZero, ptZero, globalContext);

            if (globalContext is IVisuGlobalContextProxy3)
            {
                rectCur = ((IVisuGlobalContextProxy3)globalContext).VisuFctCalculateSurroundingSimpleRectOfElemArray(
                    this._ElemArray, (short)_ElemArray.Length, globalContext);
            }
            return rectCur;
        }

        /// <summary>Gets several informations about this instance.</summary>
        /// <param name="pData">Pointer to Structure <see cref="IVisu_StructElementInfo"/>.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>Status code.</returns>
        public virtual short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
        {
            // Requests that match none of the branches below return the service-unknown value.
            short result = this._globalContextAccess.GetVisuEleminfoServiceUnknownValue();
            short visuItemRequest = pData.Get_irequestedinfo();

            // Maximal-subelement-count and set-frame-path requests are answered without building
            // the element instances.
            if (visuItemRequest != this._globalContextAccess.GetVisuEleminfoMaxSubelementCountValue() && visuItemRequest != this._globalContextAccess.GetVisuEleminfoSetFramePathValue())
            {
                this.Initialize();
            }

            var globalContextAccess6 = this._globalContextAccess as IVisuGlobalContextAccess6;

            if (visuItemRequest == this._globalContextAccess.GetVisuEleminfoMaxSubelementCountValue())
            {
                result = ElementInfoMaxSubelementCountValue(pData);
            }
            else if (visuItemRequest == this._globalContextAccess.GetVisuEleminfoSetFramePathValue())
            {
            }
            else if (visuItemRequest == this._globalContextAccess.GetVisuEleminfoVisuVisibilityValue())
            {
                ElementInfoVisuVisibilityValue(pData, globalContext);
            }
            else if (globalContextAccess6 != null && visuItemRequest == globalContextAccess6.GetVisuEleminfoVisuSizeAlgorithmVersionValue())
            {
                // Visual objects without IVisualObject8 report algorithm version 0.
                int algoVersion = (_visualObject as IVisualObject8)?.EffectiveVisuSizeAlgorithmVersion ?? 0;
                pData.Set_dwparam1(algoVersion);
                result = _globalContextAccess.GetVisuEleminfoServiceHandledOkValue();
            }
            return result;
        }

        private void ElementInfoVisuVisibilityValue(IVisu_StructElementInfo pData, IGlobalContext globalContext)
        {
            long flags = pData.Get_dwparam1();
            // Parameter values 1 and 3 activate; every other value, for example 0 or 2,
            // deactivates.
            bool activate = flags == 1 || flags == 3;
            if (activate)
            {
                ElementInfoVisuVisibilityValueActivate();
            }
            else
            {
                ElementInfoVisuVisibilityValueDeactivate();
            }
            ((OnlineManager)_createArguments.VisuOnlineManager).OnVisuVisibilityChanged(this, activate, _globalContextAccess);
            // For recursive requests the same request is passed to each entry of _ElemArray and
            // then to each element of the flattened array.
            if (pData.Get_brecursive())
            {
                for (int i = 0; i < _ElemArray.Length; i++)
                {
                    _ElemArray[i].ElementInfo(pData, globalContext);
                }
                PELTELOR.ElreVia.VisuGenerated.VisualElement.VisualElement[] visutos = _hierarchicalVisualElementHelper.RetrieveFlatVisualElementArray(_hierarchicalVisualElements);
                for (int i = 0, visutosLength = visutos.Length; i < visutosLength; i++)
                {
                    visutos[i].VisualElementIEC.ElementInfo(pData, globalContext);
                }
            }
        }

        private void ElementInfoVisuVisibilityValueDeactivate()
        {
            // Suspends monitoring for all update assignments, then for the input variables of each
            // input delegate, then for the parameters object if it exists.
            foreach (UpdateAssignments updateAssignements in _updateAssignments)
            {
                foreach (IUpdateAssignment a in updateAssignements.Assignments)
                {
                    if (a is VariableWithConversionUpdateAssignment)
                    {
                        ((VariableWithConversionUpdateAssignment)a).SuspendMonitoring();
                    }
                    else if (a is UpdateAssignment)
                    {
                        ((UpdateAssignment)a).VisuOnlineExpression.Suspend();
                    }
                }
            }

            // The cast requires every input delegate's input variables to be an InputVariables
            // instance.
            foreach (InputDelegate inputDelegate in _inputDelegates)
            {
                ((InputVariables)inputDelegate.InputVariables).Suspend(this,
                    _createArguments.VisualizationInstance.VisualizationData);
            }


            if (_visualisationParameters != null)
            {
                _visualisationParameters.SuspendMonitoring();
            }
        }

        private void ElementInfoVisuVisibilityValueActivate()
        {
            int i = 0; // Laufindex für Fehlertoleranz bei fehlenden Variablen
            // Resumes the same three groups that the deactivation pass suspends, and also records
            // per element whether all plain update assignments resumed.
            foreach (UpdateAssignments updateAssignements in _updateAssignments)
            {
                bool clean = true;
                foreach (IUpdateAssignment a in updateAssignements.Assignments)
                {
                    if (a is VariableWithConversionUpdateAssignment)
                    {
                        bool variableOk = true;
                        ((VariableWithConversionUpdateAssignment)a).ResumeMonitoring();
                        clean &= variableOk;
                    }
                    else if (a is UpdateAssignment)
                    {
                        clean &= ((UpdateAssignment)a).VisuOnlineExpression.Resume();
                    }
                }
                // The element at the same index in _updateAssignable gets error state 0 when its
                // assignments resumed, and the nonzero code otherwise.
                _updateAssignable[i].SetErrorState(clean ? 0 : 0x40000000);
                i++;
            }
            foreach (InputDelegate inputDelegate in _inputDelegates)
            {
                ((InputVariables)inputDelegate.InputVariables).Resume(this,
                    _createArguments.VisualizationInstance.VisualizationData);
            }
            if (_visualisationParameters != null)
            {
                _visualisationParameters.ResumeMonitoring();
            }
        }

        private short ElementInfoMaxSubelementCountValue(IVisu_StructElementInfo pData)
        {
            int elementCount;
            // The cached count is used when the wrapper offers IVisualObjectWrapper2; otherwise
            // the count is computed from the search algorithms alone.
            var visualObjectWrapper2 = _visualObjectWrapper as IVisualObjectWrapper2;
            if (visualObjectWrapper2 != null)
            {
                elementCount =
                    visualObjectWrapper2.GetElementCount(SearchPathAlgorithms, VisualizationData.ElementCountCache);
            }
            else
            {
                elementCount = _visualObjectWrapper.GetElementCount(SearchPathAlgorithms);
            }
            
            pData.Set_dwparam1(elementCount);
            return _globalContextAccess.GetVisuEleminfoServiceHandledOkValue();
        }

        /// <summary>
        /// Perform any finalizations required before destruction of the visualization.
        /// </summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool Destruct(IGlobalContext globalContext)
        {
            Initialize();
            return false;
        }

        /// <summary>Perform whatever Update processing the visualization needs.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool Update(IGlobalContext globalContext)
        {
            try
            {
                _createArguments.VisuMessageManager.SetCurrentVisualization(this);
                _createArguments.VisuMessageManager.Filter = true;
                Initialize();

                // The cast requires the online manager from the create arguments to be this
                // assembly's OnlineManager.
                OnlineManager onlineManager = (OnlineManager)_createArguments.VisuOnlineManager;

                IEnumerable<IVisuOnlineVariable> variables = null;
                Hashtable assignmentResult = null;

                for (int i = 0; i < _updateAssignments.Length; i++)
                {
                    long updateErrorCode;
                    // Values are evaluated and pushed into the element at the same index before
                    // array assignments are handled for it.
                    assignmentResult = AssignmentTools.Instance.GetAssignments(_updateAssignments[i].Assignments, _createArguments.GlobalContext, ErrorHandling, out updateErrorCode);

                    _updateAssignable[i].SetValuesGeneric(assignmentResult);

                    AssignmentTools.Instance.HandleArrayAssignments(_updateAssignments[i].Assignments, _createArguments.GlobalContext, ErrorHandling, out updateErrorCode);

                    // Each online variable of the element is checked. A variable whose state is
                    // not OK sets the code from its creation exception, or from the monitoring
                    // state when there is none, so the last such variable decides the code.
                    variables = onlineManager.GetVariables(_updateAssignable[i]);

                    if (variables != null)
                    {
                        foreach (IVisuOnlineVariable variable in variables)
                        {
                            long variableRetrieveErrorCode = 0;
                            try
                            {
                                // An exception while reading the state is reported and registered.
                                // Its code is used only when no other code has been set.
                                VarRefState varRefState = variable.GetState(globalContext);
                                if (varRefState != VarRefState.OK)
                                {
                                    OnlineVariable ov = variable as OnlineVariable;
                                    if (ov != null && ov.CreationException != null)
                                    {
                                        updateErrorCode = ErrorHandling.RegisterException(ov.CreationException);
                                    }
                                    else
                                    {
                                        updateErrorCode = ElementErrorCodes.GetMonitoringErrorCode(varRefState);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _exceptionHandler.HandleException(ex);
                                variableRetrieveErrorCode = ErrorHandling.RegisterException(ex);
                            }
                            if (updateErrorCode == 0 && variableRetrieveErrorCode != 0)
                            {
                                updateErrorCode = variableRetrieveErrorCode;
                            }
                        }
                    }

                    _updateAssignable[i].SetErrorState(updateErrorCode);
                    // Elements without configured input were stored in the tooltip table by
                    // CreateInstances. While they are in error, the input object is pushed under
                    // the same key that CreateInstances uses for elements with configured input.
                    if (updateErrorCode != 0 && _htErrorTooltipInputHandler.ContainsKey(_updateAssignable[i]))
                    {
                        assignmentResult = new Hashtable();
                        assignmentResult.Add(9223372036854775793L,
                            _htErrorTooltipInputHandler[_updateAssignable[i]]);
                        _updateAssignable[i].SetValuesGeneric(assignmentResult);
                    }
                }

                //now update input handling with bad Online Variable References
                foreach (InputDelegate inputDelegate in _inputDelegates)
                {
                    // Elements whose input variables have bad references get their error state set
                    // here, after the update assignment pass.
                    InputVariables inputVariables = (InputVariables)inputDelegate.InputVariables;
                    ICollection<KeyValuePair<IVisualElementIEC, long>> inputUpdateErrors =
                        inputVariables.DetermineBadOnlineVarRefs(ErrorHandling);
                    foreach (KeyValuePair<IVisualElementIEC, long> inputUpdateError in inputUpdateErrors)
                    {
                        ((IVisualElementIECGenericAccess)inputUpdateError.Key ).SetErrorState(inputUpdateError.Value);
                    }
                }

                // Each element then updates itself. A missing referenced visualization becomes an
                // error state on the element rather than a report; other failures are reported by
                // index.
                for (int i = 0; i < _ElemArray.Length; i++)
                {
                    try
                    {
                        _ElemArray[i].Update(globalContext);
                    }
                    catch (ReferencedVisualizationNotFoundException ex)
                    {
                        // Only elements implementing the generic access interface can carry the
                        // error state; others ignore that exception.
                        if (_ElemArray[i] is IVisualElementIECGenericAccess)
                        {
                            ((IVisualElementIECGenericAccess)_ElemArray[i]).SetErrorState(ErrorHandling.RegisterException(ex));
                        }
                    }
                    catch (Exception e)
                    {
                        HandleException(i, e);
                    }
                }
            }
            finally
            {
                _createArguments.VisuMessageManager.Filter = false;
                _createArguments.VisuMessageManager.RemoveCurrentVisualization();
            }
            return false;
        }

        /// <summary>
        /// Pass the parent visualization to this instance.
        /// </summary>
        /// <param name="parentVisu">The parent visualization</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
        {
            // A non-null parent makes Paint skip static drawing and makes Initialize skip the
            // frame path setup.
            this._parentVisu = parentVisu;
            this._bToInitialize = false;
            return false;
        }

        /// <summary>Returns the text that is to be displayed by a Label element in Online Mode.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>A WSTRING (represented as an array of chars)</returns>
        public char[] GetText(IGlobalContext globalContext)
        {
            this.Initialize();
            return null;
        }

        /// <summary>Allows the visualization to retrieve static information.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool SetStaticState(IGlobalContext globalContext)
        {
            return false;
        }

        /// <summary>Provides the rectangles where the element (or any its child elements) to be updated.</summary>
        /// <param name="elemIndex">A one based index of child elemtent. The index counts all child elements including
        /// nested ones like the Tab element.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool GetUpdateRects(short elemIndex, IGlobalContext globalContext)
        {
            Initialize();

            // An excluded visualization adds an error and throws before any element is asked for
            // its update rectangles.
            if (_bIsExcludedFromBuild)
            {
                string message =
                    string.Format(StringsVisuGenerated.VisuIsExcludedFromBuild_Error,
                        _visualObject.MetaObject.Name);
                _createArguments.VisuMessageManager.AddError(message, 0);
                throw new VisualizationExcludedFromBuildException();
            }

            try
            {
                _createArguments.VisuMessageManager.SetCurrentVisualization(this);
                _createArguments.VisuMessageManager.Filter = true;
                // The one-based index advances by each element's sub-element count. Example: start
                // 1 with counts 1, 5 and 1 gives the indices 1, 2 and 7.
                short alternativeElementIndex = elemIndex;
                Debug.Assert(_ElemArray.Length == _hierarchicalVisualElements.Length);
                for (short i = 0; i < this._ElemArray.Length; i++)
                {
                    try
                    {
                        Debug.Assert(_ElemArray[i] == _hierarchicalVisualElements[i].VisualElementIEC);
                        _ElemArray[i].GetUpdateRects(alternativeElementIndex, globalContext);
                        // The index is advanced only after a successful call; when an element
                        // throws, the next element gets the same index.
                        alternativeElementIndex += _hierarchicalVisualElements[i].SubElementCount;
                    }
                    catch (Exception ex)
                    {
                        // The excluded-from-build exception passes through to the caller, while
                        // any other failure is reported for that element and the loop goes on.
                        if (!(ex is VisualizationExcludedFromBuildException))
                            _exceptionHandler.HandleException(_hierarchicalVisualElements[i], ex);
                        else
                            throw ex;
                    }
                }
            }
            finally
            {
                _createArguments.VisuMessageManager.Filter = false;
                _createArguments.VisuMessageManager.RemoveCurrentVisualization();
            }
            return false;
        }

        /// <summary>Returns the text for ToolTipText.</summary>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        /// <returns>A WSTRING (represented as an array of chars)</returns>
        public char[] GetTooltip(IGlobalContext globalContext)
        {
            this.Initialize();
            return null;
        }

        /// <summary>Changes the visualization state based on user interaction, such as keyboard or mouse commands.</summary>
        /// <param name="pEvent">See <see cref="IVisuStructEvent"/> for additional information on event types.</param>
        /// <param name="globalContext">A <see cref="IGlobalContext"/> object.</param>
        public bool HandleInput(IVisuStructEvent pEvent, IGlobalContext globalContext)
        {
            Initialize();
            // Elements are offered the event in reverse paint order, and the loop stops at the
            // first element that handles it. With no elements, false is returned.
            int i = this._ElemArray.Length - 1;
            bool bInputHandled = false;

            try
            {
                _createArguments.VisuMessageManager.SetCurrentVisualization(this);

                // Message filtering is not switched on here; only the current visualization is set
                // and removed.
                while (!bInputHandled && i >= 0)
                {
                    bInputHandled = _ElemArray[i].HandleInput(pEvent, globalContext);
                    if (!bInputHandled)
                    {
                        i--;
                    }
                }
            }
            finally
            {
                _createArguments.VisuMessageManager.RemoveCurrentVisualization();
            }
            return bInputHandled;
        }

        /// <summary>
        /// Gets the <see cref="IImagePoolObject"/> belonging to the id passed
        /// </summary>
        /// <param name="stBmpId">the id of the bitmap to look for</param>
        /// <returns>null if nothing found otherwise <see cref="IImagePoolObject"/></returns>
        private IImagePoolObject GetImagePoolFromId(string stBmpId, int iProjHandleSearching, Guid gdObjSearching)
        {
            IImagePoolSearcher imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
            // The search starts from the given project and object Guid, with the searcher's
            // boolean option passed as false.
            imagePoolSearcher.Initialize(iProjHandleSearching, gdObjSearching, false);
            return imagePoolSearcher.SearchForImagePool(stBmpId);
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // The empty using block disposes the shared visualization data object at once; a null
            // value is skipped by the using statement.
            using (this.VisualizationData)
            {
            }
            // Removing the input delegates drops their references, but the element arrays and
            // assignments stay in place.
            this._inputDelegates.Clear();
        }
        #endregion

        #region Frame access

        public IFrameElementBase FindFrameInstance(Guid elementIdentification)
        {
            IFrameElementBase result = null;
            PELTELOR.ElreVia.VisuGenerated.VisualElement.VisualElement[] visutos = this._hierarchicalVisualElementHelper.RetrieveFlatVisualElementArray(_hierarchicalVisualElements);
            // The flattened array is built again for each call; a null or empty result returns
            // null.
            if (visutos != null && visutos.Length != 0)
            {
                bool bFrameInstanceFound = false;
                int count = 0;
                while (!bFrameInstanceFound && count < visutos.Length)
                {
                    // The search stops at the first element whose identification matches. If that
                    // element is not a frame, null is returned, even if a later element matches.
                    if (visutos[count].VisualElem.Identification.Equals(elementIdentification))
                    {
                        bFrameInstanceFound = true;
                        if (visutos[count].VisualElementIEC is IFrameElementBase)
                        {
                            result = (IFrameElementBase)visutos[count].VisualElementIEC;
                        }
                    }
                    else
                    {
                        count++;
                    }
                }
            }
            return result;
        }
        #endregion

        #region IVisualisationParameters Implementation parts

        /// <summary>
        /// This property returns the object, that manages the resolving of expressions.
        /// The current elementtype gets by it's identification. If there is no frame element the
        /// root visu object gets.
        /// </summary>
        public IVisualisationParameters3 VisualisationParameters
        {
            get
            {
                // Created once on first access: it is initialized with the message manager and the
                // shared visualization data, then its assignments are checked against the visual
                // object and the online application.
                if (_visualisationParameters == null)
                {
                    _visualisationParameters = APEnvironment.CreateVisualisationParameters();
                    _visualisationParameters.Initialize(_createArguments.VisuMessageManager, this.VisualizationData);
                    if (_visualObject == null)
                    {
                        _visualObject = _visualObjectWrapper.VisualObject;
                    }
                    _visualisationParameters.CheckAssignments(
                        _visualObject,
                        _createArguments.OnlineApplicationProjectHandle,
                        _createArguments.OnlineApplication,
                        ValidVariablesRequest
                        );
                }
                return _visualisationParameters;
            }
        }

        /// <summary>
        /// This property sets the object, that manages the resolving of expressions.
        /// </summary>
        public IVisualisationParameters FrameParameters
        {
            set
            {
                // The given object must implement IVisualisationParameters3 or the cast throws. It
                // replaces any existing parameters and is checked against the visual object right
                // away.
                this._visualisationParameters = (IVisualisationParameters3)value;

                if (_visualObject == null)
                {
                    this._visualObject = this._visualObjectWrapper.VisualObject;
                }
                this._visualisationParameters.CheckAssignments(
                    _visualObject,
                    _createArguments.OnlineApplicationProjectHandle,
                    _createArguments.OnlineApplication,
                    ValidVariablesRequest
                    );
            }
        }

        /// <summary>
        /// This method is obsolete. It is private within VisualisationIec now.
        /// </summary>
        public string ResolveParameters(string stExpression)
        {
            throw new InvalidOperationException("Method ResolveParameters(string) is no longer supported");
        }

        /// <summary>
        /// This method is obsolete. It is private within VisualisationIec now.
        /// </summary>
        public string ResolveParameters(string stExpression, out VisualisationParameterType parameterType)
        {
            throw new InvalidOperationException("Method ResolveParameters(string, out VisualisationParameterType) is no longer supported");
        }

        /// <summary>
        /// This method is obsolete. It is private within VisualisationIec now.
        /// </summary>
        public IVisualisationParameters ResolveParameters(IVisualisationParameters parameters)
        {
            throw new InvalidOperationException("Method ResolveParameters(IVisualisationParameters) is no longer supported");
        }

        /// <summary>
        /// This method is obsolete. Espcially it is not allowed to call this method.
        /// Use GetVarRef(IOnlineVarRefCreateArguments)
        /// </summary>
        public IOnlineVarRef GetVarRef(string stVariableName)
        {
            throw new InvalidOperationException("Method GetVarRef(string) is no longer supported");
        }

        /// <summary>
        /// This method is obsolete. It throws an <see cref="InvalidOperationException"/>.
        /// </summary>
        public IVisuOnlineVariable GetVariable(string stVariableName)
        {
            throw new InvalidOperationException("Method GetVariable(string) is no longer supported");
        }

        /// <summary>
        /// This method is part of the IVisualisationParameters3 interface.
        /// It resolves the starting expression by determining the correct <see cref="IVisualisationParameters2"/>
        /// interface. Let's say a local variable is found, so it calls the resolve parameter method of this interface.
        /// It is this interface, that tries to resolve the complete expression and to return a 
        /// <see cref="IOnlineVarRefCreateArguments"/> object.
        /// </summary>
        /// <param name="expression"><see cref="IOnlineVarRefCreateArguments"/></param>
        /// <param name="parameterType"> VisualisationParameterType</param>
        /// <returns>The resolved part of the expression</returns>
        public IOnlineVarRefCreateArguments ResolveParameters(IOnlineVarRefCreateArguments expression, out VisualisationParameterType parameterType)
        {
            // The expression is qualified with this visualization's namespace before it is
            // resolved, and the property creates the parameters object if none exists yet.
            expression = QualifyWithNamespaceIfNeeded(expression);
            return VisualisationParameters.ResolveParameters(expression, _createArguments.OnlineApplicationProjectHandle,
                _createArguments.OnlineApplication, _visualObject, out parameterType, _createArguments.GlobalContext);
        }

        /// <summary>
        /// Convenience method to resolve an expression without out-parameter
        /// If no visualization parameters are found, this method returns the 
        /// parameter given.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns>The resolved <see cref="IOnlineVarRefCreateArguments"/></returns>
        public IOnlineVarRefCreateArguments ResolveParameters(IOnlineVarRefCreateArguments expression)
        {
            expression = QualifyWithNamespaceIfNeeded(expression);
            VisualisationParameterType parameterType = VisualisationParameterType.Unknown;
            return ResolveParameters(expression, out parameterType);
        }

        /// <summary>
        /// This method initializes the parameters for a new visualisation available
        /// </summary>
        /// <param name="parameters">The parameters for the initialisation </param>
        /// <param name="child">The inherited visu</param>
        /// <returns>The parameters for the initialiasation</returns>
        public IVisualisationParameters ResolveParameters(IVisualisationParameters parameters, IVisualisationIEC child)
        {
            // The child must be a VisualisationIec, because its wrapper is read directly to get
            // the child's visual object.
            IVisualObjectWrapper visualObjectWrapper = ((VisualisationIec)child)._visualObjectWrapper;
            //If the child belongs to the parent the local variables of the frame are visible. (The frame
            //and the parent is defined by the first parameter).
            //If the child doesn't belong to the parent a compiler error must have occured, the local variables
            //wouldn't be visible and the call will be null.
            return VisualisationParameters.ResolveParameters(_visualObject,
                visualObjectWrapper.VisualObject, parameters);
        }

        /// <summary>
        /// This method is REQUIRED by IVisualisationParameters! It returns the visual object of this visualization.
        /// </summary>
        /// <returns>null if the visual object has not been retrieved or an error has occured while wrapping the visualization.</returns>
        public IVisualObject GetVisualObject()
        {
            return _visualObject;
        }

        public IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments variableName)
        {
            // Reads the field rather than the property, so the parameters object must already
            // exist, created by the property, FrameParameters or DetermineVisualizationParameters.
            return ((IOnlineVarRefProvider2)_visualisationParameters).GetVarRef(variableName);
        }

        public IOnlineVarRefCreateArgumentsFactory GetFactory()
        {
            // The factory comes from the shared visualization data, so every instance using that
            // data gets the same source.
            return this.VisualizationData.GetOnlineVarRefCreateArgumentsFactory();
        }
        #endregion

        #region Instance creation

        private bool HasConfiguredInputByInputConfiguration(IInputConfiguration config)
        {
            bool hasConfigInput = false;

            // A null configuration counts as no configured input. Otherwise any complex input, or
            // any input event with at least one action, counts.
            if (config != null)
            {
                if (config.ComplexInputs.Length > 0)
                    hasConfigInput = true;
                else
                {
                    foreach (IInputEvent inputEvent in config.InputEvents)
                    {
                        if (inputEvent.Actions.Length > 0)
                        {
                            hasConfigInput = true;
                            break;
                        }
                    }
                }
            }

            return hasConfigInput;
        }

        public IInputDelegate CreateInstances(IVisualisationElement[] allVisualElements,
            ITypeNodeCollector typeNodeCollector, IInputVariablesChecker inputVariablesChecker,
            IVariablePreprocessor variablePreprocessor, IGlobalContext globalContext)
        {
            // The tooltip table is rebuilt on each call; Update later reads it to attach input
            // handling to elements that are in error.
            _htErrorTooltipInputHandler.Clear();

            // One input object is shared by all elements of this call, and it is linked to the new
            // input delegate.
            IVisuFbInputBase2 FbInput = this._createArguments.VisuAssemblyObjectFactory.CreateIVisuFbInputBase2(_globalContextAccess);
            // Reads the element list of _visualObject, so a visual object is required; Initialize
            // calls this only in its branch where one exists.
            InputDelegate inputDelegate = new InputDelegate(this._createArguments, this._visualObject.VisualElemList, allVisualElements,
                this, inputVariablesChecker.RegisterInputVariables(allVisualElements, variablePreprocessor),
                (ITypeNodeCollector2)typeNodeCollector, this._visualisationFactory
                );

            FbInput.SetInputDelegate(inputDelegate, _globalContextAccess);
            // The delegate is added to the list used by SetClientData, Update, the visibility
            // passes and Dispose.
            this._inputDelegates.Add(inputDelegate);

            IVisualElementIECGenericAccess element = null;
            IVisualElem5 visualElem5 = null;
            IVisualElemMemberList memberList = null;
            Hashtable htMemberData = null;

            for (int i = 0; i < allVisualElements.Length; i++)
            {
                // Only elements whose source implements IVisualElem5 get animation, multiple-usage
                // and input setup; the others are left untouched.
                if (allVisualElements[i].VisualElem is IVisualElem5)
                {
                    visualElem5 = (IVisualElem5)allVisualElements[i].VisualElem;
                    if (visualElem5 is IVisualElem10)
                    {
                        memberList = ((IVisualElem10)visualElem5).GetMemberList(_createArguments, _visualObject);
                    }
                    else
                    {
                        memberList = visualElem5.MemberList;
                    }


                    element = (IVisualElementIECGenericAccess)allVisualElements[i].VisualElementIEC;
                    htMemberData = new Hashtable();

                    // Each member id maps to the global context access in htMemberData, apart from
                    // empty strings and the two excluded ids below.
                    for (int j = 0, count = memberList.Count; j < count; j++)
                    {
                        IVisualElemMember member = memberList.GetVisualElemMember(j);
                        if (member.Value != null && member.Value is string)
                        {
                            //empty strings are not supported
                            string valueAsString = (string)member.Value;
                            if ((valueAsString).Length == 0)
                                continue;
                        }
                        if (member.Value != null && member.Value is ITextListEnumerationInfo)
                        {
                            // there are two text list enumeration info classes, one for the button and one for the table element.
                            // that classes are now implement different interfaces ( ITextListEnumerationInfo and ITextListEnumerationInfo2 ).
                            // e.g. for the button element we first generate the simple GlobalVariable.e_MyEnumeration. It always successful because
                            // MyEnumeration is defined in GlobalVariables. but enums for the table element are defined in the table element itself.
                            // e.g. GlobalVariables.MyTableElementEnumeration.
                            // In that case, the GlobalVariables.MyTableElementEnumeration doesnt exist after the first try. But near to this there are
                            // many other failing table elements in the visu and therfore after completly try and fail of all elements the TextList
                            // should exist. Now patch the tabledescription of the element and set a dynamic text.

                            // gets the element's description tree
                            ITypeNodeTree tnt = visualElem5.DescriptionTree;
                            // is that the table element TextList ?
                            bool bRedoGenerateTextListAccess = true;
                            if (member.Value is ITextListEnumerationInfo2)
                            {
                                ITextListEnumerationInfo2 comboBox = (ITextListEnumerationInfo2)member.Value;
                                if (comboBox.IsForTableElement)
                                {
                                    bRedoGenerateTextListAccess = false;
                                    // For table elements, the node carrying the table text
                                    // attribute gets the text list name, and its CRC id is added
                                    // to the member data.
                                    ITypeNode node = GetOtherNodeByAttribute(tnt,
                                        "VisuElemsWinControlsVisuTableElementsTextChanges");
                                    if (node != null && node is IBasicTypeNode)
                                    {
                                        IBasicTypeNode textListName = (IBasicTypeNode)node;
                                        // value is known when compiled
                                        textListName.Value = comboBox.TextlistName;
                                        // associate the text list name description tree element with the code
                                        // that generates the text list ITypeNode ID CRC NUMBER -> Computed CRC code
                                        htMemberData[textListName.CRCIdNumber] = _globalContextAccess;
                                    }
                                }
                            }

                            // generates always the table element to !
                            if (bRedoGenerateTextListAccess)
                            {
                                // The node found here is expected to have a first child whose
                                // children are the text list entries; entries carrying the
                                // Textlistname attribute get their CRC ids added.
                                ITypeNode node =
                                    GetOtherNodeByAttribute(tnt, "ComboBoxIntegerVisuStructDynamicTexts");
                                if (node != null)
                                {
                                    node = node.GetChild(0);
                                    for (int k = 0; k < node.ChildCount; k++)
                                    {
                                        IBasicTypeNode combo = node.GetChild(k) as IBasicTypeNode;
                                        if (combo != null && combo.Attributes.HasAttribute("Textlistname"))
                                        {
                                            // value is known when compiled
                                            // 
                                            // associate the text list name description tree element with the code
                                            // that generates the text list ITypeNode ID CRC NUMBER -> Computed CRC code
                                            htMemberData[combo.CRCIdNumber] = _globalContextAccess;
                                        }
                                    }
                                }
                            }
                        }
                        // ignore nonresolvable member ids refering to numbers which are no supported yet before version 13
                        if (1285906596 != member.Id && 3184209983 != member.Id)
                            htMemberData[member.Id] = _globalContextAccess;
                    }

                    //must be done before multi usage instances, because multi usage instances need
                    //the updated variables
                    element.CreateAnimationInstances(htMemberData, _globalContextAccess);

                    // Elements implementing IVisualElem18 add their multiple-usage node ids with
                    // null values before the multiple-usage instances are created from the same
                    // table.
                    IVisualElem18 VIsualElement18 = visualElem5 as IVisualElem18;
                    if (VIsualElement18 != null)
                    {
                        AddMultipleUsageBasicNodeValues(visualElem5.DescriptionTree, VIsualElement18, htMemberData);
                    }
                    // Receives the member table after animation instances exist and after the
                    // multiple-usage node ids were added.
                    element.CreateMultipleUsageInstances(htMemberData, globalContext);

                    // Elements without IVisualElem9 always get input handling; for the others it
                    // depends on their input configuration.
                    bool bUseInputConfig = true;
                    IVisualElem9 VisualElement9 = visualElem5 as IVisualElem9;
                    if (VisualElement9 != null)
                    {
                        IInputConfiguration config = ((IVisualElem4)VisualElement9).GetInputConfiguration(VisualElement9.GetDescriptionTree(VisualTargetType.Undefined));
                        // Without an input configuration the element counts as having no
                        // configured input.
                        bUseInputConfig = HasConfiguredInputByInputConfiguration(config) ||
                            (config != null && config.StandardInputhandling);
                    }
                    //remember last processed element for error tooltip handling
                    if (bUseInputConfig)
                    {
                        // A fresh table is used so that only the input object is pushed, under the
                        // key that Update also uses.
                        htMemberData = new Hashtable();
                        htMemberData.Add(9223372036854775793L,
                            FbInput);
                        element.SetValuesGeneric(htMemberData);
                    }
                    else
                    {
                        // Elements without configured input are remembered with the shared input
                        // object, which Update attaches only while the element is in error.
                        _htErrorTooltipInputHandler.Add(element, FbInput);
                    }
                }
            }
            return inputDelegate;
        }

        private void AddMultipleUsageBasicNodeValues(ITypeNodeTree tnt, IVisualElem18 elem, Hashtable result)
        {
            // For each node carrying the MultipleUsage attribute, any descendant that has a member
            // on the element adds its whole subtree. Example: a descendant with two children adds
            // three ids with null values.
            foreach (ITypeNode typeNode in CollectNodesByAttribute(tnt, "MultipleUsage"))
            {
                foreach (ITypeNode expandedNode in ExpandNode(typeNode))
                {
                    // The multiple-usage node itself is skipped; only descendants that are backed
                    // by an element member count.
                    if (expandedNode != typeNode && elem.GetVisualElemMember(expandedNode.CRCIdNumber) != null)
                    {
                        //this basic node belongs to a multiple usage node, so add all its basic nodes and have symbol percs added later
                        foreach (ITypeNode expanded2 in ExpandNode(expandedNode))
                        {
                            result[expanded2.CRCIdNumber] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks every root of the tree depth-first, yielding each matching node before its
        /// descendants.
        /// </summary>
        private IEnumerable<ITypeNode> CollectNodesByAttribute(ITypeNodeTree tnt, string attribute)
        {
            foreach (ITypeNode node in tnt.TypeNodes)
            {
                foreach (ITypeNode subNode in CollectNodesByAttribute(node, attribute))
                {
                    yield return subNode;
                }
            }
        }

        private IEnumerable<ITypeNode> CollectNodesByAttribute(ITypeNode node, string attribute)
        {
            // A matching node is yielded and its children are still searched, so nested matches
            // are found too.
            if (node.Attributes.HasAttribute(attribute))
                yield return node;
            for (int i = 0; i < node.ChildCount; i++)
            {
                foreach (ITypeNode child in CollectNodesByAttribute(node.GetChild(i), attribute))
                {
                    yield return child;
                }
            }
        }

        private IEnumerable<ITypeNode> ExpandNode(ITypeNode node)
        {
            // Yields the node itself first, then every descendant in depth-first order.
            yield return node;
            for (int i = 0; i < node.ChildCount; i++)
            {
                foreach (ITypeNode child in ExpandNode(node.GetChild(i)))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Return the first node having the attribute stAttribute or null if there is no such node in the description tree of the element elem
        /// </summary>
        /// <param name="tnt">the description tree to search in</param>
        /// <param name="stAttribute">the attribute to be found</param>
        /// <returns>null or the first node having the attribute</returns>
        private static ITypeNode GetOtherNodeByAttribute(ITypeNodeTree tnt, string stAttribute)
        {
            // Only the tree's top-level nodes are checked, unlike CollectNodesByAttribute, which
            // descends into children.
            if (!String.IsNullOrEmpty(stAttribute) && tnt != null)
            {
                foreach (ITypeNode typeNode in tnt.TypeNodes)
                {
                    if (typeNode.Attributes.HasAttribute(stAttribute))
                    {
                        return typeNode;
                    }
                }
            }
            return null;
        }
        #endregion

        #region Create arguments access
        /// <summary>
        /// Gets the arguments used to create this <see cref="IVisualisationIEC"/> object.
        /// </summary>
        public IVisualisationFactoryCreateArguments CreateArguments
        {
            get
            {
                return this._createArguments;
            }
        }
        #endregion

        protected virtual GetVariablesRequest ValidVariablesRequest
        {
            // Subclasses can override this to change which variables the parameters object treats
            // as valid; the default is None.
            get { return GetVariablesRequest.None; }
        }

        #region other public methods from code introspection, not belonging to an interface
        public void DetermineVisualizationParameters()
        {
            // Always creates a new parameters object and replaces any earlier one, then calls the
            // concrete VisualisationParameters type to determine the parameters.
            _visualisationParameters = APEnvironment.CreateVisualisationParameters();
            _visualisationParameters.Initialize(_createArguments.VisuMessageManager, this.VisualizationData);
            if (_visualObject == null)
            {
                _visualObject = this._visualObjectWrapper.VisualObject;
            }
            ((VisualisationParameters)_visualisationParameters).DetermineVisualizationParameters(_visualObject,
                ValidVariablesRequest);
        }
        #endregion

        private void CheckAttributesInElement(IVisualElem elem, IVisualObject visObj, out bool bPaintElementOnline)
        {
            // An element is painted unless its installed type is HTML5 based; the additional
            // checks only store messages and do not change the flag.
            bPaintElementOnline = true;

            // The installed element is looked up by type name. When none is found, or it lacks
            // IVisualElementIdentification5, both checks do nothing.
            IVisualElementIdentification5 veIdent = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IVisualElementIdentification5;

            CheckElementForAttributeAdditionalCheck1(elem, visObj, veIdent);
            if (false == AddWarningForHtml5ElementAndCheckToPaint(elem, veIdent))
                bPaintElementOnline = false;
        }

        private static void CheckElementForAttributeAdditionalCheck1(IVisualElem elem, IVisualObject visObj, IVisualElementIdentification5 veIdent)
        {
            if (veIdent == null)
                return;
            // Scanning needs additionalcheck1 to exist. It then reads additionalcheck1,
            // additionalcheck2 and so on until the first missing number, so with 1, 2 and 4
            // present the fourth is never read.
            if (!veIdent.HasAttribute("additionalcheck1"))
                return;

            int i = 1;
            while (true)
            {
                string attributeName = "additionalcheck" + Convert.ToString(i);
                if (!veIdent.HasAttribute(attributeName))
                    break;

                string stAttributeValues = veIdent.GetAttributeValue(attributeName);

                // A value is used only if splitting on ';' gives at least three parts; the first
                // part is parsed as the Guid of the check to create.
                string[] Values = stAttributeValues.Split(';');
                if (Values.Length >= 3)
                    AddMessageForElementWithAttributeAdditionalCheckX(elem, visObj, Values, stAttributeValues);

                i++;
            }
        }

        private static void AddMessageForElementWithAttributeAdditionalCheckX(IVisualElem elem, IVisualObject visObj, string[] Values, string attributeValues)
        {
            IVisualElemAdditionalCheck additionlCheck = null;
            bool bAdditionalCheckOk = true;
            try
            {
                // A part that is not a valid Guid, or a failing creation, only leads to an
                // information message, and no check runs.
                additionlCheck = APEnvironment.CreateVisualElemAdditionalCheck(new Guid(Values[0]));
            }
            catch (Exception)
            {
                bAdditionalCheckOk = false;
                APEnvironment.MessageService.Information(StringsVisuGenerated.VisuElem_WrongGuidInAttribute, String.Empty);
            }
            // The check gets the whole attribute value, the element and the visual object; any
            // message it returns is stored in the visual message category.
            if (bAdditionalCheckOk)
            {
                additionlCheck.Initialize(attributeValues, elem, visObj);
                IMessage msg = additionlCheck.Check();
                if (msg != null)
                    APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, msg);
            }
        }

        private bool AddWarningForHtml5ElementAndCheckToPaint(IVisualElem elem, IVisualElementIdentification5 veIdent)
        {
            bool bPaintElementOnline = true;
            // HTML5 based elements get a warning at their element number and are excluded from
            // painting.
            if (veIdent is IHtml5VisualElementIdentification)
            {
                bPaintElementOnline = false;//visu elems based on HTML5 are only for online use
                IVisualSourcePosition2 srcPos = APEnvironment.CreateVisualSourcePosition();
                IVisualElem6 visuElem = (IVisualElem6)elem;
                if (visuElem != null)
                {
                    srcPos.SetElementNumber((short)visuElem.Id);
                }
                string strMessage = string.Format(StringsVisuGenerated.Html5Elemnt_ElementNotUsable, veIdent.Name);
                _createArguments.VisuMessageManager.AddWarning(strMessage, srcPos.Position);
            }
            return bPaintElementOnline;
        }

        private IOnlineVarRefCreateArguments QualifyWithNamespaceIfNeeded(IOnlineVarRefCreateArguments onlineVarRefCreateArguments)
        {
            // Only the concrete OnlineVarRefCreateArguments type is qualified; other
            // implementations are returned unchanged.
            var args = onlineVarRefCreateArguments as OnlineVarRefCreateArguments;
            if(args != null)
            {
                if(args.AlreadyQualified)
                {
                    return args;
                }
                // An empty namespace needs no prefix, so the arguments are only marked as
                // qualified and returned.
                if(String.IsNullOrEmpty(GetNamespace(_createArguments.GlobalContext)))
                {
                    args.AlreadyQualified = true;
                    return args;
                }
                var visualisationParameters = VisualisationParameters as VisualisationParameters;
                if(visualisationParameters != null)
                {
                    string result = NamespaceQualifier.Qualify(args.Variable, visualisationParameters, visualisationParameters.NamespacePrefix);
                    args.SetQualifiedExpression(result);
                    return args;
                }
            }
            return onlineVarRefCreateArguments;
        }

        /// <summary>Returns the namespace of the calling visualization.</summary>
        /// <param name="globalContext">E.g. IVisuGlobalContextAccess.</param>
        /// <returns>The namespace.</returns>
        public string GetCallerNamespace(IGlobalContext globalContext)
        {
            // Returns whatever was set through CallerNamesapce and is null until then; the context
            // is not consulted.
            return _stCallerNamespace;
        }
    }
}
