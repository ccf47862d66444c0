/*
 * Reads matching entries from the Windows event logs into a list of string records, stores them as
 * XML in the shared report, and rebuilds the list from that XML when a saved report is loaded.
 * Retrieving and loading each replace the events collection, which the control created by
 * SectionControl reads through Events. The XML is an Events element holding one Event element per
 * entry, with four children written in a fixed order and read back by position, so both sides must
 * keep that order. Failures are logged rather than thrown, and partial results are kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.HelperClasses;

namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Windows.Forms;
	using JetBrains.Annotations;
	using Lanrovel.EASYPCDiagnostics.Properties;

	/// <summary>
	/// Collects Application log entries from two vendor sources plus the whole Lanrovel Engineering
	/// log. Writes them to the report and reloads them from it.
	/// </summary>
	[UsedImplicitly]
    [Export(typeof(SectionBase))]
    public class WindowsEventLogSection : SectionBase
    {
        /// <summary>
        /// Name of the report section and of its root XML element.
        /// </summary>
        private const string SectionName = "WindowsEventLog";

        private const string EventsElement = "Events";
        private const string EventElement = "Event";
        private const string EventIdElement = "EventId";
        private const string TimeStampElement = "Timestamp";
        private const string EventSourceElement = "EventSource";
        private const string MessageElement = "Message";

        /// <summary>
        /// Null until RetrieveSectionData or LoadSectionData has run.
        /// </summary>
        private Collection<WindowsEventLogEvent> events;

        public override string DisplayName => Resources.WindowsEventLogSectionName;
        /// <summary>
        /// Position among sections; the manager runs lower values first.
        /// </summary>
        public override int Index => 100;

        public override string ReportSectionName => SectionName;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                var events = new List<WindowsEventLogEvent>();
                EventLog engineeringLog;

                using (var easyPcEventLogFilter = new EventLog())
                {
                    // First pass: scan the whole Application log and keep only entries from two
                    // fixed source names.
                    easyPcEventLogFilter.Log = "Application";
                    engineeringLog = new EventLog();

                    // Progress is reported at 0, 20 and 30 through the two passes, then once per
                    // event while the XML is written.
                    setProgressAction(0, "");
                    try
                    {
                        foreach (EventLogEntry eventLogEntry in easyPcEventLogFilter.Entries)
                        {
                            if (eventLogEntry.Source == "Lorlatix Engineer Logging" ||
                                eventLogEntry.Source == "Lanrovel Engineering")
                            {
                                var eventDetails = new WindowsEventLogEvent()
                                {
                                    EventId = eventLogEntry.InstanceId.ToString(CultureInfo.InvariantCulture),
                                    Message = eventLogEntry.Message,
                                    EventSource = eventLogEntry.Source,
                                    Timestamp = eventLogEntry.TimeGenerated.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                                };

                                events.Add(eventDetails);
                            }
                        }

                        setProgressAction(20, "");
                    }
                    catch (Exception exception)
                    {
                        // A failure while reading keeps the entries gathered so far and moves on
                        // to the second log.
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                // Second pass: every entry of this separate log is kept, whatever its source.
                engineeringLog.Log = "Lanrovel Engineering";
                try
                {
                    foreach (EventLogEntry eventLogEntry in engineeringLog.Entries)
                    {
                        var eventDetails = new WindowsEventLogEvent()
                        {
                            EventId = eventLogEntry.InstanceId.ToString(CultureInfo.InvariantCulture),
                            Message = eventLogEntry.Message,
                            EventSource = eventLogEntry.Source,
                            Timestamp = eventLogEntry.TimeGenerated.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                        };

                        events.Add(eventDetails);
                    }

                    setProgressAction(30, "");
                }
                catch (Exception exception)
                {
                    EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                }

                this.events = new Collection<WindowsEventLogEvent>(events);
                // Integer step for the remaining 70 points; e.g. 7 events give a step of 10 and
                // reports of 20, 30 up to 80, because progress is raised before each report, while
                // more than 70 events give a step of 0.
                var progress = this.events.Count > 0 ? 70 / this.events.Count : 1;
                var progressStep = progress;

                // With no events, no section is added to the report, and LoadSectionData later
                // finds none.
                if (events.Count > 0)
                {
                    // The section element is created by this document but never added to it;
                    // AppendElement only needs its owner document.
                    var doc = new XmlDocument();
                    var xmlElement = doc.CreateElement(WindowsEventLogSection.SectionName);
                    var eventsElement = AppendElement(xmlElement, WindowsEventLogSection.EventsElement, null);

                    foreach (var eventData in events)
                    {
                        progress = progress + progressStep;

                        var eventElement = AppendElement(eventsElement, WindowsEventLogSection.EventElement, null);

                        // The order of these four calls is the order in which LoadSectionData
                        // reads the values back by position.
                        AppendElement(eventElement, WindowsEventLogSection.EventIdElement, eventData.EventId);
                        AppendElement(eventElement, WindowsEventLogSection.TimeStampElement, eventData.Timestamp);
                        AppendElement(eventElement, WindowsEventLogSection.EventSourceElement, eventData.EventSource);
                        AppendElement(eventElement, WindowsEventLogSection.MessageElement, eventData.Message);
                        
                        setProgressAction(progress, "");
                    }

                    this.DiagnosticsReport.AddSectionData(xmlElement);
                }
            }
            catch (Exception exception)
            {
                // Exceptions thrown by setProgressAction, such as a cancellation at the first
                // report or at a per-event report, land here and are logged, and the section is
                // then not added to the report.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        public override void LoadSectionData()
        {
            try
            {
                if (this.events != null)
                {
                    // Because the collection is cleared first, an early return below leaves it
                    // empty rather than holding the previous events.
                    this.events.Clear();
                }

                var eventsList = new List<WindowsEventLogEvent>();

                var xmlElement = this.DiagnosticsReport.GetSectionData(WindowsEventLogSection.SectionName);

                if (xmlElement == null)
                {
                    return;
                }

                // Searches all descendants by name and uses the first Events element found.
                var eventsElement = xmlElement.GetElementsByTagName(WindowsEventLogSection.EventsElement);

                if (eventsElement == null || eventsElement.Count == 0)
                {
                    return;
                }

                // Go through all the event nodes
                foreach (XmlNode eventNode in eventsElement[0].ChildNodes)
                {
                    try
                    {
                        // Children are taken by position, not by name; a node with fewer than four
                        // children throws, is logged and is skipped.
                        var eventValues = eventNode.ChildNodes;

                        var eventInstance = new WindowsEventLogEvent()
                        {
                            EventId = eventValues.Item(0).InnerText.Trim(),
                            Timestamp = eventValues.Item(1).InnerText.Trim(),
                            EventSource = eventValues.Item(2).InnerText.Trim(),
                            Message = eventValues.Item(3).InnerText.Trim()
                        };

                        eventsList.Add(eventInstance);
                    }
                    catch (Exception exception)
                    {
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }

                this.events = new Collection<WindowsEventLogEvent>(eventsList);
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Each read builds a new control bound to this section.
        /// </summary>
        public override Control SectionControl => new WindowsEventLogControl(this);

        public Collection<WindowsEventLogEvent> Events
        {
            get { return this.events; }
        }
    }
}
