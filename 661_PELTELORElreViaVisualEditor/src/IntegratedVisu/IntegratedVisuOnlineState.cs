/*
 * Runs a connected integrated visualization: UI events are posted to the generated instance's
 * event queue, visu cycles run at most once per 50 ticks, and paint results become
 * InputCommandBuffer objects. The instance, the external methods and the visualization list come
 * from the shared IntegratedVisuConnection filled by the initializing state. Three fields decide
 * whether a cycle runs: _bNotYetPainted forces the first cycle, _bVisible suppresses cycles while
 * hidden, and _lastCallTickCount throttles them. An exception in SendGetPaintData or PostEvent
 * moves the connection to an error state, and Disconnected disposes what the initializing state
 * created.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Also listens for visibility changes, which pause cycles and force a repaint once the
    /// visualization is shown again.
    /// </summary>
    public class IntegratedVisuOnlineState : IntegratedVisuRuntimeConnectionStateBase, IVisualisationVisibilityChangeListener
    {
        /// <summary>
        /// Received from the initializing state and disposed in Disconnected.
        /// </summary>
        private IVisuOnlineManagerInitialized _visuOnlineManager;
        
        /// <summary>
        /// While true, the throttle is bypassed; it clears only after a cycle produced valid paint
        /// information.
        /// </summary>
        bool _bNotYetPainted = true;
        bool _bVisible = true;
        /// <summary>
        /// Starts at 0; every cycle decision compares against this value.
        /// </summary>
        uint _lastCallTickCount;
        
        public IntegratedVisuOnlineState(IntegratedVisuRuntimeConnection connection, IVisuOnlineManagerInitialized visuOnlineManager)
            : base(connection)
        {
            _visuOnlineManager = visuOnlineManager;
        }

        public override bool Connect(Int32 nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
        {
            // This state is reached only through a successful Connect, so a second Connect throws.
            throw new InvalidOperationException("Calling Connect on the IntegratedVisuOnlineState is not allowed");
        }

        public override void Disconnected(out RuntimeConnectionStateBase followUp)
        {
            // Only visualizations that implement IDisposable are disposed; the rest are left
            // untouched.
            foreach (IVisualisationIEC visu in IntegratedVisuConnection.AllVisualizations)
            {
                if(visu is IDisposable)
                    ((IDisposable)visu).Dispose();
            }
            // The visualizations are disposed first, then the online manager and the external
            // methods, before base.Disconnected produces the follow-up state.
            _visuOnlineManager.Dispose();
            IntegratedVisuConnection.ExternalMethods.Dispose();
            base.Disconnected(out followUp);
        }

        public override UInt32 ExternClientId
        {
            get { return IntegratedVisuConnection.VisualizationInstance.ClientId; }
        }

        public override RuntimeConnectionState ConnectionState
        {
            get { return RuntimeConnectionState.RegisteredInVisualization; }
        }

        
        public override bool Connected
        {
            get
            {
                return true;
            }
        }

        public override bool RunningConnection
        {
            get
            {
                return true;
            }
        }

        public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
        {
            try
            {
                IGeneratedVisualizationInstance instance;

                // The event is posted even when the cycle below is skipped, so input is queued and
                // picked up by a later cycle.
                DoPostEvent(ed, out instance);
                Debug.Assert(instance != null);
                InvalidateAllIfNecessary();

                IGeneratedPaintResult paintResult = instance.PaintResult;
                Debug.Assert(paintResult != null);
                // Earlier paint information is released before a new cycle can fill it.
                paintResult.ReleasePaintInformation();
                
                InputCommandBuffer buffer = null;
                uint currentTicks = Utilities.TickCount;
                // Math.Max(50u, 30u) evaluates to 50, so cycles are spaced at least 50 ticks
                // apart.
                uint uiTimeBetwenCalls = Math.Max(50u, 30u);
                // Unsigned subtraction wraps, so a counter overflow still gives the elapsed time:
                // last 4294967290 and current 10 give 16.
                if (_bNotYetPainted || currentTicks - _lastCallTickCount > uiTimeBetwenCalls)
                {
                    // The timestamp is updated even while hidden, so the throttle keeps running
                    // when no cycle executes.
                    _lastCallTickCount = currentTicks;
                    if(_bVisible)
                        buffer = ExecuteVisuCycle(instance, paintResult, ed);
                }
                
                followUp = this;
                // Null means no new paint data: throttled, hidden, paint information invalid, or
                // the excluded event tag.
                return buffer;
            }
            catch (Exception e)
            {
                followUp = new RuntimeConnectionErrorState(Connection, e);
                return null;
            }
        }

        public override Boolean PostEventSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Only queues the event; no cycle runs and no paint data is produced.
        /// </summary>
        public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
        {
            try
            {
                IGeneratedVisualizationInstance instance;
                DoPostEvent(ed, out instance);
                followUp = this;
            }
            catch (Exception e)
            {
                followUp = new RuntimeConnectionErrorState(Connection, e);
            }
        }

        #region ExecuteVisuCycle
        
        private void InvalidateAllIfNecessary()
        {
            // When the external methods ask for a full invalidation, an Invalidating event sized
            // to InvalidationSize is posted and the flag is reset, so each request is served once.
            if (IntegratedVisuConnection.ExternalMethods.HaveToInvalidateAll)
            {
                EventDescription ed = EventDescription.Invalidating;
                ed.rOptInvalidRect = new VisuSimpleRect(IntegratedVisuConnection.InvalidationSize);
                IGeneratedVisualizationInstance instance;
                
                DoPostEvent(ed, out instance);

                IntegratedVisuConnection.ExternalMethods.ResetInvalidateAll();
            }
        }
        
        private InputCommandBuffer ExecuteVisuCycle(IGeneratedVisualizationInstance instance, 
            IGeneratedPaintResult paintResult, EventDescription currentEvent)
        {
            Debug.Assert(instance != null);
            Debug.Assert(paintResult != null);
            Debug.Assert(currentEvent != null);

            // The before and after hooks are optional and run only when the online manager
            // implements the second interface.
            IIntegratedVisuOnlineManager2 visu2 = _visuOnlineManager as IIntegratedVisuOnlineManager2;
            if (visu2 != null)
            {
                visu2.BeforeVisuCycle();
            }

            instance.CyclicCall();

            if (visu2 != null)
            {
                visu2.AfterVisuCycle();
            }

            //write back variable values to the PLC which are changed in the ExpressionEvaluator
            _visuOnlineManager.WriteVariables();

            //convert the paint data to a command buffer, do not do this for a mouse-moved event
            //in this cases the paintResult data is not valid
            InputCommandBuffer buffer = null;
            if (paintResult.IsPaintInformationValid)
            {
                // For this tag no buffer is built, yet the paint still counts as done because
                // _bNotYetPainted is cleared.
                if (currentEvent.dwTag != 513u)
                    buffer = new InputCommandBuffer(paintResult.AvailableCommandCount,
                        paintResult.PaintInformation, paintResult.IsIntelByteOrder);

                _bNotYetPainted = false;
            }

            return buffer;
        }

        private void DoPostEvent(EventDescription ed, out IGeneratedVisualizationInstance instance)
        {
            instance = IntegratedVisuConnection.VisualizationInstance;
            Debug.Assert(instance != null);
            IVisuStructSimpleRectangle visuRectangle = null;
            // Without an invalid rectangle, one built from a zero Size is posted instead, so the
            // queue always receives a rectangle.
            if (ed.rOptInvalidRect != null)
            {
                visuRectangle = CreateVisuRectangle(ed.rOptInvalidRect,
                    IntegratedVisuConnection.ObjectFactory, instance);
            }
            else
            {
                visuRectangle = CreateVisuRectangle(new VisuSimpleRect(new Size(0, 0)),
                    IntegratedVisuConnection.ObjectFactory, instance);
            }
            // Missing data or data without content yields a null array and a size of 0.
            short[] additonalData = GetAdditionalData(ed.addData);
            int additionalSize = GetAdditionalDataSize(ed.addData);
            instance.EventQueue.PostEvent(ed.dwTag, ed.dwParam1,
                ed.dwParam2, ed.dwClientId, visuRectangle, additonalData, additionalSize, instance.GlobalContext);
        }
        
        private static short[] GetAdditionalData(AdditionalEventData data)
        {
            if (data == null || !data.HasData)
                return null;

            // The copy has exactly Data.Length elements, matching the size that
            // GetAdditionalDataSize reports.
            short[] asData = new short[data.Data.Length];
            for (int nIndex = 0; nIndex < data.Data.Length; nIndex++)
            {
                // Data has only one char used in one short (only 16 Bits out of 32 are used)
                asData[nIndex] = data.Data[nIndex];
            }
            return asData;
        }
        
        private static int GetAdditionalDataSize(AdditionalEventData data)
        {
            if (data == null || !data.HasData)
                return 0;

            return data.Data.Length;
        }

        private static IVisuStructSimpleRectangle CreateVisuRectangle(VisuSimpleRect rect,
            IGeneratedAssemblyObjectFactory factory, IGeneratedVisualizationInstance instance)
        {
            Debug.Assert(rect != null);
            Debug.Assert(factory != null);
            Debug.Assert(instance != null);
            IGlobalContext context = instance.GlobalContext;

            // Coordinates are narrowed to Int16; an integer outside its range wraps in the default
            // unchecked context, for example 40000 becomes -25536.
            IVisuStructPoint topLeft = ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructPoint((Int16)rect.ptTlX, (Int16)rect.ptTlY, context);
            IVisuStructPoint bottomRight = ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructPoint((Int16)rect.ptBrX, (Int16)rect.ptBrY, context);

            // If the factory does not implement IVisuGeneratedAssemblyObjectFactory, the cast
            // throws and the caller's catch switches to the error state.
            return ((IVisuGeneratedAssemblyObjectFactory)factory).CreateIVisuStructSimpleRectangle(topLeft, bottomRight, context);
        }

        public void OnVisibilityChanged(bool bVisible, IVisualisationIEC visualization, IGlobalContext globalContext)
        {
            // While hidden, SendGetPaintData skips cycles; hiding also resets _bNotYetPainted, so
            // the first call after showing again runs a cycle regardless of the throttle.
            _bVisible = bVisible;
            if (!_bVisible)
            {
                // someone else my have changed the visu. In any case, force a re-paint
                _bNotYetPainted = true;
            }
            // The change is forwarded to the online manager only if it listens for visibility
            // changes too.
            IVisualisationVisibilityChangeListener listener = _visuOnlineManager as IVisualisationVisibilityChangeListener;
            if (listener != null)
            {
                listener.OnVisibilityChanged(bVisible, visualization, globalContext);
            }
        }

        #endregion
    }
}
