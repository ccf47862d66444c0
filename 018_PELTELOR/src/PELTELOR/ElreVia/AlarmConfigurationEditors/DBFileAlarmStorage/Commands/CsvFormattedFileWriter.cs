/*
 * Turns stored alarm records into readable CSV text by overriding the string hooks of the base CSV
 * writer. The constructor caches each alarm group's text list, the state names and the date and
 * time formats. For each row, AlarmToString finds the alarm, its class and its localized message
 * texts, and fills their placeholders through ReplacePlaceholders. That method reads per-record
 * fields held by the base writer, such as the last timestamp, the state, the trigger value and the
 * latch variables. Typed values are decoded by parsing an IEC type declaration per TypeClass
 * (cached), cutting the raw 64-bit value to that type's width and converting it. AlarmHeaderString
 * stores the alarm's message count, which AlarmToString then uses to pad the message columns.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Commands
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.UtilitiesContrib;
    using System;
    using System.Collections.Generic;
	using System.Text;

    //-------------------------------------------------------------------------

    internal sealed class CsvFormattedFileWriter : AbstractCsvFileWriter
    {
        #region Fields
		/// <summary>
		/// Date format, a space, then time format, used for plain timestamp columns; swapped for a
		/// default the first time formatting with it throws.
		/// </summary>
		private string _stDateTimeFormatString;
		private string _stDateFormatString;
		private string _stTimeFormatString;
		/// <summary>
		/// Default printf built from stRealFormat; used for REAL/LREAL values and as the fallback
		/// when a placeholder's own format throws.
		/// </summary>
		private PrintFImplementation _printf;
		private ByteOrder _byteOrder;
		/// <summary>
		/// Lazily filled by GetType; a type that fails to parse is stored as null, so its values
		/// print as empty.
		/// </summary>
		private Dictionary<TypeClass, IType> _htTypes;
		/// <summary>
		/// Groups whose text list lookup threw are absent, so AlarmToString writes neither ID nor
		/// message for their alarms.
		/// </summary>
		private Dictionary<IAlarmGroupObject, ITextListObject> _htTextLists;
		private string _stLanguage;
        private bool _bLocaltime;
		
		private Dictionary<EAlarmState, string> _htStateStrings;

		/// <summary>
		/// Starts at one column and is raised by AlarmHeaderString to the found alarm's message
		/// count.
		/// </summary>
		private int _iCountMessageColumns;
		#endregion

        //= implementation -------------------------------------------------------

        #region Ctor

        internal CsvFormattedFileWriter(string stFilePath, string stDelimiter, IMetaObjectStub mosAppl, 
			string stRealFormat, string stDateFormat, string stTimeFormat, string stLanguage, bool bLocaltime) :
			base(stFilePath, stDelimiter, mosAppl)
		{
            this._stDateFormatString = stDateFormat;
			this._stTimeFormatString = stTimeFormat;
			// For example, "yyyy-MM-dd" and "HH:mm:ss.ms" give "yyyy-MM-dd HH:mm:ss.fff" after the
			// Replace below.
			this._stDateTimeFormatString = stDateFormat + " " + stTimeFormat;

			// .NET reads "m" as minutes and "s" as seconds, so "ms" is rewritten to "fff"
			// (milliseconds).
			this._stDateTimeFormatString = this._stDateTimeFormatString.Replace("ms", "fff");
			this._stTimeFormatString = this._stTimeFormatString.Replace("ms", "fff");

			this._stLanguage = stLanguage;
            this._bLocaltime = bLocaltime;
            this._printf = new PrintFImplementation(stRealFormat);
			this._htTypes = new Dictionary<TypeClass, IType>();
			// Decides which end of the 8 BitConverter bytes GetBytes keeps for narrower types.
			this._byteOrder = AlarmConfigurationEditors.Common.Utils.GetByteOrder(mosAppl.ObjectGuid);

			//= cache all needed alarm group text lists
			this._htTextLists = new Dictionary<IAlarmGroupObject, ITextListObject>();
			// _htAlarmGroups comes from the base class, whose constructor has already run at this
			// point.
			foreach (KeyValuePair<uint, IAlarmGroupObject> de in this._htAlarmGroups)
			{
				try
				{
					IAlarmGroupObject group = de.Value;
					// A group whose TextList getter throws TextListNotFoundException is skipped by
					// the empty catch.
					ITextListObject textLst = group.TextList;
					this._htTextLists.Add(group, textLst);
				}
				catch (TextListNotFoundException)
				{
				}
			}

			//= create and initialize alarm state dictionary
			this._htStateStrings = new Dictionary<EAlarmState, string>();
			this._htStateStrings.Add(EAlarmState.Normal, "Normal");
			this._htStateStrings.Add(EAlarmState.Active, "Active");
			this._htStateStrings.Add(EAlarmState.ActiveAcknowledged, "ActiveAcknowledged");
			// WaitingForAcknowledge is written as "WaitingForConfirmation".
			this._htStateStrings.Add(EAlarmState.WaitingForAcknowledge, "WaitingForConfirmation");
			this._htStateStrings.Add(EAlarmState.Pending, "Pending");

			this._iCountMessageColumns = 1;
		}
        #endregion
        //-----------------------------------------------------------------------

        #region Methods
		private IType GetType(TypeClass tc)
		{
			// Resolves a TypeClass to a parsed IType by scanning and parsing the enum name as a
			// type declaration, caching the result per TypeClass.
			IType type = null;
			if (!this._htTypes.TryGetValue(tc, out type))
			{
				string stType = tc.ToString();
				// These four enum names differ from their type keywords, e.g. TimeOfDay must be
				// parsed as "TOD".
				if (stType.Equals("TimeOfDay", StringComparison.InvariantCultureIgnoreCase)) stType = "TOD";
				if (stType.Equals("DateAndTime", StringComparison.InvariantCultureIgnoreCase)) stType = "DT";
				if (stType.Equals("LTimeOfDay", StringComparison.InvariantCultureIgnoreCase)) stType = "LTOD";
				if (stType.Equals("LDateAndTime", StringComparison.InvariantCultureIgnoreCase)) stType = "LDT";

				IScanner scanner;
				scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
				type = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseTypeDeclaration();
				this._htTypes.Add(tc, type);
			}

			return type;
		}

        /// <summary>
        /// If the format string throws, the ref field is replaced by the default so later calls
        /// skip the failing format. For example, a bad date format turns _stDateFormatString into
        /// "yyyy-MM-dd" for every following row.
        /// </summary>
        private string TimestampToString(
            long lTimestamp,
            ref string stFormatString,
            string stDefaultFormatString)
		{
			DateTime dt = AlarmConfigurationEditors.Common.Utils.ConvertToDateTime(lTimestamp);

			if (this._bLocaltime)
            {
                dt = dt.ToLocalTime();
            }

			string stTimestamp = null;

			try
            {
                stTimestamp = dt.ToString(stFormatString);
            }
			catch
            {
                stFormatString = stDefaultFormatString;
				stTimestamp = dt.ToString(stFormatString);
			}

			return stTimestamp;
		}

		/// <summary>
		/// Cuts BitConverter's 8 bytes down to the width n of the type. Types not listed (n = 0)
		/// and 8-byte types get all 8 bytes back.
		/// </summary>
		private byte[] GetBytes(ulong ulValue, TypeClass tc)
		{
			byte[] bytes = BitConverter.GetBytes(ulValue);
			int n = 0;

			switch(tc)
			{
				case TypeClass.Bool:
					n = 1;
					break;
				case TypeClass.Byte:
				case TypeClass.SInt:
				case TypeClass.USInt:
					n = 1;
					break;
				case TypeClass.Int:
				case TypeClass.UInt:
				case TypeClass.Word:
					n = 2;
					break;
				case TypeClass.DWord:
				case TypeClass.DateAndTime:
				case TypeClass.Date:
				case TypeClass.Time:
                case TypeClass.TimeOfDay:
                case TypeClass.Real:
				case TypeClass.DInt:
				case TypeClass.UDInt:
					n = 4;
					break;
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LReal:
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					n = 8;
					break;
				default:
					break;
			}

			if (n <= 0 || bytes.Length == n)
			{
				return bytes;
			}
			else
			{
				byte[] res = new byte[n];

				// Example: Int (n = 2) takes bytes 0–1 for little endian and bytes 6–7 otherwise.
				int offset = ByteOrder.LittleEndian == this._byteOrder ? 0 : bytes.Length - n;

				Array.Copy(bytes, offset, res, 0, n);

				return res;
			}
		}

		/// <summary>
		/// Values that are already strings pass through unchanged. Any other value goes through "as
		/// ulong?", so a value that is not a ulong becomes null and prints as empty.
		/// </summary>
		private string TypedValueToString(object value, byte? byType, PrintFImplementation printf)
		{
			if (value is string)
			{
				return (string)value;
			}
			else
			{
				return this.TypedValueToString(value as ulong?, byType, printf);
			}
		}

		/// <summary>
		/// Returns empty when the value or type is missing, when the type did not parse, for Enum,
		/// or when ConvertRaw returns null.
		/// </summary>
		private string TypedValueToString(ulong? ulValue, byte? byType, PrintFImplementation printf)
		{
			string stValue = string.Empty;
			if (!ulValue.HasValue)
			{
				return stValue;
			}

			if (ulValue.HasValue && byType.HasValue)
			{
				TypeClass tc = (TypeClass)byType.Value;

				IType type = this.GetType(tc);
				byte[] bytes = this.GetBytes(ulValue.Value, tc);

				object value = null;
				if (null != type && TypeClass.Enum != tc)
				{
					value = APEnvironment.LanguageModelMgr.ConvertRaw(bytes, type, this.ApplGuid, ByteOrder.LittleEndian);

					if (null != value)
					{
						switch(tc)
						{
							case TypeClass.Real:
							case TypeClass.LReal:
								// Uses the given printf, so a format embedded in a placeholder
								// applies to REAL/LREAL.
								stValue = printf.Printf(value);
								break;

							case TypeClass.LDate:
							case TypeClass.LDateAndTime:
								// An Int64 here is read as nanoseconds since 1970-01-01; dividing
								// by 100 gives 100-ns ticks. For example, 1,000,000,000 becomes
								// 10,000,000 ticks, which is 1970-01-01 00:00:01.
								if (value.GetType() == typeof(Int64))
								{
									DateTime dt = new DateTime(1970, 1, 1);
									dt = dt.Add(new TimeSpan((Int64)value / 100));
									stValue = dt.ToString();
								}
								else
								{
									stValue = value.ToString();
								}
								break;

                            case TypeClass.LTimeOfDay:
								if (value.GetType() == typeof(Int64))
								{
									// Counted from DateTime(0), so the printed date part is year 1
									// and only the time of day carries information.
									DateTime dt = new DateTime(0);
									dt = dt.Add(new TimeSpan((Int64)value / 100));
									stValue = dt.ToString();
								}
								else
								{
									stValue = value.ToString();
								}
								break;

							case TypeClass.Bool:
								stValue = System.Convert.ToBoolean(value) ? "TRUE" : "FALSE";
								break;
							default:
								stValue = value.ToString();
								break;
						}
					}
				}
			}

			return stValue;
		}

		/// <summary>
		/// Handles three forms: "&lt;NAME fmt&gt;" with its own printf format, "&lt;NAME&gt;", and
		/// bare NAME. For example, "&lt;TRIGGERVALUE %.2f&gt;" yields the format "%.2f". Only the
		/// first bracketed form found is parsed, but Replace swaps every identical copy of it.
		/// </summary>
		private string ReplaceValuePlaceholder(string stAlarmMessage, string stValuePlaceholder, object value, byte? byType)
		{
			string stValue = null;

			string stFeld = string.Format("<{0} ", stValuePlaceholder);
			int iIndexOfStartPos = stAlarmMessage.IndexOf(stFeld);
			if (iIndexOfStartPos >= 0)
			{
				int iIndexOfEndPos = iIndexOfStartPos + stFeld.Length;
				int iIndexOfPrintFFormat = stAlarmMessage.IndexOf(">", iIndexOfEndPos);
				if (iIndexOfPrintFFormat >= 0)
				{
					string stPlaceholderToReplace = stAlarmMessage.Substring(iIndexOfStartPos, 1 + iIndexOfPrintFFormat - iIndexOfStartPos);
					string stPrintFFormat = stAlarmMessage.Substring(iIndexOfEndPos, iIndexOfPrintFFormat - iIndexOfEndPos);

					PrintFImplementation printf = new PrintFImplementation(stPrintFFormat);

					// Only the Printf call is guarded; if it throws, the value is rendered with
					// the default format.
					try
					{
						stValue = this.TypedValueToString(value, byType, printf);
					}
					catch
					{
						stValue = this.TypedValueToString(value, byType, this._printf);
					}

					if (null == stValue)
					{
						stValue = string.Empty;
					}

					stAlarmMessage = stAlarmMessage.Replace(stPlaceholderToReplace, stValue);
				}
			}

			stValue = this.TypedValueToString(value, byType, this._printf);
			if (null == stValue)
			{
				stValue = string.Empty;
			}

			stFeld = string.Format("<{0}>", stValuePlaceholder);
			stAlarmMessage = stAlarmMessage.Replace(stFeld, stValue);
			// Must run after the bracketed forms. Done earlier, it would turn "<TRIGGERVALUE %f>"
			// into "<123 %f>".
			stAlarmMessage = stAlarmMessage.Replace(stValuePlaceholder, stValue);

			return stAlarmMessage;
		}

		/// <summary>
		/// Works in two passes. First it strips the angle brackets so each tag becomes a bare
		/// keyword, then it replaces the bare keywords (case-sensitive substrings) with values.
		/// ALLDEFAULT is expanded first so that its keyword list is filled in by the later steps.
		/// </summary>
		private string ReplacePlaceholders(string stAlarmMessage, string stAlarmID, string stAlarmClassName, string stPriority)
		{
			string stDate = string.Empty;
			string stTime = string.Empty;
			string stState = string.Empty;
			string stAlarm = string.Empty;
            
            if (null != this._lTimestampLast)
			{
				//= generate date and time string
				stDate = this.TimestampToString(this._lTimestampLast.Value, ref this._stDateFormatString, "yyyy-MM-dd");
				// Date and time each have their own format field and default, so one failing
				// format does not affect the other.
				stTime = this.TimestampToString(this._lTimestampLast.Value, ref this._stTimeFormatString, "HH:mm:ss:fff");
			}
			
			if (this._byState.HasValue)
			{
				EAlarmState eAlarmState = (EAlarmState)this._byState.Value;

				// ALARM is TRUE only for Active (2); every other state, including
				// ActiveAcknowledged, gives FALSE.
				stAlarm = (EAlarmState.Active == eAlarmState) ? "TRUE" : "FALSE";
				stState = this.StateToString(this._byState.Value);
			}

			// With ";" as delimiter, "/" is used instead, so the expanded list does not split into
			// extra CSV columns.
			string stAllDefaults = " DATE;TIME;STATE;EXPRESSION;TRIGGERVALUE;CURRENTVALUE;CLASS;PRIORITY";
			if (";".Equals(this._stDelimiter))
			{
				stAllDefaults = stAllDefaults.Replace(";", "/");
			}

			//= replace placeholders
			stAlarmMessage = stAlarmMessage.Replace("<ALLDEFAULT>", "ALLDEFAULT");
			stAlarmMessage = stAlarmMessage.Replace("ALLDEFAULT", stAllDefaults);

			stAlarmMessage = stAlarmMessage.Replace("<DATE>", "DATE");
			stAlarmMessage = stAlarmMessage.Replace("<TIME>", "TIME");
			stAlarmMessage = stAlarmMessage.Replace("<CLASS>", "CLASS");
			stAlarmMessage = stAlarmMessage.Replace("<PRIORITY>", "PRIORITY");
			stAlarmMessage = stAlarmMessage.Replace("<ALARMID>", "ALARMID");
			stAlarmMessage = stAlarmMessage.Replace("<ALARM>", "ALARM");
			stAlarmMessage = stAlarmMessage.Replace("<EXPRESSION>", "EXPRESSION");
			stAlarmMessage = stAlarmMessage.Replace("<STATE>", "STATE");
			// CURRENTVALUE is an alias and receives the trigger value.
			stAlarmMessage = stAlarmMessage.Replace("CURRENTVALUE", "TRIGGERVALUE");

			stAlarmMessage = stAlarmMessage.Replace("DATE", stDate);
			stAlarmMessage = stAlarmMessage.Replace("TIME", stTime);
			stAlarmMessage = stAlarmMessage.Replace("CLASS", stAlarmClassName);
			stAlarmMessage = stAlarmMessage.Replace("PRIORITY", stPriority);
			// ALARMID is replaced before ALARM, otherwise ALARM would consume the front of
			// ALARMID.
			stAlarmMessage = stAlarmMessage.Replace("ALARMID", stAlarmID);
			stAlarmMessage = stAlarmMessage.Replace("ALARM", stAlarm);
			
			stAlarmMessage = stAlarmMessage.Replace("EXPRESSION", "no longer supported");
			stAlarmMessage = stAlarmMessage.Replace("STATE", stState);

			stAlarmMessage = this.ReplaceValuePlaceholder(stAlarmMessage, "TRIGGERVALUE", this._ulTriggerValue, this._byTriggerValueType);

			if (null != this._latchVariables)
            {
                for (int i = 0; i < this._latchVariables.Length; i++)
                {
                    // Latch placeholders are numbered from 1: LATCH1 takes _latchVariables[0].
                    stAlarmMessage = this.ReplaceValuePlaceholder(stAlarmMessage, string.Format("LATCH{0}", i + 1), this._latchVariables[i]._value, this._latchVariables[i]._byType);
                }
            }

			return stAlarmMessage;
		}
		#endregion
        //-----------------------------------------------------------------------

        #region Properties
        protected override string AlarmHeaderString
        {
            // Side effect: stores the found alarm's message count for AlarmToString. With 3
            // messages and ";" the header is "Alarm ID;Message1;Message2;Message3". If no IAlarm3
            // is found, the previous count is kept.
            get
            {
				IAlarm alarm = this.FindAlarm();
				if (null != alarm)
				{
					IAlarm3 alarm3 = alarm as IAlarm3;
					if (null != alarm3)
					{
						this._iCountMessageColumns = alarm3.CountMessages;
					}
				}

				StringBuilder sbRes = new StringBuilder();

				sbRes.Append("Alarm ID");

				if (1 == this._iCountMessageColumns)
				{
					sbRes.Append(this._stDelimiter).Append("Message");
				}
				else
				{
					for(int i = 1; i <= this._iCountMessageColumns; i++)
					{
						sbRes.Append(this._stDelimiter).Append(string.Format("Message{0}", i));
					}
				}
				return sbRes.ToString();
			}
        }

        protected override string AlarmGroupHeaderString
        {
            get
            {
                return "AlarmGroup";
            }
        }

        protected override string AlarmClassHeaderString
        {
            get 
            {
                // Two columns, matching the name;priority pair from AlarmClassToString.
                return string.Format("AlarmClass{0}Priority", this._stDelimiter);
            }
        }

		protected override string GetTypedValueHeaderString(int iWhichTypedValue)
		{
			// Index 0 is the trigger value; any other index names that latch variable.
			if (0 == iWhichTypedValue)
            {
				return Strings.AlarmStorageExportTriggerValue_Text;
            }
			else
            {
				return string.Format(Strings.AlarmStorageExportLatchVarValue_Text, iWhichTypedValue);
			}
		}

		protected override string TimestampToString(long lTimestamp)
		{
			return this.TimestampToString(lTimestamp, ref this._stDateTimeFormatString, "yyyy-MM-dd HH:mm:ss:fff");
		}

		protected override string TypedValueToString(ulong? ulValue, byte? byType)
        {
			return this.TypedValueToString(ulValue, byType, this._printf);
        }

		protected override string AlarmGroupToString(uint uiAlarmGroupID)
		{
			string stAlarmGroup = string.Empty;
			IAlarmGroupObject group = null;
			// An unknown group ID gives an empty column.
			if (this._htAlarmGroups.TryGetValue(uiAlarmGroupID, out group))
			{
				stAlarmGroup = group.MetaObject.Name;
			}

			return stAlarmGroup;
		}

		protected override string AlarmToString(uint? uiAlarmGroupID, uint? uiAlarmID)
		{
			StringBuilder sbRes = new StringBuilder();

			string stMessage = string.Empty;
			string stAlarmID = string.Empty;
			string stAlarmClassName = string.Empty;
			string stPriority = string.Empty;

			ITextListObject textList = null;
			IAlarm3 alarm3 = null;

			// The ID and first message are appended only when the group is known and has a cached
			// text list.
			if (uiAlarmGroupID.HasValue && uiAlarmID.HasValue)
            {
				IAlarmGroupObject group = null;
				if (this._htAlarmGroups.TryGetValue(uiAlarmGroupID.Value, out group) && this._htTextLists.TryGetValue(group, out textList))
                {
					IAlarm alarm = group.GetAlarm(uiAlarmID.Value);
					if (null != alarm)
                    {
						stAlarmID = alarm.ID;
						
						try
						{
							// A missing alarm class leaves class and priority empty but still
							// writes the message.
							IAlarmClassObject ac = alarm.GetAlarmClass(this._mosAppl.ProjectHandle);
							if (null != ac)
							{
								stAlarmClassName = ac.MetaObject.Name;
								stPriority = ac.Priority.ToString();
							}
						}
						catch (AlarmClassNotFoundException)
						{
						}

                        stMessage = textList.GetTextFromID(alarm.ID, this._stLanguage);
                        // If the text for the language is empty, the text stored under the empty
                        // language key is used.
                        if (string.IsNullOrEmpty(stMessage) && !string.IsNullOrEmpty(this._stLanguage))
                        {
                            stMessage = textList.GetTextFromID(alarm.ID, string.Empty);
                        }

						stMessage = this.ReplacePlaceholders(stMessage, stAlarmID, stAlarmClassName, stPriority);
                    }

					// Appended even when the alarm was not found, as an empty ID and an empty
					// message.
					sbRes.Append(stAlarmID).Append(this._stDelimiter).Append(stMessage);

					alarm3 = alarm as IAlarm3;
                }
            }

			// Columns 2 to the count set by the header are always written, empty when the alarm
			// has fewer messages, so that rows line up with the header.
			if (1 < this._iCountMessageColumns)
			{
				for(int i = 2; i <= this._iCountMessageColumns; i++)
				{
					stMessage = string.Empty;
					if (null != alarm3 && i <= alarm3.CountMessages && null != textList)
                    {
						string stMessageID = alarm3.GetMessageID(i);
						stMessage = textList.GetTextFromID(stMessageID, this._stLanguage);
						
                        if (string.IsNullOrEmpty(stMessage) && !string.IsNullOrEmpty(this._stLanguage))
                        {
                            stMessage = textList.GetTextFromID(stMessageID, string.Empty);
                        }

						stMessage = this.ReplacePlaceholders(stMessage, stAlarmID, stAlarmClassName, stPriority);
                    }
					sbRes.Append(this._stDelimiter).Append(stMessage);
				}
			}
			
			return sbRes.ToString();
		}

		protected override string StateToString(byte byState)
		{
			string stState = string.Empty;

			EAlarmState eAlarmState = (EAlarmState)byState;
			// Unlisted bytes print as text, e.g. 7 gives "State = 7".
			if (!this._htStateStrings.TryGetValue(eAlarmState, out stState))
			{
				stState = string.Format("State = {0}", byState);
			}

			return stState;
		}

		protected override string AlarmClassToString(IAlarmClassObject alarmClass)
		{
			string stAlarmClassName = string.Empty;
			string stPriority = string.Empty;
				
			if (null != alarmClass)
			{
				stAlarmClassName = alarmClass.MetaObject.Name;
				stPriority = alarmClass.Priority.ToString();
			}

			// Always two columns; a null class gives two empty fields.
			return string.Format("{0}{1}{2}", stAlarmClassName, this._stDelimiter, stPriority);
		}
        #endregion
        //-----------------------------------------------------------------------

		//= private types ------------------------------------------------------
		#region private types
		private enum EAlarmState : byte
		{
			/// <summary>
			/// The values are the raw state bytes that StateToString and ReplacePlaceholders cast
			/// directly.
			/// </summary>
			Normal = 0,
			Active = 2,
			WaitingForAcknowledge = 3,
			ActiveAcknowledged = 4,
			Pending = 1
		}
		#endregion
    }
}
