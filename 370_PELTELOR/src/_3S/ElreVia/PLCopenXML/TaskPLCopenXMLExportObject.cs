/*
 * Writes a task object as a PLCopenXML task element. It holds the task name, an event name for
 * event and status tasks or an interval as an xsd duration for cyclic tasks, and a priority when
 * that parses as an integer. It also writes one pouInstance per assigned POU and an addData block
 * that repeats the raw task and watchdog settings. The interval is converted by static helpers
 * that share one scanner and token field. They scan either a duration literal or a plain unsigned
 * number plus unit, and each helper reinitializes the scanner before reading.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Xsl;

using PELTELOR.ElreVia.PLCopenXML2;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.PLCopenXML
{
	/// <summary>
	/// This class represents a task export object
	/// </summary>
	internal class TaskPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		private ITaskObject _taskObject;

		/// <summary>
		/// Constructor for a task export object
		/// </summary>
		/// <param name="parent">The parent export object</param>
		/// <param name="nProjectHandle">The handle of the project the object belongs to</param>
		/// <param name="objectGuid">The object guid of the object</param>
		/// <param name="taskObject">The task object for this object</param>
		internal TaskPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, ITaskObject taskObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_taskObject = taskObject;
		}

		#region IPLCopenXMLExportObject Members

		/// <summary>
		/// Gets the export objects's children
		/// </summary>
		/// <returns>The export object's children</returns>
		public override IPLCopenXMLExportObject[] Children
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the type of the export object
		/// </summary>
		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.Task; }
		}

		/// <summary>
		/// Gets a value indicating whether the object can only be exported when its parent is exported.
		/// </summary>
		public override bool RequiresParentObject
		{
			get { return true; }
		}

		#endregion
		
		#region AbstractPLCopenXMLExportObject Members

		/// <summary>
		/// Performes the export of this export object to the given writer
		/// </summary>
		/// <param name="writer">The xml-writer where the object is exported to</param>
		/// <param name="settings">The export settings</param>
		/// <param name="reporter">The export reporter; may be null</param>
		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			writer.WriteStartElement("task");
			writer.WriteAttributeString("name", this.Name);

            // Event and Status tasks get "single"; a cyclic task gets "interval". ExternalEvent
            // and Freewheeling tasks get neither attribute and appear only in TaskSettings below.
            if (_taskObject.KindOf == KindOfTask.Event || _taskObject.KindOf == KindOfTask.Status)
            {
                if (!string.IsNullOrEmpty(_taskObject.Event))
                {
                    writer.WriteAttributeString("single", _taskObject.Event);
                }
            }
            else if (_taskObject.KindOf == KindOfTask.Cyclic)
            {
                if (!string.IsNullOrEmpty(_taskObject.Interval))
                {
                    uint irInterval;
                    irInterval = GetIntervalUs(_taskObject.Interval, _taskObject.IntervalUnit);
                    // TimeSpan ticks are 100 ns, so microseconds are multiplied by 10. Example:
                    // "t#200ms" gives 200000 µs, which is 2000000 ticks and is written as
                    // "PT0.2S". An interval that cannot be parsed gives 0 and is written as a zero
                    // duration.
                    TimeSpan time = new TimeSpan(irInterval * 10);
                    writer.WriteAttributeString("interval", XmlConvert.ToString(time));
                }
            }

            int priority;
			// A priority that is not a valid integer is left out without a warning.
			if (!string.IsNullOrEmpty(_taskObject.Priority) && Int32.TryParse(_taskObject.Priority, out priority))
			{
				writer.WriteAttributeString("priority", XmlConvert.ToString(priority));
			}
			if (_taskObject.POUs != null)
			{
				foreach (IPouObject pouObj in _taskObject.POUs)
				{
					writer.WriteStartElement("pouInstance");
					writer.WriteAttributeString("name", pouObj.Name);
					// typeName is always written, as an empty string.
					writer.WriteAttributeString("typeName", string.Empty);

                    LList<IData> allData = new LList<IData>();
                    foreach (IPLCopenXMLAddDataProviderCommon addDataProvider in APEnvironment.AddDataProviders)
                    {
                        IData[] addDataPOUInstanceList = addDataProvider.GetAddDataPOUInstance(this.ProjectHandle, this.ObjectGuid, pouObj, reporter);
                        if (addDataPOUInstanceList != null)
                        {
                            allData.AddRange(addDataPOUInstanceList);
                        }
                    }

                    // WriteDataElements sets wrote when it writes anything. The matching end
                    // element is then closed here, and only in that case.
                    bool wrote = false;
                    WriteDataElements(writer, allData.ToArray(), ref wrote);

                    if (wrote)
                    {
                        writer.WriteEndElement();
                    }

                    // Called for every POU, even when its comment is empty, unlike the variable
                    // comments in the list export.
                    ExportDocumentation(writer, pouObj.Comment);
                    writer.WriteEndElement();
				}
			}

			// additional data with Task Settings
            bool bAddDataOpen = true;
            {
                // addData is opened here unconditionally, so bAddDataOpen starts as true.
                // ExportObjectId and ExportCustomerAddData then write into this element instead of
                // opening another one.
                writer.WriteStartElement("addData");
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", "http://www.vendor.example/plcopenxml/tasksettings");
                writer.WriteAttributeString("handleUnknown", "implementation");

                writer.WriteStartElement("TaskSettings");
                switch (_taskObject.KindOf)
                {
                    case KindOfTask.Cyclic:
                        // The attribute name comes from the enum type name and the value from the
                        // member name, giving e.g. KindOfTask="Cyclic". The ExternalEvent case
                        // writes the same pair as literals, and any other kind writes no
                        // attribute.
                        writer.WriteAttributeString(KindOfTask.Cyclic.GetType().Name, KindOfTask.Cyclic.ToString());
                        break;
                    case KindOfTask.Event:
                        writer.WriteAttributeString(KindOfTask.Event.GetType().Name, KindOfTask.Event.ToString());
                        break;
                    case KindOfTask.ExternalEvent:
                        writer.WriteAttributeString("KindOfTask", "ExternalEvent");
                        break;
                    case KindOfTask.Freewheeling:
                        writer.WriteAttributeString(KindOfTask.Freewheeling.GetType().Name, KindOfTask.Freewheeling.ToString());
                        break;
                    case KindOfTask.Status:
                        writer.WriteAttributeString(KindOfTask.Status.GetType().Name, KindOfTask.Status.ToString());
                        break;
                }

                // The raw interval text and unit are kept here as entered, beside the converted
                // "interval" attribute.
                if (!string.IsNullOrEmpty(_taskObject.Interval))
                {
                    writer.WriteAttributeString("Interval", _taskObject.Interval);
                }
                if (!string.IsNullOrEmpty(_taskObject.IntervalUnit))
                {
                    writer.WriteAttributeString("IntervalUnit", _taskObject.IntervalUnit);
                }
                if (!string.IsNullOrEmpty(_taskObject.Event))
                {
                    writer.WriteAttributeString("Event", _taskObject.Event);
                }
                if (!string.IsNullOrEmpty(_taskObject.ExternalEvent))
                {
                    writer.WriteAttributeString("ExternalEvent", _taskObject.ExternalEvent);
                }
                if (_taskObject is ITaskObject2)
                {
                    if (((ITaskObject2)_taskObject).Implicit)
                    {
                        writer.WriteAttributeString("Implicit", "true");
                    }
                    if (((ITaskObject2)_taskObject).WithinSPSTimeSlicing)
                    {
                        writer.WriteAttributeString("WithinSPSTimeSlicing", "true");
                    }
                }

                writer.WriteStartElement("Watchdog");
                // Lower-cased so the value reads "true" or "false".
                writer.WriteAttributeString("Enabled", _taskObject.Watchdog.Enabled.ToString().ToLowerInvariant());
                if (!string.IsNullOrEmpty(_taskObject.Watchdog.Time))
                {
                    writer.WriteAttributeString("Time", _taskObject.Watchdog.Time);
                }
                if (!string.IsNullOrEmpty(_taskObject.Watchdog.TimeUnit))
                {
                    writer.WriteAttributeString("TimeUnit", _taskObject.Watchdog.TimeUnit);
                }
                if (!string.IsNullOrEmpty(_taskObject.Watchdog.Sensitivity))
                {
                    writer.WriteAttributeString("Sensitivity", _taskObject.Watchdog.Sensitivity);
                }
                writer.WriteEndElement(); //Watchdog

                writer.WriteEndElement(); // TaskSettings
                writer.WriteEndElement(); // data

                if (settings.ExportFolderStructure)
                {
                    ExportObjectId(writer, _taskObject.MetaObject.ObjectGuid, ref bAddDataOpen);
                }
                ExportCustomerAddData(writer, ref bAddDataOpen, _taskObject, PLCopenXMLObjectType.Task, reporter);

                writer.WriteEndElement(); //addData
            }

            writer.WriteEndElement(); //task
		}

        /// <summary>
        /// Created once for the type and reused by ScanDuration and ScanDWORD. s_token only holds
        /// the most recent token between calls.
        /// </summary>
        static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        static IToken s_token = null;

        /// <summary>
        /// Returns microseconds, with 0 meaning no usable interval. A duration literal is tried
        /// first; its value is treated as milliseconds. Otherwise a plain number is accepted with
        /// unit "µs" or "ms", compared exactly. Example: "10" with "ms" gives 10000, while "10"
        /// with any other unit gives 0.
        /// </summary>
        static uint GetIntervalUs(string stIntervalIn, string stIntervalUnit)
        {
            // 0 ... no interval
            uint uiInterval = 0;


            if (ScanDuration(stIntervalIn, out uiInterval))
            {
                // convert to microseconds
                return uiInterval = uiInterval * 1000;
            }
            if (ScanDWORD(stIntervalIn, out uiInterval))
            {
                if (stIntervalUnit == "µs")
                    // intervaltime in us
                    return uiInterval;
                if (stIntervalUnit == "ms")
                {
                    uiInterval = uiInterval * 1000;
                    // convert ms to us	
                    return uiInterval;
                }
            }
            return 0;
        }

        // scan string for data type duration literal
        //		t#200ms
        //		time#200ms
        //		t#1m 20us
        static bool ScanDuration(string st, out uint uiDuration)
        {
            // The text is accepted only if the scanner returns it as a single Identifier token
            // that GetDuration reads without error, followed directly by end of input. Trailing
            // text rejects it.
            s_scanner.Initialize(st);

            uiDuration = 0;
            if (TokenType.Identifier == s_scanner.GetNext(out s_token))
            {
                bool bError;
                s_scanner.GetDuration(s_token, out uiDuration, out bError);
                return (bError ? false : TokenType.EofToken == s_scanner.GetNext(out s_token));
            }
            return false;
        }

        static bool ScanDWORD(string st, out uint ui)
        {
            s_scanner.Initialize(st);

            ui = 0;
            // Negative or real numbers are rejected, so only whole unsigned values pass.
            if (TokenType.Number == s_scanner.GetNext(out s_token))
            {
                bool bNegative;
                bool bReal;
                Operator op;
                ulong ul;

                s_scanner.GetInteger(s_token, out ul, out bNegative, out op, out bReal);
                if (bNegative || bReal) return false;
				// Values above UInt32.MaxValue are rejected, so the cast below cannot drop high
				// bits.
				if(ul > UInt32.MaxValue || ul < UInt32.MinValue) return false;

				// A number followed by any further token, e.g. "10 20", is rejected.
				if(TokenType.EofToken != s_scanner.GetNext(out s_token)) return false;
				ui = (UInt32)ul;
                return true;
            }
            return false;
		}

        #endregion
    }
}
