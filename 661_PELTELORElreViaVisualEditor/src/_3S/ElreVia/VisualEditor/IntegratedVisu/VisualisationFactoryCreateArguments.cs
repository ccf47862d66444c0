using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Defines the additional variables which can be passed to the Visualisation factory. ElreVia will always pass 
    /// instances of the class which is being used (this class) to the visualisation factory. The additional variables
    /// then can be checked against a runtime type around.
    /// </summary>
    /// <remarks>
    /// Implements the <see cref="_3S.ElreVia.VisuGenerated.IVisualisationFactoryCreateArguments"/> interface
    /// </remarks>
    internal sealed class VisualisationFactoryCreateArguments : IVisualisationFactoryCreateArguments
    {
        /// <summary>
        /// The handles and guids are only set in the constructors, so an instance never changes
        /// after creation.
        /// </summary>
        int _iOnlineApplicationProjectHandle;
        int _iVisuContainingProjectHandle;
        Guid _gdVisualObject = Guid.Empty;
        Guid _gdOnlineApplication = Guid.Empty;
        Guid _gdVisuSearchApplication = Guid.Empty;
        IGeneratedVisualizationInstance _visualizationInstance;
        IGeneratedElementObjectFactory _elementObjectFactory;
        IGeneratedAssemblyObjectFactory _assemblyObjectFactory;
        IEnumValueLookup _enumValueLookup;
        IGlobalContext _globalContext;
        IVisuOnlineManager _visuOnlineManager;
        IVisuMessageManager _visuMessageManager;


        /// <summary>
        /// Creates an instance of the VisualisationFactoryCreateArguments
        /// </summary>
        /// <param name="iOnlineApplicationProjectHandle">The handle of the online application for which the visualization is requested</param>
        /// <param name="gdVisualObject">The guid of the visualization for which the visualization is requested</param>
        /// <param name="gdOnlineApplication">The guid of the online application for which the visualization is requested</param>
        /// <param name="visualizationInstance">The instance of the visualization for which the visualization is requested</param>
        /// <param name="elementObjectFactory">The factory used to create the element objects of the visualization</param>
        /// <param name="assemblyObjectFactory">The factory used to create the assembly objects of the visualization</param>
        /// <param name="enumValueLookup">The enum lookup for the application and all its libraries</param>
        /// <param name="globalContext">The global context of the library</param>
        /// <param name="visuOnlineManager">The IVisuOnline manager to use</param>
        /// <param name="visuMessageManager">The object to use for printing messages</param>
        internal VisualisationFactoryCreateArguments(int iOnlineApplicationProjectHandle, int iVisuProjectHandle, Guid gdVisualObject, Guid gdOnlineApplication, Guid gdVisuSearchApplication, 
            IGeneratedVisualizationInstance visualizationInstance, IGeneratedElementObjectFactory elementObjectFactory, 
            IGeneratedAssemblyObjectFactory assemblyObjectFactory,IEnumValueLookup enumValueLookup, IGlobalContext globalContext, 
            IVisuOnlineManager visuOnlineManager, IVisuMessageManager visuMessageManager)
        {
            // This constructor stores every argument as given and performs no null checks.
            _iOnlineApplicationProjectHandle = iOnlineApplicationProjectHandle;
            _gdVisualObject = gdVisualObject;
            _gdOnlineApplication = gdOnlineApplication;
            _visualizationInstance = visualizationInstance;
            _elementObjectFactory = elementObjectFactory;
            _assemblyObjectFactory = assemblyObjectFactory;
            _enumValueLookup = enumValueLookup;
            _globalContext = globalContext;
            _visuOnlineManager = visuOnlineManager;
            _visuMessageManager = visuMessageManager;
            _iVisuContainingProjectHandle = iVisuProjectHandle;
            _gdVisuSearchApplication = gdVisuSearchApplication;
        }

        /// <summary>
        /// Creates an instance with only the minimum required arguments which have to be passed
        /// </summary>
        /// <param name="visualizationInstance">The instance of the visualization</param>
        /// <param name="elementObjectFactory">The factory to create element objects</param>
        /// <param name="assemblyObjectFactory">The assembly object factory to create assembly objects</param>
        /// <param name="enumValueLookup">The enum value lookup table for the application</param>
        /// <param name="visuOnlineManager">The IVisuOnlineManager to use for interacting with the runtime</param>
        /// <param name="visuMessageManager">The optional message manager which can be used to print messages</param>
        /// <remarks>The following arguments are passed directly to this method: <paramref name="visualizationInstance"/>, 
        /// <paramref name="elementObjectFactory"/>, <paramref name="assemblyObjectFactory"/>, 
        /// <paramref name="enumValueLookup"/>, <paramref name="visuOnlineManager"/>, <paramref name="visuMessageManager"/>
        ///</remarks>
        internal VisualisationFactoryCreateArguments(IGeneratedVisualizationInstance visualizationInstance, IGeneratedElementObjectFactory elementObjectFactory,
            IGeneratedAssemblyObjectFactory assemblyObjectFactory, IEnumValueLookup enumValueLookup, IVisuOnlineManager visuOnlineManager,
            IVisuMessageManager visuMessageManager)
        {
            if (visualizationInstance == null)
            {
                throw new ArgumentNullException("visualizationInstance");
            }

            if (elementObjectFactory == null)
            {
                throw new ArgumentNullException("elementObjectFactory");
            }

            if (assemblyObjectFactory == null)
            {
                throw new ArgumentNullException("assemblyObjectFactory");
            }

            if (enumValueLookup == null)
            {
                throw new ArgumentNullException("enumValueLookup");
            }

            if (visuOnlineManager == null)
            {
                throw new ArgumentNullException("visuOnlineManager");
            }

            // The message manager is required here, although the VisuMessageManager property
            // remarks that it may be null; the full constructor does not check it.
            if (visuMessageManager == null)
            {
                throw new ArgumentNullException("visuMessageManager");
            }

            // we did not get any project handle values or guids, so set these parameters to default values
            _iOnlineApplicationProjectHandle = -1;
            _gdVisualObject = Guid.Empty;
            _gdOnlineApplication = Guid.Empty;
            // Both handles end up -1 and both application guids end up Guid.Empty, because they
            // copy the values set just above.
            _iVisuContainingProjectHandle = _iOnlineApplicationProjectHandle;
            _gdVisuSearchApplication = _gdOnlineApplication;

            _visualizationInstance = visualizationInstance;
            _elementObjectFactory = elementObjectFactory;
            _assemblyObjectFactory = assemblyObjectFactory;
            _enumValueLookup = enumValueLookup;
            // The global context is taken from the instance here, unlike the full constructor,
            // which receives it as an argument.
            _globalContext = visualizationInstance.GlobalContext;

            _visuOnlineManager = visuOnlineManager;
            _visuMessageManager = visuMessageManager;
            
        }

        #region IVisualisationFactoryCreateArguments Members
        /// <summary>
        /// The project handle of the project which contains the visualization and the corresponding application.
        /// </summary>
        public int OnlineApplicationProjectHandle
        {
            get
            {
                return _iOnlineApplicationProjectHandle;
            }
        }


        /// <summary>
        /// The GUID of the visualization for which a visualization object should be created.
        /// </summary>
        public Guid VisualObject
        {
            get
            {
                return _gdVisualObject;
            }
        }

        /// <summary>
        /// The GUID of the application for which the visualization is being generated
        /// </summary>
        public Guid OnlineApplication
        {
            get
            {
                return _gdOnlineApplication;
            }
        }

        /// <summary>
        /// The Visualization instance
        /// </summary>
        public IGeneratedVisualizationInstance VisualizationInstance
        {
            get
            {
                return _visualizationInstance;
            }
        }


        /// <summary>
        /// A factory which creates ElementObjects for Visualization elements at runtime.
        /// </summary>
        public IGeneratedElementObjectFactory ElementObjectFactory
        {
            get
            {
                return _elementObjectFactory;
            }
        }

        /// <summary>
        /// A factory which creates Assembly-Objects from converted (managed) Libraries at runtime.
        /// </summary>
        /// <remarks>At the current point in time, only libraries written in managed runtime technology 
        /// are supported. If a library cannot be converted into managed format, ElreVia does not support 
        /// having the library interact with a visualization at runtime (neither in the runtime nor in the 
        /// visualization system).</remarks>
        public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
        {
            get
            {
                return _assemblyObjectFactory;
            }
        }

        /// <summary>
        /// A lookup table from which the enumeration values can be retrieved.
        /// </summary>
        public IEnumValueLookup EnumValueLookup
        {
            get
            {
                return _enumValueLookup;
            }
        }

        /// <summary>
        /// A global context for having a global or static variable copied to all instances of a visualization element.
        /// </summary>
        public IGlobalContext GlobalContext
        {
            get
            {
                return _globalContext;
            }
        }

        /// <summary>
        /// An abstraction object for the OnlineManager of the runtime.
        /// </summary>
        public IVisuOnlineManager VisuOnlineManager
        {
            get
            {
                return _visuOnlineManager;
            }
        }

        /// <summary>
        /// An abstraction object for the one which is responsible for displaying Messages in the runtime.
        /// </summary>
        /// <remarks>This may be null.</remarks>
        public IVisuMessageManager VisuMessageManager
        {
            get
            {
                return _visuMessageManager;
            }
        }

        /// <summary>
        /// The project handle of the project which contains the visualization
        /// </summary>
        public int VisuContainingProjectHandle 
        {
            get
            { 
                return _iVisuContainingProjectHandle; 
            }
        }

        /// <summary>
        /// The Guid of the application to resolve instance paths against
        /// </summary>
        public Guid VisuSearchApplication { get { return _gdVisuSearchApplication; } }

        #endregion
    }

}
