/*
 * Turns a PLCopenXML task element into a task object and adds it to the project. The constructor
 * only requires the name attribute, and Import does the rest in stages. It sets the task kind from
 * the standard single or interval attribute, and adds one POU per named pouInstance child. It then
 * lets the first tasksettings data element override the kind, interval, events, flags and
 * watchdog. Finally it places the task directly under a folder parent, or otherwise under the
 * parent's first task configuration, creating one if none exists.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class TaskPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
		#region Members

		private string _stName;

		#endregion

		#region Constructor

		/// <summary>
		/// A missing name attribute raises an XmlSchemaException at construction, before any import
		/// is attempted.
		/// </summary>
		internal TaskPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement)
			: base(parent, rootElement)
		{
			if (rootElement.HasAttribute("name") == false)
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_Task_NameMissing);
			}
			else
			{
				_stName = rootElement.GetAttribute("name");
			}
		}

		#endregion

		#region IPLCopenXMLImportObject Members

		public override IPLCopenXMLImportObject[] Children
		{
			get { return null; }
		}

		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.Task; }
		}

		public override string Name
		{
			get { return _stName; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			ITaskObject taskObject = APEnvironment.CreateTaskObject();

			// single takes precedence over interval, and with neither attribute the task is
			// freewheeling; any of these settings may be overwritten by tasksettings below.
			if (RootElement.HasAttribute("single"))
			{
				taskObject.KindOf = KindOfTask.Event;
				taskObject.Event = RootElement.GetAttribute("single");
			}
			else if (RootElement.HasAttribute("interval"))
			{
				taskObject.KindOf = KindOfTask.Cyclic;
				// The xs:duration is converted to 100 ns ticks and divided by 10 to get
				// microseconds. For example, PT0.01S is 100000 ticks and is stored as the string
				// 10000 with unit µs.
				taskObject.Interval = (XmlConvert.ToTimeSpan(RootElement.GetAttribute("interval")).Ticks / 10).ToString();
				taskObject.IntervalUnit = "µs";
			}
			else
			{
				taskObject.KindOf = KindOfTask.Freewheeling;
			}
			if(RootElement.HasAttribute("priority"))
			{
				taskObject.Priority = RootElement.GetAttribute("priority");
			}
			foreach (XmlNode childNode in RootElement.ChildNodes)
			{
				XmlElement pouInstance = childNode as XmlElement;
				// A pouInstance without a name attribute is skipped, as is one for which CreatePOU
				// returns null.
				if (pouInstance != null && pouInstance.Name == "pouInstance")
				{
					IPouObject pou = null;
					if (pouInstance.HasAttribute("name"))
					{
						pou = taskObject.CreatePOU(pouInstance.GetAttribute("name"));
					}
					if (pou != null)
					{
						pou.Comment = TextObjectHelper.ReadPPXFormattedText(pouInstance["documentation"]);
						IData[] addData = GetAddData(pouInstance, reporter);
						if (addData != null && addData.Length > 0)
						{
							// Every registered add-data reader receives the same add-data and may
							// replace the POU through the ref parameter before it is added.
							foreach (IPLCopenXMLAddDataReaderCommon addDataReader in APEnvironment.AddDataReaders)
							{
								addDataReader.ReadAddDataPOUInstance(addData, ref pou, reporter);
							}
						}

						taskObject.POUs.Add(pou);
					}
				}
			}
			// Both unconditional breaks below end the loop after its first pass, so only the first
			// tasksettings element is applied.
			foreach (XmlElement extendedTaskObjectNode in TextObjectHelper.GetPPXDataElements(RootElement, "/tasksettings"))
			{
				if(extendedTaskObjectNode.HasAttribute("KindOfTask"))
				{
					// An unrecognized KindOfTask value leaves the kind set earlier unchanged.
					switch (extendedTaskObjectNode.GetAttribute("KindOfTask"))
					{
						case "Cyclic":
							taskObject.KindOf = KindOfTask.Cyclic;
							break;
						case "Freewheeling":
							taskObject.KindOf = KindOfTask.Freewheeling;
							break;
						case "Event":
							taskObject.KindOf = KindOfTask.Event;
							break;
						case "ExternalEvent":
							taskObject.KindOf = KindOfTask.ExternalEvent;
							break;
						case "Status":
							taskObject.KindOf = KindOfTask.Status;
							break;
						default:
							break;
					}
				}
				if(extendedTaskObjectNode.HasAttribute("Interval"))
				{
					taskObject.Interval = extendedTaskObjectNode.GetAttribute("Interval");
				}
				// A tasksettings element without IntervalUnit clears the unit, including the µs
				// set from an interval attribute.
				if(extendedTaskObjectNode.HasAttribute("IntervalUnit"))
				{
					taskObject.IntervalUnit = extendedTaskObjectNode.GetAttribute("IntervalUnit");
				}
				else
				{
					taskObject.IntervalUnit = string.Empty;
				}
				if(extendedTaskObjectNode.HasAttribute("Event"))
				{
					taskObject.Event = extendedTaskObjectNode.GetAttribute("Event");
				}
				if (extendedTaskObjectNode.HasAttribute("ExternalEvent"))
				{
					taskObject.ExternalEvent = extendedTaskObjectNode.GetAttribute("ExternalEvent");
				}

				// Implicit and WithinSPSTimeSlicing are set only when the task implements
				// ITaskObject2 and the attribute text parses as a boolean.
				if (taskObject is ITaskObject2 extendedTaskObject)
				{
					if (extendedTaskObjectNode.HasAttribute("Implicit"))
					{
						var implicitTask = false;
						if (bool.TryParse(extendedTaskObjectNode.GetAttribute("Implicit").ToLowerInvariant(), out implicitTask))
						{
							extendedTaskObject.Implicit = implicitTask;
						}
					}
					if (extendedTaskObjectNode.HasAttribute("WithinSPSTimeSlicing"))
					{
						var withinSPSTimeSlicing = false;
						if (bool.TryParse(extendedTaskObjectNode.GetAttribute("WithinSPSTimeSlicing").ToLowerInvariant(), out withinSPSTimeSlicing))
						{
							extendedTaskObject.WithinSPSTimeSlicing = withinSPSTimeSlicing;
						}
					}
				}

				XmlElement watchdog = extendedTaskObjectNode["Watchdog"];
				if (watchdog != null)
				{
					var wdEnabled = false;
					// GetAttribute returns an empty string when Enabled is missing; that fails to
					// parse and leaves the watchdog's enabled state as it was.
					if (bool.TryParse(watchdog.GetAttribute("Enabled").ToLowerInvariant(), out wdEnabled))
					{
						taskObject.Watchdog.Enabled = wdEnabled;
					}
					if (watchdog.HasAttribute("Time"))
					{
						taskObject.Watchdog.Time = watchdog.GetAttribute("Time");
					}
					if (watchdog.HasAttribute("TimeUnit"))
					{
						taskObject.Watchdog.TimeUnit = watchdog.GetAttribute("TimeUnit");
					}
					else
					{
						taskObject.Watchdog.TimeUnit = string.Empty;
					}
					if (watchdog.HasAttribute("Sensitivity"))
					{
						taskObject.Watchdog.Sensitivity = watchdog.GetAttribute("Sensitivity");
					}
					break;
				}
				break;
			}
			IMetaObjectStub parentObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid);
			// A folder parent takes the task directly; for any other parent, the sub-objects are
			// searched for the first task configuration.
			if (typeof(IFolderObject).IsAssignableFrom(parentObjectStub.ObjectType))
			{
				ReadCustomerAddData(RootElement["addData"], taskObject, PLCopenXMLObjectType.Task, reporter);
				return AddObject(nProjectHandle, parentObjectGuid, Name, taskObject, reporter);
			}
			else
			{
				Guid taskConfigGuid = Guid.Empty;
				// search for an existing task configuration to add the new task to
				foreach (Guid childObject in (APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid)).SubObjectGuids)
				{
					if (typeof(ITaskConfigObject).IsAssignableFrom((APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childObject)).ObjectType))
					{
						taskConfigGuid = childObject;
						break;
					}
				}
				if (taskConfigGuid == Guid.Empty)
				{
					// The parent has no task configuration yet, so one named Task Configuration is
					// added first and the task is placed under it.
					ITaskConfigObject taskConfigObject = APEnvironment.CreateTaskConfigObject();
					taskConfigGuid = AddObject(nProjectHandle, parentObjectGuid, "Task Configuration", taskConfigObject, reporter);
				}
				// Customer add-data is read into the task before AddObject, the same as in the
				// folder branch.
				ReadCustomerAddData(RootElement["addData"], taskObject, PLCopenXMLObjectType.Task, reporter);
				return AddObject(nProjectHandle, taskConfigGuid, Name, taskObject, reporter);
			}
		}

		#endregion

		#region AbstractPLCopenXMLImportObject overrides

		protected override IObjectFactory ObjectFactory
		{
			get { return s_objectFactory; }
		}

		#endregion

		#region Privates

		/// <summary>
		/// Factory resolved once, at type initialization, from a fixed GUID and returned by
		/// ObjectFactory.
		/// </summary>
		private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(
								new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}"));

		#endregion
	}
}
