/*
 * Turns one PROFINET alarm notification into a single row for the IO-Link event history list, or
 * into null when the alarm has nothing to show. The alarm's payload is parsed into items, and the
 * first diagnosis item with USI 0x8002 or 0x8003 supplies a channel diagnosis. That diagnosis's
 * severity picks the row's type and mode, and its error types form an event code. The code is
 * looked up in the table of named event values that the page passes in, which gives the message
 * name and description.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    internal static class EventHistoryItemConverter
    {
        
        /// <summary>
        /// Returns at most one row per alarm, because the return inside the loops ends the method
        /// at the first channel diagnosis that reaches it. Later payload items and channel entries
        /// are therefore not shown. enumValues maps event codes to the name and description shown
        /// in the last two columns.
        /// </summary>
        public static ListViewItem ToListViewItem(AlarmNotification alarm, Dictionary<int, ExtEnumerationValue<int>> enumValues)
        {
            // Alarms without a USI are not parsed at all and yield null.
            if (alarm.hasUSI)
            {
                List<AlarmPayloadItem> alarmPayloadItems = AlarmPayload.Read(alarm);
                List<DiagMessage> messages = new List<DiagMessage>();
                foreach (AlarmPayloadItem item in alarmPayloadItems)
                {
                    // Maintenance items are passed over, so only diagnosis items can produce a
                    // row.
                    if (!(item is MaintenanceItem))
                    {
                        UInt32 api = alarm.API;
                        UInt16 usi = item.USI;
                        if (item is DiagnosisItem && (usi == 0x8002 || usi == 0x8003))
                        {
                            // diag payload for IO-Link vendor data diag
                            DiagnosisItem diagItem = item as DiagnosisItem;
                            if (usi == 0x8002 || // no USI resolution
                                usi == 0x8003) // no USI resolution
                            {
                                foreach (ExtChannelDiagnosisData channelDiag in diagItem.channelDiags)
                                {
                                    // time
                                    DateTime time = alarm.AlarmTime;

                                    // type
                                    int subslot = alarm.Subslot - 1;
                                    DiagnosisSeverity severity = DiagMessageFactory.GetSeverity(channelDiag);
                                    EventModes mode = EventModes.Appears;
                                    EventTypes type = EventTypes.NotValid;

                                    // Severities other than the three listed keep type NotValid
                                    // and mode Appears. Normal is the only case that marks the
                                    // event as disappearing.
                                    switch (severity) // same color semantik as in diag tool, type red for error and notification, yellow for warning and black for information
                                    {
                                        case DiagnosisSeverity.Fault:
                                            type = EventTypes.Error;
                                            break;
                                        case DiagnosisSeverity.MaintenanceDemanded:
                                            type = EventTypes.Warning;
                                            break;
                                        case DiagnosisSeverity.Normal:
                                            type = EventTypes.Message;
                                            mode = EventModes.Disappears;
                                            break;
                                        default:
                                            break;
                                    }
                                    // For 0x9500 and 0x9502 the extended error type is used as is,
                                    // and for 0x9501 it is raised by 0x8000. For example, an
                                    // extended type of 0x0010 under 0x9501 gives code 0x8010 for
                                    // the lookup.
                                    Int32 code;

                                    // alarms without USI resolution
                                    switch(channelDiag.channelErrorType)
                                    {
                                        case 0x9500: // IO-Link
                                            code = channelDiag.extChannelErrorType;
                                            break;
                                        case 0x9501: // IO-Link signal
                                            code = channelDiag.extChannelErrorType + 0x8000;
                                            break;
                                        case 0x9502: // IO-Link master
                                            code = channelDiag.extChannelErrorType;
                                            break;
                                        default: 
                                            // Any other channel error type ends the whole
                                            // conversion with null, not just this channel entry.
                                            return null; // only event codes are displayed
                                    }

                                    ExtEnumerationValue<Int32> value = null;
                                    String name = String.Empty;
                                    String description = String.Empty;

                                    // Codes missing from the table still give a row, with empty
                                    // name and description.
                                    if (enumValues.TryGetValue(code, out value))
                                    {
                                        name = value.VisibleName;
                                        description = value.Description;
                                    }


                                    // create item for list view
                                    ListViewItem listViewItem = new ListViewItem(new String[] { time.ToString(), type.ToString(), mode.ToString(), name, description});
                                    // The five cells follow the order of the list view's columns:
                                    // time, type, mode, message and description.
                                    return listViewItem;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when there is no USI, when no diagnosis item matches, or when a matching
            // item has no channel diagnoses.
            return null;
        }
    }
}
