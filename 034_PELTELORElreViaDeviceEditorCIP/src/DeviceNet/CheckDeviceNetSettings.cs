/*
 * Validates the DeviceNet settings below one or more master devices and reports the problems it
 * finds. For each master, CheckAllSlaves reads the node ID parameter from the master's own
 * connectors and from each module child. It records every ID that more than one device uses and
 * flags connections whose RPI is not a whole multiple of the bus task cycle time. The results live
 * in instance fields that each check clears first, so they describe only the master checked last.
 * CheckAndShowErrors posts them to the message storage after each master; CheckErrors followed by
 * GetLanguageModel turns them into message text instead.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public sealed class CheckDeviceNetSettings
    {
        /// <summary>
        /// Maps each node ID, stored as a boxed UInt32, to the name of the first device seen with
        /// it; a later device with the same ID counts as a duplicate.
        /// </summary>
        private Hashtable _htNodes = new Hashtable();
        /// <summary>
        /// Maps a duplicated node ID to one DeviceNetErrors entry whose ErrorMsg collects the names
        /// of every device that holds that ID.
        /// </summary>
        private Hashtable _htDoubledID = new Hashtable();
        /// <summary>
        /// Keyed by device name, with the shared node ID as the value; because it is a SortedList,
        /// adding a name that is already a key throws.
        /// </summary>
        private SortedList _htAllDoubleId = new SortedList();
        /// <summary>
        /// RPI warnings, one for each offending connection of a module.
        /// </summary>
        private List<DeviceNetErrors> _liTimingErrors = new List<DeviceNetErrors>();
        private List<DeviceNetErrors> _liGenericErrors = new List<DeviceNetErrors>();

        public CheckDeviceNetSettings()
        {
        }

        /// <summary>
        /// Empties every collection and then drops it. All other methods dereference these fields,
        /// so an instance must not be used again after Clear.
        /// </summary>
        public void Clear()
        {
            _htNodes.Clear();
            _htAllDoubleId.Clear();
            _htDoubledID.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();

            _htNodes = null;
            _htAllDoubleId = null;
            _htDoubledID = null;
            _liTimingErrors = null;
            _liGenericErrors = null;
        }

        /// <summary>
        /// Fills the result fields for one scanner. It first works out which objects count as bus
        /// modules. For each of them that is a MASTER, it gathers node IDs from the master's
        /// connectors and from its MODULE children, and checks each child connection's RPI against
        /// the master's bus task cycle time.
        /// </summary>
        private void CheckAllSlaves(IDeviceObject Scanner)
        {
            int projectHandle = Scanner.MetaObject.ProjectHandle;

            // Returns before anything is cleared, so a scanner without a valid project handle
            // leaves the previous results in place.
            if (projectHandle < 0) return;

            // Results are reset on every call, so duplicate node IDs are found only among the
            // devices of one master, never across masters.
            _htDoubledID.Clear();
            _htAllDoubleId.Clear();
            _htNodes.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();

            Guid[] BusModuleGuids = null;

            // For a NETWORK scanner, its sub-objects are taken directly as the bus modules.
            if (Scanner.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.NETWORK)
                BusModuleGuids = Scanner.MetaObject.SubObjectGuids;
            if (BusModuleGuids == null) // it can happen, that there is a connector-network inbetween!
            {
                // Otherwise the first sub-object that is an explicit connector of NETWORK module
                // type supplies the bus modules through its own sub-objects; the loop stops at the
                // first match.
                foreach (Guid subGuid in Scanner.MetaObject.SubObjectGuids)
                {
                    IMetaObject o = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, subGuid);
                    if (o != null && o.Object is IExplicitConnector && (o.Object as IExplicitConnector).ModuleType == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.NETWORK)
                    {
                        BusModuleGuids = o.SubObjectGuids;
                        break;
                    }
                }
            }
            // Both public entry points pass only MASTER scanners, so for them this branch always
            // applies. The master itself then becomes the single bus module, replacing whatever
            // the steps above found.
            if (Scanner.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.MASTER)
            {
                BusModuleGuids = new Guid[1];
                BusModuleGuids[0] = Scanner.MetaObject.ObjectGuid;
            }

            // If no bus module was found, nothing is checked and the just-cleared fields stay
            // empty.
            if (BusModuleGuids == null) return;

            foreach (Guid EtherNetIPGuid in BusModuleGuids)
            {
                IDeviceObject dObject = CIPHelper.GetCurrentDeviceObject(projectHandle, EtherNetIPGuid);

                if (dObject != null && dObject is IDeviceObject && dObject.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.MASTER)    // device, including network
                {
                    // Cycle time in ms, used below as the divisor for the RPI check; a value of 0
                    // turns that check off.
                    UInt32 uiBusTaskCycleTimeInMs = CIPHelper.GetBusTaskCycleTimeInMs(dObject as IDeviceObject2);

                    foreach (IConnector conn in dObject.Connectors)
                    {
                        // Parameter 256 on a connector holds the node ID as text; connectors
                        // without it, or with an empty value, are skipped.
                        if (conn.HostParameterSet.Contains(256L))
                        {
                            String stOTNodeId = conn.HostParameterSet.GetParameter(256L).Value;
                            if (!String.IsNullOrEmpty(stOTNodeId))
                            {
                                try
                                {
                                    UInt32 uiNodeId = 0;
                                    // The return value is ignored: text that is not a valid UInt32
                                    // leaves uiNodeId at 0, so all such devices are grouped under
                                    // node ID 0.
                                    UInt32.TryParse(stOTNodeId, out uiNodeId);
                                    // Hashtable.Contains compares the boxed UInt32 keys by value,
                                    // so two devices that both use ID 5 collide here.
                                    if (!_htNodes.Contains(uiNodeId))
                                    {
                                        _htNodes.Add(uiNodeId, dObject.MetaObject.Name);
                                    }
                                    else
                                    {
                                        // On the first collision for an ID, the earlier holder is
                                        // entered into both duplicate tables; later collisions
                                        // only add the new device. Example: if A, B and C all use
                                        // ID 3, the result is one entry whose message lists A, B,
                                        // C, and three names in _htAllDoubleId.
                                        if (!_htDoubledID.ContainsKey(uiNodeId))
                                        {
                                            // The error is tied to the guid of the bus module
                                            // being scanned and starts out with the first holder's
                                            // name, read back from _htNodes.
                                            DeviceNetErrors errorTree = new DeviceNetErrors(EtherNetIPGuid, (String)_htNodes[uiNodeId]);
                                            _htDoubledID.Add(uiNodeId, errorTree);
                                            _htAllDoubleId.Add(_htNodes[uiNodeId], uiNodeId);
                                        }
                                        // Here the name is added before the message is extended.
                                        // If this name is already a key, Add throws, the empty
                                        // catch swallows the exception, and the name is not
                                        // appended to the message.
                                        _htAllDoubleId.Add(dObject.MetaObject.Name, uiNodeId);
                                        String stTemp = (_htDoubledID[uiNodeId] as DeviceNetErrors).ErrorMsg;
                                        (_htDoubledID[uiNodeId] as DeviceNetErrors).ErrorMsg = stTemp + ", " + dObject.MetaObject.Name;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    foreach (Guid slaveModuleGuid in dObject.MetaObject.SubObjectGuids)
                    {
                        IDeviceObject device = CIPHelper.GetCurrentDeviceObject(projectHandle, slaveModuleGuid);
                        // Only MODULE children with at least one connector are checked; all other
                        // sub-objects are ignored.
                        if (device != null && device.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.MODULE && device.Connectors.Count > 0)
                        {
                            foreach (IConnector conn in device.Connectors)
                            {
                                // Same node ID handling as for the master's connectors, except
                                // that the error is tied to the module's guid.
                                if (conn.HostParameterSet.Contains(256L))
                                {
                                    String stOTNodeId = conn.HostParameterSet.GetParameter(256L).Value;
                                    if (!String.IsNullOrEmpty(stOTNodeId))
                                    {
                                        try
                                        {
                                            UInt32 uiNodeId = 0;
                                            UInt32.TryParse(stOTNodeId, out uiNodeId);
                                            if (!_htNodes.Contains(uiNodeId))
                                            {
                                                _htNodes.Add(uiNodeId, device.MetaObject.Name);
                                            }
                                            else
                                            {
                                                if (!_htDoubledID.ContainsKey(uiNodeId))
                                                {
                                                    DeviceNetErrors errorTree = new DeviceNetErrors(slaveModuleGuid, (String)_htNodes[uiNodeId]);
                                                    _htDoubledID.Add(uiNodeId, errorTree);
                                                    _htAllDoubleId.Add(_htNodes[uiNodeId], uiNodeId);
                                                }
                                                // Unlike the master loop, the message is extended
                                                // before the name goes into _htAllDoubleId, so a
                                                // repeated name still appears in the message even if
                                                // that Add throws.
                                                String stTemp = (_htDoubledID[uiNodeId] as DeviceNetErrors).ErrorMsg;
                                                (_htDoubledID[uiNodeId] as DeviceNetErrors).ErrorMsg = stTemp + ", " + device.MetaObject.Name;
                                                _htAllDoubleId.Add(device.MetaObject.Name, uiNodeId);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // Parameter 268435456 gives the number of connection
                                    // parameters to scan. If it is missing or not a valid number,
                                    // the count stays 0 and the loop below does nothing.
                                    UInt32 uiConnections = 0;
                                    if (conn.HostParameterSet.Contains(268435456L))
                                    {
                                        stOTNodeId = conn.HostParameterSet.GetParameter(268435456L).Value;
                                        UInt32.TryParse(stOTNodeId, out uiConnections);
                                    }

                                    for (int i = 0; i < uiConnections; i++)
                                    {
                                        IParameter pr = null;
                                        // Each connection has its own parameter ID, spaced
                                        // 16777216 apart: i = 0 gives 268500992 and i = 1 gives
                                        // 285278208.
                                        Int64 iParameterId = 268500992L + i * 16777216L;
                                        if (conn.HostParameterSet.Contains(iParameterId))
                                        {
                                            pr = conn.HostParameterSet.GetParameter(iParameterId);

                                            if (pr != null && pr.HasSubElements && pr.SubElements.Contains("RPI"))
                                            {
                                                UInt32 uiRPI = 0;

                                                // An RPI that cannot be parsed as a UInt32 skips
                                                // this connection without a warning.
                                                if (UInt32.TryParse(pr.SubElements["RPI"].Value, out uiRPI))
                                                {
                                                    // Integer division converts the value into the same
                                                    // millisecond unit as the cycle time and truncates:
                                                    // 75000 becomes 75, 7500 becomes 7, and anything
                                                    // below 1000 becomes 0, which the test below skips.
                                                    uiRPI /= 1000;
                                                    // Warns only when both values are non-zero and the
                                                    // RPI is not a whole multiple of the cycle time.
                                                    // With a 10 ms cycle, RPI 75 leaves remainder 5 and
                                                    // gives a warning; RPI 20 leaves 0 and gives none.
                                                    if (uiRPI != 0 && uiBusTaskCycleTimeInMs != 0 && (uiRPI % uiBusTaskCycleTimeInMs != 0))
                                                    {
                                                        String stConnectionType = String.Empty;

                                                        // The raw ConnectionType byte goes through
                                                        // ConfigType to get the enum value, and the enum's
                                                        // own ToString supplies the label. For example, 0x10
                                                        // gives COS, 1 gives POLLED, and 3 gives the
                                                        // combined flag names. If the sub-element is
                                                        // missing, the label stays empty.
                                                        if (pr.SubElements.Contains("ConnectionType"))
                                                        {
                                                            byte configByte = 0;
                                                            byte.TryParse(pr.SubElements["ConnectionType"].Value, out configByte);
                                                            DeviceNetConnection connection = new DeviceNetConnection();
                                                            connection.ConfigType = configByte;
                                                            stConnectionType = connection.Type.ToString();
                                                        }

                                                        // Strings.ErrorRPINotMultiple is filled with the
                                                        // connection type, module name, RPI in ms and cycle
                                                        // time in ms, in that order.
                                                        String stErrorTiming = String.Format(Strings.ErrorRPINotMultiple, stConnectionType, device.MetaObject.Name, uiRPI, uiBusTaskCycleTimeInMs);
                                                        _liTimingErrors.Add(new DeviceNetErrors(slaveModuleGuid, stErrorTiming));
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears this category's messages once, then checks each listed guid that is a visible
        /// device object and a MASTER, posting that master's results right away. Results have to be
        /// posted per master, because the next CheckAllSlaves call resets them.
        /// </summary>
        public void CheckAndShowErrors(System.Collections.Generic.ICollection<Guid> masterGuids)
        {
            APEnvironment.MessageStorage.ClearMessages(DeviceNetMessageCategory.Instance);

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle >= 0)
            {
                foreach (Guid metaGuid in masterGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaGuid);

                    // Skips any object whose type is not a device, is a hidden-object type, or
                    // that any registered adorner wants hidden.
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                        && !System.Linq.Enumerable.Any(APEnvironment.HiddenObjectAdorners, hoa => hoa.ShouldBeHidden(mos)))
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, metaGuid);
                        if (metaObject != null)
                        {
                            IDeviceObject dObject = metaObject.Object as IDeviceObject;
                            // Devices in the list that are not masters are ignored.
                            if (dObject.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.MASTER)
                            {
                                CheckAllSlaves(dObject);
                                ShowErrors();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same selection as CheckAndShowErrors but posts nothing. Since each check resets
        /// the fields, a later GetLanguageModel call reflects only the last master checked.
        /// </summary>
        public void CheckErrors(System.Collections.Generic.ICollection<Guid> masterGuids)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle >= 0)
            {
                foreach (Guid metaGuid in masterGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaGuid);

                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)
                        && !System.Linq.Enumerable.Any(APEnvironment.HiddenObjectAdorners, hoa => hoa.ShouldBeHidden(mos)))
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, metaGuid);
                        if (metaObject != null)
                        {
                            IDeviceObject dObject = metaObject.Object as IDeviceObject;
                            if (dObject.DeviceIdentification.Type == (uint)PELTELOR.ElreVia.DeviceIdentification.DeviceType.MASTER)
                            {
                                CheckAllSlaves(dObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders the stored results as text, with two lines per message: a messageguid line
        /// naming the object, then an error or warning line marked show_compile. Duplicate node IDs
        /// become errors, while timing and generic entries become warnings. Example for ID 3: the
        /// ErrorNodeIdDouble text for 3, followed by " : A, B".
        /// </summary>
        public String GetLanguageModel()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (_htDoubledID.Count > 0)
            {
                // Hashtable enumeration order is not specified, so duplicate-ID errors may come
                // out in any order.
                foreach (DictionaryEntry de in _htDoubledID)
                {
                    try
                    {
                        // The cast unboxes the UInt32 key that CheckAllSlaves stored.
                        String stErrorLine = String.Format(Strings.ErrorNodeIdDouble, (UInt32)de.Key);
                        DeviceNetErrors errorTree = de.Value as DeviceNetErrors;
                        stErrorLine = stErrorLine + " : " + errorTree.ErrorMsg;

                        sb.Append(String.Format("{{messageguid '{0}'}}\n", errorTree.ObjectGuid));
                        // Each entry ends with \n\r, after the \n that closes the guid line.
                        sb.Append("{error '" + stErrorLine + "' show_compile}\n\r");
                    }
                    catch
                    {
                    }
                }
            }
            if (_liTimingErrors.Count > 0)
            {
                foreach (DeviceNetErrors Error in _liTimingErrors)
                {
                    try
                    {
                        String stErrorLine = Strings.ErrorTiming;
                        stErrorLine = stErrorLine + " : " + Error.ErrorMsg;

                        sb.Append(String.Format("{{messageguid '{0}'}}\n", Error.ObjectGuid));
                        sb.Append("{warning '" + stErrorLine + "' show_compile}\n\r");
                    }
                    catch
                    {
                    }
                }
            }

            if (_liGenericErrors.Count > 0)
            {
                foreach (DeviceNetErrors Error in _liGenericErrors)
                {
                    try
                    {
                        String stErrorLine = Error.ErrorMsg;

                        sb.Append(String.Format("{{messageguid '{0}'}}\n", Error.ObjectGuid));
                        sb.Append("{warning '" + stErrorLine + "' show_compile}\n\r");
                    }
                    catch
                    {
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Posts the stored results to the DeviceNet message category, each tied to its object
        /// guid: duplicate IDs and generic entries as errors, RPI findings as warnings. It does not
        /// clear earlier messages, so the per-master calls from CheckAndShowErrors accumulate.
        /// </summary>
        private void ShowErrors()
        {
            if (_htDoubledID.Count > 0)
            {
                foreach (DictionaryEntry de in _htDoubledID)
                {
                    try
                    {
                        String stErrorLine = String.Format(Strings.ErrorNodeIdDouble, (UInt32)de.Key);
                        DeviceNetErrors errorTree = de.Value as DeviceNetErrors;
                        stErrorLine = stErrorLine + " : " + errorTree.ErrorMsg;
                        DeviceNetMessage msg = new DeviceNetMessage(stErrorLine, Severity.Error, errorTree.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, msg);
                    }
                    catch
                    {
                    }

                }
            }
            if (_liTimingErrors.Count > 0)
            {

                foreach (DeviceNetErrors Error in _liTimingErrors)
                {
                    try
                    {
                        String stErrorLine = Strings.ErrorTiming;
                        stErrorLine = stErrorLine + " : " + Error.ErrorMsg;
                        DeviceNetMessage msg = new DeviceNetMessage(stErrorLine, Severity.Warning, Error.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, msg);
                    }
                    catch
                    {
                    }
                }
            }
            if (_liGenericErrors.Count > 0)
            {
                foreach (DeviceNetErrors Error in _liGenericErrors)
                {
                    try
                    {
                        String stErrorLine = Error.ErrorMsg;
                        DeviceNetMessage msg = new DeviceNetMessage(stErrorLine, Severity.Error, Error.ObjectGuid);
                        APEnvironment.MessageStorage.AddMessage(DeviceNetMessageCategory.Instance, msg);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
