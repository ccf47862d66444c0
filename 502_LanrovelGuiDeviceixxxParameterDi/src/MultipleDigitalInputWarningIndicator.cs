/*
 * Watches one device for conflicting digital input settings and reports them through two events.
 * At construction it looks up parameter 2630/2 and sub parameters 2631/1 to 2631/55. The indicator
 * works only if 2630/2 and at least one sub parameter exist, and only if configuration does not
 * turn it off; otherwise every public member returns at once. Activate subscribes to the parameter
 * manager and starts a timer. Notify, called for each incoming result, stores the result and sets
 * a flag under syncRoot. On each tick the flag is taken and the warning rules are checked again.
 * IndicateWarning fires when the boolean outcome changes, and IndicateParameterizedWarning fires
 * when the list of flagged ids changes or when a one-off raise was requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Configuration.Contracts.Services;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    public class MultipleDigitalInputWarningIndicator : IDisposable, IParameterSubscriber
    {
        /// <summary>
        /// Set by Notify and cleared by each tick, both under syncRoot, so a burst of results
        /// between ticks causes one evaluation.
        /// </summary>
        private bool canCheckForWarning;
        /// <summary>
        /// Starts false, so IndicateWarning stays silent until a check first yields true.
        /// </summary>
        private bool lastResult;
        private readonly IDevice device;
        /// <summary>
        /// Stays null when the indicator is unusable; the members that use it first check
        /// UsageOfIndicatorMakesSense.
        /// </summary>
        private readonly Timer timer;
        private readonly IndexId parameterId2630Sub2 = new IndexId(9776, 2); // parameter 2630/2
        /// <summary>
        /// Filled once by GetParameters and passed unchanged to both Subscribe and Unsubscribe.
        /// </summary>
        private readonly IList<IParameter> parameters = new List<IParameter>();
        private IParameter parameter2630Sub2;
        /// <summary>
        /// Holds the latest good result per parameter id, in order of first arrival; that order
        /// sets the order of the warning ids.
        /// </summary>
        private readonly IList<IParameterResult> parameterResults = new List<IParameterResult>();
        private IParameterResult parameterResult2630Sub2;
        private IParameterManager parameterManager;
        /// <summary>
        /// Lets the first tick use the initial interval, after which the standard interval takes
        /// over.
        /// </summary>
        private bool isFirstTick = true;
        private bool subParametersOf2630Found = false;
        private readonly object syncRoot = new object();

        public event EventHandler<IndicateWarningEventArgs> IndicateWarning;

        public event EventHandler<IndicateParameterizedWarningEventArgs> IndicateParameterizedWarning;

        public bool CanRaiseIndicateParameterizedWarningEventOnce { private get; set; } // indicates whether IndicateParameterizedWarning event should be raised even if the warning parameters did not change

        private IList<ParameterId> lastWarningParameterIds = new List<ParameterId>(); // last set of parameters that the IndicateParameterizedWarning event was raised for

        private IParameterManager ParameterManager
        {
            get
            {
                // Resolved on first use and cached once non-null.
                return parameterManager ?? (parameterManager = SystemManager.GetService<IParameterManager>());
            }
        }

        private bool UsageOfIndicatorMakesSense
        {
            get
            {
                var configuration = SystemManager.GetService<IConfiguration>();
                // The configuration switch is read on every call, not cached.
                if (configuration != null && configuration.GetValue("DeactivateWarningIndicator", false))
                    return false;

                // Requires 2630/2 and at least one of 2631/1 to 2631/55.
                return parameter2630Sub2 != null && subParametersOf2630Found;
            }
        }

        public MultipleDigitalInputWarningIndicator(IDevice device)
        {
            this.device = device;
            GetParameters();
            if (!UsageOfIndicatorMakesSense)
                return;

            // The interval is in milliseconds and defaults to one second unless configured.
            var interval = 1000;
            var configuration = SystemManager.GetService<IConfiguration>();
            if (configuration != null)
                interval = configuration.GetValue("WarningIndicatorInitialInterval", interval);

            // A System.Timers.Timer raises Elapsed on a thread pool thread, so tick code and
            // Notify share state only under syncRoot.
            timer = new Timer { Interval = interval };
            timer.Elapsed += OnTimerElapsed;
        }

        public void Activate()
        {
            if (!UsageOfIndicatorMakesSense)
                return;

            ParameterManager.Subscribe(this, parameters);
            timer.Start();
        }

        public void Deactivate()
        {
            if (!UsageOfIndicatorMakesSense)
                return;

            timer.Stop();
            ParameterManager.Unsubscribe(this, parameters);
        }

        private void GetParameters()
        {
            parameter2630Sub2 = ParameterManager.GetParameter(device, parameterId2630Sub2); // parameter 2630/2
            if (parameter2630Sub2 != null) 
                parameters.Add(parameter2630Sub2);

            // Tries all 55 sub indexes; ones the device lacks return null and are skipped.
            for (var i = 1; i <= 55; i++) // parameter 2631/1-55
            {
                var parameterId = new IndexId(9777, i);
                var parameter = ParameterManager.GetParameter(device, parameterId);
                if (parameter != null)
                {
                    parameters.Add(parameter);
                    subParametersOf2630Found = true;
                }
            }
        }

        public void Notify(IParameterResult newParameterResult)
        {
            if (!UsageOfIndicatorMakesSense)
                return;

            // Error results are dropped, so the last good value of that parameter stays in effect.
            if (newParameterResult.HasError)
                return;

            lock (syncRoot)
            {
                if (newParameterResult.Parameter.Id == parameterId2630Sub2) // parameter 2630/2
                    parameterResult2630Sub2 = newParameterResult;

                // Because matching results are replaced rather than appended, at most one result
                // exists per id and SingleOrDefault does not throw.
                var oldParameterResult = parameterResults.SingleOrDefault(parameterResult => parameterResult.Parameter.Id == newParameterResult.Parameter.Id);
                if (oldParameterResult == null)
                {
                    parameterResults.Add(newParameterResult);
                }
                else
                {
                    // Replacing in place keeps the parameter's original position in the list.
                    parameterResults[parameterResults.IndexOf(oldParameterResult)] = newParameterResult;
                }

                // Marks that a new value arrived; both raise methods see it on the next tick.
                canCheckForWarning = true;
            }
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            if (!UsageOfIndicatorMakesSense)
                return;

            // The first tick switches the timer to the standard interval, which also defaults to
            // 1000 ms.
            if (isFirstTick)
            {
                var interval = 1000;
                var configuration = SystemManager.GetService<IConfiguration>();
                if (configuration != null)
                    interval = configuration.GetValue("WarningIndicatorStandardInterval", interval);

                timer.Interval = interval;
                isFirstTick = false;
            }

            // The flag is taken once per tick, so both raise methods see a new value. The lock is
            // taken only around the checks, not around the events: a handler that invokes onto
            // the UI thread must not wait while that thread waits in Notify.
            bool hasNewValue;
            lock (syncRoot)
            {
                hasNewValue = canCheckForWarning;
                canCheckForWarning = false;
            }

            // The simple event is checked before the parameterized one, and both use the same flag
            // value.
            RaiseIndicateWarningEventIfRequired(hasNewValue);
            RaiseIndicateParameterizedWarningEventIfRequired(hasNewValue);
        }

        private void RaiseIndicateWarningEventIfRequired(bool hasNewValue)
        {
            // With no handler the flag is still consumed, so the next check waits for the next
            // Notify.
            if (IndicateWarning != null && hasNewValue)
            {
                bool result;
                lock (syncRoot)
                {
                    result = CanIndicateWarning();
                }

                // The event fires only on a change: false to true, or true back to false.
                if (lastResult != result)
                {
                    lastResult = result;
                    IndicateWarning?.Invoke(this, new IndicateWarningEventArgs(result));
                }
            }
        }

        private void RaiseIndicateParameterizedWarningEventIfRequired(bool hasNewValue)
        {
            if (IndicateParameterizedWarning != null)
            {
                // A pending one-off request forces a check even when no new value arrived.
                if (CanRaiseIndicateParameterizedWarningEventOnce || hasNewValue)
                {
                    IList<ParameterId> warningParameterIds;
                    lock (syncRoot)
                    {
                        warningParameterIds = GetWarningParameterIds();
                    }

                    // SequenceEqual is order-sensitive, so the same ids in a new order also count
                    // as a change.
                    if (!lastWarningParameterIds.SequenceEqual(warningParameterIds) || CanRaiseIndicateParameterizedWarningEventOnce)
                    {
                        lastWarningParameterIds = warningParameterIds;
                        // The one-off request is cleared only here, so it waits until a handler is
                        // attached and a raise actually happens.
                        CanRaiseIndicateParameterizedWarningEventOnce = false;
                        IndicateParameterizedWarning?.Invoke(this, new IndicateParameterizedWarningEventArgs(warningParameterIds));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on the first rule hit. Values 11 to 15 may each be held by only one stored
        /// result. Value 13 is not allowed while 2630/2 is 1 to 4, and value 14 is not allowed
        /// while it is 1, 3 or 4.
        /// </summary>
        private bool CanIndicateWarning()
        {
            if (parameterResult2630Sub2?.ParameterValue?.Value == null) // parameter 2630/2
                return false; // value not available

            var valueOf2630Sub2 = Convert.ToInt32(parameterResult2630Sub2.ParameterValue.Value);

            // Every stored result is compared, including that of 2630/2 itself, because Notify
            // stores it like the others.
            for (var i = 11; i <= 15; i++)
            {
                var wasFound = false;
                foreach (var parameterResult in parameterResults)
                {
                    if (Convert.ToInt32(parameterResult.ParameterValue.Value) != i)
                        continue;

                    // Example: 2631/1 = 12 and 2631/4 = 12; at i = 12 the first match sets
                    // wasFound and the second returns true.
                    if (wasFound)
                        return true; // there was another sub parameter set to the same value

                    wasFound = true;

                    if (i == 13) // 13
                    {
                        // Example: 2631/3 = 13 with 2630/2 = 2 gives true, while with 2630/2 = 0
                        // it does not.
                        if (valueOf2630Sub2 == 1 || valueOf2630Sub2 == 2 || valueOf2630Sub2 == 3 || valueOf2630Sub2 == 4)
                            return true; // Speed mode active and LOGiC_CONTROL_AND_PROCESS_REMOTE_CONTROL used (no matter if always active or 'normal' usage)
                    }

                    if (i == 14) // 14
                    {
                        // Mode 2 is absent here, so 2631/3 = 14 with 2630/2 = 2 raises no warning,
                        // unlike with 13.
                        switch (valueOf2630Sub2)
                        {
                            case 1:
                            case 3:
                            case 4:
                                return true; // Speed mode active and LOGiC_START_REMOTE_CONTROL used (no matter if always active or 'normal' usage)
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same conditions as CanIndicateWarning but collects the offending ids instead
        /// of stopping. The list is therefore non-empty exactly when that method returns true.
        /// </summary>
        private IList<ParameterId> GetWarningParameterIds()
        {
            ParameterId firstParameterId = null;
            IList<ParameterId> warningParameterIds = new List<ParameterId>();

            if (parameterResult2630Sub2?.ParameterValue?.Value == null) // parameter 2630/2
                return warningParameterIds; // value not available

            var valueOf2630Sub2 = Convert.ToInt32(parameterResult2630Sub2.ParameterValue.Value);

            for (var i = 11; i <= 15; i++)
            {
                var wasFound = false;
                foreach (var parameterResult in parameterResults)
                {
                    if (Convert.ToInt32(parameterResult.ParameterValue.Value) != i)
                        continue;

                    if (wasFound)
                    {
                        // The first holder of the value is added with each later holder, so three
                        // results set to 12 yield all three ids, each listed once.
                        var secondParameterId = parameterResult.Parameter.Id;

                        // there was another sub parameter set to the same value
                        if (!warningParameterIds.Contains(firstParameterId))
                            warningParameterIds.Add(firstParameterId);
                        if (!warningParameterIds.Contains(secondParameterId))
                            warningParameterIds.Add(secondParameterId);
                    }
                    else
                    {
                        wasFound = true;
                        firstParameterId = parameterResult.Parameter.Id;
                    }

                    if (i == 13) // 13
                    {
                        // A single 13 under mode 1 to 4 flags only that parameter's id.
                        if (valueOf2630Sub2 == 1 || valueOf2630Sub2 == 2 || valueOf2630Sub2 == 3 || valueOf2630Sub2 == 4)
                        {
                            var warningParameterId = parameterResult.Parameter.Id;
                            if (!warningParameterIds.Contains(warningParameterId))
                                warningParameterIds.Add(warningParameterId); // Speed mode active and LOGiC_CONTROL_AND_PROCESS_REMOTE_CONTROL used (no matter if always active or 'normal' usage)
                            continue;
                        }
                    }

                    if (i == 14) // 14
                    {
                        switch (valueOf2630Sub2)
                        {
                            case 1:
                            case 3:
                            case 4:
                                var warningParameterId = parameterResult.Parameter.Id;
                                if (!warningParameterIds.Contains(warningParameterId))
                                    warningParameterIds.Add(warningParameterId); // Speed mode active and LOGiC_START_REMOTE_CONTROL used (no matter if always active or 'normal' usage)
                                continue;
                        }
                    }
                }
            }

            // Ids appear grouped by value from 11 to 15, and by position in parameterResults
            // within each value.
            return warningParameterIds;
        }

        public void Dispose()
        {
            // Releases only the timer after unhooking its handler; unsubscribing from the
            // parameter manager happens in Deactivate.
            if (!UsageOfIndicatorMakesSense)
                return;

            timer.Elapsed -= OnTimerElapsed;
            timer.Dispose();
        }
    }
}
