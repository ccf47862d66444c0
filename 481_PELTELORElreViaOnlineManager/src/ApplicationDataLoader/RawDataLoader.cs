/*
 * Performs one-off reads of raw target memory by monitoring a temporary variable until the online
 * application supplies a value. It creates an OnlineVariable with one handle and registers it
 * under a static lock. It then polls the handle until its state leaves Initialized and copies the
 * bytes if the state is Good. Finally it unregisters and releases the variable under the same
 * lock. Any other final state, including a timeout still in Initialized, becomes a
 * LoadingRawDataException with that state.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using LanguageModelIVarRef = PELTELOR.ElreVia.Core.LanguageModel.IVarRef;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal abstract class RawDataLoader
    {
        private const int MONITORING_TIMEOUT = 5000;
        /// <summary>
        /// Shared by all reads, so that adding or removing monitoring expressions and changing
        /// suspension don't interleave between threads.
        /// </summary>
        private static readonly object _onlineAppMonitoringLock = new object();

        /// <summary>
        /// Wraps size bytes at offset in the given area as an address-only VarRef and reads it with
        /// the primary-thread wait of MONITORING_TIMEOUT milliseconds.
        /// </summary>
        internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, ushort area, int offset, int size)
        {
            var absInfo = new AbsoluteAddressInfo(area, offset, size);
            var varRef = new VarRef(onlApp.ApplicationGuid, absInfo);
            return LoadFromOnlineApplication(onlApp, varRef);
        }

        internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, LanguageModelIVarRef varRef)
        {
            return LoadFromOnlineApplication(onlApp, varRef, true);
        }

        internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, LanguageModelIVarRef varRef, bool bInPrimaryThread)
        {
            var buffer = new byte[0];

            var variable = new OnlineVariable(varRef, varRef.AddressInfo);
            var onlineVarRef = variable.CreateOnlineVarRef();
            lock (_onlineAppMonitoringLock)
            {
                onlApp.AddMonitoringExpression(variable as IMonitoringExpression);
                onlineVarRef.ResumeMonitoring();
            }

            // The primary-thread wait gives up after the timeout. The other wait has no limit and
            // returns only on a state change or a lost connection.
            if (bInPrimaryThread)
            {
                WaitUntilGood(MONITORING_TIMEOUT, onlApp, onlineVarRef);
            }
            else
            {
                WaitUntilGood(onlApp, onlineVarRef);
            }

            VarRefState errorState = onlineVarRef.State;
            if (errorState == VarRefState.Good)
            {
                buffer = onlineVarRef.RawValue;
            }
            lock (_onlineAppMonitoringLock)
            {
                onlineVarRef.SuspendMonitoring();
                onlApp.RemoveMonitoringExpression(variable as IMonitoringExpression);
            }
            variable.ReleaseVarRef(onlineVarRef);

            // Thrown only after cleanup, so a failed read leaves no monitoring expression
            // registered.
            if (errorState != VarRefState.Good)
            {
                throw new LoadingRawDataException("raw data could not be loaded", errorState);
            }

            return buffer;
        }

        /// <summary>
        /// Polls about every 50 ms while pumping window messages and leaves the final state for the
        /// caller to judge. Example: 5000 ms allows roughly 100 polls.
        /// </summary>
        private static void WaitUntilGood(int iTimeoutMilliSeconds, IOnlineApplication onlApp, IOnlineVarRef onlineVarRef)
        {
            var startTime = DateTime.UtcNow;
            var timeout = new TimeSpan(0, 0, 0, 0, iTimeoutMilliSeconds);
            while (DateTime.UtcNow - startTime < timeout)
            {
                if (!onlApp.IsLoggedIn)
                {
                    throw new ConnectionLostException("Connection to runtime lost");
                }
                if (onlineVarRef.State != VarRefState.Initialized)
                {
                    break;
                }
                ActiveWait(50);
            }
        }

        /// <summary>
        /// Sleeps 5 ms between checks and pumps pending window messages, so a UI thread keeps
        /// handling input while it waits.
        /// </summary>
        private static void WaitUntilGood(IOnlineApplication onlApp, IOnlineVarRef onlineVarRef)
        {
            while (onlineVarRef.State == VarRefState.Initialized)
            {
                if (!onlApp.IsLoggedIn)
                {
                    throw new ConnectionLostException("Connection to runtime lost");
                }
                Thread.Sleep(5);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Busy-waits for the given time, processing window messages continuously instead of
        /// sleeping.
        /// </summary>
        private static void ActiveWait(int iMilliSeconds)
        {
            var startTime = DateTime.UtcNow;
            while (DateTime.UtcNow - startTime < new TimeSpan(0, 0, 0, 0, iMilliSeconds))
            {
                Application.DoEvents();
            }
        }
    }
}
