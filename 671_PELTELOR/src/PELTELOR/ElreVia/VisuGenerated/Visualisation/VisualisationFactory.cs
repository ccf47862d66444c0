/*
 * Holds the element error-code scheme and the argument object used to create visualizations.
 * ElementErrorCodes builds 32-bit codes whose high bits mark a category (monitoring, error
 * message, special) and whose low 16 bits carry the specific code. Bit 31 marks errors that are
 * only colored, not displayed. It also tests codes for these categories.
 * VisualisationFactoryCreateArguments copies every value of another
 * IVisualisationFactoryCreateArguments. Afterwards, only the two project handles and the visual
 * object guid can be changed, and changing them does not affect the template.
 */
using System;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    /// <summary>
    /// Used for when the visualizations are generated unconditionally (managed code version - no ICEs)
    /// </summary>
    public static class ElementErrorCodes
    {
        /// <summary>
        /// no error
        /// </summary>
        public const UInt32 NoError = 0;

        /// <summary>
        /// Errors with code classified below this are error codes that are written by the monitoring problems that
        /// come from the target system
        /// </summary>
        private const UInt32 MonitoringErrorCodesTag = 0x01000000;

        /// <summary>
        /// Errors with code classified below this are error codes that are written by the errormessage-exception
        /// implementation
        /// </summary>
        private const UInt32 ErrorMsgErrorCodesTag = 0x02000000;
        
        /// <summary>
        /// Errors with code classified below this are 'special error codes'
        /// </summary>
        private const UInt32 SpecialErrorCodesTag = 0x40000000;        

        // flags
        /// <summary>
        /// marks error codes where the error shouldn't be displayed (only colored)
        /// </summary>
        private const UInt32 NonDisplayedErrorsFlag = 0x80000000;

        /// <summary>
        /// error when online expressions couldn't be activated
        /// </summary>
        private const UInt32 ActivatingOnlineExpressionsFailed = 0;

        /// <summary>
        /// used by the V3 graphics object for resuming suspended online expressions
        /// </summary>
        public const UInt32 ResumeExpressionsFailed = SpecialErrorCodesTag;

        /// <summary>
        /// The state value is cut to 16 bits and tagged, so a state with value 5 gives 0x01000005.
        /// NotFound and NothingToDo also get bit 31 set, which turns them into 0x81000000-range
        /// codes that are only colored.
        /// </summary>
        public static uint GetMonitoringErrorCode(VarRefState state)
        {
            uint error = ElementErrorCodes.MonitoringErrorCodesTag | (UInt16)state;
            if ((state == VarRefState.NotFound) || (state == VarRefState.NothingToDo))
            {
                error |= ElementErrorCodes.NonDisplayedErrorsFlag;
            }

            return error;
        }

        /// <summary>
        /// The tag is ORed over the 16-bit code, so 0x1234 becomes 0x02001234.
        /// </summary>
        public static uint GetErrorMsgErrorCode(UInt16 usExceptionCode)
        {
            return ElementErrorCodes.ErrorMsgErrorCodesTag | usExceptionCode;
        }

        /// <summary>
        /// Only bit 25 is tested, so a code carrying other tag bits as well still counts.
        /// specificError always gets the low 16 bits, even when the result is false.
        /// </summary>
        public static bool IsErrorMsgError(long dwError, out UInt16 specificError)
        {
            bool isErrorMsgError = (dwError & 0x02000000) != 0;
            specificError = (UInt16)(dwError & 0x0000FFFF);

            return isErrorMsgError;
        }

        /// <summary>
        /// Only bit 24 is tested, so a non-displayed monitoring code such as 0x81000007 still
        /// returns true, with specificError 7. specificError is set even when the result is false.
        /// </summary>
        public static bool IsOnlineError(long dwError, out UInt16 specificError)
        {
            bool isOnlineError = (dwError & ElementErrorCodes.MonitoringErrorCodesTag) != 0;
            specificError = (UInt16)(dwError & 0x0000FFFF);

            return isOnlineError;
        }
    }

    /// <summary>
    /// Snapshot of a template's create arguments. OnlineApplicationProjectHandle, VisualObject and
    /// VisuContainingProjectHandle are the only members with setters.
    /// </summary>
    public sealed class VisualisationFactoryCreateArguments : IVisualisationFactoryCreateArguments
    {
        private int _iOnlineApplicationProjectHandle;
        private int _iVisuContainingProjectHandle;
        private IGeneratedVisualizationInstance _visualizationInstance;
        private IGeneratedElementObjectFactory _elementObjectFactory;
        private IGeneratedAssemblyObjectFactory _assemblyObjectFactory;
        private IEnumValueLookup _enumValueLookup;
        private IGlobalContext _globalContext;
        private IVisuOnlineManager _visuOnlineManager;
        private IVisuMessageManager _visuMessageManager;
        private Guid _gdVisualObject = Guid.Empty;
        private Guid _gdOnlineApplication = Guid.Empty;
        private Guid _gdVisuSearchApplication = Guid.Empty;

        /// <summary>
        /// Reference-type members are copied as references, so the factories, managers, context and
        /// instance stay shared with the template. The handles and guids are copied by value.
        /// </summary>
        internal VisualisationFactoryCreateArguments(IVisualisationFactoryCreateArguments template)
        {
            _iOnlineApplicationProjectHandle = template.OnlineApplicationProjectHandle;
            _iVisuContainingProjectHandle = template.VisuContainingProjectHandle;
            _gdVisualObject = template.VisualObject;
            _gdOnlineApplication = template.OnlineApplication;
            _gdVisuSearchApplication = template.VisuSearchApplication;
            _visualizationInstance = template.VisualizationInstance;
            _elementObjectFactory = template.ElementObjectFactory;
            _assemblyObjectFactory = template.AssemblyObjectFactory;
            _enumValueLookup = template.EnumValueLookup;
            _globalContext = template.GlobalContext;
            _visuOnlineManager = template.VisuOnlineManager;
            _visuMessageManager = template.VisuMessageManager;
        }

        public int OnlineApplicationProjectHandle
        {
            get { return _iOnlineApplicationProjectHandle; }
            set { _iOnlineApplicationProjectHandle = value; }
        }

        public Guid VisualObject
        {
            get { return _gdVisualObject; }
            set { _gdVisualObject = value; }
        }

        public Guid OnlineApplication
        {
            get { return _gdOnlineApplication; }
        }

        public IGeneratedVisualizationInstance VisualizationInstance
        {
            get { return _visualizationInstance; }
        }

        public IGeneratedElementObjectFactory ElementObjectFactory
        {
            get { return _elementObjectFactory; }
        }

        public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
        {
            get { return _assemblyObjectFactory; }
        }

        /// <summary>
        /// The stored assembly factory is cast on every call. The cast throws InvalidCastException
        /// if the factory does not implement IVisuGeneratedAssemblyObjectFactory.
        /// </summary>
        public IVisuGeneratedAssemblyObjectFactory VisuAssemblyObjectFactory
        {
            get { return (IVisuGeneratedAssemblyObjectFactory)_assemblyObjectFactory; }
        }

        public IEnumValueLookup EnumValueLookup
        {
            get { return _enumValueLookup; }
        }

        public IGlobalContext GlobalContext
        {
            get { return _globalContext; }
        }

        public IVisuOnlineManager VisuOnlineManager
        {
            get { return _visuOnlineManager; }
        }

        public IVisuMessageManager VisuMessageManager
        {
            get { return _visuMessageManager; }
        }

        public int VisuContainingProjectHandle
        {
            get { return _iVisuContainingProjectHandle; }
            set { _iVisuContainingProjectHandle = value; }
        }

        public Guid VisuSearchApplication
        {
            get { return _gdVisuSearchApplication; }
        }
    }
}
