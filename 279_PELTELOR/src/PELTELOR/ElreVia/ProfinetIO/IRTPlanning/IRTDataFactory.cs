/*
 * Builds the IRT planning input from the PROFINET configuration, runs the planner and attaches
 * topology data to its results. CreateIRTData collects one IRTSlaveData per IRT slave and one for
 * the controller. It fills station name, port peers and delays through InitPDev, and IO lengths
 * through GetLen. Link then walks the port connections depth first from the controller and numbers
 * devices as it reaches them. CallLauther runs the planner and parses its output or error file,
 * and the outputs are matched back to the device data by station name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    internal class IRTDataFactory
    {
        /// <summary>
        /// Returns the parsed planner output, or an empty list when the planner does not report
        /// ALL_OK; in that case errors holds the parsed error messages.
        /// </summary>
        internal List<IRTOutputData> CreateIRTData(int projectHandle,
            PNIOConfig pnConfig, ConfigManager configManager,
            out IrtPlanningResult result, out List<IRTMessage> errors)
        {
            List<IRTSlaveData> deviceList = new List<IRTSlaveData>();
            List<IRTOutputData> irtOutputDataList = new List<IRTOutputData>();
            // Only slaves flagged IsIRT take part; InitPDev also drops other slaves as port peers.
            List<SlaveConfig> irtSlaveList = pnConfig.slaveDevices.FindAll(x => x.IsIRT);
            
            // Controller is always a P2-Device => automatically added
            
            foreach (SlaveConfig irtDevice in irtSlaveList)
            {
                IRTSlaveData irtData = new IRTSlaveData();
                irtData.switchType = irtDevice.deviceID.Id;
                InitPDev(pnConfig, irtDevice, irtData);
                irtData.Phase = irtDevice.slaveParams.Phase;
                irtData.ReductionRatio = irtDevice.slaveParams.ReductionRatio;
                GetLen(irtDevice, irtData);

                deviceList.Add(irtData);
            }

            IRTSlaveData controllerData = new IRTSlaveData();
            // The controller entry is added last and is the root of the Link walk.
            controllerData.switchType = "ControllerSwitchP2";
            // Without pdevs the controller keeps a null StationName and no ports, so Link adds it
            // and stops without reaching any slave.
            if (pnConfig.pdevs != null && pnConfig.pdevs.Count > 0)
            {
                InitPDev(pnConfig, pnConfig, controllerData);
            }
            deviceList.Add(controllerData);

            // Link all devices to build the topology
            List<IRTSlaveData> addedItems = new List<IRTSlaveData>();
            int frameID = -1;
            // frameID starts at -1, so the controller's inputID is -1 and the first device reached
            // gets 0.
            Link(controllerData, deviceList, addedItems, ref frameID, 1);

            irtOutputDataList = CallLauther(pnConfig.masterConfig, deviceList, out result, out errors);

            // Fill the irtData information into the IRTOutputData
            foreach (IRTOutputData outputData in irtOutputDataList)
            {
                // Matching ignores case; an output whose station has no entry keeps IRTDeviceData
                // unset and its FrameDataProperties untouched.
                IRTSlaveData irtDeviceData = deviceList.Find(
                    x => string.Equals(x.StationName, outputData.StationName, 
                        StringComparison.InvariantCultureIgnoreCase));

                if (irtDeviceData != null)
                {
                    outputData.IRTDeviceData = irtDeviceData;
                    // FrameDataProperties is 1 when the device supports relative forwarding mode
                    // and 0 otherwise.
                    outputData.GlobalIRTData.FrameDataProperties = 
                        (uint)(irtDeviceData.ForwardingModeRelative ? 1 : 0);
                }
            }

            return irtOutputDataList;
        }

        /// <summary>
        /// Links all IRT Devices via their portnumber and creates a list order
        /// </summary>
        /// <param name="device"></param>
        /// <param name="deviceList"></param>
        /// <param name="addedItems"></param>
        /// <param name="frameID"></param>
        /// <param name="depth"></param>
        private void Link(IRTSlaveData device, List<IRTSlaveData> deviceList,
            List<IRTSlaveData> addedItems, ref int frameID, int depth)
        {
            // Marking the device visited before following its ports stops the walk from returning
            // along the link it came from or circling a ring.
            addedItems.Add(device);
            device.inputID = frameID;
            foreach (IRTPortData port in device.ports)
            {
                // Ports without a peer name or with port number 0 are skipped; InitPDev leaves the
                // peer name null for peers that are neither the controller nor an IRT slave.
                if (string.IsNullOrEmpty(device.StationName) 
                    || string.IsNullOrEmpty(port.PeerStationName)
                    || port.PortNr <= 0 || port.PeerPortNr <= 0)
                    continue;

                IRTSlaveData nextDeviceReference = deviceList.Find(
                    d => string.Equals(d.StationName, port.PeerStationName, 
                        StringComparison.InvariantCultureIgnoreCase));

                if (nextDeviceReference != null)
                {
                    if (!addedItems.Contains(nextDeviceReference))
                    {
                        // Found the port on the next device
                        IRTPortData peerPort = nextDeviceReference.ports.Find(
                            p => p.PortNr == port.PeerPortNr
                                && string.Equals(p.PeerStationName, device.StationName, 
                                    StringComparison.InvariantCultureIgnoreCase));

                        // The link counts only if the peer has a port with the named number that
                        // points back to this station, so a one-sided peer entry is ignored.
                        if (peerPort != null)
                        {
                            // frameID is shared by reference across the recursion, so numbers
                            // follow depth-first visit order: for controller to A to B, then
                            // controller to C, A gets 0, B gets 1 and C gets 2.
                            frameID++;
                            Link(nextDeviceReference, deviceList, addedItems, 
                                ref frameID, ++depth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the station name and per-port data from every pdev of a device into irtData,
        /// appending ports from all pdevs; when several pdevs carry RTC3 properties, the last one
        /// sets MaxBridgeDelay and ForwardingModeRelative.
        /// </summary>
        private static void InitPDev(PNIOConfig pnConfig, PNDevice pnDevice, 
                                     IRTSlaveData irtData)
        {
            irtData.StationName = pnDevice.StationName;

            foreach (PDevConfig pdevConfig in pnDevice.pdevs)
            {
                if (pdevConfig.RTC3Properties != null)
                {
                    irtData.MaxBridgeDelay = pdevConfig.RTC3Properties.MaxBridgeDelay;

                    if (pdevConfig.RTC3Properties.ForwardingModeRelative_supp)
                        irtData.ForwardingModeRelative = true;
                    else
                        irtData.ForwardingModeRelative = false;
                }

                foreach (PortData port in pdevConfig.ports)
                {
                    IRTPortData irtPort = new IRTPortData();
                    irtPort.PortNr = port.PortNr;

                    if (port.peerPort != null)
                    {
                        // A peer counts when it is the master station or an IRT slave, both
                        // compared ignoring case; otherwise the port keeps no peer and Link will
                        // not follow it.
                        bool isP1Peer = string.Equals(port.peerPort.StationName,
                            pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase);
                        SlaveConfig peerDevice = pnConfig.slaveDevices.Find(
                            x => string.Equals(x.slaveCom.StationName, port.peerPort.StationName, 
                                StringComparison.InvariantCultureIgnoreCase));

                        if (isP1Peer || (peerDevice != null && peerDevice.IsIRT))
                        {
                            irtPort.PeerStationName = port.peerPort.StationName;
                            irtPort.PeerPortNr = port.peerPort.portNr;
                            irtPort.CableDelay = port.peerPort.CableDelay;
                        }
                    }

                    // Without port info, the class defaults for RxDelay and TxDelay stay in place.
                    if (port.portInfo != null)
                    {
                        irtPort.TxDelay = port.portInfo.MaxPortTxDelay;
                        irtPort.RxDelay = port.portInfo.MaxPortRxDelay;
                    }
                
                    irtData.ports.Add(irtPort);
                }
            }
        }

        /// <summary>
        /// Sums input and output lengths over the slave's internal submodules, each submodule
        /// device, and each module's internal submodules and submodule devices. Example: internal
        /// 4/2, one submodule 8/0 and a module with internal 0/6 give inputLen 12 and outputLen 8.
        /// The ConfigManager comes from APEnvironment, not from the caller.
        /// </summary>
        internal void GetLen(SlaveConfig slaveDevice, IRTSlaveData irtData)
        {
            int inputLen = 0, outputLen = 0;
            ConfigManager configManager = APEnvironment.ConfigController.ConfigManager;

            ConfigManager.IODataLen irtDataLen = configManager.GetIODataLen(slaveDevice.internalSubmodules);
            inputLen += irtDataLen.inputLen;
            outputLen += irtDataLen.outputLen;

            foreach (SubmoduleConfig submoduleConfig in slaveDevice.submoduleDevices)
            {
                List<Submodule> submodules = new List<Submodule>();
                // Each submodule device is measured on its own by wrapping it in a one-element
                // list.
                submodules.Add(submoduleConfig.submodule);

                ConfigManager.IODataLen subDeviceLen = configManager.GetIODataLen(submodules);
                inputLen += subDeviceLen.inputLen;
                outputLen += subDeviceLen.outputLen;
            }

            foreach (ModuleConfig moduleDevice in slaveDevice.moduleDevices)
            {
                ConfigManager.IODataLen moduleDeviceLen = configManager.GetIODataLen(moduleDevice.internalSubmodules);
                inputLen += moduleDeviceLen.inputLen;
                outputLen += moduleDeviceLen.outputLen;

                foreach (SubmoduleConfig submoduleConfig in moduleDevice.submoduleDevices)
                {
                    List<Submodule> submodules = new List<Submodule>();
                    submodules.Add(submoduleConfig.submodule);

                    ConfigManager.IODataLen subDeviceLen = configManager.GetIODataLen(submodules);
                    inputLen += subDeviceLen.inputLen;
                    outputLen += subDeviceLen.outputLen;
                }
            }

            irtData.inputLen = inputLen;
            irtData.outputLen = outputLen;
        }

        /// <summary>
        /// Calls the executable and writes the input into a xml file than reads the
        /// created output.xml to a list of IRTOutputData objects.
        /// </summary>
        /// <param name="master">Master device which is the reference for finding the P1 interface</param>
        /// <param name="irtDatas">List of irt controlled devices</param>
        /// <param name="result">Result of the execution of the exe file</param>
        /// <param name="errors">Returns a list of all Errors</param>
        /// <returns>Returns the list of irt parameters</returns>
        private List<IRTOutputData> CallLauther(MasterConfig master, List<IRTSlaveData> irtDatas,
            out IrtPlanningResult result, out List<IRTMessage> errors)
        {
            // Builds the planner input from the device list and the master through
            // IRTInputGenerator, runs the planner process, and reads the output only when it
            // reports ALL_OK. Any other result, including WARNINGS_ISSUED, yields an empty list
            // and the parsed errors.
            List<IRTOutputData> irtOutputDataList = new List<IRTOutputData>();

            IRTInputGenerator inputGenerator = new IRTInputGenerator(irtDatas, master);
            PELTELOR.ElreVia.ProfinetIO.ProfinetIRTInputV3.IRT_PlanningInput input = inputGenerator.GenerateInputXML();

            result = IRTDLLWrapper.CallIRTPlanning_64Bit();
                
            errors = new List<IRTMessage>();

            // Fill List of IRTOutputData
            if (result == IrtPlanningResult.ALL_OK)
            {
                IRTOutputInterpreter interpreter = new IRTOutputInterpreter();
                irtOutputDataList = interpreter.InterpretOutputFile();
            }
            else
            {
                // CreateErrorList already catches its own failures; this catch only adds a fixed
                // message if an exception still escapes it.
                try
                {
                    errors = IRTErrorInterpreter.CreateErrorList();
                }
                catch
                {
                    IRTMessage message = new IRTMessage("Parsing errors.xml failed", Core.Messages.Severity.Error);
                    errors.Add(message);
                }
            }

            return irtOutputDataList;
        }
    }
}
