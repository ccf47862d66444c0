using PELTELOR.ElreVia.ProfinetIO.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Represents the Communication Model that is needed to display multiple 
    /// communication models and update all of them via the properties grid.
    /// </summary>
    internal class CommunicationModelIntersection : ICommunicationModel
    {
        /// <summary>
        /// Gets the supported RT classes.
        /// </summary>
        /// <value>
        /// The supported rt classes.
        /// </value>
        public List<RT_Class> SupportedRTClasses { get; private set; }

        /// <summary>
        /// Gets or sets the RT class.
        /// </summary>
        /// <value>
        /// The RT class.
        /// </value>
        public RT_Class RTClass { get; set; }

        /// <summary>
        /// Gets or sets the send clock.
        /// </summary>
        /// <value>
        /// The send clock.
        /// </value>
        public ushort SendClock { get; set; }

        /// <summary>
        /// Gets or sets the reduction.
        /// </summary>
        /// <value>
        /// The reduction.
        /// </value>
        public ushort Reduction { get; set; }

        /// <summary>
        /// Gets or sets the phase.
        /// </summary>
        /// <value>
        /// The phase.
        /// </value>
        public ushort Phase { get; set; }

        /// <summary>
        /// Gets or sets the dataholds factor.
        /// </summary>
        /// <value>
        /// The dataholds factor.
        /// </value>
        public ushort DataholdFactor { get; set; }

        /// <summary>
        /// Gets or sets the vlanid.
        /// </summary>
        /// <value>
        /// The vlanid.
        /// </value>
        public ushort VLANID { get; set; }

        /// <summary>
        /// Gets the send clock values.
        /// </summary>
        /// <value>
        /// The send clock values.
        /// </value>
        public ushort[] SendClockValues { get; private set; }

        /// <summary>
        /// Gets the reduction values.
        /// </summary>
        /// <value>
        /// The reduction values.
        /// </value>
        public ushort[] ReductionValues { get; private set; }

        /// <summary>
        /// Gets the maximum dataholds factor.
        /// </summary>
        /// <value>
        /// The maximum dataholds factor.
        /// </value>
        public ushort MaxDataholdFactor { get; private set; }

        public bool IsInit { get; private set; }

        /// <summary>
        /// Initializes the communication model.
        /// </summary>
        /// <param name="comModels">The com models.</param>
        internal void Init(List<CommunicationModel> comModels)
        {
            // Runs once. Later calls are ignored after IsInit is set, and an empty or null list
            // leaves the model uninitialised.
            if (comModels != null && comModels.Count > 0 && !this.IsInit)
            {
                this._comModels = comModels;
                //Create a list with the supported RT classes.
                foreach (CommunicationModel comModel in this._comModels)
                {
                    if (!this.IsInit)
                    {
                        // The first model seeds the state. Class 1 is always offered, and classes
                        // 3 and UDP only while every model supports them.
                        this.SupportedRTClasses = new List<RT_Class>();
                        //class 1 is supported by every device
                        this.SupportedRTClasses.Add(RT_Class.RT_CLASS_1);
                        //add class3 if it is supported
                        if (comModel.SupportedRTClasses.Contains(RT_Class.RT_CLASS_3))
                        {
                            this.SupportedRTClasses.Add(RT_Class.RT_CLASS_3);
                        }
                        //add UDP class if it is supported
                        if (comModel.SupportedRTClasses.Contains(RT_Class.RT_CLASS_UDP))
                        {
                            this.SupportedRTClasses.Add(RT_Class.RT_CLASS_UDP);
                        }

                        // The current values are copied from the first model only. DataholdFactor
                        // restarts at 3 whatever the models hold.
                        this.RTClass = comModel.RTClass;
                        this.SendClock = comModel.SendClock;
                        this.Reduction = comModel.Reduction;
                        this.Phase = comModel.Phase;
                        this.DataholdFactor = 3;
                        this.SendClockValues = comModel.SendClockValues;
                        this.ReductionValues = comModel.ReductionValues;
                        this.MaxDataholdFactor = comModel.MaxDataholdFactor;
                        this.IsInit = true;
                    }
                    else
                    {
                        //check if RT_Class3 is still supported
                        if (this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_3) && !comModel.SupportedRTClasses.Contains(RT_Class.RT_CLASS_3))
                        {
                            this.SupportedRTClasses.Remove(RT_Class.RT_CLASS_3);
                        }
                        //check if RT_Class_UDP is still supported
                        if (this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_UDP) && !comModel.SupportedRTClasses.Contains(RT_Class.RT_CLASS_UDP))
                        {
                            this.SupportedRTClasses.Remove(RT_Class.RT_CLASS_UDP);
                        }
                    }
                }
                //If the current RT class is no longer supported reset it to RT_CLASS_1.
                if (!this.SupportedRTClasses.Contains(this.RTClass))
                {
                    this.UpdateRTClass(RT_Class.RT_CLASS_1);
                }
                else
                {
                    this.UpdateRTClass(this.RTClass);
                }
                // This intersection is already done inside UpdateRTClass and repeats it with the
                // same result.
                foreach (CommunicationModel comModel in this._comModels)
                {
                    this.SendClockValues = new List<ushort>(this.SendClockValues.Intersect(comModel.SendClockValues)).ToArray();
                    this.ReductionValues = new List<ushort>(this.ReductionValues.Intersect(comModel.ReductionValues)).ToArray();
                }
            }
        }
        /// <summary>
        /// Updates the rt class
        /// </summary>
        /// <param name="rtClass">The rtClass.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateRTClass(RT_Class rtClass)
        {
            this.RTClass = rtClass;
            foreach (CommunicationModel comModel in this._comModels)
            {
                // The substitution applies to this model only. Other models keep the requested class.
                RT_Class modelClass = rtClass;
                if (rtClass == RT_Class.RT_CLASS_1 && comModel.LegacyRTClass)
                {
                    modelClass = RT_Class.RT_CLASS_1_Legacy; // because 1 represents now ClassOfOperation2
                }
                // Its result is ignored. A model that does not support the class keeps its old
                // class.
                comModel.UpdateRTClass(modelClass);
            }
            bool first = false;
            this.SendClockValues = new ushort[] { };
            foreach (CommunicationModel comModel in this._comModels)
            {
                if (!first)
                {
                    // Values are taken from the first model and intersected with the rest. An
                    // empty list of models leaves the clock values empty.
                    this.SendClockValues = comModel.SendClockValues;
                    this.ReductionValues = comModel.ReductionValues;
                    first = true;
                }
                else
                {
                    this.SendClockValues = new List<ushort>(this.SendClockValues.Intersect(comModel.SendClockValues)).ToArray();
                    this.ReductionValues = new List<ushort>(this.ReductionValues.Intersect(comModel.ReductionValues)).ToArray();
                }
            }
            ushort sendClock = this.SendClock;
            if (!this.SendClockValues.Contains(this.SendClock) && this.SendClockValues.Length > 0)
            {
                sendClock = this.SendClockValues.OrderBy(s => Math.Abs(this.SendClock - s)).First();
            }
            this.UpdateSendClock(sendClock);
            return true;
        }
        /// <summary>
        /// Updates the send clock and all properties that depend on it.
        /// </summary>
        /// <param name="sendClock">The send clock.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateSendClock(ushort sendClock)
        {
            this.SendClock = sendClock;
            bool firstModel = true;
            foreach (CommunicationModel comModel in this._comModels)
            {
                // Narrowing runs after each model has recalculated its own reductions for this
                // clock.
                comModel.UpdateSendClock(sendClock);
                this.ReductionValues = firstModel ? comModel.ReductionValues : new List<ushort>(this.ReductionValues.Intersect(comModel.ReductionValues)).ToArray();
                firstModel = false;
            }
            ushort reduction = this.Reduction;
            if (!this.ReductionValues.Contains(reduction) && this.ReductionValues.Length != 0)
            {
                reduction = this.ReductionValues.OrderBy(rr => Math.Abs(this.Reduction - rr)).First();
            }
            this.UpdateReduction(reduction);
            return true;
        }
        /// <summary>
        /// Updates the reduction ratio.
        /// </summary>
        /// <param name="reduction">The reduction ratio.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateReduction(ushort reduction)
        {
            // Assigned without checking the intersection. Each model accepts or rejects the
            // reduction on its own.
            this.Reduction = reduction;
            foreach (CommunicationModel comModel in this._comModels)
            {
                comModel.UpdateReduction(reduction);
                this.ReductionValues = new List<ushort>(this.ReductionValues.Intersect(comModel.ReductionValues)).ToArray();
            }
            this.UpdateMaxDataholdFactor(this.RTClass, this.SendClock, this.Reduction);
            if (this.DataholdFactor > this.MaxDataholdFactor)
            {
                this.DataholdFactor = this.MaxDataholdFactor;
            }
            return true;
        }
        /// <summary>
        /// Updates the dataholds factor.
        /// </summary>
        /// <param name="dataholdFactor">The dataholds factor.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateDataholdFactor(ushort dataholdFactor)
        {
            // Only the shared value is set here. It is not passed on to the individual models.
            if (dataholdFactor <= this.MaxDataholdFactor && dataholdFactor >= 3)
            {
                this.DataholdFactor = dataholdFactor;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Updates the maximum dataholds factor.
        /// </summary>
        /// <param name="rtClass">The rt class.</param>
        /// <param name="sendClock">The send clock.</param>
        /// <param name="reduction">The reduction.</param>
        private void UpdateMaxDataholdFactor(RT_Class rtClass, ushort sendClock, ushort reduction)
        {
            uint tmp;
            if (rtClass == RT_Class.RT_CLASS_UDP)
            {
                tmp = 1966080u / (uint)(sendClock * reduction);
                this.MaxDataholdFactor = tmp < 61440u ? (ushort)tmp : (ushort)61440;
            }
            else
            {
                tmp = 61440u / (uint)(sendClock * reduction);
                this.MaxDataholdFactor = tmp < 7680u ? (ushort)tmp : (ushort)7680;
            }
        }

        /// <summary>
        /// Updates the phase.
        /// </summary>
        /// <param name="phase">The phase.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdatePhase(ushort phase)
        {
            // Phase is neither stored nor forwarded, and success is always reported.
            return true;
        }

        private List<CommunicationModel> _comModels = new List<CommunicationModel>();
    }
}
