/*
 * Edits the slave-level PROFINET timing and option settings: RT class, send clock, reduction
 * ratio, phase, watchdog, VLAN ID, shared device and fast start-up. One of the Init methods or
 * InitDefaults attaches a communication model first. LoadData then reads the stored slave
 * parameters and the options struct 1025. Timing changes are passed to the communication model,
 * which may accept or reject them; accepted values are copied back into the stored fields. The
 * stored fields then rebuild the selection lists a view binds to. SaveData writes the options
 * struct, creating or upgrading its type when needed, and hands the timing values to SlaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO 
{
	#region class SlaveParameterModel
	internal class SlaveParameterModel : SlaveModel, ISlaveParamters
	{
        /// <summary>
        /// Backing lists for the view's choices, each pairing a display text with its numeric
        /// value; UpdateViewValues and UpdatePhaseValues replace them as a whole rather than
        /// editing them in place.
        /// </summary>
        private List<KeyValuePair<string, uint>> sendClockValues = new List<KeyValuePair<string, uint>>();
        private List<KeyValuePair<string, uint>> reductionRatioValues = new List<KeyValuePair<string, uint>>();
        private List<KeyValuePair<string, uint>> phaseValues = new List<KeyValuePair<string, uint>>();
        private List<KeyValuePair<string, UInt16>> _RTClassValues = new List<KeyValuePair<string, ushort>>();

        private bool _FastStartup;
        private bool _DCPHelloSupported;
        private bool _FastStartupEnabled;
        private bool _SharedDevice;
        private bool _SharedDeviceEnabled;
        /// <summary>
        /// Values last loaded or last accepted by the communication model; the matching getters
        /// return these, not the model's own values.
        /// </summary>
        private ushort _storedRTClass;
        private ushort _storedSendClock;
        private ushort _storedReductionRatio;
        private ushort _storedWatchdogInterval;

        internal bool FastStartup
        {
            get{ return _FastStartup;}
            set
            {
                _FastStartup = value;
                NotifyPropertyChanged("FastStartup");
            }
        }
        internal bool FastStartupEnabled
        {
            get{ return _FastStartupEnabled;}
            set
            {
                _FastStartupEnabled = value;
                NotifyPropertyChanged("FastStartupEnabled");
            }
        }

        /// <summary>
        /// Registers the TSlaveOptions_V2 structure in the device's type list only if it is not
        /// already there, so repeated saves do not add it twice. It does nothing when the device or
        /// its type definitions are null. The structVersion component defaults to "2" and is
        /// followed by eight BIT components. The six dummy bits share a single string reference.
        /// </summary>
        private void CreateSlaveOptionsType(IDeviceObject14 device)
        {
            if( device != null && device.TypeDefinitions != null )
            {
                ITypeList types = device.TypeDefinitions;
                ITypeStructureUnion tpStruct = null;
                if( !types.Types.ContainsKey("TSlaveOptions_V2") ){
                    tpStruct = types.AddStructureType( "local", "TSlaveOptions_V2" );
                    tpStruct.AddComponent( "structVersion", "std:UDINT", device.StringTable3.CreateStringRef("local","structVersion","structVersion"), "2");
                    tpStruct.AddComponent( "SharedDevice", "std:BIT", device.StringTable3.CreateStringRef("local","SharedDevice","SharedDevice"), "FALSE");
                    tpStruct.AddComponent( "FastStartup", "std:BIT", device.StringTable3.CreateStringRef("local","FastStartup","FastStartup"), "FALSE");
                    IStringRef dummy = device.StringTable3.CreateStringRef("local","dummy","dummy");
                    tpStruct.AddComponent( "dummy2", "std:BIT", dummy, "FALSE");
                    tpStruct.AddComponent( "dummy3", "std:BIT", dummy, "FALSE");
                    tpStruct.AddComponent( "dummy4", "std:BIT", dummy, "FALSE");
                    tpStruct.AddComponent( "dummy5", "std:BIT", dummy, "FALSE");
                    tpStruct.AddComponent( "dummy6", "std:BIT", dummy, "FALSE");
                    tpStruct.AddComponent( "dummy7", "std:BIT", dummy, "FALSE");
                }
            }
        }

        internal bool SharedDevice
        {
            get{ return _SharedDevice;}
            set
            {
                _SharedDevice = value;
                NotifyPropertyChanged("SharedDevice");
            }
        }

        internal bool SharedDeviceEnabled
        {
            get{ return _SharedDeviceEnabled;}
            set
            {
                _SharedDeviceEnabled = value;
                NotifyPropertyChanged("SharedDeviceEnabled");
            }
        }

        #region ISlaveParameters
        
        /// <summary>
        /// A new RT class goes to the communication model only when it differs from the stored one.
        /// On success the send clock and watchdog are read back from the model too, since an RT
        /// class change can move them.
        /// </summary>
        public ushort RTClass
        {
            get { return _storedRTClass; }
            set
            {
                if (value != _storedRTClass)
                {
                    if (_comModel.UpdateRTClass((RT_Class)value))
                    {
                        _storedRTClass = (ushort)_comModel.RTClass;
                        _storedSendClock = _comModel.SendClock;
                        _storedWatchdogInterval = (ushort)_comModel.DataholdFactor;
                        UpdateViewValues();
                    }
                    // Raised even when the model rejects the value, so a bound view reads back the
                    // unchanged stored RT class.
                    NotifyPropertyChanged("RTClass");
                }
            }
        }

		public ushort VLANID
		{
		   // VLANID has no stored copy; it reads and writes the communication model directly.
		   get { return _comModel.VLANID;}
		   set 
		   {
			  _comModel.VLANID = value;
			  NotifyPropertyChanged("VLANID");
		   } 
		}

		public bool IsVlanEnabled { get; private set; }

		public ushort SendClock
        {
            get { return _storedSendClock; }
            // Follows the same accept-then-read-back pattern as RTClass; the watchdog is re-read
            // because the model may adjust the data-hold factor to the new clock.
            set
            {
                if ( value != _storedSendClock)
                {
                    if (_comModel.UpdateSendClock(value))
                    {
                        _storedSendClock = _comModel.SendClock;
                        _storedWatchdogInterval = (ushort)_comModel.DataholdFactor;
                        UpdateViewValues();
                    }
                    NotifyPropertyChanged("SendClock");
                }
            }
        }
        public ushort ReductionRatio
        {
            get { return _storedReductionRatio; }
            // The stored ratio is taken from the model's Reduction after the update, which may
            // differ from the requested value. UpdateViewValues then rebuilds the phase list to
            // match.
            set
            {
                if (value != _storedReductionRatio)
                {
                    if (_comModel.UpdateReduction(value))
                    {
                        _storedReductionRatio = _comModel.Reduction;
                        _storedWatchdogInterval = (ushort)_comModel.DataholdFactor;
                        UpdateViewValues();
                    }
                    NotifyPropertyChanged("ReductionRatio");
                }
            }
        }
        public ushort Phase
        {
            // Phase is not cached; the result of UpdatePhase is not checked, and the getter
            // reports whatever the model holds.
            get { return _comModel.Phase; }
            set 
            { 
                _comModel.UpdatePhase(value);
                NotifyPropertyChanged("Phase");
            }
        }

        public ushort WatchdogInterval
        {
            get { return _storedWatchdogInterval; }
            // Unlike the other timing setters, this one does not compare against the stored value
            // first; every assignment is offered to the model.
            set
            {
                if (_comModel.UpdateDataholdFactor(value))
                {
                    _storedWatchdogInterval = (ushort)_comModel.DataholdFactor;
                }
                NotifyPropertyChanged("WatchdogInterval");
            }
        }
        public ushort MaxDataholdFactor
        {
            get { return _comModel.MaxDataholdFactor;}
        }
        #endregion

        /// <summary>
        /// Requests a reload when the module parameters, the slave parameters or the options struct
        /// 1025 change.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            Int64 paramId = e.Parameter.Id;
            return paramId == Parameters.ModuleParameters.Id || 
                    paramId == Parameters.SlaveParameters.Id || 
                    paramId == 1025L;
        }  

        public override void LoadData(IConnector con)
        {
            // Events are suspended for the whole load so that the many property assignments below
            // do not each trigger handlers. The previous state is restored at the end, followed by
            // one catch-all notification.
            bool fEnable = EnableEvents;
            EnableEvents = false;
            base.LoadData(con);
            SlaveParamters paras = SlaveData.LoadSlaveParameters( con );

            ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter( con.HostParameterSet as IParameterSet2 );
            StructParameter curSlaveInfos = paramSetAdapter.ReadStruct(1024L);
            // Shared device is offered only if struct 1024 exists, has structVersion of at least 1
            // and reports SharedDeviceSupported.
            SharedDeviceEnabled = curSlaveInfos.Exists 
                && (UInt32)curSlaveInfos.ReadNumber<UInt32>("structVersion") >= 1 
                && (Boolean)curSlaveInfos.ReadBool("SharedDeviceSupported");
            // Depends on _DCPHelloSupported set by Init, so Init has to run before LoadData for
            // fast start-up to become available.
            FastStartupEnabled = _DCPHelloSupported;

            if( SharedDeviceEnabled || FastStartupEnabled )
            {
                UInt32 paramID = 1025u;
                StructParameter paramOptions = paramSetAdapter.ReadStruct( paramID );
                if( paramOptions.Exists ){
                    UInt32 ver = (UInt32)paramOptions.ReadNumber<UInt32>("structVersion");
                    SharedDevice = (Boolean)paramOptions.ReadBool("SharedDevice");
                    // A version 1 options struct has no FastStartup bit, so the flag stays false
                    // unless structVersion is 2 or more.
                    FastStartup = ver >= 2 && (Boolean)paramOptions.ReadBool("FastStartup");
                }
            }

            // PNIO_Version is read only from struct version 2 onward; otherwise IsVlanEnabled
            // keeps the value set by Init.
            if( curSlaveInfos.Exists && (UInt32)curSlaveInfos.ReadNumber<UInt32>("structVersion") >= 2 )
            {
                IsVlanEnabled = ((UInt16)curSlaveInfos.ReadNumber<UInt16>("PNIO_Version")) < 0x2300;   // starting with PNIO_Version 2.3
            }

            // update model with data from runtime parameters
            if( _comModel is CommunicationModel )
            {
                ((CommunicationModel)_comModel).UpdateData((RT_Class)paras.RTClass, paras.SendClock, paras.ReductionRatio, paras.Phase, paras.WatchdogInterval);
            }
            // The stored fields come from the loaded parameters, not from the model. They are
            // therefore set even when the model is not a CommunicationModel and UpdateData was
            // skipped.
            VLANID = paras.VLANID;
            _storedRTClass = paras.RTClass;
            _storedSendClock = paras.SendClock;
            _storedReductionRatio = paras.ReductionRatio;
            _storedWatchdogInterval = paras.WatchdogInterval;
            UpdateViewValues();
            UpdatePhaseValues();
            EnableEvents = fEnable;
            NotifyPropertyChanged("XXX");
        }

        public override void SaveData(IConnector con)
        {
            // Options are written only when at least one feature is available. A missing parameter
            // is added only when a flag is actually set, so an all-false configuration leaves the
            // parameter set unchanged.
            base.SaveData(con);
            // save all options related with shared device and fast start-up
            if( SharedDeviceEnabled || FastStartupEnabled )
            {
                // create options type; append new parameter if not defined yet
                CreateSlaveOptionsType( con.GetDeviceObject() as IDeviceObject14 );
                UInt32 paramID = 1025u;
                if( !con.HostParameterSet.Contains(paramID) 
                    && (SharedDevice || FastStartup)){
                    IParameter param = con.HostParameterSet.AddParameter( paramID, "SlaveOptions", AccessRight.Read, AccessRight.Read, ChannelType.None, "local:TSlaveOptions_V2" );
                }
                ParameterSetAdapter paramSetAdapter = new ParameterSetAdapter( con.HostParameterSet as IParameterSet2 );
                StructParameter paramOptions = paramSetAdapter.ReadStruct( paramID );
                
                if( paramOptions.Exists ){
                    UInt32 ver = (UInt32)paramOptions.ReadNumber<UInt32>("structVersion");
                    // A stored struct older than version 2 lacks the FastStartup bit, so the
                    // parameter is dropped and re-added with the version 2 type before both flags
                    // are written; the struct is then read again from the new parameter.
                    if( ver < 2 ){       // type has to be updated => remove and append with new dataYpe
                        con.HostParameterSet.RemoveParameter(paramID);
                        IParameter param = con.HostParameterSet.AddParameter( paramID, "SlaveOptions", AccessRight.Read, AccessRight.Read, ChannelType.None, "local:TSlaveOptions_V2" );
                        paramOptions = paramSetAdapter.ReadStruct( paramID );
                    }
                    // bool.ToString gives "True" or "False"; upper-casing yields "TRUE" or
                    // "FALSE", the same literal form as the type's default values.
                    paramOptions.Write( "SharedDevice", SharedDevice.ToString().ToUpperInvariant() );
                    paramOptions.Write( "FastStartup", FastStartup.ToString().ToUpperInvariant() );
                }
            }

            // Passes this object as the ISlaveParamters source, so the getters above supply the
            // values that are saved.
            SlaveData.SaveSlaveParamters(con, this);
        }

        public List<KeyValuePair<string, UInt32>> SendClockValues
        {
            get { return sendClockValues; }
            private set { sendClockValues = value; }
        }
        public List<KeyValuePair<string, UInt32>> ReductionRatioValues
        {
            get { return reductionRatioValues; }
            private set { reductionRatioValues = value; }
        }
        public List<KeyValuePair<string, UInt32>> PhaseValues
        {
            get { return phaseValues; }
            // Only the phase list raises its own change notification. The other lists are replaced
            // inside UpdateViewValues, and the setters that call it notify afterwards.
            private set { phaseValues = value; NotifyPropertyChanged("PhaseValues");}
        }
        public List<KeyValuePair<string, UInt16>> RTClassValues
        {
            get { return _RTClassValues; }
            set { _RTClassValues = value; }
        }

        /// <summary>
        /// True when the model is a CommunicationModelIntersection rather than a single slave's
        /// CommunicationModel.
        /// </summary>
        public bool IsBulkUpdate
        {
            get { return _comModel is CommunicationModelIntersection; }
        }

        internal ICommunicationModel ComModel
        {
            get { return _comModel; }
        }

        /// <summary>
        /// Builds a fresh CommunicationModel for the access point and the controller and applies
        /// its defaults before it replaces _comModel. Any exception is caught and ignored, in which
        /// case the remaining steps, including UpdateViewValues, do not run.
        /// </summary>
        internal void Init(SlaveConfig slaveConfig, DeviceAccessPointItemT dapItem, CommunicationModel controllerCom)
        {
            try 
            {
                CommunicationModel comModel = new CommunicationModel(); 
                comModel.Init(dapItem, controllerCom);
                comModel.UpdateDefaults();
                _comModel = comModel;

                UInt16 major, minor;
                // IsVlanEnabled is true when the access point or its version string is missing, or
                // when the version parses and is below 2.3. For example, "2.2" gives true and
                // "2.4" gives false. A non-null string that fails to parse gives false.
                bool isParseOk = FormatUtil.TryParseVersion(dapItem?.PNIO_Version, out major, out minor);
                Version nodePnioVersion = new Version(major, minor);
                // inactivate VLAN feature if version is invalid or pre 2.3
                IsVlanEnabled = dapItem == null || dapItem.PNIO_Version == null || (isParseOk && nodePnioVersion < (new Version(2, 3)));

                // Only the first pdev's interface info is consulted, and only if its structVersion
                // is at least 1; otherwise _DCPHelloSupported keeps its current value.
                if (slaveConfig != null && slaveConfig.pdevs != null && slaveConfig.pdevs.Count > 0)
                {
                    var interfaceInfo = slaveConfig.pdevs[0].interfaceInfo;
                    if ( interfaceInfo != null && interfaceInfo.structVersion >= 1)
                    {
                        _DCPHelloSupported = interfaceInfo.DCP_HelloSupported;
                    }
                }
                UpdateViewValues();
            }
            catch
            {}
        }

        /// <summary>
        /// Attaches an existing model and takes the stored RT class and watchdog from it; the
        /// stored send clock and reduction ratio are not touched here.
        /// </summary>
        internal void Init(SlaveConfig slaveConfig, ICommunicationModel comModel)
        {
            try 
            {
                _comModel = comModel;
                _storedRTClass = (ushort)_comModel.RTClass;
                _storedWatchdogInterval = _comModel.DataholdFactor;
                if (slaveConfig != null && slaveConfig.pdevs != null && slaveConfig.pdevs.Count > 0)
                {
                    var interfaceInfo = slaveConfig.pdevs[0].interfaceInfo;
                    if ( interfaceInfo != null && interfaceInfo.structVersion >= 1)
                    {
                        _DCPHelloSupported = interfaceInfo.DCP_HelloSupported;
                    }
                }
                UpdateViewValues();
            }
            catch
            {}
        }

        /// <summary>
        /// Resets to RT class 1 with phase 0 and a watchdog of 3, using the given send clock and
        /// reduction ratio for both the model and the stored fields.
        /// </summary>
        internal void InitDefaults(CommunicationModel comModel, UInt16 SendClock, UInt16 ReductionRatio)
        {
            _comModel = comModel;
            if (_comModel is CommunicationModel)
            {
                ((CommunicationModel)_comModel).UpdateData(RT_Class.RT_CLASS_1, SendClock, ReductionRatio, 0, 3);
            }
            _storedRTClass = (UInt16)RT_Class.RT_CLASS_1;
            _storedSendClock = SendClock;
            _storedReductionRatio = ReductionRatio;
            _storedWatchdogInterval = (ushort)3;
            UpdateViewValues();
            UpdatePhaseValues();
        }

        private void UpdateViewValues()
        {
            // Update sendClocks 
            List<KeyValuePair<string, UInt32>> sendClocks = new List<KeyValuePair<string, UInt32>>();
            foreach (UInt16 sendClock in _comModel.SendClockValues)
            {
                // The ticks are multiplied by 31.25 and divided by 1000; for example, 32 gives
                // 1000 / 1000 = "1" and 8 gives "0.25". The text follows the current culture's
                // number format.
                double sendClockUs = (double)sendClock * 31.25 / 1000;
                string sendClockUsTxt = sendClockUs.ToString();
                sendClocks.Add(new KeyValuePair<string, UInt32>(sendClockUsTxt, sendClock));
            }
            SendClockValues = sendClocks;

            // If the stored send clock is not among the model's choices, it is inserted at the
            // front so the view can still show the current selection.
            if (SendClockValues.FindIndex(s => s.Value == SendClock) < 0)
            {
                double sendClockUs = (double)SendClock * 31.25 / 1000;
                string sendClockUsTxt = sendClockUs.ToString();
                SendClockValues.Insert(0, new KeyValuePair<string, UInt32>(sendClockUsTxt, SendClock));
            }

            // update reductions
            List<KeyValuePair<string, UInt32>> reductions = new List<KeyValuePair<string, UInt32>>();
            foreach (UInt32 reduction in _comModel.ReductionValues)
            {
                reductions.Add(new KeyValuePair<string, UInt32>(reduction.ToString(), reduction));
            }
            ReductionRatioValues = reductions;
            

            // Same rule for the reduction ratio: an unsupported current value stays selectable as
            // the first entry.
            if (ReductionRatioValues.FindIndex(rr => rr.Value == ReductionRatio) < 0)
            {
                ReductionRatioValues.Insert(0, new KeyValuePair<string, UInt32>(ReductionRatio.ToString(), ReductionRatio));
            }
            // update rtClasses 
            List<KeyValuePair<string, UInt16>> rtClassValues = new List<KeyValuePair<string, UInt16>>();
            foreach (RT_Class rtClass in _comModel.SupportedRTClasses)
            {
                rtClassValues.Add(new KeyValuePair<string, UInt16>(GetRTClassTxt(rtClass), (UInt16)rtClass));
            }
            RTClassValues = rtClassValues;

            // Same rule for the RT class; its label comes from GetRTClassTxt and is empty if the
            // class is out of the text table's range.
            if (RTClassValues.FindIndex(match => match.Value == RTClass) < 0)
            {
                RTClassValues.Insert(0, new KeyValuePair<string, UInt16>(GetRTClassTxt((RT_Class)RTClass), RTClass));
            }
            UpdatePhaseValues();
        }

        internal void Validate(Guid slaveGuid, List<ValidationResult> validationResults)
        {
        }

        /// <summary>
        /// The list starts with "-" for 0, followed by one entry per value from 1 to
        /// ReductionRatio. For example, a ratio of 4 gives "-", "1", "2", "3", "4", and a ratio of
        /// 0 gives only "-".
        /// </summary>
        private void UpdatePhaseValues()
        {
            List<KeyValuePair<string, UInt32>> phaseValues = new List<KeyValuePair<string, uint>>();
            phaseValues.Add(new KeyValuePair<string, UInt32>("-", 0));
            for (UInt32 ii = 1; ii <= ReductionRatio; ii++)
            {
                phaseValues.Add(new KeyValuePair<string, UInt32>(ii.ToString(), ii));
            }

            PhaseValues = phaseValues;
        }

        static string[] rtClassTxt = new string[] { "RT Class 1 (Legacy)", "RT Class 1", "RT Class 2", "RT Class 3", "RT Class UDP" };
        /// <summary>
        /// Uses the enum's numeric value as the index into rtClassTxt, so values 0 to 4 map to the
        /// five labels and anything higher returns String.Empty.
        /// </summary>
        public static string GetRTClassTxt(RT_Class rtClass)
        {
            if ((UInt16)rtClass < rtClassTxt.Length )
            {
                return rtClassTxt[(UInt16)rtClass];
            }
            return String.Empty;
        }

        /// <summary>
        /// Starts with a default CommunicationModel so that properties that read _comModel do not
        /// hit null before Init or InitDefaults replaces it.
        /// </summary>
        ICommunicationModel _comModel = new CommunicationModel();
    }
    #endregion

}
