namespace _3S.ElreVia.TraceObject
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.TraceObject;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics;

	[TypeGuid("{988743CB-81F4-49a7-8A04-2490E2AB1C5E}")]
	[StorageVersion("3.3.0.0")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class TraceRecord : GenericObject2, ITraceRecord7, ITraceRecord6, ITraceRecord5, ITraceRecord4, ITraceRecord3, ITraceRecord2, ITraceRecord, ITraceRecordSupportsReset
	{
		/// <summary>
		/// Defines the name of a record.
		/// </summary>
		private string _stRecordName = "Standard";

		/// <summary>
		/// defined variables for the record
		/// </summary>
		private ITraceVariableList _tvlVariables = new TraceVariableList();

		/// <summary>
		/// Library referring to the egineering units of the variables
		/// </summary>
		private Hashtable _htPlotLib = new Hashtable();

		/// <summary>
		/// the name of the variable which triggers the recording
		/// </summary>
		private string _stTriggerVariable = string.Empty;

		/// <summary>
		/// Field for the trace condition.
		/// </summary>
		private ITraceMgrInfo _tmiTrigger;

		/// <summary>
		/// Field for the edge of a variable which triggers recording
		/// </summary>
		private TriggerEdge _teTriggerEdge;

		/// <summary>
		/// Value of the variable(expression) which triggers the recording
		/// </summary>
		private string _stTriggerLevel = string.Empty;

		/// <summary>
		/// Describes where the trigger position is located.
		/// For example 51% - The trigger will be drawn at left side of diagramm at 51%
		/// </summary>
		private Byte _byTriggerPosition = 51;

		/// <summary>
		/// Field for trigger flags.
		/// </summary>
		private TriggerFlags _tfTriggerFlags;

		/// <summary>
		/// Name of the task connected to the record
		/// </summary>
		private string _stTaskName = string.Empty;

		/// <summary>
		/// Record field: number of records
		/// </summary>
		private uint _uiBufferEntries = 100;

		/// <summary>
		/// Defines how often a sample is logged.
		/// </summary>
		private uint _uiEveryNCycles = 1;

		/// <summary>
		/// Guid of POU
		/// </summary>
		private Guid _guidPOU = Guid.Empty;

		/// <summary>
		/// Comment of the record
		/// </summary>
		private string _stComment = string.Empty;

		/// <summary>
		/// Recording task executed as long as condition is true
		/// </summary>
		private string _stCondition = string.Empty;

		/// <summary>
		/// Field for condition
		/// </summary>
		private ITraceMgrInfo _tmiCondition;

		/// <summary>
		/// Additional microsecond resolution in timestamp
		/// </summary>
		private bool _bMicroSeconds = false;

		/// <summary>
		/// Automatically download and start recording task
		/// </summary>
		private bool _bAutostart;

		/// <summary>
		/// Generate code for visualization element
		/// </summary>
		private bool _bGenerateVisuCode;

		/// <summary>
		/// Visible in tools menu
		/// </summary>
		private bool _bVisible = true;

		/// <summary>
		/// Selected in the project
		/// </summary>
		private bool _bSelected;

		/// <summary>
		/// project name
		/// </summary>
		private string _stApplicationName = string.Empty;

		/// <summary>
		/// Packet flag for time stamp
		/// </summary>
		private PacketFlags _pfPacketFlags;

		/// <summary>
		/// packet name
		/// </summary>
		private string _stPacketName = string.Empty;

		/// <summary>
		/// packet handle
		/// </summary>
		private int _nPacketHandle = -1;

		/// <summary>
		/// Trace status.
		/// </summary>
		private TraceRecordStatus _trsStatus = new TraceRecordStatus();

		/// <summary>
		/// Number of samples recorded after the trigger.
		/// </summary>
		private uint _uiPostTriggerSamples = 51;

		/// <summary>
		/// The appearance settings
		/// </summary>
		private IAppearanceSettings _appearanceSettings;

		/// <summary>
		/// Guid of the object owning this record.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		private Guid _owningGuid;

		/// <summary>
		/// Handle of the project owning this record.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		private int _owningProject;

		/// <summary>
		/// Whether the record was written with version 3.4.2.0 or newer.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.None)]
		[DefaultSerializationAttribute("WrittenWithVersionGE_V3420")]
		[StorageVersion("3.4.2.0")]
		[StorageDefaultValue(false)]
		private bool _bWrittenWithVersionGE_V3420;

		/// <summary>
		/// Whether the record was written with version 3.5.1.0 or newer.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.None)]
		[DefaultSerializationAttribute("WrittenWithVersionGE_V3510")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue(false)]
		[StorageIgnorable]
		private bool _bWrittenWithVersionGE_V3510;

		/// <summary>
		/// The time axis settings
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TimeAxis")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue((object)null)]
		private IAxisSettings2 _timeAxisSettings;

		/// <summary>
		/// The diagrams
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Diagrams")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue((object)null)]
		private ITraceDiagramCollection _diagrams;

		/// <summary>
		/// Initializes a new instance of the <see cref="TraceRecord" /> class.
		/// </summary>
		public TraceRecord()
            :base()
		{
			// Every new record starts with a fresh unique POU guid. The guidPOU setter also
			// replaces an empty guid with a new one.
			_guidPOU = Guid.NewGuid();
			ResetAppearance();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TraceRecord" /> class.
		/// </summary>
		/// <param name="stName">The name.</param>
		public TraceRecord(string stName): this()
		{
			_stRecordName = stName;
			// Records created by name use the current format, so AfterDeserialize must not apply
			// the legacy conversions to them.
			_bWrittenWithVersionGE_V3420 = true;
			_bWrittenWithVersionGE_V3510 = true;
		}

		/// <summary>
		/// Gets or sets the Plot Library.
		/// </summary>
		/// <value>
		/// The ht plot lib.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("PlotLib")]
		[StorageVersion("3.3.0.0")]
		public Hashtable htPlotLib
		{
			get { return _htPlotLib; }
			set { _htPlotLib = value; }
		}

		/// <summary>
		/// Gets or sets the Variable List
		/// </summary>
		/// <value>
		/// The variables.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("VariableList")]
		[StorageVersion("3.3.0.0")]
		public ITraceVariableList VariableList
		{
			get { return _tvlVariables; }
			set { _tvlVariables = value; }
		}

		/// <summary>
		/// Gets or sets the Variable List
		/// </summary>
		/// <value>
		/// The variables.
		/// </value>
		public ITraceMgrVariable[] Variables 
		{
			get 
			{
				// Returns a copy of the list. Changing the array does not change the record.
				ITraceMgrVariable[] aoResult = new ITraceMgrVariable[_tvlVariables.Count];
				_tvlVariables.CopyTo(aoResult, 0);
				return aoResult;
			}
			set
			{
				// The list is cleared before adding. Entries that do not implement ITraceVariable
				// are added as null.
				_tvlVariables.Clear();
				foreach(ITraceMgrVariable tmvVar in value)
				{
					_tvlVariables.Add(tmvVar as ITraceVariable);
				}
			}		
		}

		/// <summary>
		/// Gets or sets the Trigger.
		/// </summary>
		/// <value>
		/// The tmi trigger.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public ITraceMgrInfo tmiTrigger
		{
			get
			{ 
				// The info is created on first access, so after ResetTraceMgrInfoInstances it is
				// rebuilt on demand.
				if (_tmiTrigger == null)
				{
					_tmiTrigger = new TraceMgrInfo();
				}
				return _tmiTrigger;
			}
			set{ _tmiTrigger = value; }
		}

		/// <summary>
		/// Gets or sets the Trigger-Variable.
		/// </summary>
		/// <value>
		/// The trigger variable.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TriggerVariable")]
		[StorageVersion("3.3.0.0")]
		public string stTriggerVariable 
		{
			get {return _stTriggerVariable;}
			set {
				_stTriggerVariable = value;
				// Setting an empty name does not clear TriggerFlags.TriggerVariable. Only a
				// non-empty name adds the flag.
				if (!String.IsNullOrEmpty(value))
				{
					tfTriggerFlags |= TriggerFlags.TriggerVariable;
				}
			}
		}

		/// <summary>
		/// Gets or sets the edge of a variable which triggers recording.
		/// </summary>
		/// <value>
		/// The te trigger edge.
		/// </value>
		[DefaultDuplication(DuplicationMethod.None)]
		[DefaultSerializationAttribute("TriggerEdge")]
		[StorageVersion("3.3.0.0")]
		public TriggerEdge teTriggerEdge
		{ 
			get {return _teTriggerEdge;} 
			set {_teTriggerEdge = value;}
		}

		/// <summary>
		/// Gets or sets the value of the variable which triggers the recording
		/// </summary>
		/// <value>
		/// The st trigger level.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TriggerLevel")]
		[StorageVersion("3.3.0.0")]
		public string stTriggerLevel
		{
			get {return _stTriggerLevel;}
			set {_stTriggerLevel = value;}
		}

		#region ITraceRecord2 Members

		/// <summary>
		/// Not implemented.
		/// </summary>
		/// <param name="ulTriggerLevel">Level of the trigger.</param>
		/// <returns></returns>
		public bool GetTriggerLevel(out ulong ulTriggerLevel)
		{
			// No numeric level is kept, so this always reports failure with 0.
			ulTriggerLevel = 0;
			return false;
		}
        
		/// <summary>
		/// Sets the trigger level.
		/// </summary>
		/// <param name="ulTriggerLevel">The trigger level.</param>
		public void SetTriggerLevel(ulong ulTriggerLevel)
		{
			_stTriggerLevel = ulTriggerLevel.ToString();
		}

		/// <summary>
		/// Gets or sets the trigger level.
		/// </summary>
		public string TriggerLevel
		{
			get
			{
				return stTriggerLevel;
			}
			set
			{
				stTriggerLevel = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Gets or sets the position at which the trace starts.
		/// </summary>
		/// <value>
		/// The by trigger position.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TriggerPosition")]
		[StorageVersion("3.3.0.0")]
		public byte byTriggerPosition
		{
			get { return _byTriggerPosition; }
			set { _byTriggerPosition = value; }
		}

		/// <summary>
		/// Gets or sets the trigger flags.
		/// </summary>
		/// <value>
		/// The tf trigger flags.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TriggerFlags")]
		[StorageVersion("3.5.1.0")]
		[StorageIgnorable]
		public TriggerFlags tfTriggerFlags
		{
			get { return _tfTriggerFlags; }
			set { _tfTriggerFlags = value; }
		}

		/// <summary>
		/// Gets or sets the name of the Task.
		/// </summary>
		/// <value>
		/// The name of the st task.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("TaskName")]
		[StorageVersion("3.3.0.0")]
		public string stTaskName 
		{
			get {return _stTaskName;} 
			set {_stTaskName = value;}
		}

		/// <summary>
		/// Gets or sets the number of records.
		/// </summary>
		/// <value>
		/// The ui buffer entries.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("BufferEntries")]
		[StorageVersion("3.3.0.0")]
		public uint uiBufferEntries 
		{
			get{return _uiBufferEntries;}
			set{_uiBufferEntries = value;}
		}

		/// <summary>
		/// Gets or sets how often a sample is logged.
		/// </summary>
		/// <value>
		/// The ui every n cycles.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("EveryNCycles")]
		[StorageVersion("3.3.0.0")]
		public uint uiEveryNCycles 
		{
			get {return _uiEveryNCycles;} 
			set {_uiEveryNCycles = value;}
		}

		/// <summary>
		/// Gets or sets the POU.
		/// </summary>
		/// <value>
		/// The unique POU.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("guidPOU")]
		[StorageVersion("3.3.0.0")]
		public Guid guidPOU 
		{
			get {return _guidPOU;} 
			set
			{
				if (value == Guid.Empty)
				{
					_guidPOU = System.Guid.NewGuid();
				}
				else
				{
					_guidPOU = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the comment.
		/// </summary>
		/// <value>
		/// The st comment.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Comment")]
		[StorageVersion("3.3.0.0")]
		public string stComment 
		{
			get {return _stComment;} 
			set {_stComment = value;}
		}

		/// <summary>
		/// Gets or sets the condition.
		/// </summary>
		/// <value>
		/// The st condition.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Condition")]
		[StorageVersion("3.3.0.0")]
		public string stCondition 
		{
			get {return _stCondition;} 
			set {_stCondition = value;}
		}

		/// <summary>
		/// Gets or sets the condition.
		/// </summary>
		/// <value>
		/// The tmi condition.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public ITraceMgrInfo tmiCondition
		{
			get
			{
				// The info is created on first access, so after ResetTraceMgrInfoInstances it is
				// rebuilt on demand.
				if (_tmiCondition == null)
				{
					_tmiCondition = new TraceMgrInfo();
				}
				return _tmiCondition;
			}
			set{ _tmiCondition = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [micro seconds].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [micro seconds]; otherwise, <c>false</c>.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("MicroSeconds")]
		[StorageVersion("3.3.0.0")]
		public bool bMicroSeconds 
		{
			get {return _bMicroSeconds;} 
			set {_bMicroSeconds = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [autostart].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [autostart]; otherwise, <c>false</c>.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Autostart")]
		[StorageVersion("3.3.0.0")]
		public bool bAutostart
		{
			get { return _bAutostart; }
			set { _bAutostart = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [generate visu code].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [generate visu code]; otherwise, <c>false</c>.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("GenerateVisuCode")]
		[StorageVersion("3.3.0.0")]
		public bool bGenerateVisuCode
		{
			get { return _bGenerateVisuCode; }
			set { _bGenerateVisuCode = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this record is visible.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if visible; otherwise, <c>false</c>.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Visible")]
		[StorageVersion("3.3.0.0")]
		public bool bVisible 
		{
			get {return _bVisible;} 
			set {_bVisible = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this record is selected.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if selected; otherwise, <c>false</c>.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Selected")]
		[StorageVersion("3.3.0.0")]
		public bool bSelected 
		{
			get {return _bSelected;} 
			set {_bSelected = value;}
		}

		/// <summary>
		/// Gets or sets the name of the application.
		/// </summary>
		/// <value>
		/// The name of the application.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public string stApplicationName 
		{
			get {return _stApplicationName;} 
			set {_stApplicationName = value;}
		}

		/// <summary>
		/// Gets or sets the name of the packet.
		/// </summary>
		/// <value>
		/// The name of the packet.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public string stPacketName 
		{
			get {return _stPacketName;} 
			set {_stPacketName = value;}
		}

		/// <summary>
		/// Gets or sets the name of the recording.
		/// </summary>
		/// <value>
		/// The name of the st record.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("RecordName")]
		[StorageVersion("3.3.0.0")]
		public string stRecordName 
		{
			get { return _stRecordName; }
			set {_stRecordName = value;}
		}

		/// <summary>
		/// Gets or sets the post trigger samples.
		/// </summary>
		/// <value>The post trigger samples.</value>
		[DefaultDuplication(DuplicationMethod.None)]
		[DefaultSerializationAttribute("PostTriggerSamples")]
		[StorageVersion("3.4.2.0")]
		[StorageIgnorable]
		public uint uiPostTriggerSamples
		{ 
			get {return(_uiPostTriggerSamples);}
			set {_uiPostTriggerSamples = value;}
		}

		/// <summary>
		/// Gets or sets the flags.
		/// </summary>
		/// <value>
		/// The pf packet flags.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public PacketFlags pfPacketFlags
		{
			get { return _pfPacketFlags; }
			set { _pfPacketFlags = value; }
		}

		/// <summary>
		/// Gets or sets the packet handle.
		/// </summary>
		/// <value>
		/// The packet handle.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public int nPacketHandle
		{
			get { return _nPacketHandle; }
			set { _nPacketHandle = value; }
		}

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>
		/// The tms status.
		/// </value>
		[DefaultDuplication(DuplicationMethod.Reference)]
		public ITraceMgrStatus tmsStatus 
		{
			get { return _trsStatus; } 
			// Values that are not a TraceRecordStatus are stored as null.
			set { _trsStatus = value as TraceRecordStatus;}
		}

		/// <summary>
		/// Gets or sets the Appearance Settings.
		/// </summary>
		/// <value>
		/// The Appearance Settings.
		/// </value>
		[Obsolete("This property is obsolete and has been replaced by ITraceDiagram.Appearance and ITraceRecord6.TimeAxis")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerializationAttribute("Appearance")]
		[StorageVersion("3.4.3.0")]
		[StorageIgnorable]
		public IAppearanceSettings Appearance
		{
			get => _appearanceSettings;
			set => _appearanceSettings = value;
		}

		/// <summary>
		/// Gets the time axis.
		/// </summary>
		/// <value>The time axis.</value>
		public IAxisSettings2 TimeAxis
		{
			get
			{
				// Without stored time-axis settings, this wraps the axis held in the Appearance
				// settings. It does not copy them.
				return this._timeAxisSettings ?? new LegacyTimeAxisSettings((IAxisSettings2)this._appearanceSettings.TimeAxis);
			}
			set
			{
				// Null is rejected because the getter would otherwise fall back to the legacy
				// appearance axis.
				if (value == null)
					throw new ArgumentNullException(nameof (TimeAxis));
				this._timeAxisSettings = value;
			}
		}

		/// <summary>
		/// Gets the collection of diagrams.
		/// </summary>
		/// <value>The diagrams.</value>
		public ITraceDiagramCollection Diagrams
		{
			get
			{
				// A new legacy wrapper is returned on every call while _diagrams is null. Changes
				// should therefore go through AssureDiagramConfiguration first.
				return this._diagrams ?? (UserProjectOptions.IsMultiChannel(this._owningGuid) ? (ITraceDiagramCollection)new LegacyTraceMultiChannelDiagramCollection(this) : (ITraceDiagramCollection)new LegacyTraceSingleChannelDiagramCollection(this));
			}
			internal set
			{
				// Null is rejected because a null field would silently switch the getter back to
				// the legacy view.
				Debug.Assert(value != null, "Diagrams != null");
				if (value == null)
					throw new ArgumentNullException(nameof (Diagrams));
				this._diagrams = value;
			}
		}

		/// <summary>
		/// Ensures that valid diagram configuration is set.
		/// </summary>
		/// <returns>Whether the configuration needed to me manually modified.</returns>
		public bool AssureDiagramConfiguration()
		{
			if (this.StorageFormatUpgradeForDiagramsNecessary(this._owningProject) && !APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(this._owningProject, this._owningGuid))
				throw new CancelledByUserException();
			// The flag returns true when either setting was created here, so the caller knows the
			// object changed.
			bool bChanged = false;
			if (this._diagrams == null)
			{
				// Diagrams is read while _diagrams is still null, so it returns the legacy view.
				// That view is then copied into a real collection.
				this._diagrams = TraceDiagramCollection.FromExisting(this.Diagrams);
				bChanged = true;
			}
			if (this._timeAxisSettings == null)
			{
				this._timeAxisSettings = (IAxisSettings2)this._appearanceSettings.TimeAxis.Clone();
				bChanged = true;
			}
			return bChanged;
		}

		/// <summary>
		/// Resets the appearance used in this trace record.
		/// </summary>
		public void ResetAppearance()
		{
			// A stored user default is cloned, so later edits to this record do not change the
			// shared default.
			IAppearanceSettings defaultAppearance = UserOptions.DefaultAppearance;
			this._appearanceSettings = defaultAppearance == null ? AppearanceSettings.CreateDefault() : (IAppearanceSettings)defaultAppearance.Clone();
		}

		/// <summary>
		/// Uses the appearance of this trace record as default trace appearance.
		/// </summary>
		public void UseAsDefaultAppearance()
		{
			// The appearance is cloned so the shared default stays independent of this record.
			UserOptions.DefaultAppearance = (IAppearanceSettings)this._appearanceSettings.Clone();
		}

		internal void ResetDiagramBasedAppearance()
		{
			IAppearanceSettings defaultAppearance = UserOptions.DefaultAppearance;
			// With no user default, the diagram appearance is left unchanged.
			if (defaultAppearance == null)
				return;
			this._timeAxisSettings = (IAxisSettings2)defaultAppearance.TimeAxis.Clone();
			foreach (ITraceDiagram diagram in this._diagrams)
			{
				if (diagram is TraceDiagram traceDiagram)
					traceDiagram.ResetAppearance();
			}
		}

		/// <summary>
		/// Resets the trace mgr info instances of variables and trigger by specifying null.
		/// This will force the rebuild of the trace mgr infos when requested.
		/// </summary>
		public void ResetTraceMgrInfoInstances()
		{
			ITraceMgrVariable[] variables = this.Variables;
			if (variables != null)
			{
				foreach (ITraceMgrVariable traceMgrVariable in variables)
					traceMgrVariable.tmiVariableInfo = null;
			}
			this._tmiCondition = null;
			this._tmiTrigger = null;
		}

		/// <summary>
		/// Gets the legacy plot lib configuration.
		/// </summary>
		/// <returns>The legacy plot lib config.</returns>
		public Hashtable GetLegacyPlotLibConfig()
		{
			return Legacy.AppearanceSettings2htPlotLib(this.Appearance, this.VariableList);
		}

		#pragma warning restore 1591

		/// <summary>
		/// After deserialization this method will be called
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			if (!this._bWrittenWithVersionGE_V3420)
			{
				this.UpdatePostTriggerSamples();
				this._bWrittenWithVersionGE_V3420 = true;
			}
			if (this._bWrittenWithVersionGE_V3510)
				return;
			if (this._stTriggerVariable.Trim() != "" && this._teTriggerEdge != TriggerEdge.None)
				this._tfTriggerFlags |= TriggerFlags.TriggerVariable;
			else
				this._tfTriggerFlags &= ~TriggerFlags.TriggerVariable;
			this._bWrittenWithVersionGE_V3510 = true;
		}

		/// <summary>
		/// Gets the serializable value.
		/// </summary>
		/// <param name="stValueName">Name of the variable to be serialized.</param>
		/// <param name="info">info.</param>
		/// <param name="reporter">reporter.</param>
		/// <returns>value.</returns>
		public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			if (stValueName == "TriggerEdge" && (this.tfTriggerFlags & TriggerFlags.TriggerVariable) == TriggerFlags.None)
			{
				Version version = TargetVersion(info, this);
				if (version != null && version < new Version(3, 5, 1, 0))
					return (object)TriggerEdge.None;
			}
			return base.GetSerializableValue(stValueName, info, reporter);
		}

		private static Version TargetVersion(IArchiveVersionInfo info, object obj)
		{
			return info == null ? null : info.GetTargetVersion(obj);
		}

		/// <summary>
		/// This method will be called before serialization.
		/// </summary>
		/// <param name="info">info.</param>
		public override void BeforeSerialize(IArchiveVersionInfo info)
		{
			if (this._timeAxisSettings != null || this._diagrams != null)
			{
				Version version = TraceRecord.TargetVersion(info, this);
				if (version != null && version < new Version(3, 5, 11, 0))
				{
					if (this._diagrams != null)
					{
						// The multi-channel project option must match the diagram count. The
						// Diagrams getter reads it back to rebuild the legacy collection after
						// loading.
						UserProjectOptions.SetMultiChannel(this._owningGuid, this._diagrams.Count > 1);
						if (this._diagrams.Count == 1)
						{
							// With one diagram, its default Y axis becomes the common Y axis of
							// the old format.
							this._appearanceSettings.YAxisCommon = this._diagrams[0].Appearance.YAxisDefault;
						}
						else if (this._diagrams.Count > 1)
						{
							// With several diagrams, each variable gets the Y axis of the first
							// diagram that shows it. The set makes sure a variable listed in more
							// than one diagram is assigned only once.
							HashSet<ITraceMgrVariable3> assignedVariables = new HashSet<ITraceMgrVariable3>();
							foreach (ITraceDiagram diagram in this._diagrams)
							{
								foreach (ITraceDiagramVariable variable in diagram.Variables)
								{
									if (variable.GetVariable(this) is ITraceVariable3 variable3 && !assignedVariables.Contains(variable3))
									{
										variable3.YAxisSettings = diagram.Appearance.YAxisDefault;
										assignedVariables.Add(variable3);
									}
								}
							}
						}
						// The old format stores one diagram setting, so only the first diagram's
						// settings survive.
						if (this._diagrams.Count > 0)
							this.Appearance.Diagram = this._diagrams[0].Appearance.DiagramSettings;
						// This clears the diagram configuration of this instance. The next
						// Diagrams access falls back to a legacy collection until
						// AssureDiagramConfiguration runs again.
						this._diagrams = null;
					}
					if (this._timeAxisSettings != null)
					{
						this.Appearance.TimeAxis = this._timeAxisSettings;
						this._timeAxisSettings = null;
					}
				}
			}
			base.BeforeSerialize(info);
		}

		/// <summary>
		/// Updates the post trigger samples.
		/// </summary>
		public void UpdatePostTriggerSamples()
		{
			this.uiPostTriggerSamples = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) ? (uint)Math.Round((double) this.uiBufferEntries * ((double) this.byTriggerPosition / 100.0)) : this.uiBufferEntries / 100U * (uint) this.byTriggerPosition;
		}

		internal void SetOwnerInformation(int projectHandle, Guid objectGuid)
		{
			this._owningProject = projectHandle;
			this._owningGuid = objectGuid;
		}

		/// <summary>
		/// The upgrade is needed only when the profile holds an exact version constraint older than
		/// 3.5.11.0. A newest constraint, any other constraint, or a missing profile needs no
		/// upgrade.
		/// </summary>
		internal bool StorageFormatUpgradeForDiagramsNecessary(int projectHandle)
		{
			bool bNoUpgradeNeeded = true;
			string profileFileName;
			Profile profile;
			if (APEnvironment.ObjectMgr.GetProfile(projectHandle, out profile, out profileFileName))
			{
				switch (profile.GetVersionConstraint(PlugInGuidAttribute.FromAssembly(this.GetType().Assembly).Guid))
				{
					case NewestVersionConstraint _:
						break;
					case ExactVersionConstraint versionConstraint when versionConstraint.Version < new Version(3, 5, 11, 0):
						bNoUpgradeNeeded = false;
						break;
				}
			}
			return !bNoUpgradeNeeded;
		}

#pragma warning disable 1591

		/// <summary>
		/// Gets or sets the resolution of the trace.
		/// </summary>
		/// <value>The resolution.</value>
		[SuppressMessage("Major Code Smell", "S125:Sections of code should not be commented out", Justification = "The outcommented statement is useful to clarify the implementation")]
		public EResolution Resolution
		{
			get
			{
				EResolution resolution = EResolution.Milliseconds;
				// Microseconds apply if either the bool or the packet flag says so. Milliseconds
				// is the fallback.
				if (this.bMicroSeconds)
				{
					resolution = EResolution.Microseconds;
				}
				else
				{
					PacketFlags packetFlags = this.pfPacketFlags;
					if ((packetFlags & PacketFlags.Timestamp_US) != PacketFlags.None)
						resolution = EResolution.Microseconds;
				}
				return resolution;
			}
			set
			{
				// The enum value is cast straight to a packet flag, so only the millisecond and
				// microsecond timestamp values are valid.
				PacketFlags ePacketFlagToSet = (PacketFlags)value;
				Debug.Assert(PacketFlags.Timestamp_MS == ePacketFlagToSet || PacketFlags.Timestamp_US == ePacketFlagToSet, "ePacketFlagToSet must be either Timestamp_MS or Timestamp_US");
				PacketFlags currentFlags = this.pfPacketFlags;
				// Both timestamp bits are cleared before the new one is set, so exactly one of
				// them stays set. The microsecond bool is then kept in line with the flag.
				PacketFlags newFlags = currentFlags & ~PacketFlags.Timestamp_MS & ~PacketFlags.Timestamp_US | ePacketFlagToSet;
				this.pfPacketFlags = newFlags;
				this.bMicroSeconds = PacketFlags.Timestamp_US == ePacketFlagToSet;
			}
		}

		/// <summary>
		/// Gets or sets the record condition.
		/// </summary>
		/// <value>The record condition.</value>
		public string RecordCondition
		{
			get
			{
				return this.stCondition;
			}
			set
			{
				this.stCondition = value;
				PacketFlags packetFlags = this.pfPacketFlags;
				// The Condition packet flag follows whether a condition text is present.
				this.pfPacketFlags = string.IsNullOrEmpty(this.stCondition) ? packetFlags & ~PacketFlags.Condition : packetFlags | PacketFlags.Condition;
			}
		}

	}
}
