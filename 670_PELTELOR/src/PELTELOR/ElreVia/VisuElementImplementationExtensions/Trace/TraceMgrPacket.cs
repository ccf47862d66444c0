/*
 * Adapts a visual element's trace packet description to the online trace manager's packet
 * interface. Most properties read and write straight through to the wrapped packet, and enum
 * values are converted by numeric cast. Application name, trigger flags, trigger position, handle
 * and status are kept locally. Trigger and condition address info is resolved on every read: a new
 * TraceMgrInfo is built from the stored name and the application's object GUID. The variable list
 * is wrapped into TraceMgrVariable objects once, on first read, and the init parameters, element
 * and complex element call are held to pass into those wrappers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;
using PacketFlags = PELTELOR.ElreVia.Core.Online.PacketFlags;
using TriggerEdge = PELTELOR.ElreVia.Core.Online.TriggerEdge;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class TraceMgrPacket: PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3
	{
		#region members
		private PELTELOR.ElreVia.VisualElem.ITraceMgrPacket _traceMgrPacket = null;
		private PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] _variables = null;
		private IMetaObjectStub _mosApplication = null;
		private IComplexElementCallInitializeParameters _initParams = null;
		private IVisualElem _visualElem = null;

		private int _nPacketHandle = 0;

		/// <summary>
		/// Created once in the constructor and returned by tmsStatus, so every caller gets the same
		/// status object.
		/// </summary>
		TraceMgrStatus _traceMgrStatus = null;
		/// <summary>
		/// Cache filled from the application stub on the first read of stApplicationName.
		/// </summary>
		private string _stApplicationName = null;
		/// <summary>
		/// Unknown means not yet decided; the getter derives a value on first read.
		/// </summary>
		private TriggerFlags _triggerFlags = TriggerFlags.Unknown;
		/// <summary>
		/// Kept only here and not forwarded to the wrapped packet.
		/// </summary>
		private byte _byTriggerPosition = 0;
		private TraceComplexElementCall2 _traceComplexElementCall2 = null;
		#endregion

		#region constructor and destructor
		internal TraceMgrPacket(
			PELTELOR.ElreVia.VisualElem.ITraceMgrPacket traceMgrPacket, 
			IMetaObjectStub mosApplication, 
			IComplexElementCallInitializeParameters initParams,
			IVisualElem visualElem,
			TraceComplexElementCall2 traceComplexElementCall2)
		{
			_traceMgrPacket = traceMgrPacket;
			_mosApplication = mosApplication;
			_initParams = initParams;
			_visualElem = visualElem;
			_traceComplexElementCall2 = traceComplexElementCall2;

			_traceMgrStatus = new TraceMgrStatus();
		}
		#endregion

		#region ITraceMgrPacket2 Members
		public string stPacketName
		{
			get { return _traceMgrPacket.PacketName; }
			set { _traceMgrPacket.PacketName = value; }
		}

		public string stComment
		{
			get { return _traceMgrPacket.Comment; }
			set { _traceMgrPacket.Comment = value; }
		}

		public string stApplicationName
		{
			get 
			{
				// A null cache, including one reset by assigning null, is refilled from the
				// application's current name on the next read.
				if (_stApplicationName == null)
					_stApplicationName = _mosApplication.Name;
				return _stApplicationName; 
			}
			set { _stApplicationName = value; }
		}

		public string stTaskName
		{
			get { return _traceMgrPacket.TaskName; }
			set { _traceMgrPacket.TaskName = value; }
		}

		public uint uiEveryNCycles
		{
			get { return _traceMgrPacket.EveryNCycles; }
			set { _traceMgrPacket.EveryNCycles = value; }
		}

		public uint uiBufferEntries
		{
			get { return _traceMgrPacket.BufferEntries; }
			set { _traceMgrPacket.BufferEntries = value; }
		}

		public PacketFlags pfPacketFlags
		{
			// The cast goes by numeric value between the two PacketFlags enums, so their members
			// must keep matching values.
			get { return (PacketFlags)_traceMgrPacket.PacketFlags; }
			set { _traceMgrPacket.PacketFlags = (PELTELOR.ElreVia.VisualElem.PacketFlags)value; }
		}

		public string stTriggerVariable
		{
			get { return _traceMgrPacket.TriggerVariable; }
			set { _traceMgrPacket.TriggerVariable = value; }
		}

		public ITraceMgrInfo tmiTrigger
		{
			get 
			{
				// A new info is built on every read, so the lookup and any error message run again
				// each time; an empty trigger name yields an info with NotAvailable flags.
				return new TraceMgrInfo(_traceMgrPacket.TriggerVariable, _mosApplication.ObjectGuid, _initParams, _visualElem);
			}
		}

		public bool GetTriggerLevel(out UInt64 ulTriggerLevel)
		{
			throw new NotImplementedException("GetTriggerLevel");
		}

		public void SetTriggerLevel(UInt64 ulTriggerLevel)
		{
			throw new NotImplementedException("SetTriggerLevel");
		}

		public TriggerFlags tfTriggerFlags
		{
			// With flags still Unknown and a trigger variable named, the getter stores and returns
			// Watch | Trigger; with no trigger variable it returns Unknown and keeps it, so a
			// later trigger variable still gets the default.
			get { if (TriggerFlags.Unknown == _triggerFlags && string.IsNullOrEmpty(_traceMgrPacket.TriggerVariable) == false) _triggerFlags = TriggerFlags.Watch | TriggerFlags.Trigger; return _triggerFlags; }
			set { _triggerFlags = value; }
		}

		public TriggerEdge teTriggerEdge
		{
			// Numeric cast between the two TriggerEdge enums, with the same rule as the packet
			// flags.
			get { return (TriggerEdge)_traceMgrPacket.TriggerEdge; }
			set { _traceMgrPacket.TriggerEdge = (PELTELOR.ElreVia.VisualElem.TriggerEdge)value; }
		}

		public byte byTriggerPosition
		{
			get { return _byTriggerPosition; }
			set { _byTriggerPosition = value; }
		}

		public string stCondition
		{
			get { return _traceMgrPacket.Condition; }
			set { _traceMgrPacket.Condition = value; }
		}

		public ITraceMgrInfo tmiCondition
		{
			get 
			{
				// Built per read like tmiTrigger, with the condition text as the name.
				return new TraceMgrInfo(_traceMgrPacket.Condition, _mosApplication.ObjectGuid, _initParams, _visualElem);
			}
		}

		public int nPacketHandle
		{
			get { return _nPacketHandle; }
			set { _nPacketHandle = value; }
		}

		public PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] Variables
		{
			get 
			{
				// The array is built once from the packet's variables; later changes to the
				// packet's array are not picked up. While the packet has none, null is returned
				// unless a value was assigned.
				if (_variables == null && _traceMgrPacket.Variables != null)
				{
					_variables = new TraceMgrVariable[_traceMgrPacket.Variables.Length];
					for (int i = 0; i < _traceMgrPacket.Variables.Length; i++)
					{
						// Each wrapper shares this packet's application, init parameters, element
						// and complex element call.
						_variables[i] = new TraceMgrVariable(_traceMgrPacket.Variables[i], _mosApplication, _initParams, _visualElem, _traceComplexElementCall2);
					}
				}
				return _variables; 
			}
			// Assigning replaces the cached array; assigning null makes the next read rebuild it
			// from the packet.
			set { _variables = value; }
		}

		public ITraceMgrStatus tmsStatus
		{
			get { return _traceMgrStatus; }
		}
		#endregion

		#region ITraceMgrPacket3 Members
		public string TriggerLevel
		{
			// The trigger level travels as a string through the wrapped packet.
			get { return _traceMgrPacket.TriggerLevel; }
			set { _traceMgrPacket.TriggerLevel = value; }
		}

		public uint uiPostTriggerSamples
		{
			get { return _traceMgrPacket.PostTriggerSamples; }
			set { _traceMgrPacket.PostTriggerSamples = value; }
		}
		#endregion
	}
}
