/*
 * Selects which active alarms an alarm banner shows and hands them to the element through the
 * shared active alarms data block. AfterInitialize resolves the configured filter criterion once.
 * DetermineActiveAlarms then reads each registered alarm state variable and keeps monitoring
 * expressions cached only while their alarm is active. It narrows the candidates by priority, by
 * activation timestamp or not at all. ComparePriority and CompareTimestampActive rank two
 * candidates for that narrowing, using the alarm maps kept by the base class.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
	[TypeGuid("{B20D3CC9-0D3D-4217-B39A-96F918787CD1}")]
	public sealed class AlarmBannerComplexElementCall : AlarmTableComplexElementCall
	{
		/// <summary>
		/// Values of the banner filter criterion enum as resolved in AfterInitialize; 0 is also the
		/// field default, so an unresolved criterion filters by importance.
		/// </summary>
		private const short FILTER_CRITERION_MOST_IMPORTANT = 0;
		private const short FILTER_CRITERION_NEWEST = 1;
		private const short FILTER_CRITERION_NONE = 2;

		/// <summary>
		/// Results of ComparePriority and CompareTimestampActive, matched by the switch statements
		/// in DetermineActiveAlarms.
		/// </summary>
		private const int LESS = -1;
		private const int EQUAL = 0;
		private const int GREATER = 1;

		/// <summary>
		/// Alarm state value that counts as active; any other state releases the alarm's cached
		/// monitoring expressions.
		/// </summary>
		private const short ALARM_STATE_ACTIVE = 2;

		private short _sFilterCriterion;

		protected override void AfterInitialize()
		{
			string filterCriterion = GetAlarmTableComplexElementDelegate(_visualElem).GetFilterCriterion();

			// The lookup result is used only if it is a short; otherwise the criterion keeps its
			// default 0, most important.
			object obj = this._initParams.EnumValueLookup.GetEnumValue("VisuEnumAlarmBannerFilterCriterion", filterCriterion);
			if (obj is short)
			{
				this._sFilterCriterion = (short)obj;
			}
		}

		protected override void DetermineActiveAlarms(IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam, IVisualElementIEC pVisElement, IGlobalContext globalContext)
		{
			// Cleared when any alarm state variable is not good; then the rows are not published
			// this round.
			bool allGood = true;
			IVisuOnlineManager visuOnlineManager = (IVisuOnlineManager) this._initParams.VisuOnlineManager;
			AlarmMetaObjectStub mostImportantAlarmMetaObjectStub = null;
			List<AlarmMetaObjectStub> foundActiveAlarms = new List<AlarmMetaObjectStub>();
			foreach (IVisuOnlineVariable varState in this._htVisuOnlineVariablesState.Keys)
			{
				if (varState.IsGood(globalContext))
				{
					AlarmVariableInfo avi = this._htVisuOnlineVariablesState[varState];
					AlarmMonitoringExpressions ams = null;
					this._htMonitoringExpressions.TryGetValue(avi, out ams);
					IAlarm alarm = null;
					if (this._htAlarms.TryGetValue(avi, out alarm))
					{
						// The state is read as a double and truncated to short before it is
						// compared with the active value.
						short state = (short) varState.GetValueAsDouble(globalContext);
						if (ALARM_STATE_ACTIVE == state)
						{
							// An alarm seen active for the first time only gets its monitoring
							// expressions created and cached; it enters the candidate list on a
							// later call, once they exist.
							if (null == ams)
							{
								ams = new AlarmMonitoringExpressions(avi, alarm, visuOnlineManager, pVisElement, this._initParams.OnlineApplication, this._initParams.VisuContainingProjectHandle, globalContext);
								this._htMonitoringExpressions.Add(avi, ams);
							}
							else
							{
								AlarmMetaObjectStub alarmMos = new AlarmMetaObjectStub(avi, ams);
								alarmMos.SetState(state);
								// The first candidate always becomes the reference that later
								// candidates are compared with.
								if (0 == foundActiveAlarms.Count)
								{
									foundActiveAlarms.Add(alarmMos);
									mostImportantAlarmMetaObjectStub = alarmMos;
								}
								else
								{
									switch (this._sFilterCriterion)
									{
										// Smaller priority numbers win: a lower one restarts the
										// list, an equal one joins it. With priorities 3, 1, 1 the
										// list ends up holding both alarms of priority 1.
										case FILTER_CRITERION_MOST_IMPORTANT:
											int prioritycompare = ComparePriority(alarmMos, mostImportantAlarmMetaObjectStub);
											switch (prioritycompare)
											{
												case LESS:
													foundActiveAlarms.Clear();
													foundActiveAlarms.Add(alarmMos);
													mostImportantAlarmMetaObjectStub = alarmMos;
													break;
												case EQUAL:
													foundActiveAlarms.Add(alarmMos);
													break;
												default:
													break;
											}
											break;
										// A later activation timestamp restarts the list and an
										// identical one joins it, so only the newest alarms
										// remain.
										case FILTER_CRITERION_NEWEST:
											int timestampActiveCompare = CompareTimestampActive(alarmMos, mostImportantAlarmMetaObjectStub);
											switch (timestampActiveCompare)
											{
												case GREATER:
													foundActiveAlarms.Clear();
													foundActiveAlarms.Add(alarmMos);
													mostImportantAlarmMetaObjectStub = alarmMos;
													break;
												case EQUAL:
													foundActiveAlarms.Add(alarmMos);
													break;
												default:
													break;
											}
											break;
										case FILTER_CRITERION_NONE:
											foundActiveAlarms.Add(alarmMos);
											break;
										// An unknown criterion warns once for every candidate
										// after the first and leaves only the first in the list.
										default:
											string stMessage = string.Format(StringsVisuElementImplementationExtensions.UnknownFilterCriterion_Warning, this._sFilterCriterion);
											this._initParams.VisuMessageManager.AddWarning(stMessage, this._initParams.SourcePosition);
											break;
									}
								}
							}
						}
						else if (null != ams)
						{
							// Once an alarm leaves the active state its expressions are released
							// and dropped from the cache, so a new activation builds them again.
							ams.Release(globalContext);
							this._htMonitoringExpressions.Remove(avi);
						}
					}
				}
				else
				{
					allGood = false;
				}
			}

			if (allGood)
			{
				// No candidate survived, so the block is emptied with zero rows.
				if (null == mostImportantAlarmMetaObjectStub)
				{
					this._activeAlarmsDataBlock.SetCountRows(0, globalContext);
					this._activeAlarmsDataBlock.SetActiveAlarms(null, globalContext);
				}
				else
				{
					if (1 < foundActiveAlarms.Count)
					{
						IComparer<AlarmMetaObjectStub> aComparer = null;
						if (1 == this._sFilterCriterion)
						{
							aComparer = new PriorityComparer(this);
						}
						else
						{
							aComparer = new TimestampActiveComparer(this);
						}
						foundActiveAlarms.Sort(aComparer);
					}
					this._activeAlarmsDataBlock.SetCountRows((short)foundActiveAlarms.Count, globalContext);
					this._activeAlarmsDataBlock.SetActiveAlarms(foundActiveAlarms.ToArray(), globalContext);
				}
				// The data block is attached to the call parameter only when every state variable
				// was good.
				alarmTableElementCallParam.Set_alarmdatablock(this._activeAlarmsDataBlock);
			}
			else
			{
				// With any bad variable the alarms are cleared, but the row count from the
				// previous round is left as it was.
				this._activeAlarmsDataBlock.SetActiveAlarms(null, globalContext);
			}
		}

		/// <summary>
		/// Finds the alarm by rebuilding its variable info from the stub; an alarm missing from the
		/// map gets 255, the largest byte, so under the most-important filter it never displaces
		/// another.
		/// </summary>
		private byte GetPriority(AlarmMetaObjectStub alarmMetaObjectStub)
		{
			IGlobalContext globalContext = this._initParams.VisualizationInstance.GlobalContext;
			AlarmVariableInfo avi = new AlarmVariableInfo(alarmMetaObjectStub, globalContext);
			IAlarm alarm = null;
			if (this._htAlarms.TryGetValue(avi, out alarm))
			{
				return this.GetAlarmClass(alarm).Priority;
			}
			return (byte) 255;
		}

		internal int ComparePriority(AlarmMetaObjectStub alarmMos1, AlarmMetaObjectStub alarmMos2)
		{
			byte priority1 = this.GetPriority(alarmMos1);
			byte priority2 = this.GetPriority(alarmMos2);
			int retVal = 0;
            if (priority1 < priority2)
            {
                retVal = LESS;
            }
            else if (priority1 > priority2)
            {
                retVal = GREATER;
            }
            return retVal;
		}

		/// <summary>
		/// The result starts at LESS and stays LESS whenever the first activation timestamp is
		/// older than the second.
		/// </summary>
		internal int CompareTimestampActive(AlarmMetaObjectStub alarmMos1, AlarmMetaObjectStub alarmMos2)
		{
			IGlobalContext globalContext = this._initParams.VisualizationInstance.GlobalContext;
			long timestmapActive1 = alarmMos1.GetTimestampActive(globalContext);
			long timestmapActive2 = alarmMos2.GetTimestampActive(globalContext);
			int retVal = LESS;
            if (timestmapActive1 == timestmapActive2)
            {
                retVal = EQUAL;
            }
            else if (timestmapActive1 > timestmapActive2)
            {
                retVal = GREATER;
            }
			return retVal;
		}
	}
}
