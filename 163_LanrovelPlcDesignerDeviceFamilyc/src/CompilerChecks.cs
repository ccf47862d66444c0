/*
 * Reads a controller's special fieldbus settings from an XML custom item on the PLC device, sums
 * the EtherCAT process-data sizes reported by device connectors, and reports freewheeling tasks
 * whose priority is not above 15. The first two are used together by the add and compile checks in
 * Plugin, which compare the summed size against the parsed maximum. The priority check adds its
 * own compiler errors to the message storage and returns nothing.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin.Properties;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    /// <summary>
    /// Startup Checks before Compiler start
    /// </summary>
    class CompilerChecks
    {
        /// <summary>
        /// Find C5xx control device in application and check <c5xx7xxSpecialBehavior
        /// </summary>
        /// <param name="devObjPLC"></param>
        /// <returns>SpecialControllerBehaviour instance</returns>
        internal static SpecialControllerBehaviour GetSpecialFieldBusAddedBehaviour(IDeviceObject devObjPLC)
        {
            // Returned unchanged when no custom item matches, so callers always get an instance
            // and then read its default IsActivated and maximum.
            var specialControllerBehaviour = new SpecialControllerBehaviour();
            foreach (ICustomItem customData in devObjPLC.CustomItems)
            {
                // Only the first custom item with this exact, case-sensitive name is read; the
                // break after the parsing loop ends the search, so later items with the same name
                // are ignored.
                if (customData.Name != "c5xx7xxSpecialBehavior")
                {
                    continue;
                }

                var isFound = false;
                // The item's Data string is parsed as XML; if it is malformed, Read throws
                // XmlException and the exception leaves this method.
                var reader = new XmlTextReader(new StringReader(customData.Data));
                // Reads until the matching end element is seen or the input ends; a self-closing
                // element produces no EndElement node, so in that case the loop runs on to the end
                // of the string.
                while (!isFound && reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element
                            when reader.Name == "c5xx7xxSpecialBehavior":
                        {
                            // Activated is compared after lowering its case, so "True" or "TRUE"
                            // enable the behaviour, while any other text, such as "1", sets it to
                            // false; a missing attribute leaves the default.
                            var digitaliActivated = reader.GetAttribute("Activated");
                            if (digitaliActivated != null)
                            {
                                specialControllerBehaviour.IsActivated = digitaliActivated.ToLower().Equals("true");
                            }

                            // The maximum is only taken when the attribute parses as an int, e.g.
                            // "512" gives 512; "abc" or a missing attribute keeps the default
                            // value.
                            digitaliActivated = reader.GetAttribute("MaxSizePdoLengthEtherCatDevice");
                            if (digitaliActivated != null &&
                                int.TryParse(digitaliActivated, out var result))
                            {
                                specialControllerBehaviour.MaxSizePdoLengthEtherCatDevice = result;
                            }

                            break;
                        }
                        // Reaching the closing tag ends the loop, so attributes on any later
                        // element with the same name in this item are not read.
                        case XmlNodeType.EndElement
                            when reader.Name == "c5xx7xxSpecialBehavior":
                            isFound = true;
                            break;
                    }
                }

                reader.Close();
                break;
            }

            return specialControllerBehaviour;
        }

        /// <summary>
        /// Calculate EtherCat device size of process variables for special EtherCat device
        /// </summary>
        /// <param name="etcDevice">EtherCat device requested</param>
        /// <returns>Size of process variables of the EtherCat device in Bytes</returns>
        internal static int CalculateEtherCatDeviceSizeOfProcessVariables(IDeviceObject etcDevice)
        {
            // Search EtherCat devices and count size of IOMapping
            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Object stubs of type IDeviceObject are fetched with the given device's object GUID
            // passed to the lookup, and the sizes of every returned device are added up.
            var otherEtherCatDevicesStub =
                APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(handle, typeof(IDeviceObject),
                    etcDevice.MetaObject.ObjectGuid);

            // Returns 0 when no stubs come back, the same result as devices whose size parameters
            // are all missing.
            if (otherEtherCatDevicesStub == null || otherEtherCatDevicesStub.Count == 0)
            {
                return 0;
            }

            var sizeEtherCatTotal = 0;
            foreach (var otherDevStubs in otherEtherCatDevicesStub)
            {
                var otherDev =
                    APEnvironment.ObjectMgr.GetObjectToRead(handle, otherDevStubs.ObjectGuid).Object as IDeviceObject;

                // Stubs whose object cannot be read as an IDeviceObject are skipped and add
                // nothing.
                if (otherDev is null)
                {
                    continue;
                }

                // Each connector contributes its input and output size parameters from the host
                // parameter set, and a device with several connectors adds all of them. Example:
                // one connector with input "100" and output "60" adds 160.
                foreach (IConnector connector in otherDev.Connectors)
                {
                    var inputParameter = connector.HostParameterSet.GetParameter(2147483649L); // Size Distr ins
                    // A size counts only if the default value parses as UInt16, so each value lies
                    // in 0 to 65535; negative, empty or larger text is skipped rather than
                    // failing.
                    if (inputParameter != null &&
                        inputParameter.DefaultValue != null &&
                        UInt16.TryParse(inputParameter.DefaultValue, out var intValue))
                    {
                        sizeEtherCatTotal += intValue;
                    }

                    var outputParameter = connector.HostParameterSet.GetParameter(2147483650L); // Size Distr outs
                    if (outputParameter != null &&
                        outputParameter.DefaultValue != null &&
                        UInt16.TryParse(outputParameter.DefaultValue, out var outValue))
                    {
                        sizeEtherCatTotal += outValue;
                    }
                }
            }

            return sizeEtherCatTotal;
        }


        /// <summary>
        /// Check if all freewheeling tasks in the application have priorty greater 15
        /// </summary>
        /// <param name="applicationGuid">Application GUID</param>
        internal static void CheckPriorityFreeWheelingTask(Guid applicationGuid)
        {
            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, applicationGuid);

            // An application GUID without a stub produces no messages.
            if (metaObjectStub == null)
            {
                return;
            }

            // Only direct children of the application and the children of those children are
            // inspected; tasks deeper in the tree are not reached.
            foreach (var id in metaObjectStub.SubObjectGuids)
            {
                var subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, id);

                // Only children whose object type is assignable to ITaskConfigObject are searched
                // for tasks.
                if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(handle, id).ObjectType))
                {
                    var metaObjects = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, id).SubObjectGuids;

                    foreach (var guid in metaObjects)
                    {
                        var iTaskObj = APEnvironment.ObjectMgr.GetObjectToRead(handle, guid).Object as ITaskObject;

                        // Children that do not read as ITaskObject are skipped.
                        if (iTaskObj is null)
                        {
                            continue;
                        }
                        if (iTaskObj.KindOf.Equals(KindOfTask.Freewheeling))
                        {
                            // Priority is text; "16" passes, while "15", "3", an empty string or
                            // non-numeric text each produce an error, since a failed parse counts
                            // the same as a low priority.
                            if (!int.TryParse(iTaskObj.Priority, out var result) || (result <= 15))
                            {
                                // Without a compiler message category the error is dropped; the
                                // message carries Guid.Empty instead of the task's object GUID and
                                // names the task through the formatted resource text.
                                var msgCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
                                if (msgCategory != null)
                                {
                                    APEnvironment.MessageStorage.AddMessage(msgCategory,
                                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(
                                            string.Format(
                                                Resources.FreeWheelingTasksPriorityError, iTaskObj.Name),
                                            Severity.Error,
                                            Guid.Empty));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
