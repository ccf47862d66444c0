/*
 * Reads the standard wizard's per-controller options out of custom items. It parses each item's
 * data as XML and looks at items by name: the watchdog item and the multicore item each fill their
 * part of one options object, and any other item is ignored. GetPlcDeviceCustomOptions reads the
 * items of a device object. GetPlcDeviceCustomOptionsForUi reads a device description and reduces
 * the result to a flag for the dialog. TaskTypeParser turns a task's type text into a task kind
 * and falls back to cyclic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// The options a controller's description gives the standard wizard, read from the custom items
    /// of the device: "WatchDogSettingsForWizard" (attributes WatchdogInPercent, IsActivated) and
    /// "MulticoreSettingsForWizard" (attributes MainCore, BuscycleTaskName, BuscycleTaskPriority and one
    /// Task element per task: Core, Name, Group, Priority, Type, Interval without "T#").
    /// </summary>
    internal static class StandardWizardUtilities
    {
        internal class WatchDogSettingsForWizard
        {
            public int WatchdogInPercent { get; set; }
            public bool IsActivated { get; set; }
        }

        internal class MulticoreSettingsForWizard
        {
            /// <summary>Per task: core, task name, task group, priority, task type, interval.</summary>
            public List<Tuple<int, string, string, string, string, string>> MulticoreTasksSettings { get; } = new List<Tuple<int, string, string, string, string, string>>();
            /// <summary>
            /// Both values are the raw attribute strings. XmlElement.GetAttribute returns an empty
            /// string when an attribute is missing.
            /// </summary>
            public string MulticoreBuscycletaskTaskname { get; set; }
            public string MulticoreBuscycletaskPriority { get; set; }
        }

        internal class PlcDeviceCustomOptions
        {
            /// <summary>
            /// Set only by the multicore item. It is 0 when that item is absent or MainCore is not
            /// an integer.
            /// </summary>
            public int MainCore { get; set; }
            public WatchDogSettingsForWizard WatchDogSettingsForWizard { get; set; }
            public MulticoreSettingsForWizard MulticoreSettingsForWizard { get; set; }
        }

        /// <summary>The options of the device object; null without a device.</summary>
        internal static PlcDeviceCustomOptions GetPlcDeviceCustomOptions(IDeviceObject deviceObject)
        {
            // Any device gives a non-null options object. Its two settings stay null when no
            // matching item exists.
            return deviceObject == null ? null : ReadOptions(deviceObject.CustomItems);
        }

        /// <summary>What the wizard's dialog offers for a description: multicore only where it gives tasks.</summary>
        internal static PlcDeviceCustomOptionsForUi GetPlcDeviceCustomOptionsForUi(IDeviceDescription deviceDescription)
        {
            // A null description, or one without Task elements, gives false. Example: a multicore
            // item with two Task children gives a count of 2, so the flag is true.
            PlcDeviceCustomOptions options = deviceDescription == null ? null : ReadOptions(deviceDescription.CustomItems);
            return new PlcDeviceCustomOptionsForUi
            {
                IsMulticoreAvailable = options?.MulticoreSettingsForWizard != null && options.MulticoreSettingsForWizard.MulticoreTasksSettings.Count > 0
            };
        }

        /// <summary>The kind of task of a type name ("Cyclic", "freewheeling", ...); cyclic where the name is none.</summary>
        internal static KindOfTask TaskTypeParser(string stTaskType)
        {
            KindOfTask kind;
            // The text is trimmed and matched ignoring case. Numeric text such as "99" parses but
            // fails IsDefined when no member has that value. That case, null and unknown names all
            // yield Cyclic.
            return Enum.TryParse(stTaskType?.Trim(), true, out kind) && Enum.IsDefined(typeof(KindOfTask), kind) ? kind : KindOfTask.Cyclic;
        }

        private static PlcDeviceCustomOptions ReadOptions(ICustomItemList customItems)
        {
            var options = new PlcDeviceCustomOptions();
            // A null list gives options with both settings null and MainCore 0.
            if (customItems == null)
                return options;
            foreach (ICustomItem item in customItems)
            {
                XmlElement element = ParseItem(item);
                // Items with empty data or malformed XML are skipped without a message.
                if (element == null)
                    continue;
                // Names are compared exactly. If the same name occurs twice, the later item
                // overwrites the earlier settings.
                if (item.Name == "WatchDogSettingsForWizard")
                {
                    // WatchdogInPercent defaults to 100 when absent or not an integer. IsActivated
                    // is true only for "true" in any case, so "1" or "yes" give false.
                    options.WatchDogSettingsForWizard = new WatchDogSettingsForWizard
                    {
                        WatchdogInPercent = ToInt(element.GetAttribute("WatchdogInPercent"), 100),
                        IsActivated = string.Equals(element.GetAttribute("IsActivated"), "true", StringComparison.OrdinalIgnoreCase)
                    };
                }
                else if (item.Name == "MulticoreSettingsForWizard")
                {
                    options.MainCore = ToInt(element.GetAttribute("MainCore"), 0);
                    var multicore = new MulticoreSettingsForWizard
                    {
                        MulticoreBuscycletaskTaskname = element.GetAttribute("BuscycleTaskName"),
                        MulticoreBuscycletaskPriority = element.GetAttribute("BuscycleTaskPriority")
                    };
                    // Finds Task elements at any depth in document order. Core defaults to 0, and
                    // the other five fields are empty strings when their attributes are missing.
                    foreach (XmlElement task in element.GetElementsByTagName("Task"))
                    {
                        multicore.MulticoreTasksSettings.Add(Tuple.Create(ToInt(task.GetAttribute("Core"), 0), task.GetAttribute("Name"),
                            task.GetAttribute("Group"), task.GetAttribute("Priority"), task.GetAttribute("Type"), task.GetAttribute("Interval")));
                    }
                    options.MulticoreSettingsForWizard = multicore;
                }
            }
            return options;
        }

        private static XmlElement ParseItem(ICustomItem item)
        {
            if (string.IsNullOrEmpty(item?.Data))
                return null;
            // With no resolver, external resources the data refers to are not loaded.
            var doc = new XmlDocument { XmlResolver = null };
            try
            {
                // Only XmlException is handled, and it turns the item into null. The root element
                // is returned for the caller's attribute reads.
                doc.LoadXml(item.Data);
            }
            catch (XmlException)
            {
                return null;
            }
            return doc.DocumentElement;
        }

        private static int ToInt(string stValue, int nDefault)
        {
            int n;
            // Invariant integer parsing allows surrounding white space and a sign. Text such as
            // "12.5", "1,000" or values beyond the int range fall back to the default.
            return int.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : nDefault;
        }
    }

    /// <summary>The device options the wizard's dialog shows.</summary>
    internal class PlcDeviceCustomOptionsForUi
    {
        public bool IsMulticoreAvailable { get; set; }
    }
}
