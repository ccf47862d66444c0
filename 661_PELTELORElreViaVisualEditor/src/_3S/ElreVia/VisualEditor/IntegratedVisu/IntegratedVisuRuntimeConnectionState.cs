/*
 * Defines the first two states of the integrated visualization connection. The offline state's
 * Connect goes to a client id request when the application has the global client manager library,
 * and straight to IEC visualization initialization otherwise. The client id state is driven by
 * repeated Connect calls that watch a registration call with id -1. That watch's Changed handler
 * either flags an error when the answer is -1, or switches to initialization and stores the
 * returned id on the connection. RunningConnection switches to an error state once 4000 ticks have
 * passed since the first request, or once an error has been flagged.
 */
using PELTELOR.ElreVia.Core.Online;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// The initial state; decides whether a client id has to be requested before the visualization is initialized
    /// </summary>
    public class IntegratedVisuOfflineState : IntegratedVisuRuntimeConnectionStateBase {
        public IntegratedVisuOfflineState(IntegratedVisuRuntimeConnection connection)
            : base(connection) {

        }

        /// <summary>
        /// Returns true because the next state is chosen at once, without waiting for the runtime.
        /// </summary>
        public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp) {
            if (Utilities.HasVisuGlobalClientManagerLib(Connection.ApplicationGuid))
                followUp = new IntegratedVisuGettingClientIdState(Connection as IntegratedVisuRuntimeConnection);
            else
                followUp = new IntegratedVisuInitializingIECVisuState(Connection as IntegratedVisuRuntimeConnection);
            return true;
        }

        /// <summary>
        /// Both states before registration report uint.MaxValue as the external client id.
        /// </summary>
        public override uint ExternClientId {
            get { return uint.MaxValue; }
        }

        public override RuntimeConnectionState ConnectionState {
            get { return RuntimeConnectionState.Offline; }
        }
    }

    /// <summary>
    /// Requests the client id from the runtime and waits for an answer
    /// </summary>
    public class IntegratedVisuGettingClientIdState : IntegratedVisuRuntimeConnectionStateBase {


        public IntegratedVisuGettingClientIdState(IntegratedVisuRuntimeConnection connection)
            : base(connection) {

        }

        /// <summary>
        /// Watches the expression VisuRegisterOrUpdateClient(id,1) on the application, for example
        /// "VisuRegisterOrUpdateClient(5,1)" for id 5; the result arrives later through the watch's
        /// Changed event.
        /// </summary>
        IOnlineVarRef CreateWatchForClientID(int iClientID) {
            ILanguageModelManager21 _LMMgr = APEnvironment.LanguageModelMgr as ILanguageModelManager21;
            IVarRef varRefRegister = _LMMgr.GetVarReference(Connection.ApplicationGuid, string.Format("VisuRegisterOrUpdateClient({0},{1})", iClientID, PROGRAMMING_SYSTEM), true);

            return ((IOnlineManager)APEnvironment.OnlineMgr).CreateWatch(varRefRegister);
        }

        private bool _bfinished;
        private bool _bError;
        private const Int32 PROGRAMMING_SYSTEM = 1;
        public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp) {
            // Throttles requests: a new watch is created only on the first call, or when more than
            // 2000 ticks have passed since the last request. For example, with the last request at
            // 10000, a call at 11500 only pumps messages and a call at 12001 sends again.
            if (_lastRequest == 0 || Utilities.TickCount > _lastRequest + 2000) {
                IOnlineVarRef varRef = CreateWatchForClientID(-1);
                _bfinished = false;
                varRef.Changed += new OnlineVarRefEventHandler(pollingVar_Changed);
                // _start records only the first request, so the timeout in RunningConnection
                // counts from it and not from retries.
                if (_start == 0)
                    _start = Utilities.TickCount;
                _lastRequest = Utilities.TickCount;
            }
            // Stays in this state and returns false; the state change happens in
            // pollingVar_Changed, and DoEvents with a 10 ms sleep lets that event arrive while the
            // caller keeps polling.
            followUp = this;

            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(10);
            return false;

        }

        public override RuntimeConnectionState ConnectionState {
            get { return RuntimeConnectionState.RegisteringInVisualization; }
        }

        public override bool RunningConnection {
            get {
                if (_bfinished)
                    return true;
                // Times out 4000 ticks after the first request, or at once after an error answer,
                // by replacing the connection's state with a registration-failed error state;
                // reading this property therefore has a side effect.
                if (Utilities.TickCount > _start + 4000 || _bError) {
                    Connection.CurrentState = new RuntimeConnectionErrorState(Connection, RuntimeConnnectionErrorStates.RegistrationFailed,
                                                            Strings.CurrentClientId_Error);
                }
                return false;
            }
        }

        private uint _start;
        private uint _lastRequest;

        void pollingVar_Changed(IOnlineVarRef varRef) {
            // The value may arrive as Int16 or Int32, and either is widened to a 32-bit id; any
            // other type fails the cast.
            Int32 diClientId = -1;
            if (varRef.Value is Int16)
                diClientId = (Int16)varRef.Value;
            else
                diClientId = (Int32)varRef.Value;

            // The request watch is released once its answer is read; an answer of -1 sets the flag
            // that RunningConnection turns into the error state.
            varRef.Release();
            if (diClientId == -1) {
                _bError = true;
                return;
            }
            // On success the state moves on first; then a second watch is created with the
            // returned id and kept on the connection as VarRefClientID, together with
            // CurrentClientID.
            Connection.CurrentState = new IntegratedVisuInitializingIECVisuState((Connection as IntegratedVisuRuntimeConnection));
            _bfinished = true;
            IOnlineVarRef varRefClientID = CreateWatchForClientID(diClientId);

            Connection.CurrentClientID = diClientId;
            Connection.VarRefClientID = varRefClientID;
        }


        public override uint ExternClientId {
            get { return uint.MaxValue; }
        }
    }

}
