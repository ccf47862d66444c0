using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    ///  Persistent settings of a trace packet.
    /// </summary>
    [TypeGuidAttribute("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}")]
	[StorageVersion( "3.5.1.0" )]
	public sealed class TraceMgrPacket : GenericObject2, ITraceMgrPacket4
	{
		/// <summary>
		/// Field initializers set the defaults for a packet made by the serializer; CreateInstance
		/// adds the name, appearance and runtime buffer defaults on top.
		/// </summary>
		public TraceMgrPacket()
		{
		}

		#region ITraceMgrPacket Members

		/// <summary>
		/// The name of the variable used as trigger source.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("TriggerVariable")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stTriggerVariable = string.Empty;
		/// <summary>
		/// The name of the variable used as trigger source.
		/// </summary>
		public string TriggerVariable
		{
			get
			{
				return this._stTriggerVariable;
			}
			set
			{
				this._stTriggerVariable = value;
			}
		}

		/// <summary>
		/// The type of trigger edge.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("TriggerEdge")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private TriggerEdge _teTriggerEdge;
		/// <summary>
		/// The type of trigger edge.
		/// </summary>
		public TriggerEdge TriggerEdge
		{
			get
			{
				return this._teTriggerEdge;
			}
			set
			{
				this._teTriggerEdge = value;
			}
		}

		/// <summary>
		/// The trigger level.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("TriggerLevel")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stTriggerLevel = string.Empty;
		/// <summary>
		/// The trigger level.
		/// </summary>
		public string TriggerLevel
		{
			get
			{
				return this._stTriggerLevel;
			}
			set
			{
				this._stTriggerLevel = value;
			}
		}

		/// <summary>
		/// The number of samples.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("PostTriggerSamples")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private uint _uiPostTriggerSamples = 51;
		/// <summary>
		/// The number of samples.
		/// </summary>
		public uint PostTriggerSamples
		{
			get
			{
				return this._uiPostTriggerSamples;
			}
			set
			{
				this._uiPostTriggerSamples = value;
			}
		}

		/// <summary>
		/// The properties of the packet.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("PacketFlags")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private PacketFlags _pfPacketFlags;
		/// <summary>
		/// The properties of the packet.
		/// </summary>
		public PacketFlags PacketFlags
		{
			get
			{
				return this._pfPacketFlags;
			}
			set
			{
				this._pfPacketFlags = value;
			}
		}

		/// <summary>
		/// The name of the packet.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("PacketName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stPacketName = string.Empty;
		/// <summary>
		/// The name of the packet.
		/// </summary>
		public string PacketName
		{
			get
			{
				return this._stPacketName;
			}
			set
			{
				this._stPacketName = value;
			}
		}

		/// <summary>
		/// The comment of the packet.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("Comment")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stComment = string.Empty;
		/// <summary>
		/// The comment of the packet.
		/// </summary>
		public string Comment
		{
			get
			{
				return this._stComment;
			}
			set
			{
				this._stComment = value;
			}
		}

		/// <summary>
		/// The condition of the packet.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("Condition")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stCondition = string.Empty;
		/// <summary>
		/// The condition of the packet.
		/// </summary>
		public string Condition
		{
			get
			{
				return this._stCondition;
			}
			set
			{
				this._stCondition = value;
			}
		}

		/// <summary>
		/// The task where this trace should record.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("TaskName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stTaskName = string.Empty;
		/// <summary>
		/// The task where this trace should record.
		/// </summary>
		public string TaskName
		{
			get
			{
				return this._stTaskName;
			}
			set
			{
				this._stTaskName = value;
			}
		}

		/// <summary>
		/// The number of buffered samples.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("BufferEntries")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private uint _uiBufferEntries = 100;
		/// <summary>
		/// The number of buffered samples.
		/// </summary>
		public uint BufferEntries
		{
			get
			{
				return this._uiBufferEntries;
			}
			set
			{
				this._uiBufferEntries = value;
			}
		}

		/// <summary>
		/// Record only each n'th cycle.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("EveryNCycles")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private uint _uiEveryNCycles = 1;
		/// <summary>
		/// Record only each n'th cycle.
		/// </summary>
		public uint EveryNCycles
		{
			get
			{
				return this._uiEveryNCycles;
			}
			set
			{
				// Default 1 records in every cycle.
				this._uiEveryNCycles = value;
			}
		}

		/// <summary>
		/// The global appearance settings.
		/// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("Appearance")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private IAppearanceSettings _appearanceSettings;
		/// <summary>
		/// The global appearance settings.
		/// </summary>
		public IAppearanceSettings Appearance
		{
			get
			{
				return this._appearanceSettings;
			}
			set
			{
				// Null is accepted; only CreateInstance fills this with default appearance
				// settings.
				this._appearanceSettings = value;
			}
		}

		/// <summary>
		/// Get or set the variables of this trace.
		/// </summary>
		public ITraceMgrVariable[] Variables
		{
			get
			{
				// Builds a fresh array on every read, so changing the returned array never changes
				// the stored list; AddVariable and RemoveVariable are the way to edit it in place.
				ITraceMgrVariable[] variables = new ITraceMgrVariable[this._traceMgrVariables.Count];
				for (int i=0; i<this._traceMgrVariables.Count; i++) {
					// The cast throws if something other than an ITraceMgrVariable was put into
					// the untyped list, for example through the AddRange in the setter.
					variables[i] = (ITraceMgrVariable)this._traceMgrVariables[i];
				}

				return variables;
			}
			set
			{
				// The old variables are always dropped first, so assigning null leaves the packet
				// with an empty list rather than keeping the previous one.
				this._traceMgrVariables.Clear();
				if (value != null) {
					// AddRange stores the given references, so the packet shares its variable
					// objects with the array the caller passed in.
					this._traceMgrVariables.AddRange(value);
				}
			}
		}

        [DefaultSerializationAttribute("TraceMgrVariables")]
		[StorageVersionAttribute( "3.5.1.0" )]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private ArrayList _traceMgrVariables = new ArrayList();

		/// <summary>
		/// No check for null or duplicates is made; adding the same variable twice stores it twice
		/// and it is recorded twice.
		/// </summary>
		public void AddVariable(ITraceMgrVariable variable)
		{
			this._traceMgrVariables.Add(variable);
		}

		public void RemoveVariable(ITraceMgrVariable variable)
		{
			// Removes only the first matching entry; if the variable is absent nothing happens and
			// no error is raised.
			this._traceMgrVariables.Remove(variable);
		}

		/// <summary>
		/// The refresh duration in milliseconds.
		/// </summary>
		[StorageVersionAttribute( "3.5.1.0" )]
        [DefaultSerializationAttribute("RefreshDuration")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private int _iRefreshDuration;
		/// <summary>
		/// The refresh duration in milliseconds.
		/// </summary>
		public int RefreshDuration
		{
			get
			{
				return this._iRefreshDuration;
			}
			set
			{
				this._iRefreshDuration = value;
			}
		}

		/// <summary>
		/// Specifies whether RTS buffer size is overwritten.
		/// </summary>
		[StorageVersionAttribute( "3.5.1.0" )]
        [DefaultSerializationAttribute("OverrideRTSBufferSize ")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private bool _bOverrideRTSBufferSize = true;
		/// <summary>
		/// Specifies whether RTS buffer size is overwritten.
		/// </summary>
		public bool OverrideRTSBufferSize
		{
			get
			{
				return this._bOverrideRTSBufferSize;
			}
			set
			{
				this._bOverrideRTSBufferSize = value;
			}
		}

		/// <summary>
		/// The amount of memory which is reserved for every added variable.
		/// </summary>
		[StorageVersionAttribute( "3.5.1.0" )]
        [DefaultSerializationAttribute("BufferPerVariable ")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private uint _uiBufferPerVariable = 101;
		/// <summary>
		/// The amount of memory which is reserved for every added variable.
		/// </summary>
		public uint BufferPerVariable
		{
			get
			{
				return this._uiBufferPerVariable;
			}
			set
			{
				this._uiBufferPerVariable = value;
			}
		}

        [DefaultSerializationAttribute("AdditionalRuntimeBufferForNMilliseconds")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(0U)]
        [StorageVersion("3.5.4.0")]
        private uint _uiAdditionalRuntimeBufferForNMilliseconds;
        public uint AdditionalRuntimeBufferForNMilliseconds
        {
            get
            {
                return this._uiAdditionalRuntimeBufferForNMilliseconds;
            }
            set
            {
                this._uiAdditionalRuntimeBufferForNMilliseconds = value;
            }
        }

		#endregion


		#region Duplication Members
        /// <summary>
        /// Returns a new packet with the same defaults as CreateInstance, not a copy of this one.
        /// </summary>
        public ITraceMgrPacket CreateDefaultInstance()
		{
			return CreateInstance();
		}

		/// <summary>
        /// Duplicate target.
        /// </summary>           
        public ITraceMgrPacket GetDeepCopy( ITraceMgrPacket source )
		{
			// The target starts as a default instance, so any setting that CopyTo does not copy
			// keeps the default rather than the source value.
			TraceMgrPacket target = CreateInstance();
			TraceConfigDialogController.CopyTo( source, target );
			return target;
		}
		#endregion Duplication Members

		/// <summary>
		/// Single place where a new packet gets its non-field defaults; both CreateDefaultInstance
		/// and GetDeepCopy start from here, so a default added only to a field initializer still
		/// applies, but one added only here also reaches copies before CopyTo runs.
		/// </summary>
		internal static TraceMgrPacket CreateInstance()
		{
			TraceMgrPacket packet = new TraceMgrPacket
			                        	{
			                        		PacketName = "Trace"
			                        	};
			IAppearanceSettings appear = AppearanceSettings.CreateDefault();
			packet.Appearance = appear;
			packet.AdditionalRuntimeBufferForNMilliseconds = 1000;
			return packet;
		}
	}
}
