/*
 * Shows a link that proposes a shorter cycle interval for the cyclic task running a POU whose name
 * contains "datasources_prg" when that task's interval is longer than the data sources need. The
 * rate typed into the update-time box is combined with the update rates of every other data source
 * below the same application: their greatest common divisor is halved, kept at 10 ms or more, and
 * then fitted to the target's cycle-time limits. Edits to the box restart a 500 ms timer, so the
 * link is re-checked only once typing pauses; changes to the found task also trigger a re-check.
 * Clicking the link writes the proposed value in ms into the task. Dispose must be called to drop
 * the event subscriptions taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Owns the timer and holds subscriptions on both controls and on the global object manager
    /// until Dispose.
    /// </summary>
    class DatasourcesTaskAdjuster : IDisposable
    {
        int _projectHandle;
        Guid _appGuid;
        Guid _clientObjectGuid;
        /// <summary>
        /// Debounce timer: each text change restarts it, and each tick stops it, so it fires once
        /// per pause.
        /// </summary>
        Timer _timer;
        Control _adjustControl;

        TextBox _updateTimeControl;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectHandle">project handle for all moves</param>
        /// <param name="clientObjectGuid">datasource object whose application is used for task lookup</param>
        /// <param name="updateTimeControl">control containing update rate</param>
        /// <param name="adjustControl">control to check for cycle time adjustment</param>
        internal DatasourcesTaskAdjuster(int projectHandle
            , Guid clientObjectGuid
            , TextBox updateTimeControl
            , Control adjustControl)
        {
            _projectHandle = projectHandle;
            _clientObjectGuid = clientObjectGuid;
            // Application of the client data source; every search for tasks, task configurations
            // and other data sources is limited to objects below it.
            _appGuid = Common.GetApplicationGuid(projectHandle, clientObjectGuid); 

            _updateTimeControl = updateTimeControl;
            _updateTimeControl.TextChanged += OnUpdateTimeChanged;

            _adjustControl = adjustControl;
            _adjustControl.Click += OnLinkClicked;

            _timer = new Timer();
            _timer.Interval = 500;
            _timer.Tick += OnTimerTick;

            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;

            // Sets the link's initial visibility before any event arrives.
            RefreshAdjustControl();
        }

        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Only a modification of the task found at this moment causes a refresh; changes to
            // other objects are ignored.
            Guid objectId = FindDatasourcesTask();
            if (objectId != Guid.Empty && objectId == e.ObjectGuid)
            {
                RefreshAdjustControl();
            }
        }

        void OnTimerTick(object sender, EventArgs e)
        {
            // Stopped first so a tick runs only once until the text changes again.
            _timer.Stop();

            try
            {
                RefreshAdjustControl();
            }
            catch (Exception ex)
            {
                // Errors from the refresh are reported rather than thrown out of the timer event.
                APEnvironment.MessageService.Error(ex.Message, "DataSourcesEditor_TaskAdjusterTick_Error");
            }
        }

        /// <summary>
        /// The link is hidden whenever any input is missing: no valid update rate, no matching
        /// task, or an unknown task interval.
        /// </summary>
        void RefreshAdjustControl()
        {
            // are we currently worth mentioning?
            if (!UpdateRateValid)
            {
                _adjustControl.Hide();
                return;
            }

            // can we discover our task?
            Guid taskGuid = FindDatasourcesTask();
            if (taskGuid == Guid.Empty)
            {
                _adjustControl.Hide();
                return;
            }
            ITaskObject currentTask = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, taskGuid).Object as ITaskObject;

            // do we know the current interval of the datasource-prg task?
            uint currentInterval_ms = DeriveTaskInterval_ms(currentTask);
            if (currentInterval_ms == 0)
            {
                _adjustControl.Hide();
                return;
            }

            // derive cycle update time to propose
            uint proposedCycleTime_ms = DeriveProposedCycleTime_ms();

            // assure we have some reason to (propose) act
            if (currentInterval_ms > proposedCycleTime_ms)
            {
                // Shown only when the task runs slower than proposed, e.g. a 100 ms task against a
                // 25 ms proposal; an equal or faster task hides the link.
                _adjustControl.Text = string.Format(Strings.AdjustDatasourcesTask_Pattern, currentTask.MetaObject.Name, proposedCycleTime_ms);
                _adjustControl.Show();
            }
            else
            {
                _adjustControl.Hide();
            }
        }

        /// <summary>
        /// check if the datasource object plausibly has an UpdateRate we can process
        /// </summary>
        bool UpdateRateValid { get { return OurUpdateRate != 0; } }

        /// <summary>
        /// our current update rate
        /// </summary>
        /// <returns>0 if invalid</returns>
        uint OurUpdateRate
        {
            get
            {
                uint updateTime;
                // Text that is empty, negative or not a whole number parses to nothing and yields
                // 0, which also makes UpdateRateValid false.
                if (uint.TryParse(_updateTimeControl.Text, out updateTime))
                {
                    return updateTime;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Derives Interval of the task in ms
        /// </summary>
        /// <param name="task">the task in question</param>
        /// <returns>time rate in ms</returns>
        uint DeriveTaskInterval_ms(ITaskObject task)
        {
            // The checker comes from the task's parent task configuration; if it lacks
            // ITaskChecker3 the interval counts as unknown (0), which hides the link.
            ITaskChecker3 currentChecker = ((ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, task.MetaObject.ParentObjectGuid).Object).Checker as ITaskChecker3;
            if (currentChecker == null)
            {
                return 0;
            }

            uint currentInterval_ms;

            // test explicit timing settings
            IScanner timingSettingScanner = APEnvironment.LanguageModelMgr.CreateScanner(task.Interval, false/*bOpTable*/, false/*bKeepTempKW*/, false/*bKeepIndents*/, false/*bKeepOnlyOneEOL*/);
            IToken token;
            TokenType tokenType = timingSettingScanner.GetNext(out token);
            if (tokenType == TokenType.Integer)
            {
                ulong value;
                bool isReal, isExp;
                Operator currentOperator;
                timingSettingScanner.GetInteger(
                    token,
                    out value,
                    out isReal,
                    out currentOperator,
                    out isExp);
                // Real numbers, exponents and values beyond uint are treated as unknown.
                if (isReal || isExp || value > uint.MaxValue)
                    return 0;

                // The integer must be followed by an identifier token; anything else makes the
                // interval unknown.
                if (timingSettingScanner.GetNext(out token) != TokenType.Id)
                    return 0;

                currentInterval_ms = (uint)value;
                // With unit "us" the number is turned into ms, e.g. 5000 becomes 5; with any other
                // unit it is returned unchanged at the end.
                if (task.IntervalUnit.Equals("us", StringComparison.OrdinalIgnoreCase))
                {
                    return currentInterval_ms / 1000;
                }
            }

            // if no explicit settings, derive...
            else if (currentChecker.ScanDurationUs(task.Interval, out currentInterval_ms))
            {
                if (!task.IntervalUnit.Equals("us", StringComparison.OrdinalIgnoreCase))
                {
                    return currentInterval_ms / 1000;
                }
            }
            else
            {
                return 0;
            }

            return currentInterval_ms;
        }

        /// <summary>
        /// our proposal for a proper cycle update time
        /// </summary>
        /// <returns></returns>
        uint DeriveProposedCycleTime_ms()
        {
            // computing proposed cycle time
            uint proposedCycleTime_ms = 0;
            // The first rate seeds the value and each later rate reduces it to the common divisor,
            // e.g. 100 and 250 give 50.
            foreach (uint currentRate in CollectAllUpdateRates())
            {
                if (proposedCycleTime_ms == 0)
                {
                    proposedCycleTime_ms = currentRate;
                }
                else
                {
                    proposedCycleTime_ms = DeriveGGT(proposedCycleTime_ms, currentRate);
                }
            }
            // Halved and then raised to at least 10 ms, e.g. 50 becomes 25 and 15 becomes 10
            // rather than 7.
            proposedCycleTime_ms /= 2;
            // assure minimum
            if (proposedCycleTime_ms < 10)
            {
                proposedCycleTime_ms = 10;
            }


            // assure divider constraint
            ITaskConfigObject2 taskConfig = Fun.First<ITaskConfigObject>(Utilities.GetAllObjectsOfTypeBelow<ITaskConfigObject>(_projectHandle, _appGuid)) as ITaskConfigObject2;
            ITargetTaskInfo2 targetTaskInfo = taskConfig != null ? taskConfig.GetITargetTaskInfo() as ITargetTaskInfo2 : null;
            // no target info? opt out
            if (targetTaskInfo == null)
            {
                return proposedCycleTime_ms;
            }
            // get microseconds for calculation
            uint proposedCycleTime_us = proposedCycleTime_ms * 1000;

            // assure minimum cycle time
            if (proposedCycleTime_us < targetTaskInfo.CycleTimeMin)
            {
                return targetTaskInfo.CycleTimeMin / 1000;
            }
            // assure maximum cycle time
            if (proposedCycleTime_us > targetTaskInfo.CycleTimeMax)
            {
                return targetTaskInfo.CycleTimeMax / 1000;
            }
            // asure modulo constraint
            if (targetTaskInfo.CycleTimeModulo == 0)
            {
                return proposedCycleTime_ms;
            }
            if (proposedCycleTime_us % targetTaskInfo.CycleTimeModulo == 0 )
            {
                return proposedCycleTime_ms;
            }
            else
            {
                // Rounds down to a multiple of the modulo, e.g. 25000 us with modulo 4000 gives 6
                // and thus 24 ms; a quotient of 0 uses a single modulo step instead.
                uint divider = proposedCycleTime_us / targetTaskInfo.CycleTimeModulo;
                if (divider == 0)
                {
                    return targetTaskInfo.CycleTimeModulo / 1000;
                }
                else
                {
                    return (divider * targetTaskInfo.CycleTimeModulo) / 1000;
                }
            }
        }

        /// <summary>
        /// yields update rates of all datasources with our current value
        /// </summary>
        /// <returns>update rates of all datasources with our current value</returns>
        IEnumerable<uint> CollectAllUpdateRates()
        {
            // this session
            yield return OurUpdateRate;
            // all others
            foreach (IDataSourceObject dso in Utilities.GetAllObjectsOfTypeBelow<IDataSourceObject>(_projectHandle, _appGuid))
            {
                // no this session
                if (dso.MetaObject.ObjectGuid != _clientObjectGuid && dso.UpdateRate > 0)
                {
                    // Other data sources with rate 0 are skipped; the own stored rate is skipped
                    // because the unsaved text box value was yielded first instead.
                    yield return dso.UpdateRate;
                }
            }
        }

        /// <summary>
        /// determine greatest common divisor
        /// </summary>
        /// <param name="ui1"></param>
        /// <param name="ui2"></param>
        /// <returns></returns>
        private uint DeriveGGT(uint ui1, uint ui2)
        {
            // Euclid's algorithm, e.g. 100 and 250: (250,100), (100,50), (50,0), giving 50.
            while (ui2 != 0)
            {
                uint temp = ui1 % ui2;
                ui1 = ui2;
                ui2 = temp;
            }
            return ui1;
        }

        void OnLinkClicked(object sender, EventArgs e)
        {
            Guid taskGuid = FindDatasourcesTask();

            // Re-checks the task and rate because the link may be clicked before a pending tick
            // has refreshed its state.
            if (taskGuid == Guid.Empty || !UpdateRateValid)
            {
                return; // no task or no valid update rate
            }

            IMetaObject toModify = null;
            try
            {
                toModify = GetModifiableObject(_projectHandle, taskGuid);
                if (toModify == null)
                {
                    return;
                }
                ITaskObject modifiable = toModify.Object as ITaskObject;

                // The same proposal as shown on the link is written as ms text with the unit set
                // to "ms".
                modifiable.Interval = DeriveProposedCycleTime_ms().ToString();
                modifiable.IntervalUnit = "ms";

                // hide
                _adjustControl.Hide();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "DataSourceEditor_TaskAdjusterClick_Error");
            }
            finally
            {
                if (toModify != null)
                {
                    // Done in finally so an object obtained for modification is passed to
                    // SetObject even when the assignment throws.
                    APEnvironment.ObjectMgr.SetObject(toModify, true);
                }
            }
        }

        private IMetaObject GetModifiableObject(int projectHandle, Guid objectGuid)
        {
            try
            {
                // Any failure to obtain the task for modification yields null, so the click then
                // does nothing.
                return APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// an Update rate change event was raised. Deferr processing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnUpdateTimeChanged(object sender, EventArgs e)
        {
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// determine containing Task for datasource prg 
        /// </summary>
        /// <returns>guid of task if found</returns>
        Guid FindDatasourcesTask()
        {
            // Returns the first cyclic task, in the order the stubs are listed, that has a POU
            // containing "datasources_prg" in any letter case; Guid.Empty if none.
            foreach (IMetaObjectStub metaObj in Utilities.GetAllObjectStubsOfTypeBelow<ITaskObject>(_projectHandle, _appGuid))
            {
                ITaskObject task = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid).Object as ITaskObject;
                if (task.KindOf == KindOfTask.Cyclic)
                {
                    foreach (IPouObject pou in task.POUs)
                    {
                        if (pou.Name.ToLowerInvariant().Contains("datasources_prg"))
                        {
                            return task.MetaObject.ObjectGuid;
                        }
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// dispose all subscriptions
        /// </summary>
        public void Dispose()
        {
            // Removes the global subscription, which would otherwise keep this object reachable
            // from the object manager after the editor is closed.
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;

            _timer.Tick -= OnTimerTick;
            _adjustControl.Click -= OnLinkClicked;
            _updateTimeControl.TextChanged -= OnUpdateTimeChanged;

            _timer.Dispose();
        }
    }
}
