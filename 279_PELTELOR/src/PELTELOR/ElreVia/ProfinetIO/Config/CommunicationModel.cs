using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Represents the Communication Model interface for the RT class, Send Clock and Update Time settings.
    /// </summary>
    internal class CommunicationModel : ICommunicationModel
    {
        /// <summary>
        /// The communication model of the parent, i.e. the Controller
        /// </summary>
        private CommunicationModel _controllerCom;

        /// <summary>
        /// Gets the minimum device interval. (The Update time of the device.)
        /// </summary>
        /// <value>
        /// The minimum device interval.
        /// </value>
        internal ushort MinDeviceInterval { get; private set; }

        /// <summary>
        /// Gets the supported RT classes.
        /// </summary>
        /// <value>
        /// The supported rt classes.
        /// </value>
        public List<RT_Class> SupportedRTClasses { get; private set; }

        /// <summary>
        /// Gets or sets the timings properties for the RT classes 1, 1.Legacy and UDP.
        /// </summary>
        /// <value>
        /// The timings.
        /// </value>
        internal TimingProperties Timings { get; set; }

        /// <summary>
        /// Gets or sets the timings for the RT Class 3.
        /// </summary>
        /// <value>
        /// The timings (IRT).
        /// </value>
        internal RT_Class3TimingProperties TimingsIRT { get; set; }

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
        /// An empty ushort array, to prevent creating an empty array for IRT value request.
        /// </summary>
        private readonly ushort[] emptyValues = new ushort[] { };

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationModel"/> class.
        /// </summary>
        internal CommunicationModel()
        {
            this.SupportedRTClasses = new List<RT_Class>();
            this.Timings = new TimingProperties();
        }
        /// <summary>
        /// Creates a device model without a controller reference, so nothing is narrowed against a
        /// controller.
        /// </summary>
        internal static CommunicationModel Create(SlaveConfig slaveConfig)
        {
            return Create(slaveConfig, null);
        }
        /// <summary>
        /// Returns null when there is no first interface or its structVersion is below 3. Only the
        /// first entry of pdevs is read.
        /// </summary>
        internal static CommunicationModel Create(SlaveConfig slaveConfig, CommunicationModel controllerCom)
        {
            CommunicationModel comModel = null;
            if (slaveConfig != null && slaveConfig.pdevs != null && slaveConfig.pdevs.Count > 0)
            {
                InterfaceInfo ptrIInfo = slaveConfig.pdevs[0].interfaceInfo;
                if (ptrIInfo != null && ptrIInfo.structVersion >= 3)
                {
                    comModel = new CommunicationModel();
                    comModel.Init(slaveConfig.pdevs[0].interfaceInfo, slaveConfig.slaveParams.MinDeviceInterval, controllerCom);
                    // Defaults are applied only for devices. The controller overload below leaves
                    // RTClass, SendClock and the value arrays unset.
                    comModel.UpdateDefaults();
                }
            }
            return comModel;
        }
        /// <summary>
        /// Controller model. SendClockValues and ReductionValues stay null until UpdateRTClass or
        /// UpdateDefaults runs.
        /// </summary>
        internal static CommunicationModel Create(PNIOConfig pnConfig)
        {
            CommunicationModel comModel = null;
            if (pnConfig != null && pnConfig.pdevs != null && pnConfig.pdevs.Count > 0)
            {
                InterfaceInfo ptrIInfo = pnConfig.pdevs[0].interfaceInfo;
                if (ptrIInfo != null && ptrIInfo.structVersion >= 3)
                {
                    comModel = new CommunicationModel();
                    comModel.Init(pnConfig.pdevs[0].interfaceInfo, pnConfig.masterConfig.MinDeviceInterval);
                }
            }
            return comModel;
        }
        /// <summary>
        /// Initializes the communication model.
        /// </summary>
        /// <param name="dapItem">The DeviceAccessPointItemT.</param>
        internal void Init(DeviceAccessPointItemT dapItem)
        {
            this.Init(dapItem, null);
        }

        /// <summary>
        /// Initializes the communication model with a ControllerModules Communication model used as a reference.
        /// </summary>
        /// <param name="dapItem">The DeviceAccessPointItemT.</param>
        internal void Init(DeviceAccessPointItemT dapItem, CommunicationModel controllerCom)
        {
            // Stored even when dapItem is null. In that case IsInit stays false and the other
            // properties keep their constructor values.
            this._controllerCom = controllerCom;
            if (dapItem != null)
            {
                this.MinDeviceInterval = dapItem.MinDeviceInterval;
                bool bLegacyRTClass = false;
                List<RT_Class> rtClasses = this.GetSupportedRTClasses(dapItem, out bLegacyRTClass);
                this.SupportedRTClasses = rtClasses;
                if (controllerCom != null)
                {
                    // Keeps only the classes the controller also supports, so a device can never
                    // offer a class its controller lacks.
                    this.SupportedRTClasses = rtClasses.FindAll(rtClass => controllerCom.SupportedRTClasses.Contains(rtClass));
                }
                this.LegacyRTClass = bLegacyRTClass;
                this.Timings = new TimingProperties();
                this.Timings.Init(dapItem);
                // Tested against the unfiltered list, so IRT timings are loaded even when the
                // controller filter removes class 3.
                if (rtClasses.Contains(RT_Class.RT_CLASS_3))
                {
                    this.TimingsIRT = new RT_Class3TimingProperties();
                    this.TimingsIRT.Init(dapItem);
                }
                this.IsInit = true;
            }
        }
        internal void Init(InterfaceInfo interfaceInfo, ushort minDeviceInterval)
        {
            Init(interfaceInfo, minDeviceInterval, null);
        }
        internal void Init(InterfaceInfo interfaceInfo, ushort minDeviceInterval, CommunicationModel controllerCom)
        {
            this._controllerCom = controllerCom;
            if (interfaceInfo != null)
            {
                this.MinDeviceInterval = minDeviceInterval;
                this.SupportedRTClasses = interfaceInfo.SupportedRTClasses;
                if (interfaceInfo.Timings != null)
                {
                    this.Timings = interfaceInfo.Timings;
                }
                this.TimingsIRT = interfaceInfo.TimingsIRT;
                // Legacy is taken from the full list before the controller filter runs, matching
                // the DAP overload.
                this.LegacyRTClass = this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_1_Legacy);
                if (controllerCom != null)
                {
                    // Copies the list first because SupportedRTClasses may be the list owned by
                    // interfaceInfo.
                    List<RT_Class> supportedRTClasses = new List<RT_Class>(this.SupportedRTClasses);
                    this.SupportedRTClasses = supportedRTClasses.FindAll(rtClass => controllerCom.SupportedRTClasses.Contains(rtClass));
                }
                this.IsInit = true;
            }
        }
        /// <summary>
        /// Updates the communication model defaults.
        /// </summary>
        internal void UpdateDefaults()
        {
            // Preference order is class 1, legacy class 1, class 3, then the first supported
            // class. An empty list falls back to class 1.
            RT_Class rtClass;
            if (this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_1))
            {
                rtClass = RT_Class.RT_CLASS_1;
            }
            else if (this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_1_Legacy))
            {
                rtClass = RT_Class.RT_CLASS_1_Legacy;
            }
            else if (this.SupportedRTClasses.Contains(RT_Class.RT_CLASS_3))
            {
                rtClass = RT_Class.RT_CLASS_3;
            }
            else if (this.SupportedRTClasses.Count > 0)
            {
                rtClass = this.SupportedRTClasses[0];
            }
            else
            {
                rtClass = RT_Class.RT_CLASS_1;
            }

            this.RTClass = rtClass;
            this.UpdateSendClockValues(rtClass);

            // 32 is used when no values exist or the first value is not above 32. The chosen clock
            // may then be missing from SendClockValues.
            ushort sendClock = 32;
            if(this.SendClockValues.Length > 0 && this.SendClockValues[0] > 32)
            {
                sendClock = this.SendClockValues[0];
            }
            this.SendClock = sendClock;

            this.UpdateReductionValues(rtClass, sendClock);
            // Throws when ReductionValues is empty, for example when CheckReduction rejects every
            // candidate for this clock.
            this.Reduction = this.ReductionValues[0];
            this.DataholdFactor = 3;
            this.UpdateMaxDataholdFactor(rtClass, sendClock, this.Reduction);
        }
        /// <summary>
        /// Updates SendClockValues.
        /// </summary>
        /// <param name="rtClass">The RT Class.</param>
        private void UpdateSendClockValues(RT_Class rtClass)
        {
            if (rtClass == RT_Class.RT_CLASS_3)
            {
                this.SendClockValues = this.TimingsIRT != null ? this.TimingsIRT.SendClockValues : this.emptyValues;
            }
            else
            {
                this.SendClockValues = this.Timings.SendClockValues;
            }
            if (_controllerCom != null)
            {
                // Moves the controller to the same class first, so that its SendClockValues match
                // before they are intersected.
                this._controllerCom.UpdateRTClass(rtClass);
                this.SendClockValues = new List<ushort>(this.SendClockValues.Intersect(this._controllerCom.SendClockValues)).ToArray();
            }
        }

        /// <summary>
        /// Updates all data.
        /// </summary>
        /// <param name="rtClass">The rt class.</param>
        /// <param name="sendClock">The send clock.</param>
        /// <param name="reduction">The reduction.</param>
        /// <param name="phase">The phase.</param>
        /// <param name="dataholdFactor">The dataholds factor.</param>
        internal bool UpdateData(RT_Class rtClass, ushort sendClock, ushort reduction, ushort phase, ushort dataholdFactor)
        {
            // Order matters: each step recalculates the allowed values that the next step checks
            // against. All five run even after an earlier one fails.
            bool r1 = UpdateRTClass(rtClass);
            bool r2 = UpdateSendClock(sendClock);
            bool r3 = UpdateReduction(reduction);
            bool r4 = UpdateDataholdFactor(dataholdFactor);
            bool r5 = UpdatePhase(phase);
            return r1 && r2 && r3 && r4 && r5;
        }

        /// <summary>
        /// Updates the rt class
        /// </summary>
        /// <param name="rtClass">The rtClass.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateRTClass(RT_Class rtClass)
        {
            if (this.SupportedRTClasses.Contains(rtClass))
            {
                this.RTClass = rtClass;
                this.UpdateSendClockValues(this.RTClass);
                ushort sendClock = this.SendClock;
                // When the current clock is not allowed for the new class, the closest allowed
                // clock is taken. Ties go to the earlier entry, since OrderBy is stable.
                if (!CheckSendClock(sendClock) && this.SendClockValues.Length > 0)
                {
                    sendClock = this.SendClockValues.OrderBy(s => Math.Abs(this.SendClock - s)).First();
                }
                // Its result is ignored. Success is reported even when no allowed send clock
                // exists.
                this.UpdateSendClock(sendClock);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Updates the send clock and all properties that depend on it.
        /// </summary>
        /// <param name="sendClock">The send clock.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateSendClock(ushort sendClock)
        {
            if (CheckSendClock(sendClock))
            {
                this.SendClock = sendClock;
                this.UpdateReductionValues(this.RTClass, this.SendClock);
                ushort reduction = this.Reduction;
                if (!this.ReductionValues.Contains(reduction) && this.ReductionValues.Length != 0)
                {
                    // Picks the closest allowed reduction. For example, current 16 with values {8,
                    // 32} gives 8, because the distances are 8 and 16 and the tie-free minimum is
                    // first.
                    reduction = this.ReductionValues.OrderBy(rr => Math.Abs(this.Reduction - rr)).First();
                }
                this.UpdateReduction(reduction);
                return true;
            }
            return false;
        }

        private bool CheckSendClock(ushort sendClock)
        {
            // Limits the clock to 1..128, on top of the list membership check.
            return sendClock >= 1 && sendClock <= 128 && this.SendClockValues.Contains(sendClock);
        }
        /// <summary>
        /// Updates the reduction.
        /// </summary>
        /// <param name="reduction">The reduction ratio.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateReduction(ushort reduction)
        {
            if (this.ReductionValues.Contains(reduction))
            {
                this.Reduction = reduction;
                // Phase is clamped so it never exceeds the reduction.
                if(this.Phase > this.Reduction)
                {
                    this.Phase = this.Reduction;
                }
                this.UpdateMaxDataholdFactor(this.RTClass, this.SendClock, this.Reduction);
                // The maximum is recalculated first, so that the current data-hold factor can be
                // clamped to it.
                if (this.DataholdFactor > this.MaxDataholdFactor)
                {
                    this.DataholdFactor = this.MaxDataholdFactor;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Updates the dataholds factor.
        /// </summary>
        /// <param name="dataholdFactor">The dataholds factor.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdateDataholdFactor(ushort dataholdFactor)
        {
            // The accepted range is 3 to MaxDataholdFactor. When the maximum is below 3, every
            // value is rejected.
            if (dataholdFactor <= this.MaxDataholdFactor && dataholdFactor >= 3)
            {
                this.DataholdFactor = dataholdFactor;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Updates the phase.
        /// </summary>
        /// <param name="phase">The phase.</param>
        /// <returns>true if the data were successfully updated</returns>
        public bool UpdatePhase(ushort phase)
        {
            if (phase <= this.Reduction)
            {
                this.Phase = phase;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the reduction values using the specified rt class and send clock.
        /// </summary>
        /// <param name="rtClass">The rt class.</param>
        /// <param name="sendClock">The send clock.</param>
        private void UpdateReductionValues(RT_Class rtClass, ushort sendClock)
        {
            TimingProperties timings = this.Timings;
            if (rtClass == RT_Class.RT_CLASS_3)
            {
                // Null when class 3 is selected without IRT timings, and the next line then
                // throws.
                timings = this.TimingsIRT;
            }
            List<ushort> tmp = new List<ushort>(timings.ReductionValues);
            // A clock of 0 also counts as a power of two here.
            bool isPow2 = (sendClock & (sendClock - 1)) == 0;

            if(isPow2 && timings.ReductionPow2Values!=null)
            {
                tmp.AddRange(timings.ReductionPow2Values);
            }
            else if (!isPow2 && timings.ReductionNonPow2Values != null)
            {
                tmp.AddRange(timings.ReductionNonPow2Values);
            }
            
            //Remove duplicate values
            tmp = new List<ushort>(tmp.Distinct<ushort>());
            //sort the values
            tmp.Sort();

            // Filters against the current RTClass property, not the rtClass argument. The caller
            // must set RTClass first.
            List<ushort> reductionValues = tmp.FindAll(rr => this.CheckReduction(rr, sendClock));
            this.ReductionValues = reductionValues.ToArray();
        }
        /// <summary>
        /// Checks if the passed reduction can be used.
        /// </summary>
        /// <param name="rr">The reduction factor.</param>
        /// <param name="sendClock">The send clock.</param>
        /// <returns>true if it is a valid value, otherwise false</returns>
        private bool CheckReduction(ushort rr, ushort sendClock)
        {
            if (RTClass == RT_Class.RT_CLASS_UDP)
            {
                // UDP: reduction 1..16384. Values from 8192 need clock ≤64, and 16384 needs clock
                // ≤32.
                return (rr >= 1 && rr <= 16384) && (rr < 8192 || sendClock <= 64)
                  && (rr != 16384 || sendClock <= 32);
            }
            else
            {
                // Other classes: reduction 1..512. Values from 256 need clock ≤64, and 512 needs
                // clock ≤32. The cycle, clock × reduction, must also reach the device and
                // controller minimum intervals.
                return (rr >= 1 && rr <= 512) && (rr < 256 || sendClock <= 64)
                  && (rr != 512 || sendClock <= 32) && (MinDeviceInterval <= (sendClock * rr))
                  && (_controllerCom == null || (_controllerCom.MinDeviceInterval <= (sendClock * rr)));
            }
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
                // Example: clock 32 × reduction 4 = 128, 1966080 / 128 = 15360, which is below the
                // 61440 cap. A product of 0 throws.
                tmp = 1966080u / (uint)(sendClock * reduction);
                this.MaxDataholdFactor = tmp < 61440u ? (ushort)tmp : (ushort)61440;
            }
            else
            {
                // Example: clock 32 × reduction 4 = 128, 61440 / 128 = 480. Products below 8 hit
                // the 7680 cap.
                tmp = 61440u / (uint)(sendClock * reduction);
                this.MaxDataholdFactor = tmp < 7680u ? (ushort)tmp : (ushort)7680;
            }
        }

        /// <summary>
        /// Returns the supported RT classes.
        /// </summary>
        /// <param name="dapItem">The DeviceAccessPointItemT.</param>
        /// <param name="legacy">Returns whether or not RT_Class1 is the legacy class.</param>
        /// <returns>A list containing all RT classes that are supported.</returns>
        internal List<RT_Class> GetSupportedRTClasses(DeviceAccessPointItemT dapItem, out bool legacy)
        {
            // A missing interface item counts as legacy and ends up with RT_CLASS_1_Legacy only.
            legacy = true;
            List<RT_Class> supportedRTClasses = new List<RT_Class>();
            if (dapItem != null && dapItem.SystemDefinedSubmoduleList != null && dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem != null)
            {
                string strClasses = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.SupportedRT_Classes;
                // legacy is true when the class list string is absent. In that case the
                // single-class enum is read instead.
                legacy = (strClasses == null);
                if (!legacy)
                {
                    string[] supportedClasses = strClasses.Split(new char[] { ';' });
                    foreach (string strClass in supportedClasses)
                    {
                        // Unknown tokens and empty tokens, for example from a trailing ';', are
                        // skipped.
                        switch (strClass)
                        {
                            case "RT_CLASS_1":
                                supportedRTClasses.Add(RT_Class.RT_CLASS_1);
                                break;
                            case "RT_CLASS_2":
                                supportedRTClasses.Add(RT_Class.RT_CLASS_2);
                                break;
                            case "RT_CLASS_3":
                                supportedRTClasses.Add(RT_Class.RT_CLASS_3);
                                break;
                            case "RT_CLASS_UDP":
                                supportedRTClasses.Add(RT_Class.RT_CLASS_UDP);
                                break;
                        }
                    }
                }
                else
                {
                    RT_ClassEnumT rtClass = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.SupportedRT_Class;
                    switch (rtClass)
                    {
                        case RT_ClassEnumT.Class1:
                            supportedRTClasses.Add(RT_Class.RT_CLASS_1_Legacy);
                            break;
                        case RT_ClassEnumT.Class2:
                            supportedRTClasses.Add(RT_Class.RT_CLASS_1_Legacy);
                            supportedRTClasses.Add(RT_Class.RT_CLASS_2);
                            break;
                        case RT_ClassEnumT.Class3:
                            supportedRTClasses.Add(RT_Class.RT_CLASS_1_Legacy);
                            supportedRTClasses.Add(RT_Class.RT_CLASS_3);
                            break;
                    }
                }
            }
            // No class is ever returned empty. When nothing matches, legacy class 1 is assumed.
            if (supportedRTClasses.Count == 0)
            {
                supportedRTClasses.Add(RT_Class.RT_CLASS_1_Legacy);
            }
            return supportedRTClasses;
        }
        /// <summary>
        /// Returns whether or not legacy RTClass 1 is set instead of RTClass 2.
        /// </summary>
        internal bool LegacyRTClass { get; private set; }

        internal void AdjustDefaultComSettings(MasterConfig masterConfig)
        {
            if (masterConfig.busCycleTaskGuid != System.Guid.Empty && masterConfig.busCycleType == PELTELOR.ElreVia.TaskConfig.KindOfTask.Freewheeling)
            {
                switch (masterConfig.busCycleTime)
                {
                    case 125:
                    case 250:
                    case 500:
                    case 1000:
                        #region adjust update time
                        // For these cycle times, the first and smallest reduction whose cycle
                        // reaches DefaultUpdateTime is taken. If none reaches it, the reduction is
                        // unchanged.
                        if (masterConfig.DefaultUpdateTime > 0 && this.SendClock * this.Reduction < masterConfig.DefaultUpdateTime)
                        {
                            foreach (ushort reduction in this.ReductionValues)
                            {
                                if (this.SendClock * reduction >= masterConfig.DefaultUpdateTime)
                                {
                                    this.UpdateReduction(reduction);
                                    break;
                                }
                            }
                        }
                        #endregion
                        break;
                    case 2000:
                    case 4000:
                        #region adjust update time
                        // Converts the cycle time into clock units. For example, 2000 / 31.25
                        // gives 64, and 4000 gives 128.
                        ushort updateTime = (ushort)(masterConfig.busCycleTime / 31.25);
                        // The larger of the derived time and DefaultUpdateTime is used here. The
                        // check below uses the smaller one.
                        if (masterConfig.DefaultUpdateTime > 0 && updateTime < masterConfig.DefaultUpdateTime)
                        {
                            updateTime = masterConfig.DefaultUpdateTime;
                        }
                        
                        foreach (ushort reduction in this.ReductionValues)
                        {
                            if (this.SendClock * reduction >= updateTime)
                            {
                                this.UpdateReduction(reduction);
                                break;
                            }
                        }
                        #endregion
                        break;
                }
            }
        }
        internal static bool NeedAdjustComSettings(MasterConfig masterConfig, ushort sendClock, ushort reduction)
        {
            ushort updateTime = masterConfig.DefaultUpdateTime;
            if (masterConfig.busCycleTaskGuid != System.Guid.Empty && masterConfig.busCycleType == PELTELOR.ElreVia.TaskConfig.KindOfTask.Freewheeling)
            {
                switch (masterConfig.busCycleTime)
                {
                    case 2000:
                    case 4000:
                        updateTime = (ushort)(masterConfig.busCycleTime / 31.25);
                        if (masterConfig.DefaultUpdateTime > 0 && masterConfig.DefaultUpdateTime < updateTime)
                        {
                            updateTime = masterConfig.DefaultUpdateTime;
                        }
                        break;
                }
                
            }
            // True when the current cycle is shorter than the target. With no matching task, the
            // target is DefaultUpdateTime alone.
            return (sendClock * reduction < updateTime);
        }
    }
}
