using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// One table row per task; the error flags are fixed at construction and only drive the
    /// tooltip, not the cell values.
    /// </summary>
    internal class MulticoreTaskOverviewNode : ITreeTableNode2
    {
        private MulticoreTaskOverviewModel model;
        /// <summary>
        /// Guid of the application
        /// </summary>
        private Guid ApplicationGuid;

        /// <summary>
        /// Error whether too many cores are assigned than available.
        /// </summary>
        public bool ErrorNumberOfSyncTasks;

        /// <summary>
        /// Error whether the sync task priority is lower than the priority of the management tasks.
        /// </summary>
        public bool ErrorPriority;

        /// <summary>
        /// Error whether the sync task cycle time is not valid.
        /// </summary>
        public bool ErrorTaskTime;

        /// <summary>
        /// Error if the bus cycle task is not selected as a sync task
        /// </summary>
        public bool ErrorBusCycleTask;

        /// <summary>
        /// Values.
        /// </summary>
        public List<object> Values { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticoreTaskOverviewNode"/> class.
        /// </summary>
        /// <param name="model">Reference to the model.</param>
        /// <param name="values">Values.</param>
        /// <param name="applicationGuid">Guid of the application.</param>
        public MulticoreTaskOverviewNode(MulticoreTaskOverviewModel model, List<object> values, Guid applicationGuid, bool errorNumberOfSyncTasks, bool errorPriority, bool errorTaskTime, bool errorBusCycleTask)
        {
            this.model = model;
            this.Values = values;
            this.ApplicationGuid = applicationGuid;
            this.ErrorNumberOfSyncTasks = errorNumberOfSyncTasks;
            this.ErrorPriority = errorPriority;
            this.ErrorTaskTime = errorTaskTime;
            this.ErrorBusCycleTask = errorBusCycleTask;
        }

        /// <summary>
        /// Index of this node in the parent sections.
        /// </summary>
        private int Index
        {
            // Asks the model's sentinel for this node's position each time, so the row index used
            // in change events follows any reordering.
            get { return this.model.Sentinel.GetIndex(this); }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new NotSupportedException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Evaluates whether the node can be edited.
        /// </summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns>True if the node is editable.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Gets the value at the given column index.
        /// </summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns>Value.</returns>
        public object GetValue(int nColumnIndex)
        {
            // The Task column is returned without a range check, so a row whose Values list is
            // shorter than that column index throws from the list indexer instead of
            // ArgumentOutOfRangeException.
            if (nColumnIndex == (int)MulticoreTaskOverviewModel.COLUMN.Task)
            {
                return this.Values[nColumnIndex];
            }
            else if (nColumnIndex >= 0 && nColumnIndex < this.Values.Count)
            {
                return this.Values[nColumnIndex];
            }

            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Sets a value on the specified column index.
        /// </summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <param name="value">Value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Null is rejected for every column before any branch runs, so no cell can be cleared
            // by passing null.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (nColumnIndex == (int)MulticoreTaskOverviewModel.COLUMN.SyncTask)
            {
                // While the controller is online the sync flag is left unchanged and no change
                // event is raised.
                if (this.model.IsOnline)
                {
                    return;
                }

                // The bus cycle task row is never changed here; it stays a sync task whatever the
                // user picks. An out-of-range column is also ignored silently in this branch.
                if (nColumnIndex < this.Values.Count
                && !Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.APEnvironment.LanrovelUtilities.Tasks.IsTaskBusCycleTask(this.ApplicationGuid, Values[(int)MulticoreTaskOverviewModel.COLUMN.Task].ToString()))
                {
                    this.Values[nColumnIndex] = value;
                    // Writes the flag to the task object in the project as well, so the row value
                    // and the stored property agree; the value must be a bool or the cast in that
                    // call fails.
                    MultiCoreTaskUtilities.SetMotionTaskPropertySyncTask(this.ApplicationGuid, Values[(int)MulticoreTaskOverviewModel.COLUMN.Task].ToString(), value);
                }                
            }
            else
            {
                // Any column other than SyncTask must receive CellVariableData; another type
                // throws InvalidCastException before the range check.
                CellVariableData boolValue = (CellVariableData)value;
                if (nColumnIndex >= 0 && nColumnIndex < this.Values.Count)
                {
                    this.Values[nColumnIndex] = boolValue;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("nColumnIndex");
                }
            }

            // Raised for both branches, including when the bus cycle task edit was skipped, so the
            // view redraws from the unchanged value.
            this.model.RaiseValueChanged(new TreeTableModelEventArgs(null, this.Index, this));
        }

        /// <summary>
        /// Swaps two child nodes.
        /// </summary>
        /// <param name="nIndex1">First index.</param>
        /// <param name="nIndex2">Second index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieves the tooltip text for the given column index.
        /// </summary>
        /// <param name="nColumnIndex">Column index.</param>
        /// <returns>Tooltip text.</returns>
        public string GetToolTipText(int nColumnIndex)
        {
            // Error messages take precedence over the column tooltip, in the order core count,
            // priority, interval, bus cycle task; only the first set flag is shown.
            if (this.ErrorNumberOfSyncTasks)
            {
                return Resources.MulticoreErrorTooltipCoreNumber;
            }
            
            if (this.ErrorPriority)
            {
                return Resources.MulticoreErrorTooltipPriority;
            }

            if (this.ErrorTaskTime)
            {
                return Resources.MulticoreErrorTooltipInterval;
            }

            if (this.ErrorBusCycleTask)
            {
                return Resources.MulticoreErrorTooltipBusCycleTask;
            }

            switch (nColumnIndex)
            {
                case (int)MulticoreTaskOverviewModel.COLUMN.Task:
                    return Resources.TooltipTaskTableTasks;

                case (int)MulticoreTaskOverviewModel.COLUMN.SyncTask:
                    return Resources.TooltipTaskTableSyncBusCycleTask;
                   
                case (int)MulticoreTaskOverviewModel.COLUMN.TaskPriority:
                    return Resources.TooltipTaskTablePriority;

                case (int)MulticoreTaskOverviewModel.COLUMN.CoreTime:
                    return Resources.TooltipTaskTableInterval;

                case (int)MulticoreTaskOverviewModel.COLUMN.CoreResources:
                    return Resources.TooltipTaskTableResourcesForMotionTasks;

                case (int)MulticoreTaskOverviewModel.COLUMN.CoreNumber:
                    return Resources.TooltipTaskTableCore;

                case (int)MulticoreTaskOverviewModel.COLUMN.CpuLoad:
                    return Resources.TooltipTaskTableCPULoad;

                default:
                    // Unknown columns show their index number as the tooltip text.
                    return nColumnIndex.ToString();
            }
        }

        /// <summary>
        /// Indicates whether this node has child nodes.
        /// </summary>
        public bool HasChildren { get; }

        /// <summary>
        /// Number of child nodes.
        /// </summary>
        public int ChildCount { get; }

        /// <summary>
        /// Parent node.
        /// </summary>
        public ITreeTableNode Parent { get; }
    }
}
