/*
 * Describes trend recordings, alarm configuration and application lists, and turns them into
 * Structured Text declaration lines for a global variable list. The CreateInstance factories build
 * the leaf records (trend recordings, alarm groups and alarm classes) from XML element attributes.
 * Each factory returns null when a required attribute is missing or a number fails to parse. The
 * container classes take arrays of those records in internal constructors, keep them in LList
 * fields, and hand them back as arrays, or as null when none were supplied. Each container's
 * GetGVLDeclarationSTSnippet reads its lists and emits tab-indented declarations whose names join
 * the application and the item with double underscores.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.StructuredView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	namespace AdditionalBrowseInfo
	{
		#region TrendRecordingManagerInfo
		/// <summary>
		/// Groups the trend recordings of one application. The snippet method needs both the
		/// application name and at least one recording, and otherwise yields null.
		/// </summary>
		[TypeGuid("{401829AF-6FF3-4562-89C8-DFDDECD3CEE7}")]
		[StorageVersion("3.5.10.0")]
		public sealed class TrendRecordingManagerInfo : GenericObject2,
			Provider.ITrendRecordingManagerInfo,
			Provider.IAdditionalBrowseInfo
		{
			/// <summary>
			/// Application name used as the prefix of every generated variable name. A null value
			/// suppresses the whole snippet.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("Application")]
			[StorageVersion("3.5.10.0")]
			string _stApplication;
			/// <summary>
			/// Recordings supplied to the internal constructor. This stays null when that
			/// constructor got null, and GetTrendRecordings passes that null on.
			/// </summary>
			[DefaultSerialization("Trends")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			LList<Provider.ITrendRecordingInfo> _trendRecordingInfo;
			/// <summary>
			/// Leaves both fields null, so the snippet method and GetTrendRecordings both return
			/// null until the fields are set.
			/// </summary>
			public TrendRecordingManagerInfo() { }
			internal TrendRecordingManagerInfo(string stApplication, Provider.ITrendRecordingInfo[] trendRecordingInfo)
			{
				_stApplication = stApplication;
				// A null array leaves the list null rather than empty. The snippet method and the
				// getter both treat that as having no recordings.
				if (trendRecordingInfo != null)
				{
					_trendRecordingInfo = new LList<Provider.ITrendRecordingInfo>(trendRecordingInfo);
				}
			}
			/// <summary>
			/// Emits one CountVariables line per recording. For example, application "App" with
			/// recording "T1" of 5 variables gives "\tApp__T1__CountVariables : INT := 5;".
			/// </summary>
			public string GetGVLDeclarationSTSnippet()
			{
				if (_stApplication != null && _trendRecordingInfo != null && 0 < _trendRecordingInfo.Count)
				{
					LStringBuilder stSnippet = new LStringBuilder();
					for (int i = 0; i < _trendRecordingInfo.Count; i++)
					{
						// The line break goes before every entry after the first, so the result
						// has no trailing newline, unlike AlarmConfigInfo's output.
						if (0 < i)
						{
							stSnippet.AppendLine();
						}
						stSnippet.AppendFormat("\t{0}__{1}__CountVariables : INT := {2};", _stApplication, _trendRecordingInfo[i].Name, _trendRecordingInfo[i].CountVariables);
						// Both checks must pass for the extra RecordingTimespan line: the
						// recording must implement ITrendRecordingInfo3 and
						// CompilerVersions.GE_V35_17 must be true. A timespan of 60000 then adds
						// "\tApp__T1__RecordingTimespan : UDINT := 60000;" on its own line.
						if (_trendRecordingInfo[i] is Provider.ITrendRecordingInfo3 && CompilerVersions.GE_V35_17)
						{
							stSnippet.AppendLine();
							Provider.ITrendRecordingInfo3 trendRecordingInfo3 = _trendRecordingInfo[i] as Provider.ITrendRecordingInfo3;
							stSnippet.AppendFormat("\t{0}__{1}__RecordingTimespan : UDINT := {2};", _stApplication, _trendRecordingInfo[i].Name, trendRecordingInfo3.RecordingTimespan);
						}
					}
					return stSnippet.ToString();
				}
				else
				{
					// Returns null, not an empty string, when the application name is missing or
					// there are no recordings.
					return null;
				}
			}
			public string Application { get { return _stApplication; } }

			/// <summary>
			/// Returns null when no recordings were supplied; otherwise it returns the list's
			/// contents as an array.
			/// </summary>
			public Provider.ITrendRecordingInfo[] GetTrendRecordings()
			{
				if (_trendRecordingInfo == null)
				{
					return null;
				}
				return _trendRecordingInfo.ToArray();
			}
		}
		#endregion

		#region TrendRecordingInfo
		/// <summary>
		/// A single trend recording with its variable count, recording timespan and optional
		/// variable names. Records are normally built by CreateInstance from an XML element.
		/// </summary>
		[TypeGuid("{A775CD64-E9A2-4F6E-8B31-1AE6B95E58BF}")]
		[StorageVersion("3.5.10.0")]
		public sealed class TrendRecordingInfo : GenericObject2,
			Provider.ITrendRecordingInfo3,
			Provider.ITrendRecordingInfo2,
			Provider.ITrendRecordingInfo
		{
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("TrendRecordingName")]
			[StorageVersion("3.5.10.0")]
			string _stTrendRecordingName;
			[DefaultSerialization("CountVariables")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			int _iCountVariables;
			/// <summary>
			/// Zero when the XML had no recordingtimespan attribute or its value did not parse as
			/// an unsigned 64-bit number.
			/// </summary>
			[DefaultSerialization("RecordingTimespan")]
            [StorageVersion("4.0.0.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
            [StorageDefaultValue(0UL)]
			ulong _ulRecordingTimespan;
			/// <summary>
			/// Pieces of the comma-separated variables attribute. This is null when the attribute
			/// was absent, and GetVariables turns that into an empty array.
			/// </summary>
			[DefaultSerialization("Variables")]
			[StorageVersion("3.5.12.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
            [StorageDefaultValue(null)]
			string[] _arVariables;

			public TrendRecordingInfo() { }
			TrendRecordingInfo(string stTrendRecordingName, int iCountVariables, ulong ulRecordingTimespan)
			{
				_stTrendRecordingName = stTrendRecordingName;
				_iCountVariables = iCountVariables;
				_ulRecordingTimespan = ulRecordingTimespan;
			}
			/// <summary>
			/// Chains to the three-argument constructor for the scalar fields and then only adds
			/// the variable names.
			/// </summary>
			TrendRecordingInfo(string stTrendRecordingName, int iCountVariables, ulong ulRecordingTimespan, string[] arVariables) : this(stTrendRecordingName, iCountVariables, ulRecordingTimespan)
			{
				_arVariables = arVariables;
			}
			/// <summary>
			/// Requires the name and countvariables attributes, and countvariables must parse as
			/// Int32; otherwise it returns null. The recordingtimespan and variables attributes are
			/// optional. The node itself must not be null, because Attributes is read without a
			/// check.
			/// </summary>
			internal static TrendRecordingInfo CreateInstance(XmlNode node)
			{
				TrendRecordingInfo returnInfo = null;
				if (node.Attributes != null)
				{
					XmlNode nameNode = node.Attributes.GetNamedItem("name");
					XmlNode countVariablesNode = node.Attributes.GetNamedItem("countvariables");
					XmlNode recordingTimespanNode = node.Attributes.GetNamedItem("recordingtimespan");
					XmlNode variablesNode = node.Attributes.GetNamedItem("variables");

					if (nameNode != null && countVariablesNode != null)
					{
						string stName = nameNode.Value;
						string stCountVariables = countVariablesNode.Value;
						// When the attribute is missing, this empty string makes the later
						// UInt64.TryParse fail, which leaves the timespan at 0.
						string stRecordingTimespan = string.Empty;
						if (recordingTimespanNode != null)
						{
							stRecordingTimespan = recordingTimespanNode.Value;
						}
						int iCountVariables = 0;
						ulong ulRecordingTimespan = 0;
						if (Int32.TryParse(stCountVariables, out iCountVariables))
						{
							// The result is ignored. A missing, negative or non-numeric timespan
							// leaves ulRecordingTimespan at 0, because TryParse sets its out value
							// to 0 on failure, and the record is still created.
							UInt64.TryParse(stRecordingTimespan, out ulRecordingTimespan);
							if (variablesNode != null)
							{
								// Splits on commas only, with no trimming and no removal of empty
								// entries. For example, "a, b,,c" gives "a", " b", "" and "c".
								string[] arVariables = variablesNode.Value.Split(new[] {','});
								returnInfo = new TrendRecordingInfo(stName, iCountVariables, ulRecordingTimespan, arVariables);
							}
							else 
							{
								returnInfo = new TrendRecordingInfo(stName, iCountVariables, ulRecordingTimespan);
							}
						}
					}
				}
				return returnInfo;
			}
			public string Name
			{
				get { return _stTrendRecordingName; }
			}
			public int CountVariables
			{
				get { return _iCountVariables; }
			}
			public string[] GetVariables()
			{
				// Never returns null, since missing variables become an empty array. When
				// variables exist, the stored array itself is returned, so changes a caller makes
				// to it also change this record.
				return _arVariables == null ? new string[0] : _arVariables;
			}
			public ulong RecordingTimespan
			{
				get { return _ulRecordingTimespan; }
			}
		}
		#endregion
		
		#region AlarmConfigInfo
		/// <summary>
		/// Alarm classes, alarm groups, display fonts, counts and referenced images for one
		/// application. Only the classes, groups, fonts and latch-variable count feed the snippet.
		/// </summary>
		[TypeGuid("{F4F0CBF6-24DB-4926-A6D5-D8102EEB1B89}")]
		[StorageVersion("3.5.10.0")]
		public sealed class AlarmConfigInfo : GenericObject2,
			Provider.IAlarmConfigInfo2,
			Provider.IAdditionalBrowseInfo
		{
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("Application")]
			[StorageVersion("3.5.10.0")]
			string _stApplication;
			[DefaultSerialization("AlarmClasses")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			LList<Provider.IAlarmClassInfo> _alarmClasses;
			[DefaultSerialization("AlarmGroups")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			LList<Provider.IAlarmGroupInfo> _alarmGroups;
			[DefaultSerialization("FontsOfDisplayOptions")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			LList<Provider.IFontInfo> _fontsOfDisplayOptions;
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("CountLatchVariables")]
			[StorageVersion("3.5.10.0")]
			int _iCountLatchVariables;
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("CountMessages")]
			[StorageVersion("3.5.10.0")]
			int _iCountMessages;
			/// <summary>
			/// Set only through the internal constructor and read only by GetReferencedImages; it
			/// plays no part in the snippet.
			/// </summary>
			LList<Provider.IImagePoolInfo> _referencedImages;
			/// <summary>
			/// No constructor assigns this field, so it stays null unless the StateTransitionInfo
			/// setter is used.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("StateTransitionInfo")]
			[StorageVersion("3.5.16.0")]
			[StorageDefaultValue(null)]
			Provider.IAlarmStateTransitionInfo _stateTransitionInfo;

			public AlarmConfigInfo() { }
			/// <summary>
			/// A null array leaves the matching list null. The two counts are stored exactly as
			/// given.
			/// </summary>
			internal AlarmConfigInfo(string stApplication, Provider.IAlarmClassInfo[] alarmClasses, Provider.IAlarmGroupInfo[] alarmGroups, Provider.IImagePoolInfo[] referencedImages, Provider.IFontInfo[] fontsOfDisplayOptions, int iCountLatchVariables, int iCountMessages)
			{
				_stApplication = stApplication;
				_iCountLatchVariables = iCountLatchVariables;
				_iCountMessages = iCountMessages;
				if (alarmClasses != null)
				{
					_alarmClasses = new LList<Provider.IAlarmClassInfo>(alarmClasses);
				}
				if (alarmGroups != null)
				{
					_alarmGroups = new LList<Provider.IAlarmGroupInfo>(alarmGroups);
				}
				if (referencedImages != null)
				{
					_referencedImages = new LList<Provider.IImagePoolInfo>(referencedImages);
				}
				if (fontsOfDisplayOptions != null)
				{
					_fontsOfDisplayOptions = new LList<Provider.IFontInfo>(fontsOfDisplayOptions);
				}
			}

			/// <summary>
			/// Builds up to three independent blocks (classes, groups, fonts), each written only
			/// when the application name is set and its list is non-empty. Every line ends with a
			/// line break. When no block applies, the result is an empty string rather than null,
			/// unlike the other snippet methods.
			/// </summary>
			public string GetGVLDeclarationSTSnippet()
			{
				LStringBuilder sbStSnippet = new LStringBuilder();

				if (_stApplication != null && _alarmClasses != null && 0 < _alarmClasses.Count)
				{
					// The STRING length is the length of the longest class name. For example,
					// classes "Err" and "Warning" give ARRAY[0..1] OF STRING(7). iAlarmClassCount
					// ends up equal to the list's Count.
					int iMaxAlarmClassNameLength = 0;
					int iAlarmClassCount = 0;
					foreach (Provider.IAlarmClassInfo alarmClass in _alarmClasses)
					{
						iMaxAlarmClassNameLength = Math.Max(iMaxAlarmClassNameLength, alarmClass.Name.Length);
						iAlarmClassCount++;
					}
					LStringBuilder alarmClassNames = new LStringBuilder();
					// The array's upper bound is Count - 1 because ST array indices here start at
					// 0.
					int iMaxIdx = _alarmClasses.Count - 1;
					for (int idx = 0; idx <= iMaxIdx; idx++)
					{
						if (0 < idx) alarmClassNames.Append(", ");
						// Names are wrapped in single quotes exactly as given, without escaping.
						alarmClassNames.Append(String.Format("'{0}'", _alarmClasses[idx].Name));
					}
					string stSnippet = String.Format("\t{0}__AlarmConfiguration__AlarmClasses : ARRAY[0..{1}] OF STRING({2}) := [{3}];", _stApplication, iMaxIdx, iMaxAlarmClassNameLength, alarmClassNames);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__CountAlarmClasses : INT := {1};", _stApplication, iAlarmClassCount);
					sbStSnippet.AppendLine(stSnippet);
				}

				if (_stApplication != null && _alarmGroups != null && 0 < _alarmGroups.Count)
				{
					int iMaxAlarmGroupNameLength = 0;
					// Sums CountAlarms over all groups, so groups with 3 and 4 alarms give
					// CountAlarms := 7. Group names set the STRING length in the same way as class
					// names.
					int iAlarmCount = 0;
					int iAlarmGroupCount = 0;
					foreach (Provider.IAlarmGroupInfo alarmGroup in _alarmGroups)
					{
						iMaxAlarmGroupNameLength = Math.Max(iMaxAlarmGroupNameLength, alarmGroup.Name.Length);
						iAlarmCount += alarmGroup.CountAlarms;
						iAlarmGroupCount++;
					}
					LStringBuilder alarmGroupNames = new LStringBuilder();
					int iMaxIdx = _alarmGroups.Count - 1;
					for (int idx = 0; idx <= iMaxIdx; idx++)
					{
						if (0 < idx) alarmGroupNames.Append(", ");
						alarmGroupNames.Append(String.Format("'{0}'", _alarmGroups[idx].Name));
					}
					string stSnippet = String.Format("\t{0}__AlarmConfiguration__AlarmGroups : ARRAY[0..{1}] OF STRING({2}) := [{3}];", _stApplication, iMaxIdx, iMaxAlarmGroupNameLength, alarmGroupNames);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__CountAlarms : INT := {1};", _stApplication, iAlarmCount);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__CountAlarmGroups : INT := {1};", _stApplication, iAlarmGroupCount);
					sbStSnippet.AppendLine(stSnippet);
				}

				// The CountLatchVariables line is written only inside this font block. An
				// application with no display fonts therefore gets no CountLatchVariables line.
				if (_stApplication != null && _fontsOfDisplayOptions != null && 0 < _fontsOfDisplayOptions.Count)
				{
					int iMaxFontNameLength = 0;
					int iCountFonts = _fontsOfDisplayOptions.Count;
					foreach (Provider.IFontInfo fontInfo in _fontsOfDisplayOptions)
					{
						iMaxFontNameLength = Math.Max(iMaxFontNameLength, fontInfo.Name.Length);
					}
					LStringBuilder fontNames = new LStringBuilder();
					LStringBuilder fontHeights = new LStringBuilder();
					LStringBuilder fontFlags = new LStringBuilder();
					int iMaxIdx = _fontsOfDisplayOptions.Count - 1;
					// The three builders add their separators together, so position i in
					// FontNames, FontHeights and FontFlags always describes the same font.
					for (int idx = 0; idx <= iMaxIdx; idx++)
					{
						if (0 < idx)
						{
							fontNames.Append(", ");
							fontHeights.Append(", ");
							fontFlags.Append(", ");
						}
						fontNames.Append(String.Format("'{0}'", _fontsOfDisplayOptions[idx].Name));
						// Size is cast to int so the INT array is written with whole numbers.
						// Style is formatted as it stands.
						fontHeights.Append(String.Format("{0}", (int)_fontsOfDisplayOptions[idx].Size));
						fontFlags.Append(String.Format("{0}", _fontsOfDisplayOptions[idx].Style));
					}
					string stSnippet = String.Format("\t{0}__AlarmConfiguration__FontNames : ARRAY[0..{1}] OF STRING({2}) := [{3}];", _stApplication, iMaxIdx, iMaxFontNameLength, fontNames);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__FontHeights : ARRAY[0..{1}] OF INT := [{2}];", _stApplication, iMaxIdx, fontHeights);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__FontFlags : ARRAY[0..{1}] OF INT := [{2}];", _stApplication, iMaxIdx, fontFlags);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__CountFonts : INT := {1};", _stApplication, iCountFonts);
					sbStSnippet.AppendLine(stSnippet);
					stSnippet = String.Format("\t{0}__AlarmConfiguration__CountLatchVariables : INT := {1};", _stApplication, _iCountLatchVariables);
					sbStSnippet.AppendLine(stSnippet);
				}
				// Returns an empty string when none of the three blocks was written.
				return sbStSnippet.ToString();
			}

			public string Application { get { return _stApplication; } }

			/// <summary>
			/// Like the other Get methods below, this returns null when its list was never supplied
			/// and the list's contents as an array otherwise.
			/// </summary>
			public Provider.IAlarmClassInfo[] GetAlarmClasses()
			{
				if (_alarmClasses == null)
				{
					return null;
				}
				return _alarmClasses.ToArray();
			}

			public Provider.IAlarmGroupInfo[] GetAlarmGroups()
			{
				if (_alarmGroups == null)
				{
					return null;
				}
				return _alarmGroups.ToArray();
			}

			public int CountLatchVariables { get { return _iCountLatchVariables; } }

			public int CountMessages { get { return _iCountMessages; } }

			public Provider.IImagePoolInfo[] GetReferencedImages()
			{
				if (_referencedImages == null)
				{
					return null;
				}
				return _referencedImages.ToArray();
			}

			public Provider.IFontInfo[] GetFontsOfDisplayOptions()
			{
				if (_fontsOfDisplayOptions == null)
				{
					return null;
				}
				return _fontsOfDisplayOptions.ToArray();
			}

			/// <summary>
			/// The only member whose value can change after construction.
			/// </summary>
			public Provider.IAlarmStateTransitionInfo StateTransitionInfo
			{
				get { return _stateTransitionInfo; }
				set { _stateTransitionInfo = value; }
			}
		}
		#endregion

		#region AlarmGroupInfo
		/// <summary>
		/// A named alarm group with its alarm count and the name of its text list. AlarmConfigInfo
		/// sums these counts into its CountAlarms line.
		/// </summary>
		[TypeGuid("{0A0C19E4-4B4B-439B-96A6-C8E61BAD208D}")]
		[StorageVersion("3.5.10.0")]
		public sealed class AlarmGroupInfo : GenericObject2,
			Provider.IAlarmGroupInfo
		{
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("AlarmGroupName")]
			[StorageVersion("3.5.10.0")]
			string _stAlarmGroupName;
			[DefaultSerialization("CountAlarms")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			int _iCountAlarms;
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("Textlist")]
			[StorageVersion("3.5.10.0")]
			string _stTextlist;

			public AlarmGroupInfo() { }
			AlarmGroupInfo(string stAlarmGroupName, int iCountAlarms, string stTextlist)
			{
				_stAlarmGroupName = stAlarmGroupName;
				_iCountAlarms = iCountAlarms;
				_stTextlist = stTextlist;
			}
			/// <summary>
			/// All three attributes (name, countalarms and textlist) are required, and countalarms
			/// must parse as Int32; otherwise it returns null.
			/// </summary>
			internal static AlarmGroupInfo CreateInstance(XmlNode node)
			{
				AlarmGroupInfo returnInfo = null;
				if (node.Attributes != null)
				{
					XmlNode nameNode = node.Attributes.GetNamedItem("name");
					XmlNode countAlarmsNode = node.Attributes.GetNamedItem("countalarms");
					XmlNode textlisNode = node.Attributes.GetNamedItem("textlist");
					if (nameNode != null && countAlarmsNode != null && textlisNode != null)
					{
						string stName = nameNode.Value;
						string stCountAlarms = countAlarmsNode.Value;
						string stTextlist = textlisNode.Value;
						int iCountAlarms = 0;
						if (Int32.TryParse(stCountAlarms, out iCountAlarms))
						{
							returnInfo = new AlarmGroupInfo(stName, iCountAlarms, stTextlist);
						}
					}
				}
				return returnInfo;
			}
			public string Name
			{
				get { return _stAlarmGroupName; }
			}
			public int CountAlarms
			{
				get { return _iCountAlarms; }
			}
			public string TextListName
			{
				get { return _stTextlist; }
			}

		}
		#endregion

		#region AlarmClassInfo
		/// <summary>
		/// A named alarm class with a byte priority. Only the name is used in AlarmConfigInfo's
		/// snippet.
		/// </summary>
		[TypeGuid("{41E719A8-1413-4A43-B651-A83A626811B5}")]
		[StorageVersion("3.5.10.0")]
		public sealed class AlarmClassInfo : GenericObject2,
			Provider.IAlarmClassInfo
		{
			[DefaultDuplication(DuplicationMethod.Never)]
			[DefaultSerialization("AlarmClassName")]
			[StorageVersion("3.5.10.0")]
			string _stAlarmClassName;
			[DefaultSerialization("Priority")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			byte _byPriority;

			public AlarmClassInfo() { }
			AlarmClassInfo(string stAlarmClassName, byte byPriority)
			{
				_stAlarmClassName = stAlarmClassName;
				_byPriority = byPriority;
			}
			/// <summary>
			/// The priority must parse as a Byte. Values above 255, negative numbers and
			/// non-numbers yield null rather than a clamped value.
			/// </summary>
			internal static AlarmClassInfo CreateInstance(XmlNode node)
			{
				AlarmClassInfo returnInfo = null;
				if (node.Attributes != null)
				{
					XmlNode nameNode = node.Attributes.GetNamedItem("name");
					XmlNode priorityNode = node.Attributes.GetNamedItem("priority");
					if (nameNode != null && priorityNode != null)
					{
						string stName = nameNode.Value;
						string stPriority = priorityNode.Value;
						byte byPriority = 0;
						if (Byte.TryParse(stPriority, out byPriority))
						{
							returnInfo = new AlarmClassInfo(stName, byPriority);
						}
					}
				}
				return returnInfo;
			}
			public string Name
			{
				get { return _stAlarmClassName; }
			}
			public byte Priority
			{
				get { return _byPriority; }
			}
		}
		#endregion
		
		#region ApplicationInfo
		/// <summary>
		/// A list of application names, each declared as a BOOL variable in the snippet.
		/// </summary>
		[TypeGuid("{9109501C-D7BB-4560-A199-B5CA8D3F32B2}")]
		[StorageVersion("3.5.10.0")]
		public sealed class ApplicationInfo : GenericObject2,
			Provider.IApplicationInfo,
			Provider.IAdditionalBrowseInfo
		{
			[DefaultSerialization("Applications")]
			[StorageVersion("3.5.10.0")]
			[DefaultDuplication(DuplicationMethod.Never)]
			LList<string> _applications;
			public ApplicationInfo() { }
			internal ApplicationInfo(string[] stApplications)
			{
				_applications = new LList<string>(stApplications);
			}
			/// <summary>
			/// Names "A" and "B" give "\t__A : BOOL := FALSE;" and "\t__B : BOOL := FALSE;" on
			/// separate lines with no trailing newline. Returns null when the list is null or
			/// empty.
			/// </summary>
			public string GetGVLDeclarationSTSnippet()
			{
				if (_applications != null && 0 < _applications.Count)
				{
					LStringBuilder stSnippet = new LStringBuilder();
					for (int i = 0; i < _applications.Count; i++)
					{
						if (0 < i)
						{
							stSnippet.AppendLine();
						}
						stSnippet.AppendFormat("\t__{0} : BOOL := FALSE;", _applications[i]);
					}
					return stSnippet.ToString();
				}
				else {
					return null;
				}
			}
			/// <summary>
			/// Returns null when no list is held; otherwise it returns the stored names as an
			/// array.
			/// </summary>
			public string[] GetApplications()
			{
				if (_applications == null)
				{
					return null;
				}
				return _applications.ToArray(); 
			}
		}
		#endregion
	}
}
