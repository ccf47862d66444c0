/*
 * Connects the integrated visualization to the runtime through a state object: the connection
 * starts in an offline state, and the current state decides what each operation does. The
 * connection holds the generated visualization instance and the external methods. Log messages
 * from the instance are forwarded to the message storage with a mapped severity. The object
 * factory, element factory and enum lookup come from the generated access on first read and are
 * then kept. When the runtime reports a visibility change, the matching created visualization is
 * found by project handle and object guid and passed to the current state, if that state listens
 * for such changes. The abstract state base gives defaults for states that are not connected: no
 * error, not running, paint data finished, and events not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// The runtime connection of the integrated visualization
    /// </summary>
    public class IntegratedVisuRuntimeConnection : RuntimeConnectionBase
    {
        /// <summary>
        /// Set only through VisualizationInstance, which keeps the log event subscription on the
        /// current instance alone.
        /// </summary>
        private IGeneratedVisualizationInstance _visuInstance;
        private RequiredExternalMethods _externalMethods;
        private IGeneratedAssemblyObjectFactory _ObjectFactory;
        private IGeneratedElementObjectFactory _ElementFactory;
        private IEnumValueLookup _EnumLookupTable;
        /// <summary>
        /// The list that OnVisibilityChanged searches; AllVisualizations exposes this same list,
        /// and callers fill it through that property.
        /// </summary>
        private List<IVisualisationIEC> _createdVisualizations = new List<IVisualisationIEC>();
        /// <summary>
        /// Created once per connection; the three factory properties below read from it.
        /// </summary>
        private VisualizationGeneratedAccess _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.IntegratedVisualization);

        public IntegratedVisuRuntimeConnection(Guid gdAppl, OnlineRenderer onlRenderer)
            : base(gdAppl, onlRenderer)
        {
        }


        internal IGeneratedVisualizationInstance VisualizationInstance
        {
            get
            {
                return _visuInstance;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("VisualizationInstance");
                }

                // The previous instance is unsubscribed first so it no longer routes log messages
                // here; assigning the same instance again detaches and reattaches it, which leaves
                // one subscription.
                if (_visuInstance != null)
                {
                    DetachFromInstance(_visuInstance);
                }

                _visuInstance = value;
                AttachToInstance(_visuInstance);
            }
        }

        internal RequiredExternalMethods ExternalMethods
        {
            get
            {
                return _externalMethods;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ExternalMethods");
                }

                // The replaced set is disposed here, so the connection owns whatever is assigned,
                // and the old object must not be used afterwards.
                if (_externalMethods != null)
                {
                    _externalMethods.Dispose();
                }

                _externalMethods = value;
            }
        }


        internal IGeneratedAssemblyObjectFactory ObjectFactory
        {
            get
            {
                // Fetched on first access only; later reads return the cached factory.
                // ElementFactory and EnumLookupTable follow the same pattern.
                if (_ObjectFactory == null)
                {
                    _ObjectFactory = _generatedAccess.GetObjectFactory();
                }

                return _ObjectFactory;
            }
        }

        internal IGeneratedElementObjectFactory ElementFactory
        {
            get
            {
                if (_ElementFactory == null)
                {
                    _ElementFactory = _generatedAccess.GetElementFactory();
                }

                return _ElementFactory;
            }
        }

        internal IEnumValueLookup EnumLookupTable
        {
            get
            {
                if (_EnumLookupTable == null)
                {
                    _EnumLookupTable = _generatedAccess.GetEnumValueLookup();
                }

                return _EnumLookupTable;
            }
        }

        internal ICollection<IVisualisationIEC> AllVisualizations
        {
            get
            {
                return _createdVisualizations;
            }
        }

        /// <summary>
        /// Re-exposes the base class value to this assembly without adding any logic.
        /// </summary>
        internal Size InvalidationSize
        {
            get
            {
                return base.InvalidationSize;
            }
        }

        internal VisualizationGeneratedAccess GeneratedAccess
        {
            get
            {
                return _generatedAccess;
            }
        }

        /// <summary>
        /// The state machine begins offline; IntegratedVisuOfflineState.Connect chooses the next
        /// step.
        /// </summary>
        protected override RuntimeConnectionStateBase CreateInitialState()
        {
            return new IntegratedVisuOfflineState(this);
        }

        private void AttachToInstance(IGeneratedVisualizationInstance instance)
        {
            Debug.Assert(instance != null);
            instance.LoggedMessage += new LogMessageEventHandler(OnLogMessage);
        }

        private void DetachFromInstance(IGeneratedVisualizationInstance instance)
        {
            Debug.Assert(instance != null);
            // Removal works with a new delegate instance because delegates for the same method on
            // the same target compare equal.
            instance.LoggedMessage -= new LogMessageEventHandler(OnLogMessage);
        }

        private void OnLogMessage(Object sender, LogMessageEventArgs e)
        {
            APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton,
                new IntegratedVisuMessage(e.LogMessage, MapSeverity(e.ClassId)));
        }

        /// <summary>
        /// Maps the log class of the generated code to a severity: 0x01 gives information, 0x02
        /// warning, and 0x04 or 0x08 error. Any other value, including a combination such as 0x06,
        /// becomes plain text.
        /// </summary>
        private Severity MapSeverity(int iLogClass)
        {
            switch (iLogClass)
            {
                case 0x02:
                    return Severity.Warning;
                case 0x01:
                    return Severity.Information;
                case 0x04:
                case 0x08:
                    return Severity.Error;
                default:
                    return Severity.Text;
            }
        }

        public override void OnVisibilityChanged(bool bVisible, int iProjectHandleVisu, Guid gdVisu)
        {
            // we have to find out which of the created IVisualisationIEC instances corresponds to the project handle and the guid
            // that has been passed to the method
            bool bFound = false;
            int iVisualisation = 0;
            int iVisualisationCount = _createdVisualizations.Count;
            // Linear search that stops at the first visualization whose meta object matches both
            // the project handle and the guid, leaving iVisualisation at that index. Entries that
            // do not implement IVisualisationIECParameterAccess3, or that have no visual object or
            // meta object, are skipped.
            while (!bFound && iVisualisation < iVisualisationCount)
            {
                IVisualisationIECParameterAccess3 visualisationParameterAccess = _createdVisualizations[iVisualisation] as IVisualisationIECParameterAccess3;
                if (visualisationParameterAccess != null)
                {
                    IVisualObject visualisation = visualisationParameterAccess.GetVisualObject();
                    if (visualisation != null && visualisation.MetaObject != null)
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObject metaObj = visualisation.MetaObject;
                        bFound = metaObj.ProjectHandle == iProjectHandleVisu && metaObj.ObjectGuid == gdVisu;
                    }
                }

                if (!bFound)
                {
                    ++iVisualisation;
                }
            }

            // If no entry matches, the call is ignored.
            if (bFound)
            {
                // Only a state that implements the listener interface is notified.
                // VisualizationInstance must be set at this point, because its GlobalContext is
                // passed along.
                IVisualisationVisibilityChangeListener changeListener = _currentState as IVisualisationVisibilityChangeListener;
                if (changeListener != null)
                {
                    // bFound == false would mean we've got a call from the runtime on a visu handle which was not
                    // requested before, so we cannnot pass something useful to the situation
                    changeListener.OnVisibilityChanged(bVisible, _createdVisualizations[iVisualisation],
                        VisualizationInstance.GlobalContext);
                }
            }
        }
    }

    /// <summary>
    /// The base class for states of the IntegratedVisuRuntimeConnection. This class provides default handling to states
    /// which do nothing.
    /// </summary>
    public abstract class IntegratedVisuRuntimeConnectionStateBase : RuntimeConnectionStateBase
    {
        public IntegratedVisuRuntimeConnectionStateBase(IntegratedVisuRuntimeConnection connection)
            : base(connection)
        {

        }

        /// <summary>
        /// This cast holds because the constructor accepts only an IntegratedVisuRuntimeConnection.
        /// </summary>
        protected IntegratedVisuRuntimeConnection IntegratedVisuConnection
        {
            get
            {
                return (IntegratedVisuRuntimeConnection)Connection;
            }
        }


        public override String ErrorMessage
        {
            get 
            {
                return null; // but not all states support ErrorMessage
            }
        }
        public override RuntimeConnnectionErrorStates ErrorReasons
        {
            get 
            {
                return RuntimeConnnectionErrorStates.None; // but not all states support ErrorReasons
            }
        }

        /// <summary>
        /// A disconnect from any state that keeps this default returns to the offline state, where
        /// Connect can start over.
        /// </summary>
        public override void Disconnected(out RuntimeConnectionStateBase followUp)
        {
            followUp = new IntegratedVisuOfflineState(IntegratedVisuConnection);
        }

        public override Boolean Connected
        {
            get { return false; }
        }

        public override Boolean RunningConnection
        {
            get { return false; }
        }

        /// <summary>
        /// The base reports paint data as finished while SendGetPaintData throws, so a state that
        /// paints must override both.
        /// </summary>
        public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
        {
            throw new InvalidOperationException("The method SendGetPaintData must not be called on the current state");
        }

        public override Boolean SendGetPaintDataFinished
        {
            get { return true; }
        }


        public override Boolean PostEventSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Paired with PostEventSupported returning false; a state that overrides one should
        /// override the other.
        /// </summary>
        public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
        {
            throw new NotSupportedException("The mehtod PostEvent is not supported in this state");
        }
    }
}
