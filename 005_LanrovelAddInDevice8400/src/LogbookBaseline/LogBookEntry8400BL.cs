using System;
using Lanrovel.Engineering;

using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400.LogbookBaseline
{
	/// <summary>
	/// One decoded logbook entry of 16 bytes: six single bytes, a 16-bit reserved word, the 32-bit
	/// error number and a 32-bit seconds counter. Type, subject and id are all bit fields of the
	/// error number.
	/// </summary>
	[CLSCompliant(false)]
	public class LogBookEntry8400BL : System.IComparable
	{
		private byte u8InternalRingIndex;	// message_index_act_event
		private byte u8Reserved1;				// reserved1
		private byte u8ResponseIndex;		// message_index_response_index
		private byte u8Reserved2;				// reserved2
		private byte u8ErrorActivity;		// error_index_activity
		private byte u8ErrorCounter;		// error_index_counter
		private UInt16 u16Reserved3;			// reserved3
		private UInt32 u32ErrorNumber;		// error_number
		private UInt32 u32DeviceTimerStamp;					// Timer_sec: time stamp in seconds
		private int position = 0;				// position in list

		private IDevice deviceLanrovel;
		private DorsaVo.LXDErrorList deviceErrorList;		// all the error descriptions for the device from LXD

		public LogBookEntry8400BL(IDevice deviceLanrovel)
		{
			this.deviceLanrovel = deviceLanrovel;
		}

		public LogBookEntry8400BL(LogBookEntry8400BL entry, DorsaVo.LXDErrorList errorList)
		{
			u8InternalRingIndex	= entry.u8InternalRingIndex;	// message_index_act_event
			u8Reserved1					= entry.u8Reserved1;					// reserved1
			u8ResponseIndex			= entry.u8ResponseIndex;			// message_index_response_index
			u8Reserved2					= entry.u8Reserved2;					// reserved2
			u8ErrorActivity			= entry.u8ErrorActivity;			// error_index_activity
			u8ErrorCounter			= entry.u8ErrorCounter;				// error_index_counter
			u16Reserved3				= entry.u16Reserved3;				// reserved3
			u32ErrorNumber			= entry.u32ErrorNumber;			// error_number
			u32DeviceTimerStamp	= entry.u32DeviceTimerStamp;// Timer_sec: time stamp in seconds
			position						= entry.position;						// position in list
			
			deviceLanrovel	= entry.deviceLanrovel;										// the device from which this entry was read
			deviceErrorList	= errorList;												// all the error descriptions for the device from LXD
		}

		/// <summary>
		/// Reads an 8400 logbook entry from a given buffer
		/// </summary>
		/// <param name="buffer">the buffer containing the data</param>
		/// <returns>true means success, false on failure</returns>
		public bool Read(byte[] buffer)
		{
			// Any exception, including a buffer shorter than 16 bytes, is turned into false.
			// Fields read before the failure keep their new values.
			try
			{
				if(buffer == null)
					return false;

				int nStart = 0;
				u8InternalRingIndex	= buffer[nStart];	nStart += 1;				// uint8_t		message_index_act_event;
				u8Reserved1					= buffer[nStart];	nStart += 1;				// int8_t		reserved1;
				u8ResponseIndex			= buffer[nStart];	nStart += 1;				// uint8_t		message_index_response_index;
				u8Reserved2					= buffer[nStart];	nStart += 1;				// uint8_t		reserved2;
				u8ErrorActivity			= buffer[nStart];	nStart += 1;				// uint8_t		error_index_activity;
				u8ErrorCounter			= buffer[nStart];	nStart += 1;				// uint8_t		error_index_counter;
				// BitConverter uses the host byte order, which is little-endian on the Windows
				// platform this targets, so the device data is taken as little-endian.
				u16Reserved3				= BitConverter.ToUInt16(buffer, nStart);	nStart += 2;	// uint16_t	reserved3;
				u32ErrorNumber			= BitConverter.ToUInt32(buffer, nStart);	nStart += 4;	// uint32_t	error_number;
				u32DeviceTimerStamp	= BitConverter.ToUInt32(buffer, nStart);	nStart += 4;	// uint32_t	Timer_sec: time stamp in seconds

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this entry is empty
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// An entry whose error number has type 0 counts as empty, whatever its other
				// fields hold.
				return (this.ErrorType == ErrorType.NoReaction);
			}
		}

		/// <summary>
		/// The error type
		/// </summary>
		public ErrorType ErrorType
		{
			get
			{
				// Four bits give types 0 to 15, although the field comment says 29-26. Bits 31 and
				// 30 are ignored.
				return (ErrorType)((u32ErrorNumber >> 26) & 0x0f);		// error type: bits 29-26
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry is an error of the device
		/// </summary>
		public bool IsError
		{
			get
			{
				return (this.ErrorType == ErrorType.PulseLock || this.ErrorType == ErrorType.Trouble || this.ErrorType == ErrorType.Unknown3);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry is a warning of the device
		/// </summary>
		public bool IsWarning
		{
			get
			{
				return (this.ErrorType == ErrorType.Unknown5 || this.ErrorType == ErrorType.ArretWarning);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entry is an info of the device
		/// </summary>
		public bool IsInfo
		{
			get
			{
				return (this.ErrorType == ErrorType.Unknown6);
			}
		}


		/// <summary>
		/// The error subject
		/// </summary>
		public UInt32 ErrorSubject
		{
			get
			{
				// Ten bits, 0 to 1023. For example 0x04A50012 gives type 1, subject 0x0A5 = 165
				// and id 0x12 = 18.
				return (u32ErrorNumber >> 16) & 0x03ff;							// error subject: 25-16
			}
		}

		/// <summary>
		/// The error id
		/// </summary>
		public UInt32 ErrorId
		{
			get
			{
				return u32ErrorNumber & 0xffff;											// error id: 15-0
			}
		}

		/// <summary>
		/// The error resource id
		/// </summary>
		public UInt32 ErrorResourceId
		{
			get
			{
				// The same 26 bits as subject and id, so the text lookup matches on the combined
				// value and the subject lookup matches on the subject alone.
				return u32ErrorNumber & 0x03ffffff;									// error resource id (ErrorSubject and ErrorId together)
			}
		}

		/// <summary>
		/// The error type text
		/// </summary>
		public string ErrorTypeText
		{
			get
			{
				// error type text
				switch(this.ErrorType)
				{
					case ErrorType.NoReaction:
						return Strings.ErrorTypeNoReaction;
					case ErrorType.PulseLock:
						return Strings.ErrorTypePulseLock;
					case ErrorType.Trouble:
						return Strings.ErrorTypeTrouble;
					case ErrorType.Unknown3:
						return Strings.ErrorTypeUnknown;
					case ErrorType.ArretWarning:
						return Strings.ErrorTypeArretWarning;
					case ErrorType.Unknown5:
						return Strings.ErrorTypeUnknown;
					case ErrorType.Unknown6:
						return Strings.ErrorTypeUnknown;
					case ErrorType.Unknown7:
						return Strings.ErrorTypeUnknown;
					case ErrorType.Unknown8:
						return Strings.ErrorTypeUnknown;
					case ErrorType.Unknown9:
						return Strings.ErrorTypeUnknown;
					default:
						return Strings.ErrorTypeUnknown;
				};
			}
		}
		
		/// <summary>
		/// The error subject text
		/// </summary>
		public string ErrorSubjectText
		{
			get
			{
				try
				{
					// match the error subject text
					foreach(DorsaVo.LXDError error in deviceErrorList.Errors)
					{
						// Only deviceErrorList from the copy constructor is ever set. An entry
						// built with the IDevice constructor has none, so the access throws and
						// the getter returns an empty string.
						if((UInt64)(error.Number) == ErrorSubject)
							return error.GetLocalizedCDATA(CultureSettings.Language);
					}
					return Strings.Unknown;
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// The error text
		/// </summary>
		public string ErrorText
		{
			get
			{
				string returnValue = String.Empty;
				try
				{
					// 980.0-987.0 is specific error text
					if(this.ErrorSubject >= 980 && this.ErrorSubject <= 987)
					{
						returnValue = this.ErrorId.ToString(CultureSettings.InvariantSettings);
					}
					else // match the error text
					{
						foreach(DorsaVo.LXDError error in deviceErrorList.Errors)
						{
							if((UInt64)(error.Number) == ErrorResourceId)
								return error.GetLocalizedCDATA(CultureSettings.Language);
						}
						returnValue = Strings.Unknown;
					}
				}
				catch
				{
					return returnValue;
				}
				return returnValue;
			}
		}

		public string ErrorNumberHex
		{
			get
			{
				return string.Format(CultureSettings.RegionalSettings, "0x{0:X8}", u32ErrorNumber);
			}
		}

		public string ErrorNumberDecimal
		{
			get
			{
				// Type.Subject.Id padded to at least 2, 4 and 5 digits, for example 01.0165.00018.
				return string.Format(CultureSettings.RegionalSettings, "{0:d2}.{1:d4}.{2:d5}", (UInt32)this.ErrorType, this.ErrorSubject, this.ErrorId);
			}
		}

		public bool Active
		{
			get
			{
				return u8ErrorActivity != 0;
			}
		}

		public int Counter
		{
			get
			{
				return u8ErrorCounter;
			}
		}

		public string TimeAsString
		{
			get
			{
				// Seconds since power-up shown as hours.minutes.seconds. Hours are not wrapped at
				// 24, for example 90061 s gives 00025.01.01. They are padded to 5 digits but can
				// grow beyond that.
				uint seconds = u32DeviceTimerStamp % 60;
				uint minutes = (u32DeviceTimerStamp / 60) % 60;
				uint hours = u32DeviceTimerStamp / 3600;
				return string.Format(CultureSettings.RegionalSettings, "{0:d5}.{1:d2}.{2:d2}", hours, minutes, seconds);
			}
		}

		public uint Time
		{
			get
			{
				return u32DeviceTimerStamp;
			}
		}

		public int ResponseIndex
		{
			get
			{
				return u8ResponseIndex;
			}
		}

		public uint InternalRingIndex
		{
			get
			{
				return u8InternalRingIndex;
			}
		}

		/// <summary>
		/// Returns the second reserved byte.
		/// </summary>
		public uint InternalIndex
		{
			get
			{
				return u8Reserved2;
			}
		}

		/// <summary>
		/// Same value as InternalRingIndex, widened to ushort.
		/// </summary>
		public ushort LogEntryId
		{
			get
			{
				return u8InternalRingIndex;
			}
		}

		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public string DebugInfo()
		{
			string idInfo = string.Format(CultureSettings.RegionalSettings, "ID: {0} (0x{1:X2}), resp.index: {2}", LogEntryId, InternalRingIndex, ResponseIndex);
			string resultInfo = string.Format(CultureSettings.RegionalSettings, ", error: {0}, time: {1}", ErrorNumberDecimal, TimeAsString);
			return idInfo + resultInfo;
		}

		/// <summary>
		/// Checks this entry with another one to determine whether it contains the same data.
		/// </summary>
		/// <param name="entry">the entry to check</param>
		/// <returns>true if the entries are from the same event, false otherwise</returns>
		public bool ContainsSameData(LogBookEntry8400BL entry)
		{
			// this is definitive the same entry if all parameters are equal
			return 1 == (
				((u8InternalRingIndex	== entry.u8InternalRingIndex)	? 1 : 0)
				&
				((u8ErrorActivity			== entry.u8ErrorActivity)			? 1 : 0)
				&
				((u8ErrorCounter			== entry.u8ErrorCounter)			? 1 : 0)
				&
				((u32ErrorNumber			== entry.u32ErrorNumber)			? 1 : 0)
				&
				((u32DeviceTimerStamp	== entry.u32DeviceTimerStamp)	? 1 : 0)
				);
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			LogBookEntry8400BL Entry = obj as LogBookEntry8400BL;
			// Newest first: a larger Time sorts earlier. Entries with equal time fall back to the
			// ring index, and only equal time and equal index give 0. Obj is cast with "as", so a
			// null or foreign object throws here.
			if (this.Time == Entry.Time && this.LogEntryId == Entry.LogEntryId)
			{
				return(0);
			}
			else
			if (this.Time == Entry.Time && this.LogEntryId != Entry.LogEntryId)
			{
				// this case should occur only if something is really wrong
				if (Math.Abs(this.LogEntryId - Entry.LogEntryId) > 128)
				{
					return(-1);
				}
				else if (this.LogEntryId > Entry.LogEntryId)
				{
					return(-1);
				}
				else
				{
					return(1);
				}
			}
			else
			if (this.Time > Entry.Time)
			{
				return (-1);
			}
			else
			{
				// Reached for a smaller Time only; equal Time is handled above.
				return 1;
			}
		}

		/// <summary>
		/// Reference identity, matching Equals and GetHashCode. Entries with the same data are not
		/// equal here; use ContainsSameData for that.
		/// </summary>
		public static bool operator==(LogBookEntry8400BL entry1, LogBookEntry8400BL entry2)
		{
			return (System.Object)entry1 == (System.Object)entry2;
		}

		public static bool operator!=(LogBookEntry8400BL entry1, LogBookEntry8400BL entry2)
		{
			return !((System.Object)entry1 == (System.Object)entry2);
		}

		public static bool operator>(LogBookEntry8400BL entry1, LogBookEntry8400BL entry2)
		{
			// If either side is null, both > and < return false.
			if ( ((System.Object)entry1 == null) || ((System.Object)entry2 == null) )
			{
				return false;
			}
			else
			{
				return (entry1.LogEntryId > entry2.LogEntryId);
			}
		}

		public static bool operator<(LogBookEntry8400BL entry1, LogBookEntry8400BL entry2)
		{
			if ( ((System.Object)entry1 == null) || ((System.Object)entry2 == null) )
			{
				return false;
			}
			else
			{
				return (entry1.LogEntryId < entry2.LogEntryId);
			}
		}
		#endregion

		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

	}
}
