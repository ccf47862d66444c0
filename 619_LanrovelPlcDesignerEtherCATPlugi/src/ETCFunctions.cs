/*
 * Runs the EtherCAT checks for an application before compilation, and derives the master's
 * state-transition timeouts from its slaves. VerifyEtherCAT is the entry point. When the PLC's
 * settings ask for an EtherCAT master file, it matches master files to masters, runs six
 * per-master checks over each master's slave list, and compares NetIDs across masters, adding
 * problems to the compiler message category as errors.
 * CalculateMaximumTimeOutForChangeFromInitToPreopAndPreOpToOp separately takes the largest slave
 * timeouts, shortening some by device name and bus cycle, and writes them into the master
 * connector through an editable copy of its device object. The hot-connect and internal-slave
 * checks build per-call tables of group IDs and expected slave identities, the latter parsed from
 * XML in a host custom item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    namespace EtherCatMasterFile
    {
        /// <summary>
        /// Helper methods for EtherCAT
        /// </summary>
        internal abstract partial class ETCFunctions
        {
            /// <summary>
            /// Upper bound for the DC clock cycle read from master parameter 805326848. A larger
            /// value while DC is active gives an out-of-range error, and the bound is also
            /// formatted into that message.
            /// </summary>
            private const uint MAX_DC_CYCLE_TIME = 10000;

            /// <summary>
            /// Checks if an EtherCAT Master File must be created and if this is all parameterized correct 
            /// </summary>
            /// <param name="guidApplication">GUID of IApplication</param>
            /// <returns></returns>
            public static bool VerifyEtherCAT(Guid guidApplication)
            {
                // Settings come from the PLC device of the application. When there is no PLC
                // device, or its settings do not ask for a master file, the method returns true
                // and nothing is checked or reported.
                IDeviceObject plcDeviceObject = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);
                DevDescCustomItemEtherCATSettings etcMasterSettings = new DevDescCustomItemEtherCATSettings(plcDeviceObject);
                etcMasterSettings.Read();

                if (plcDeviceObject == null || !etcMasterSettings.CreateEtherCATMasterFile)
                {
                    return true;  //no compiler error ! 
                }

                // Only the exceptions from the file lookup and a duplicate NetID set this flag.
                // The per-master checks further down add error messages but leave the return value
                // unchanged.
                bool isError = false;   // flag for ctrl.Compile start or not

                //1. get the compiler category to add messages
                IMessageCategory categoryCompiler = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
                //2. Check the ETC Master Files (*.ETC) existing on the file system
                List<IConnector5> connectorsMaster = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(guidApplication, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);
                // The file lookup runs only when the application has at least one EtherCAT master
                // and at least one ETC master file name is returned.
                if (connectorsMaster != null && connectorsMaster.Count > 0)
                {
                    string[] fileNames = ETCHelper.GetAllETCMasterFileNames();
                    if (fileNames != null && fileNames.Length != 0)
                    {
                        // Holds the last file name matched to a master, so the path-too-long
                        // message can name it. It stays empty if the exception comes before any
                        // match.
                        string fileFullName = "";
                        try
                        {
                            foreach (IConnector5 connector in connectorsMaster)
                            {
                                foreach (string fileName in fileNames)
                                {
                                    // A file belongs to a master when the text returned by
                                    // GetGuidFromFilename equals the master device's object GUID
                                    // as a string. The break only leaves the inner loop, so the
                                    // search continues with the next master.
                                    if (connector.GetDeviceObject().MetaObject.ObjectGuid.ToString().CompareTo(ETCHelper.GetGuidFromFilename(fileName)) == 0)
                                    {
                                        fileFullName = fileName;
                                        // Building a FileInfo validates the path, which is where
                                        // the PathTooLongException handled below can arise.
                                        FileInfo fileInfo = new FileInfo(fileName);

                                        break;
                                    }
                                }
                            }
                        }
                        catch (PathTooLongException)
                        {
                            // A too-long path is reported with the file name held at that moment.
                            // Masters after the failing one are not matched, because the exception
                            // leaves both loops.
                            isError = true;
                            if (categoryCompiler != null)
                            {
                                APEnvironment.MessageStorage.AddMessage(categoryCompiler, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.ETCMasterFileCreationErrorPathToLong, fileFullName), Severity.Error, guidApplication));
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is reported with the generic generation text
                            // followed by the exception message.
                            isError = true;
                            if (categoryCompiler != null)
                            {
                                APEnvironment.MessageStorage.AddMessage(categoryCompiler, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format("{0}\n\n{1}", Properties.Resources.GenerationErrorMsg, ex.Message), Severity.Error, guidApplication));
                            }
                        }
                    }
                }

                // A null connector list is replaced by an empty one, so the loop is skipped. Each
                // master's slave list is built once and the same list is handed to every check
                // below, in the order written.
                foreach (IConnector5 conMaster in connectorsMaster ?? new List<IConnector5>())
                {
                    //2. Get all IETCSlave connectors
                    List<IDeviceListEntry> etcSlaveModules = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(conMaster.GetDeviceObject(), APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);

                    //3.1 Verify the Bus Cycle between EtherCAT Master and EtherCAT Slave devices
                    VerifyBusCycleEqualDcCycle(conMaster, etcSlaveModules, categoryCompiler);

                    //3.2 Verify the Bus Cycle for motion profile (eSCM: EtherCAT Direct Motion Control)
                    VerifyBusCycleEqualSoftMotionDevice(conMaster, etcSlaveModules, categoryCompiler);

                    //3.3 Verify internal EtherCAT slaves
                    VerifyInternalSlave(conMaster, etcSlaveModules, categoryCompiler);

                    //3.4 Verify if slave can be found in repository
                    VerifySlaveExistInRepository(etcSlaveModules, categoryCompiler);

                    //3.5 Verify if slaves are defined high priority tasks
                    VerifyEtherCatHasHighPriorityTask(plcDeviceObject, guidApplication, conMaster, categoryCompiler);
                    
                    //3.6 Verify the EtherCAT network connects
                    VerifyHotConnect(conMaster, etcSlaveModules, categoryCompiler);
                }
                // NetID uniqueness is checked only when there are two or more masters.
                if (connectorsMaster != null && connectorsMaster.Count > 1)
                {
                    // 4 Check uni cqueness of NetID
                    Hashtable netIdHash = new Hashtable();

                    foreach (IConnector5 conMaster in connectorsMaster)
                    {
                        // Parameter 2147483648 of each master is taken as its NetID. Masters
                        // without it, or with a null value, are left out of the comparison.
                        IParameter netId = conMaster.HostParameterSet.GetParameter(2147483648);
                        if (netId != null && netId.Value != null)
                        {
                            int netIdInt = 0;
                            try
                            {
                                // A value that Convert.ToInt32 rejects leaves netIdInt at 0, so
                                // such a master is compared as NetID 0.
                                netIdInt = System.Convert.ToInt32(netId.Value);
                            }
                            catch { }

                            // Example: masters with NetIDs 1, 2 and 1 in that order. The third
                            // finds 1 already in the table and gets the error, naming the raw
                            // value and its own device. The first master keeps its entry and is
                            // not reported.
                            if (netIdHash.Contains(netIdInt))
                            {
                                isError = true;
                                if (categoryCompiler != null)
                                {
                                    APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.NetIdAlreadyExistMsg, netId.Value, conMaster.GetDeviceObject().MetaObject.Name), Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid));
                                }
                            }
                            else
                            {
                                netIdHash.Add(netIdInt, conMaster);
                            }
                        }
                    }
                }
                // True lets compilation proceed.
                return !isError;
            }


            /// <summary>
            /// Method sets default TimeOuts, which are depending on EtherCat bus cylce
            /// </summary>
            /// <param name="guidApplication"></param>
            public static void CalculateMaximumTimeOutForChangeFromInitToPreopAndPreOpToOp(Guid guidApplication)
            {
                // For each master, this gathers the slaves and finds the largest Init-to-PreOp and
                // PreOp-to-Op timeouts among them. It falls back to the master parameter defaults
                // when no slave gave a value, and writes the pair into the master connector only
                // if either differs from the current value.
                List<IConnector5> connectorsMaster = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(guidApplication, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);

                if (connectorsMaster == null)
                {
                    return;
                }

                // Without the task service no bus cycle can be read for the adaptation below, so
                // nothing is calculated.
                if (APEnvironment.LanrovelUtilities?.Tasks == null)
                {
                    return;
                }

                foreach (IConnector5 conMaster in connectorsMaster)
                {
                    //2. Get all IETCSlave connectors with
                    List<IDeviceListEntry> etcSlaveModules = APEnvironment.LanrovelUtilities.DeviceObjects.GetDeviceListTree(conMaster.GetDeviceObject(), APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave);
                    // Parameters 2147483712 and 2147483728 on the master connector hold the
                    // Init-to-PreOp and PreOp-to-Op results. The same IDs are used when writing
                    // the values back.
                    IParameter paramTimeOutInitToPreop = conMaster.HostParameterSet.GetParameter(2147483712);
                    IParameter paramTimeOutPreopToOp = conMaster.HostParameterSet.GetParameter(2147483728);

                    if (paramTimeOutInitToPreop == null || paramTimeOutPreopToOp == null || paramTimeOutPreopToOp.Value == null
                        || paramTimeOutPreopToOp.Value == null)
                    {
                        // Missing master parameters end the whole method, so masters after this
                        // one are not processed either.
                        return;
                    }

                    // Both maxima start at 0, so 0 after the loop means no slave supplied a larger
                    // parsable value.
                    uint maxTimeOutInitToPreop = 0;
                    uint maxTimeOutPreopToOp = 0;
                    // Read once per master and passed to
                    // AdaptTimeOutTimePreopToOpDependingOnDevice for every slave of that master.
                    long busCycleTime = APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(conMaster);


                    //2.1 Calculate the maximum TimeOutInitToPreop
                    foreach (IDeviceListEntry etcSlaveModule in etcSlaveModules)
                    {
                        // Every path past the type test ends in break, so only the first EtherCAT
                        // slave connector of each module is evaluated.
                        foreach (IConnector subConnector in etcSlaveModule.DeviceObject.Connectors)
                        {
                            if (subConnector.ModuleType != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                                continue;

                            // Slave parameters 805306432 and 805306448 hold the slave's
                            // Init-to-PreOp and PreOp-to-Op timeouts as text. Values that do not
                            // parse as uint are ignored.
                            IParameter param = subConnector.HostParameterSet.GetParameter(805306432);
                            IParameter paramPreopToOp = subConnector.HostParameterSet.GetParameter(805306448);
                            uint timeOutTmp = 0;

                            // Example: three slaves with Init-to-PreOp timeouts 3000, 5000 and
                            // 4000 leave the maximum at 5000.
                            if (param != null && param.Value != null && uint.TryParse(param.Value, out timeOutTmp) && timeOutTmp > maxTimeOutInitToPreop)
                            {
                                maxTimeOutInitToPreop = timeOutTmp;
                            }

                            timeOutTmp = 0;

                            if (paramPreopToOp == null || paramPreopToOp.Value == null || !uint.TryParse(paramPreopToOp.Value, out timeOutTmp))
                            {
                                // Without a readable PreOp-to-Op value, the module contributes
                                // only its Init-to-PreOp timeout.
                                break;  //try with next IETCSlave connector
                            }

                            // The slave value is adapted before the comparison, so the stored
                            // maximum is the shortened figure for matching devices. Example: 8000
                            // halved to 4000 loses to an earlier maximum of 6000.
                            timeOutTmp = AdaptTimeOutTimePreopToOpDependingOnDevice(busCycleTime, timeOutTmp, etcSlaveModule.DeviceObject);

                            if (timeOutTmp <= maxTimeOutPreopToOp)
                                break;  //try with next IETCSlave connector

                            //else: found new maximum
                            maxTimeOutPreopToOp = timeOutTmp;
                            break;
                        }
                    }

                    // Set when either computed value differs from what the master currently holds.
                    // A single write then updates both parameters.
                    bool valueModified = false;

                    // Zero means no slave supplied a positive value, so the master parameter's
                    // default is used instead. It stays 0 if that default does not parse.
                    if (maxTimeOutInitToPreop == 0)
                    {
                        uint.TryParse(paramTimeOutInitToPreop.DefaultValue, out maxTimeOutInitToPreop);
                    }


                    uint maxTimeOutInitToPreopActual = 0;

                    // A change is flagged only when the current value parses. An unparsable
                    // current value alone does not trigger a write.
                    if (uint.TryParse(paramTimeOutInitToPreop.Value, out maxTimeOutInitToPreopActual) && maxTimeOutInitToPreop != maxTimeOutInitToPreopActual)
                    {
                        valueModified = true;
                    }

                    if (maxTimeOutPreopToOp == 0)
                    {
                        uint.TryParse(paramTimeOutPreopToOp.DefaultValue, out maxTimeOutPreopToOp);
                    }

                    uint maxTimeOutPreoupToOpActual = 0;

                    if (uint.TryParse(paramTimeOutPreopToOp.Value, out maxTimeOutPreoupToOpActual) && maxTimeOutPreopToOp != maxTimeOutPreoupToOpActual)
                    {
                        valueModified = true;
                    }


                    // Example: slaves give 5000 and 2000 while the master holds 5000 and 3000. The
                    // second value differs, so both values are written.
                    if (valueModified)
                    {
                        IMetaObject metaObject = null;
                        bool objectModified = false;
                        try
                        {
                            // The master's device object is edited through the object obtained for
                            // modification, not through conMaster itself.
                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(conMaster.GetDeviceObject().MetaObject.ProjectHandle, conMaster.GetDeviceObject().MetaObject.ObjectGuid);
                            if (metaObject != null &&
                                metaObject.Object is IDeviceObject)
                            {
                                IDeviceObject devObj = (IDeviceObject)metaObject.Object;
                                foreach (IConnector con in devObj.Connectors)
                                {
                                    // Only the connector with conMaster's ConnectorId is updated.
                                    // Other connectors of the same device are left alone.
                                    if (con.ConnectorId == conMaster.ConnectorId)
                                    {
                                        // set the calculated timeouts to the connector parameters
                                        con.HostParameterSet.GetParameter(2147483712).Value = maxTimeOutInitToPreop.ToString();
                                        con.HostParameterSet.GetParameter(2147483728).Value = maxTimeOutPreopToOp.ToString();
                                        objectModified = true;
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The finally block hands the object back through SetObject even if
                            // setting a value throws. objectModified tells SetObject whether
                            // anything was actually changed.
                            if (metaObject != null && metaObject.IsToModify)
                            {
                                APEnvironment.ObjectMgr.SetObject(metaObject, objectModified, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Method corrects TimeOut time depending on device. Some devices like Servos with C3 profile within controller software 
            /// need shorter time to synchornize.
            /// </summary>
            /// <param name="busCycleTime"></param>
            /// <param name="timeOut"></param>
            /// <param name="device"></param>
            /// <returns></returns>
            private static uint AdaptTimeOutTimePreopToOpDependingOnDevice(long busCycleTime, uint timeOut, IDeviceObject device)
            {
                // The timeout is shortened only when the bus cycle is above 0 and below 3000, and
                // only for devices whose name contains 8400, 9400 or ECS; it is halved with
                // integer division. Example: cycle 1000, timeout 7001 and a name containing 9400
                // give 3500. A cycle of 3000 or 0 returns 7001 unchanged.
                if (busCycleTime > 0 && busCycleTime < 3000)
                {
                    if (device.DeviceInfo.Name.IndexOf("8400") >= 0 || device.DeviceInfo.Name.IndexOf("9400") >= 0 || 
                        device.DeviceInfo.Name.IndexOf("ECS") >= 0)
                    {
                        return timeOut / 2;
                    }
                }
                return timeOut;
            }

            /// <summary>
            /// Tests if the Bus Cycle is equal to the Dc Cycle. Generates compiler messages
            /// if not.
            /// 
            /// </summary>
            /// <param name="conMaster"></param>
            /// <param name="etcSlaveModules"></param>
            /// <param name="categoryCompiler"></param>
            private static void VerifyBusCycleEqualDcCycle(IConnector5 conMaster, List<IDeviceListEntry> etcSlaveModules, IMessageCategory categoryCompiler)
            {
                // Without the task service the check is skipped without a message.
                if (APEnvironment.LanrovelUtilities?.Tasks == null)
                {
                    return;
                }

                // Cycle time of the task driving this master's bus. It is compared below with the
                // DC clock cycle, with the uint widened to long.
                long busTaskCycleTime = APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(conMaster);

                // A master whose bus task has no positive cycle time gets an error naming it as
                // free-wheeling, and no DC checks follow.
                if (busTaskCycleTime <= 0)
                {
                    // If the master it self does not define a task with a fixed cycle time, we can't proceed

                    if (categoryCompiler != null)
                    {
                        APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                            APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Properties.Resources.ETCBusCycleMasterIsFreeWheelingTask, conMaster.GetDeviceObject().MetaObject.Name), Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid));
                    }
                    return;
                }

                uint dcClockSystemTime = 0;

                // The DC checks run only when master parameter 805326848 exists. If its text is
                // not a valid uint, the method returns without any message.
                if (conMaster.HostParameterSet.Contains(805326848))
                {
                    // we expect a valid integer value
                    string dcClockSystemTimeAsText = conMaster.HostParameterSet.GetParameter(805326848).Value;
                    if (!uint.TryParse(dcClockSystemTimeAsText, out dcClockSystemTime))
                    {
                           return;
                    }
 
                    bool dcClockIsActive = false;
                    bool isFirstSlaveSyncronized = false;

                    IConnector conFirstInternalSlave = null;

                    //check with all connected IETCSlave connectors
                    foreach (IDeviceListEntry etcSlaveModule in etcSlaveModules)
                    {
                        if (dcClockIsActive)
                            break;

                        foreach (IConnector conEtc in etcSlaveModule.DeviceObject.Connectors)
                        {
                            if (conEtc.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                            {
                                // The first EtherCAT slave connector met across the modules is
                                // remembered, together with whether its parameter 0x60010000 is
                                // set. Both are used by the synchronization check at the end.
                                if (conFirstInternalSlave == null)
                                {
                                    isFirstSlaveSyncronized = APEnvironment.LanrovelUtilities.DeviceObjects.IsParameterSet(conEtc.HostParameterSet, 0x60010000);
                                    conFirstInternalSlave = conEtc;
                                }
                                // DC counts as active as soon as any slave connector seen so far
                                // has parameter 0x60015000 set.
                                dcClockIsActive |= APEnvironment.LanrovelUtilities.DeviceObjects.IsParameterSet(conEtc.HostParameterSet, 0x60015000);
                            }
                        }
                    }

                    // if DC-Clock is active but the EtherCAT bus cycle does not equal to the DC-clock cycle, then we generate an error
                    if (dcClockIsActive && busTaskCycleTime != dcClockSystemTime)
                    {
                        // Example: a bus cycle of 2000 with a DC cycle of 1000 and DC active
                        // reports a mismatch. With DC inactive, the two cycles are not compared.
                        if (categoryCompiler != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.ETCBusCycleUnEqualSyncCycle, conMaster.GetDeviceObject().MetaObject.Name), Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid));
                        }
                    }
                    // This test is independent of the mismatch test. A DC cycle of 12000 exceeds
                    // MAX_DC_CYCLE_TIME and gives an error even when it equals the bus cycle.
                    if (dcClockIsActive && dcClockSystemTime > MAX_DC_CYCLE_TIME)
                    {
                        if (categoryCompiler != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.ETCBusCycleMasterOutOfRange, conMaster.GetDeviceObject().MetaObject.Name, MAX_DC_CYCLE_TIME), Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid));
                        }
                    }

                    // The error is attached to the first slave's own device object, not to the
                    // master.
                    if (conFirstInternalSlave != null && dcClockIsActive && !isFirstSlaveSyncronized)
                    {
                        // if the first slave is not synchronized, we have a potential problem, because the slaves 
                        // sooner will lose their synchronization.
                        if (categoryCompiler != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.FirstSlaveNotSyncMaster, conFirstInternalSlave.GetDeviceObject().MetaObject.Name), Severity.Error, conFirstInternalSlave.GetDeviceObject().MetaObject.ObjectGuid));
                        }
                    }
                }
            }

            /// <summary>
            /// Tests, whether the bus cycle time for all endpoints equals the bus cycle time if soft motion nodes are connected. This type
            /// requires always a fixed cycle time for the bus cycle task.
            /// </summary>
            /// <param name="conMaster"></param>
            /// <param name="etcSlaveModules"></param>
            /// <param name="categoryCompiler"></param>
            private static void VerifyBusCycleEqualSoftMotionDevice(IConnector5 conMaster, List<IDeviceListEntry> etcSlaveModules, IMessageCategory categoryCompiler)
            {
                // Unlike the DC check, a master without a fixed bus cycle returns here without a
                // message. VerifyBusCycleEqualDcCycle already reports that case for the same
                // master.
                if (APEnvironment.LanrovelUtilities?.Tasks == null)
                {
                    return;
                }

                long busTaskCycleTime = APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(conMaster);

                if (busTaskCycleTime <= 0)
                {
                    return;
                }

                foreach (IDeviceListEntry etcSlaveModule in etcSlaveModules)
                {
                    foreach (IConnector conEtc in etcSlaveModule.DeviceObject.Connectors)
                    {
                        if (conEtc.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                        {
                            // Each EtherCAT slave connector needs its own bus task with a positive
                            // cycle time, or it is reported as free-wheeling. The soft-motion scan
                            // below runs either way.
                            if (APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(conEtc) <= 0)
                            {
                                if (categoryCompiler != null)
                                {
                                    APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                        APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Properties.Resources.BusCycleIsFreeWheelingTask, conEtc.GetDeviceObject().MetaObject.Name), Severity.Error, conEtc.GetDeviceObject().MetaObject.ObjectGuid));
                                }
                            }
                            //2.4 Iterate all sub devices of the eSCMs and check the bus cycle time
                            var devices = APEnvironment.LanrovelUtilities.DeviceObjects.GetDevicesAsFlatList(etcSlaveModule.DeviceObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftMotionNode);

                            // Soft motion nodes below the module are scanned once for each of its
                            // EtherCAT slave connectors. Every connector of each node must report
                            // a positive cycle equal to the master's. Example: with a master cycle
                            // of 2000, a node connector at 4000 gives the unequal error and one at
                            // 0 gives the free-wheeling error.
                            foreach (IDeviceListEntry deviceListEntry in devices)
                            {
                                foreach (IConnector connectorSoftMotion in deviceListEntry.DeviceObject.Connectors)
                                {
                                    long busCycleTime = APEnvironment.LanrovelUtilities.Tasks.GetBusTaskCycleTime(connectorSoftMotion);

                                    if (busCycleTime <= 0)
                                    {
                                        if (categoryCompiler != null)
                                        {
                                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Properties.Resources.BusCycleIsFreeWheelingTask, connectorSoftMotion.GetDeviceObject().MetaObject.Name), Severity.Error, connectorSoftMotion.GetDeviceObject().MetaObject.ObjectGuid));
                                        }
                                    }
                                    else if (busCycleTime != busTaskCycleTime)
                                    {
                                        if (categoryCompiler != null)
                                        {
                                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(string.Format(Properties.Resources.EtcBusCycleUnEqualSoftMotion, connectorSoftMotion.GetDeviceObject().MetaObject.Name), Severity.Error, connectorSoftMotion.GetDeviceObject().MetaObject.ObjectGuid));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Check whether EtherCAT master has the appropriate internal EtherCAT slaves
            /// connected.
            /// </summary>
            /// <param name="conMaster"></param>
            /// <param name="etcSlaveModules"></param>
            /// <param name="categoryCompiler"></param>
            private static void VerifyInternalSlave(IConnector5 conMaster, List<IDeviceListEntry> etcSlaveModules, IMessageCategory categoryCompiler)
            {
                // Handles each host connector that carries the
                // DefaultNetworkInterfacesForStartWizard custom item. It compares the expected
                // internal slaves, position by position, with the EtherCAT slaves found under that
                // connector, then checks that listed typical devices appear only at the first
                // position.
                IDeviceObject host = conMaster.GetHost();

                if (host == null)
                {
                    return;   //this should not happen! EtherCAT Master without host, just do nothing
                }

                //Get the internal slaves connector names of host
                foreach (IConnector5 con in host.Connectors)
                {
                    foreach (ICustomItem item in con.CustomItems)
                    {
                        if (item.Name == "DefaultNetworkInterfacesForStartWizard")
                        {
                            // Expected slaves, in the order they appear in the custom item's XML.
                            // The order matters, because entry i is compared with the i-th slave
                            // found.
                            InternalSlaveIdentification[] targetIds = VerifyInternalSlaveGetTargetIds(item);

                            //Iterate through et all sub connector of ethercat master
                            IIoModuleIterator modIter = con.CreateModuleIterator();
                            List<IConnector5> connectorsSlave = new List<IConnector5>();

                            // Fills connectorsSlave with the EtherCAT slave connectors reached by
                            // the module iterator of this host connector.
                            APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(modIter, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave, connectorsSlave);

                            if (targetIds.Length != 0)
                            {
                                List<InternalSlaveIdentification> missingSlaves = new List<InternalSlaveIdentification>();

                                for (int i = 0; i < targetIds.Length; i++)
                                {
                                    // Example: two slaves are expected but one is found, so entry
                                    // 1 has no counterpart and counts as missing. A found slave
                                    // that is disabled, or differs in ID or version, also counts
                                    // as missing.
                                    if (connectorsSlave.Count <= i)
                                    {
                                        missingSlaves.Add(targetIds[i]);
                                    }
                                    else
                                    {
                                        IDeviceObject devObj = connectorsSlave[i].GetDeviceObject();
                                        if (devObj.Disable || devObj.DeviceIdentification.Id != targetIds[i].Id ||
                                            devObj.DeviceIdentification.Version != targetIds[i].Version)
                                        {
                                            missingSlaves.Add(targetIds[i]);
                                        }
                                    }
                                }

                                if (missingSlaves.Count != 0)
                                {
                                    // The repository supplies the display name of a missing slave.
                                    // When it does not know the identification, a shorter message
                                    // naming only the host is used.
                                    IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();

                                    foreach (InternalSlaveIdentification targetId in missingSlaves)
                                    {
                                        // Messages are attached to the first EtherCAT master
                                        // connector found on the host.
                                        IDeviceObject etherCATMasterDevice = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(host, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)[0].GetDeviceObject();

                                        IDeviceDescription etherCATSlaveDev = repository.GetDevice(targetId);
                                        if (categoryCompiler != null)
                                        {
                                            if (etherCATSlaveDev != null)
                                            {
                                                APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                    APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.InternalSlaveIsMissing, host.MetaObject.Name, etherCATSlaveDev.DeviceInfo.Name, etherCATMasterDevice.MetaObject.Name), Severity.Error, etherCATMasterDevice.MetaObject.ObjectGuid));
                                            }
                                            else
                                            {
                                                APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                    APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.InternalSlaveIsMissing2, host.MetaObject.Name), Severity.Error, etherCATMasterDevice.MetaObject.ObjectGuid));
                                            }
                                        }
                                    }
                                }
                            }

                            if (connectorsSlave.Count > 0)
                            {
                                // In case some typical devices have been added, we need to check, whether they have been added
                                // as an internal slave and not as an additional slave.
                                string[] internalSlaveDeviceId = new string[] {
                                        "3B_1900600000010000",
                                        "3B_1900E00000010000",
                                        "3B_2000200000010000"};

                                // Example: slaves appear in the order A, B, C, and A and C have
                                // IDs from the list. C at index 2 gets the error with index 2. A
                                // at index 0 is reported only when expected IDs exist and none of
                                // them equals A's ID.
                                for (int conSlaveIndex = 0; conSlaveIndex < connectorsSlave.Count; ++conSlaveIndex)
                                {
                                    IConnector5 conSlave = connectorsSlave[conSlaveIndex];
                                    IDeviceObject devObj = conSlave.GetDeviceObject();

                                    if (internalSlaveDeviceId.Contains(devObj.DeviceIdentification.Id))
                                    {
                                        if (conSlaveIndex == 0)
                                        {
                                            // First slave must be internal slave
                                            if (targetIds.Length != 0 && targetIds.All(intSlave => intSlave.Id != devObj.DeviceIdentification.Id))
                                            {
                                                APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                    APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.InvalidInternalSlave, devObj.MetaObject.Name, conSlaveIndex), Severity.Error, devObj.MetaObject.ObjectGuid));
                                            }
                                        }
                                        else
                                        {
                                            APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.InvalidInternalSlave, devObj.MetaObject.Name, conSlaveIndex), Severity.Error, devObj.MetaObject.ObjectGuid));
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            /// <summary>
            /// Verify EtherCAT slave in device repository.
            /// </summary>
            /// <param name="etcSlaveModules"></param>
            /// <param name="categoryCompiler"></param>
            private static void VerifySlaveExistInRepository(List<IDeviceListEntry> etcSlaveModules, IMessageCategory categoryCompiler)
            {
                // Each slave module is looked up by its device identification. A slave whose
                // description is not in the repository gets an error on its own device object.
                foreach (IDeviceListEntry entry in etcSlaveModules)
                {
                    IDeviceDescription dev = APEnvironment.DeviceRepository.GetDevice(entry.DeviceObject.DeviceIdentification);

                    if (dev == null)
                    {
                        APEnvironment.MessageStorage.AddMessage(categoryCompiler,
                                APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(String.Format(Properties.Resources.EtcSlaveNotInRepository, entry.DeviceObject.MetaObject.Name), Severity.Error, entry.DeviceObject.MetaObject.ObjectGuid));
                    }
                }
            }

            /// <summary>
            /// Read customItem DefaultNetworkInterfacesForStartWizard within port A and returns stored connections
            /// </summary>
            /// <param name="customItemDefaultNetworkInterfacesForStartWizard"></param>
            /// <returns></returns>
            private static InternalSlaveIdentification[] VerifyInternalSlaveGetTargetIds(ICustomItem customItemDefaultNetworkInterfacesForStartWizard)
            {
                // Parses the custom item's Data as XML and returns one identification per
                // InsertDefaultSlave element that has both deviceId and version. Elements missing
                // either attribute are skipped, so later entries move up one position in the
                // comparison.
                List<InternalSlaveIdentification> result = new List<InternalSlaveIdentification>();

                bool readInsertDefaulSlave = false;

                XmlTextReader xmlReader = new XmlTextReader(new StringReader(customItemDefaultNetworkInterfacesForStartWizard.Data));
                // With XmlResolver set to null, the reader does not resolve external resources
                // referenced by the data.
                xmlReader.XmlResolver = null;

                // Reading stops at the closing DefaultNetworkInterfacesForStartWizard tag or at
                // the end of the data, whichever comes first.
                while (readInsertDefaulSlave == false && xmlReader.Read())
                {
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:

                            if (xmlReader.Name == "InsertDefaultSlave")
                            {
                                string deviceId = xmlReader.GetAttribute("deviceId");
                                string version = xmlReader.GetAttribute("version");

                                if (deviceId != null && version != null)
                                {
                                    // Each entry carries the EtherCAT slave type number, so it can
                                    // be passed to the repository lookup in VerifyInternalSlave.
                                    result.Add(new InternalSlaveIdentification(APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave, deviceId, version));
                                }
                            }

                            break;
                        case XmlNodeType.EndElement:

                            if (xmlReader.Name == "DefaultNetworkInterfacesForStartWizard")
                            {
                                readInsertDefaulSlave = true;
                            }

                            break;

                        default:

                            break;
                    }
                }

                xmlReader.Close();

                // An empty result makes VerifyInternalSlave skip the positional comparison, though
                // the typical-device check still runs.
                return result.ToArray();
            }



            /// <summary>
            /// Read-only IDeviceIdentification built from the XML attributes. VerifyInternalSlave
            /// compares its Id and Version with the slaves it finds and passes it to the repository
            /// to get a display name.
            /// </summary>
            class InternalSlaveIdentification : IDeviceIdentification 
            {
                private int _type;
                private string _id;
                private string _version;

                /// <summary>
                /// Constructor for the identification of an EtherCAT slave
                /// </summary>
                /// <param name="type">type denotation</param>
                /// <param name="id">device ID</param>
                /// <param name="version">device version</param>
                public InternalSlaveIdentification(int type, string id, string version)
                {
                    // Values are stored as given. Instances created from the XML reader always
                    // have non-null id and version.
                    _type = type;
                    _id = id;
                    _version = version;
                }

                public int Type
                {
                    get
                    {
                        return _type;
                    }
                }

                public string Id
                {
                    get
                    {
                        return _id;
                    }
                }

                public string Version
                {
                    get
                    {
                        return _version;
                    }
                }

            }

            /// <summary>
            /// Verifies hot connect ( rapid node recognition) modules if a "RapidNodeRecognitionActive" paramter 
            /// is attached  to an EtherCAT slave device.
            /// </summary>
            /// <remarks>With version 3.5.6.40
            /// a method within ElreVia SP has been implemented as well. We'll keep our verification method to support
            /// older versions as well</remarks>
            /// <param name="conMaster"></param>
            /// <param name="etcSlaveModules"></param>
            /// <param name="categoryCompiler"></param>
            private static void VerifyHotConnect(IConnector5 conMaster, List<IDeviceListEntry> etcSlaveModules, IMessageCategory categoryCompiler)
            {
                // Checks, per master, that each EtherCAT slave with its hot connect group enabled
                // has a non-zero group ID no other slave uses. The SortedList maps each accepted
                // group ID to the connector that claimed it first.
                SortedList hotConnectList = new SortedList();

                //check with all connected IETCSlave connectors
                foreach (IDeviceListEntry etcSlaveModule in etcSlaveModules)
                {
                    foreach (IConnector conEtc in etcSlaveModule.DeviceObject.Connectors)
                    {
                        if (conEtc.ModuleType != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
                        {
                            continue;
                        }

                        IParameter hotConnectGroupParameter = conEtc.HostParameterSet.GetParameter(1074855939);

                        IParameter hotConnectGroupIdParameter = conEtc.HostParameterSet.GetParameter(1074855938);

                        IParameter rapidNodeRecoginitionParameter = conEtc.HostParameterSet.GetParameter(2147520512);

                        // Slaves lacking either group parameter are not treated as part of any hot
                        // connect group.
                        if (hotConnectGroupParameter == null || hotConnectGroupIdParameter == null)
                            continue;

                        // The group counts as enabled only for the exact texts TRUE or 1.
                        if (hotConnectGroupParameter.Value != "TRUE" && hotConnectGroupParameter.Value != "1")
                            continue;

                        // uint.Parse throws on text that is not an unsigned number, and nothing in
                        // this method catches that exception.
                        uint groupId = uint.Parse(hotConnectGroupIdParameter.Value);

                        // Group ID 0 is rejected. The message is attached to the master, not the
                        // slave.
                        if (groupId == 0)
                        {
                            IMessage msg = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Properties.Resources.ETCHotConnectIdentificationValueNull, Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid);
                            APEnvironment.MessageStorage.AddMessage(categoryCompiler, msg);
                            continue;
                        }

                        // Example: slaves X and Y both use group 5. X is stored first, Y gets the
                        // error naming X's device, and Y is not added to the table.
                        if (hotConnectList.Contains(groupId))
                        {
                            IConnector containedConnector = hotConnectList[groupId] as IConnector;
                            string error = String.Format(Properties.Resources.ETCHotConnectIdentificationValueAlreadyExists, groupId, containedConnector.GetDeviceObject().MetaObject.Name);

                            IMessage msg = APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(error, Severity.Error, conMaster.GetDeviceObject().MetaObject.ObjectGuid);
                            APEnvironment.MessageStorage.AddMessage(categoryCompiler, msg);
                            continue;
                        }

                        hotConnectList.Add(groupId, conEtc);
                    }
                }
            }
        }
    }
}
