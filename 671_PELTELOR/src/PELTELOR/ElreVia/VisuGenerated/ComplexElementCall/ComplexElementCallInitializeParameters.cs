/*
 * Carries the context that a complex element call is initialized with: online application id,
 * project handle, visualization instance, object factories, enum and type lookups, visualization
 * data, online and message managers, top-level position and source position. Either Initialize
 * overload fills the fields, and the read-only properties return them unchanged. The older
 * overload takes every value directly. The newer one derives most values from a create-arguments
 * object, and it also keeps that object and the visual object for GetCreateArguments and
 * GetVisualObject.
 */
using System; 
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Visualization;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.ComplexElementCall
{
    [TypeGuid("{D9254C7E-C67E-4379-84C9-F108B530B39C}")]
    internal sealed class ComplexElementCallInitializeParameters : IComplexElementCallInitializeParameters3
    {
        private Guid _gdOnlineApplication;
        /// <summary>
        /// -1 until an Initialize overload sets the handle.
        /// </summary>
        private int _iVisuContainingProjectHandle = -1;

        private IGeneratedVisualizationInstance _instance;
        private IGeneratedElementObjectFactory _elementObjectFactory;
        private IGeneratedAssemblyObjectFactory _assemblyObjectFactory;
        private IEnumValueLookup _enumValueLookup;
        private ITypeNodeCollector _typeNodeCollector;
        private IVisualizationData _visualizationData;
        private IVisuOnlineManagerInitialized _visuOnlineManager;
        private IVisuMessageManager _visuMessageManager;
        /// <summary>
        /// Stored exactly as passed in and exposed as TopLevelPosition.
        /// </summary>
        private int _iTopLevelPositionOrID;
        private long _lSourcePosition;


        /// <summary>
        /// Only the create-arguments overload of Initialize sets these two fields. If only the
        /// other overload has run, GetCreateArguments and GetVisualObject return null.
        /// </summary>
        private IVisualisationFactoryCreateArguments _createArguments;
        private IVisualObject _visualObject;
        #region IComplexElementCallInitializeParameters Members

        public Guid OnlineApplication
        {
            get { return _gdOnlineApplication; }
        }

        public int VisuContainingProjectHandle
        {
            get { return _iVisuContainingProjectHandle; }
        }

        public IGeneratedVisualizationInstance VisualizationInstance
        {
            get { return _instance; }
        }

        public IGeneratedElementObjectFactory ElementObjectFactory
        {
            get { return _elementObjectFactory; }
        }

        public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
        {
            get { return _assemblyObjectFactory; }
        }

        public IEnumValueLookup EnumValueLookup
        {
            get { return _enumValueLookup; }
        }

        public ITypeNodeCollector TypeNodeCollector
        {
            get { return _typeNodeCollector; }
        }

        public IVisualizationData VisualizationData
        {
            get { return _visualizationData; }
        }

        public IVisuOnlineManagerInitialized VisuOnlineManager
        {
            get { return _visuOnlineManager; }
        }

        public IVisuMessageManager VisuMessageManager
        {
            get { return _visuMessageManager; }
        }

        public int TopLevelPosition
        {
            get { return _iTopLevelPositionOrID; }
        }

        public long SourcePosition
        {
            get { return _lSourcePosition; }
        }

        #endregion

        #region IComplexElementCallInitializeParameters2 Members

        /// <summary>
        /// Every property value comes straight from a parameter, with nothing derived or checked.
        /// The create arguments and visual object keep their earlier values.
        /// </summary>
        public void Initialize(Guid gdOnlineApplication, int iVisuContainingProjectHandle, IGeneratedVisualizationInstance instance, IGeneratedElementObjectFactory elementObjectFactory, IGeneratedAssemblyObjectFactory assemblyObjectFactory, IEnumValueLookup enumValueLookup, ITypeNodeCollector typeNodeCollector, IVisualizationData visualizationData, IVisuOnlineManagerInitialized visuOnlineManager, IVisuMessageManager visuMessageManager, int iTopLevelPositionOrID, long lSourcePosition)
        {
            _gdOnlineApplication = gdOnlineApplication;
            _iVisuContainingProjectHandle = iVisuContainingProjectHandle;

            _instance = instance;
            _elementObjectFactory = elementObjectFactory;
            _assemblyObjectFactory = assemblyObjectFactory;
            _enumValueLookup = enumValueLookup;
            _typeNodeCollector = typeNodeCollector;
            _visualizationData = visualizationData;
            _visuOnlineManager = visuOnlineManager;
            _visuMessageManager = visuMessageManager;
            _iTopLevelPositionOrID = iTopLevelPositionOrID;
            _lSourcePosition = lSourcePosition;
        }

        #endregion

        #region IComplexElementCallInitializeParameters3 Members

        /// <summary>
        /// createArguments and its VisualizationInstance are dereferenced here, so neither may be
        /// null.
        /// </summary>
        public void Initialize(IVisualisationFactoryCreateArguments createArguments, IVisualObject visualObject, ITypeNodeCollector typeNodeCollector, IVisuOnlineManager visuOnlineManager, int iTopLevelPositionOrID, long lSourcePosition)
        {
            _createArguments = createArguments;
            _visualObject = visualObject;

            _gdOnlineApplication = createArguments.OnlineApplication;
            _iVisuContainingProjectHandle = createArguments.VisuContainingProjectHandle;

            _instance = createArguments.VisualizationInstance;
            _elementObjectFactory = createArguments.ElementObjectFactory;
            _assemblyObjectFactory = createArguments.AssemblyObjectFactory;
            _enumValueLookup = createArguments.EnumValueLookup;
            // The type node collector comes from the parameter, not from createArguments.
            _typeNodeCollector = typeNodeCollector;
            // In this overload the visualization data is read from the instance, so
            // VisualizationData matches VisualizationInstance.
            _visualizationData = _instance.VisualizationData;
            // The "as" cast yields null when the manager does not implement
            // IVisuOnlineManagerInitialized. VisuOnlineManager then returns null instead of the
            // call throwing.
            _visuOnlineManager = visuOnlineManager as IVisuOnlineManagerInitialized;
            _visuMessageManager = createArguments.VisuMessageManager;
            _iTopLevelPositionOrID = iTopLevelPositionOrID;
            _lSourcePosition = lSourcePosition;
        }

        public IVisualisationFactoryCreateArguments GetCreateArguments()
        {
            return _createArguments;
        }

        public PELTELOR.ElreVia.VisualObject.IVisualObject GetVisualObject()
        {
            return _visualObject;
        }

        #endregion
    }
}
