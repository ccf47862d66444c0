namespace PELTELOR.ElreVia.Ethercat
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Stateless helper class: everything it computes comes from the objects passed in or from
    /// APEnvironment lookups. Running address counters travel between methods as ref parameters
    /// rather than fields, so callers must pass the same variables through a whole walk.
    /// </summary>
    public static class ETCHelper
    {
        /// <summary>
        /// Berechnung zur Anpassung der InputbasedShift Zeit der DCs relativ zum Master
        /// </summary>
        /// <param name="nProjectHandle">Projekthandle (Parameter)</param>
        /// <param name="masterGuid">Master Guid (Parameter)</param>
        internal static long CalcInputBasedShiftTime(int nProjectHandle, Guid masterGuid)
        {
            // The master connector is found through ETCNotification.GetMaster for the given
            // project and guid; when that lookup fails or finds no master connector, the method
            // returns 0 without walking anything.
            IConnector con = GetConnectorMaster(masterGuid, nProjectHandle);
            if (con == null)
                return 0;

            // Starting value of the accumulated shift; the walk below adds 1000 or 300 per active
            // slave, in the units the inline comments there give. Example: two active slaves
            // directly under the master, each not an IExplicitConnector and each with one active
            // child slave. The first-level slaves see the initial flag true and add 1000 each,
            // their children see false and add 300 each, giving 8300 + 2000 + 600 = 10900.
            long lShiftTime = 8300;
            ETCHelper.CalcInputBasedShiftTime(con as IIoProvider, ref lShiftTime, true);
            // Returned negated, so the example above yields -10900.
            return -lShiftTime;
        }

        /// <summary>
        /// Depth-first walk of the provider tree. bIsMII is a by-value parameter here, so the
        /// update that CalcInputBasedShiftTimeOneSlave makes for a node is seen by that node's
        /// children but not by its later siblings, which keep the flag their parent passed down.
        /// </summary>
        internal static void CalcInputBasedShiftTime(IIoProvider ioProvider, ref long lShiftTime, bool bIsMII)
        {
            CalcInputBasedShiftTimeOneSlave(ioProvider, ref lShiftTime, ref bIsMII);
            foreach (IIoProvider child in ioProvider.Children)
            {
                CalcInputBasedShiftTime(child, ref lShiftTime, bIsMII);
            }
        }

        /// <summary>
        /// Handles one node. Only child connectors of slave module type are considered. Active ones
        /// that are not EL9010 add their increment, and every slave that passes the inactive check
        /// sets the flag that its own children will use.
        /// </summary>
        internal static void CalcInputBasedShiftTimeOneSlave(IIoProvider ioProvider, ref long lShiftTime, ref bool bIsMII)
        {
            IConnector con = ioProvider as IConnector;
            if (con.ModuleType == ETCConstants.ETC_MODULETYPE_SLAVE &&
                con.ConnectorRole == ConnectorRole.Child)
            {
                if (!IsEL9010(con))
                {
                    IDeviceObject deviceSlave = con.GetDeviceObject();
                    IMetaObject metaSlave = ioProvider.GetMetaObject();

                    // An inactive slave (no device or meta object, disabled, or excluded from
                    // build) returns before the flag is updated. The walk still continues into its
                    // children, and they inherit the flag of the inactive slave's parent.
                    if (deviceSlave == null || deviceSlave.Disable || metaSlave == null || IsExcludedFromBuild(metaSlave))
                        return;

                    if (bIsMII)
                        lShiftTime += 1000; // additional 1µs (only if the slave in a segment is of type MII)
                    else
                        lShiftTime += 300; // 300ns (standard)
                }
                // Also reached for EL9010 or invisible slaves, which add no time but still set the
                // flag for their children: true only when this provider is an IExplicitConnector.
                bIsMII = ioProvider is IExplicitConnector; // next times (for children slaves) the migth be overwritten
            }
        }

        /// <summary>
        /// Depth-first search for the slave whose meta object carries objectGuid. Each active,
        /// non-EL9010 slave visited before the target adds one to both counters. On success
        /// iIncrementalAddress holds the number of such slaves before the target, and
        /// iPhysicalAddress holds the caller's start plus that number, unless a fixed address reset
        /// it on the way. Returns true at the target; on false the counters keep their advanced
        /// values.
        /// </summary>
        internal static bool FindIoProvider(IIoProvider ioprovider, bool bSupportFixedAddresses, Guid objectGuid, 
            ref int iIncrementalAddress, ref int iPhysicalAddress)
        {
            IConnector con = ioprovider as IConnector;
            if (ETCConstants.ETC_MODULETYPE_SLAVE == con.ModuleType &&
                con.ConnectorRole == ConnectorRole.Child)
            {
                if (!IsEL9010(con))
                {
                    IDeviceObject deviceSlave = con.GetDeviceObject();
                    IMetaObject metaSlave = ioprovider.GetMetaObject();

                    // Returning here skips the inactive slave's whole subtree, so neither it nor
                    // any slave below it is counted or can be found.
                    if (deviceSlave == null || deviceSlave.Disable || metaSlave == null || IsExcludedFromBuild(metaSlave))
                        return false;


                    // With fixed addresses supported, a slave whose fixed-address flag parses as
                    // true and whose address parameter parses as int moves the physical counter to
                    // that address, and later slaves continue from it. Example: counter at 1003,
                    // this slave fixed at 2000: this slave reports 2000 if it is the target,
                    // otherwise the next slave gets 2001.
                    if (bSupportFixedAddresses)
                    {
                        bool bUseFixedPhysicalAddress = false;

                        if (bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_FIXEDPHYSADR)?.Value, out bUseFixedPhysicalAddress) && bUseFixedPhysicalAddress)
                        {
                            int iFixedPhysicalAddress = 0;

                            if (int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR)?.Value, out iFixedPhysicalAddress))
                            {
                                iPhysicalAddress = iFixedPhysicalAddress;
                            }
                        }
                    }

                    // Compared after the fixed address is applied and before the increments, so
                    // the target's own fixed address is returned and its own position is not
                    // counted.
                    if (metaSlave.ObjectGuid == objectGuid)
                        return true;

                    ++iIncrementalAddress;
                    ++iPhysicalAddress;   
                }
            }

            // Reached for non-slave nodes and for EL9010 or invisible slaves, which are walked
            // through without being counted.
            foreach (IIoProvider child in ioprovider.Children)
            {
                if (FindIoProvider(child, bSupportFixedAddresses, objectGuid, ref iIncrementalAddress, ref iPhysicalAddress))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Automatische Berechung der Ausgangsadresse.
        /// </summary>
        /// <param name="guidObject">derzeitiger Slave</param>
        /// <param name="nProjectHandle">Projekthandle (Parameter)</param>
        /// <returns>Neue Ausgangsadresse</returns>
        internal static int CalculateAutoAddress(Guid guidObject, int nProjectHandle, out int iPhysicalAddress)
        {
            // Set first because it is an out parameter. A missing object ends the method here with
            // 0 and physical address 0, unlike the later paths, which report 1001.
            iPhysicalAddress = 0;

            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
            if (metaObj == null)
                return 0;

            // Master lookup goes by the slave's guid; metaObj above serves as an existence check
            // for the slave.
            IConnector con = ETCHelper.GetConnectorMaster(guidObject, nProjectHandle);

            if (con != null)
            {
                bool bSupportFixedAddresses = false;

                // A missing parameter or text that does not parse as bool leaves fixed addresses
                // disabled.
                bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SUPPORTFIXEDADDRESSES)?.Value, out bSupportFixedAddresses);

                int iIncrementalAddress = 0; // in case fixed addresses are not supported!

                // Numbering starts at 1001 for physical and 0 for incremental addresses. Example
                // without fixed addresses: the target is the third active slave in depth-first
                // order, so FindIoProvider leaves 2 and 1003, and 2 is returned.
                iPhysicalAddress = 1001;

                if (FindIoProvider(con as IIoProvider, bSupportFixedAddresses, guidObject, ref iIncrementalAddress, ref iPhysicalAddress))
                    return iIncrementalAddress;
            }
            // No master, or target not found: the result is 0 with physical address 1001, the same
            // pair the first slave in the chain receives.
            iPhysicalAddress = 1001;
            return 0;
        }

        /// <summary>
        /// Prüfung, ob ein Slave-Device im externen Sync-Modus ist.
        /// </summary>
        /// <param name="ioprovider">Beliebiges Slave-Device</param>
        /// <returns>True -- ist im Externen Sync Modus</returns> 
        internal static bool CheckExternalSyncMode(IIoProvider ioprovider)
        {
            // Recursive search below ioprovider. It returns true at the first non-excluded child
            // slave with DC enabled whose TX PDOs contain all three 0x10F4 entries at subindices
            // 0x11, 0x12 and 0x13, and false when no slave in the subtree qualifies.
            foreach (IIoProvider child in ioprovider.Children)
            {
                // Excluded children are skipped together with their entire subtree.
                if (!child.Excluded)
                {
                    if (child is IConnector)
                    {
                        IConnector con = child as IConnector;
                        if (con.ModuleType == ETCConstants.ETC_MODULETYPE_SLAVE &&
                            con.ConnectorRole == ConnectorRole.Child)
                        {
                            if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_ENABLE))
                            {
                                string itemAppType = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_ENABLE).Value;
                                if (!String.IsNullOrEmpty(itemAppType))
                                {
                                    // DC enable counts when the value is "1" or "true" in any
                                    // letter case; other values skip the PDO check, but the search
                                    // still descends below this child.
                                    if ((itemAppType == "1") || (itemAppType.ToLowerInvariant() == "true"))
                                    {
                                        ArrayList alPDOObjects = new ArrayList();
                                        LoadSavePDOData data = new LoadSavePDOData();
                                        // The slave's PDO configuration is loaded into a fresh
                                        // list for this check only.
                                        data.LoadDataFromConfig(alPDOObjects, con);
                                        bool bSync0 = false;
                                        bool bSync1 = false;
                                        bool bLatch1 = false;
                                        foreach (PDOITEM item in alPDOObjects)
                                        {
                                            // Only TX PDOs with a sync manager index above 0 are
                                            // scanned. The three flags collect across all such
                                            // PDOs of this slave, so the entries may sit in
                                            // different PDOs.
                                            if ((item.Type == PDOTYPE.TX) && (item.iSm > 0))
                                            {
                                                foreach (PDOITEMENTRY entry in item.Entry)
                                                {
                                                    if (entry.uiIndex == 0x10F4)
                                                    {
                                                        //Latch 0 event
                                                        if (entry.usSubIndex == 0x11)
                                                            bSync0 = true;
                                                        //Latch 1 event
                                                        if (entry.usSubIndex == 0x12)
                                                            bSync1 = true;
                                                        //Latch 1 status
                                                        if (entry.usSubIndex == 0x13)
                                                            bLatch1 = true;
                                                    }
                                                }
                                            }
                                        }
                                        // When any of the three entries is missing, the search
                                        // continues into this child's own children below.
                                        if (bSync0 && bSync1 && bLatch1)
                                            return true;
                                    }
                                }
                            }
                        }
                    }


                    // Also reached for children that are not connectors or not slaves, so slaves
                    // nested below other nodes are still found.
                    if (CheckExternalSyncMode(child))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Derzeitigen Master zu einem Slave bestimmen
        /// </summary>
        /// <param name="guidObject">Guid des Slave-Devices</param>
        /// <param name="nProjectHandle">Handle des Projektes</param>
        /// <returns>IConnector des Master</returns>
        internal static IConnector GetConnectorMaster(Guid guidObject, int nProjectHandle)
        {
            // Any exception from the master lookup is caught and reported as null; callers in this
            // file treat null as having no master.
            try
            {
                return ETCHelper.GetConnectorMaster(ETCNotification.GetMaster(nProjectHandle, guidObject));
            }
            catch { }
            return null;
        }

        /// <summary>The master connector (module type 64) of a master device's meta object; null for none.</summary>
        internal static IConnector GetConnectorMaster(IMetaObject moMaster)
        {
            // A null meta object or a non-device object yields null; otherwise the first connector
            // of master module type wins, and later ones are ignored.
            IDeviceObject device = moMaster?.Object as IDeviceObject;
            if (device == null)
                return null;
            foreach (IConnector con in device.Connectors)
            {
                if (con.ModuleType == ETCConstants.ETC_MODULETYPE_MASTER)
                    return con;
            }
            return null;
        }

		/// <summary>The check below for a type given as a bus type number.</summary>
		public static bool CheckDeviceProperties(IMetaObjectStub mos, ref bool bIsType, uint uiType)
		{
			// The uint is cast to int without a checked context, so values above int.MaxValue wrap
			// to negative before the comparison.
			return CheckDeviceProperties(mos, ref bIsType, (int)uiType);
		}

		/// <summary>
		/// Ueberprueft, ob es sich um ein gueltiges EtherCAT-Geraet handelt über die Geräteparameter.
		/// </summary>
		/// <param name="mos">Metaojekt des Objektes</param>
		/// <returns>Returnt true, wenn es sich um ein Ethercat-Geraet handelt.</returns>
		public static bool CheckDeviceProperties(IMetaObjectStub mos, ref bool bIsType, int iType)
		{
			// Only the first property that is either a device property with an identification or
			// an explicit connector property decides: bIsType gets the type comparison and true is
			// returned. With neither kind present, bIsType is left as the caller passed it and
			// false is returned, so the return value tells whether bIsType was set.
			foreach (IObjectProperty prop in mos.Properties)
			{
				if (prop is IDeviceProperty && (prop as IDeviceProperty).DeviceIdentification != null)
				{
					bIsType = (prop as IDeviceProperty).DeviceIdentification.Type == iType;
					return true;
				}
				if (prop is IExplicitConProperty)
				{
					bIsType = (prop as IExplicitConProperty).ModuleType == iType;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Ueberprueft, ob es sich um ein User-Defined-Device handelt über die Geräteparameter.
		/// </summary>
		/// <param name="mos">Metaojekt des Objektes</param>
		/// <returns>Returnt true, wenn es sich um ein ungültiges Ethercat-Geraet handelt.</returns>
		public static bool CheckUserDeviceProperties(IMetaObjectStub mos, ref bool bIsType)
		{
			// Same first-match scheme as CheckDeviceProperties, but bIsType reports whether the
			// type reaches the respective threshold constant (>=) instead of equalling a given
			// type.
			foreach (IObjectProperty prop in mos.Properties)
			{
				if (prop is IDeviceProperty && (prop as IDeviceProperty).DeviceIdentification != null)
				{
					bIsType = (prop as IDeviceProperty).DeviceIdentification.Type >= ETCConstants.ETC_NOTVALID_DEVICE;
					return true;
				}
				if (prop is IExplicitConProperty)
				{
					bIsType = (prop as IExplicitConProperty).ModuleType >= ETCConstants.ETC_NOTVALID_MODULE;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Adressen im Netzwerk neu vergeben, wenn eine Adresse durch den Benutzer veraendert wurde
		/// </summary>
		/// <param name="master">MetaObjekt des Masters</param>
		/// <param name="bForceRecalc">Erzwingt eine Neuberechnung aller Adressen: "true"</param>
		internal static void CalcManualConfig(IMetaObject master, bool bForceRecalc)
		{
            // Default image starts, converted from byte to bit addresses by multiplying by 8: for
            // example 0x10800 * 8 = 0x84000 and 0x10000 * 8 = 0x80000.
            uint uiInStartBitAddress = 0x10800 * 8;
            uint uiOutStartBitAddress = 0x10000 * 8;
            // The mailbox start is not taken from master parameters, and its counter carries on
            // across every master connector processed below.
            uint uiMailboxStartBitAddress = 0x80000 * 8;

            uint uiInBitAddress = uiInStartBitAddress;
            uint uiOutBitAddress = uiOutStartBitAddress;
            uint uiMailboxBitAddress = uiMailboxStartBitAddress;
            bool bUseLRW = false;
            bool bUseSyncUnits = false;

            // The running counters start at the default in and out starts, and are moved to the
            // master's start addresses when the master overrides them.
            uint uiLastInAddress = uiInStartBitAddress;
            uint uiLastOutAddress = uiOutStartBitAddress;

			// Nothing is laid out unless the master is a device object with at least one
			// sub-object.
			if ((master != null) && (master.Object is IDeviceObject && master.SubObjectGuids.Length > 0))
			{
				IConnectorCollection cons = (master.Object as IDeviceObject).Connectors;
				// Each connector of master module type gets its own layout pass over its slaves,
				// with in and out counters reset for every pass.
				foreach (IConnector con in cons)
				{
					if (con.ModuleType == ETCConstants.ETC_MODULETYPE_MASTER)
					{
						if (con.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEOUTADR))
						{
							// Parameters hold byte addresses and are turned into bit addresses. A
							// value that fails to parse makes TryParse write 0, so the start then
							// becomes 0 rather than the default above.
							uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR).Value, out uiOutStartBitAddress);
							uiOutStartBitAddress = uiOutStartBitAddress * 8;
						}
						if (con.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEINADR))
						{
							uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR).Value, out uiInStartBitAddress);
							uiInStartBitAddress = uiInStartBitAddress * 8;
						}
						if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
							bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW).Value, out bUseLRW);
						if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
							bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS).Value, out bUseSyncUnits);
						// Counters and last-address markers restart at the start addresses in
						// effect for this connector, so the first slave lays out from there.
						uiInBitAddress = uiInStartBitAddress;
						uiOutBitAddress = uiOutStartBitAddress;
						uiLastInAddress = uiInStartBitAddress;
						uiLastOutAddress = uiOutStartBitAddress;

                        // The whole pass is grouped into one compound undo action, but only when
                        // the undo manager implements IUndoManager2. EndCompoundAction runs in
                        // finally, also when the pass throws, and the exception itself is
                        // swallowed.
                        IUndoManager undoManager = null;
                        try
                        {
                            undoManager = APEnvironment.ObjectMgr.GetUndoManager(master.ProjectHandle) as IUndoManager2;
                            if (undoManager != null)
                                undoManager.BeginCompoundAction("CalcManualAddresses");
                            ETCHelper.CalcManualConfig(con as IIoProvider, bForceRecalc, uiInStartBitAddress, uiOutStartBitAddress, ref uiInBitAddress, ref uiOutBitAddress, ref uiMailboxBitAddress, bUseLRW, bUseSyncUnits, ref uiLastInAddress, ref uiLastOutAddress);
                        }
                        catch { }
                        finally
                        {
                            if (undoManager != null)
                                undoManager.EndCompoundAction();
                        }
					}
				}
			}
		}

		/// <summary>
		/// Delegates to the language model manager by project handle and object guid; metaObject is
		/// dereferenced, so it has to be non-null.
		/// </summary>
		internal static bool IsExcludedFromBuild(IMetaObject metaObject)
		{
			return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

        /// <summary>
        /// Per-slave record kept while collecting: the device and provider, the provider it was
        /// found under, the last slave passed in when it was collected, whether it was the first
        /// collected slave under that parent, and the physical address it was given.
        /// </summary>
        internal class SlaveInfo
        {
            IDeviceObject _device;
            IIoProvider _ioProvider;
            IIoProvider _parent;
            IIoProvider _lastSlave;
            bool _bFirstSubDevice;

            public SlaveInfo(IDeviceObject device, IIoProvider ioProvider)
            {
                _device = device;
                _ioProvider = ioProvider;
            }

			/// <summary>
			/// Filled in CollectSlavesRecursively from the running physical address counter.
			/// </summary>
			internal int PhysicalAddress { get; set; }
            public IDeviceObject Device
            {
                get { return _device; }
            }

            public IIoProvider IoProvider
            {
                get { return _ioProvider; }
            }

            public IIoProvider Parent
            {
                get { return _parent; }
                set { _parent = value; }
            }

            public IIoProvider LastSlave
            {
                get { return _lastSlave; }
                set { _lastSlave = value; }
            }

            public bool FirstSubDevice
            {
                get { return _bFirstSubDevice; }
                set { _bFirstSubDevice = value; }
            }
        }
        
        /// <summary>
        /// Depth-first collection of active slaves into dictSlaves. Keys hold the sync unit in the
        /// upper 32 bits and the collection index in the lower 32 bits, so iterating the sorted
        /// list yields slaves grouped by sync unit and, within a unit, in tree order. iIndex and
        /// iPhysicalAddress advance once per collected slave. The return value is the lastSlave the
        /// caller should hand to the next sibling.
        /// </summary>
        internal static IIoProvider CollectSlavesRecursively(LSortedList<long, SlaveInfo> dictSlaves, bool bUseSyncUnits,
			                                                 IIoProvider ioprovider, IIoProvider parent, IIoProvider lastSlave, 
			                                                 ref int iIndex, ref int iPhysicalAddress, bool bParentUseSubDevice, bool bSupportFixedAddresses)
        {
            // Sub-device mode is inherited from the parent. It is switched off once this node is
            // collected as a slave, and switched on for the remaining children once a child
            // reports port number 2.
            bool bUseSubDevice = bParentUseSubDevice;

            // A node counts as a slave only with the slave type id, a vendor id parameter, and not
            // being EL9010 or invisible; any other node is just walked through to its children.
            if (ioprovider.TypeId == ETCConstants.ETC_MODULETYPE_SLAVE &&
                ioprovider.ParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE)
                && !IsEL9010(ioprovider as IConnector)) // Wenn ioprovider kein Slave, wird "ioprovider.ParameterSet.Contains()" nie ausgeführt!
            {
                IMetaObject metaSlave = ioprovider.GetMetaObject();
                IDeviceObject deviceSlave = metaSlave.Object as IDeviceObject;

                // Excluded, disabled or excluded-from-build slaves end this branch: the children
                // are not visited, nothing is counted, and lastSlave is passed back unchanged.
                bool bRemoved = ioprovider.Excluded || ioprovider.Disabled;
                if (IsExcludedFromBuild(metaSlave))
                    bRemoved = true;

                if (!bRemoved)
                {
                    int iSyncUnit = -1;
                    // The sync unit is read only when sync units are enabled. A missing or empty
                    // value leaves -1 and unparsable text becomes 0 through TryParse; both keep
                    // the slave in the default group.
                    if (bUseSyncUnits && ioprovider.ParameterSet.Contains(ETCConstants.ETC_SYNCUNIT))
                    {
                        IParameter par = ioprovider.ParameterSet.GetParameter(ETCConstants.ETC_SYNCUNIT);
                        if (!string.IsNullOrEmpty(par.Value))
                            int.TryParse(par.Value, out iSyncUnit);
                    }
                    // Sort key: collection index in the low 32 bits, positive sync unit in the
                    // high 32 bits. Example: index 5 in sync unit 2 gives (2 << 32) | 5 =
                    // 8589934597, which sorts after every slave of units 0 and 1 whatever their
                    // index.
                    Int64 iSortProp = (iIndex & 0xFFFFFFFF);
                    if (iSyncUnit > 0)
                        iSortProp |= ((iSyncUnit & 0xFFFFFFFF) << 32);

                    SlaveInfo info = new SlaveInfo(deviceSlave, ioprovider);
                    info.Parent = parent;
                    info.LastSlave = lastSlave;
                    // FirstSubDevice is true when no slave collected so far has the same parent;
                    // the check scans every collected entry each time.
                    bool bParentHasChildren = false;
                    foreach (KeyValuePair<long, SlaveInfo> key in dictSlaves)
                    {
                        if (key.Value.Parent == parent)
                            bParentHasChildren = true;
                    }
                    info.FirstSubDevice = !bParentHasChildren;

                    // Physikalische Adresse
                    FixedPhysicalAddresses.GetFixedPhysicalAdress(ioprovider, ref iPhysicalAddress, bSupportFixedAddresses);
                    // The counter first goes by ref through
                    // FixedPhysicalAddresses.GetFixedPhysicalAdress; this slave then takes its
                    // value, and the counter advances by one. CalcManualConfig passes fixed
                    // addresses as off.
                    info.PhysicalAddress = iPhysicalAddress++;
                    dictSlaves.Add(iSortProp, info);

                    ++iIndex;
                    // This slave becomes the last slave seen by its children.
                    lastSlave = ioprovider;
                    // Do not exlude sub devices of subdevices (EK1110 -> 2*(EK1122 -> EPU2513))
                    bUseSubDevice = false;
                }
                else
                {
                    // if device excluded do not scan it's childs (Privalix devices can not hold childs)

                    return lastSlave;
                }
            }

            // Saving lastSlave before scanning port childs.
            IIoProvider lastSlaveBeforeChilds = lastSlave;

            // Children are visited in order, and lastSlave threads through them: each child
            // receives the value returned for the previous one. Once a child with port number 2
            // appears, that child and all later siblings get sub-device mode on.
            foreach (IIoProvider child in ioprovider.Children)
            {
                if (child.ParameterSet.Contains(ETCConstants.ETC_PORTNUMBER))
                {
                    string stPortNumber = child.ParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER).Value;
                    if (!string.IsNullOrEmpty(stPortNumber))
                    {
                        int iPortNumber;
                        // Unparsable text becomes 0 and changes nothing.
                        int.TryParse(stPortNumber, out iPortNumber);
                        if (iPortNumber == 2)
                            bUseSubDevice = true;
                    }
                }
                lastSlave = CollectSlavesRecursively(dictSlaves, bUseSyncUnits, child, ioprovider, lastSlave, ref iIndex, ref iPhysicalAddress, bUseSubDevice, bSupportFixedAddresses);

            }

            // By default the lastSlave from before the children is returned, so the next sibling
            // sees this node, or for a non-slave node the lastSlave it received. With sub-device
            // mode on and this node not an IExplicitConnector, the last slave found among the
            // children is returned instead.
            if (bUseSubDevice && !(ioprovider is IExplicitConnector))
                lastSlaveBeforeChilds = lastSlave; // wenn alle bis auf den letzen (offenen Port) fertig, dier das LastSlave nehmen, was davor gesettet wurde.

            return lastSlaveBeforeChilds;

        }

        /// <summary>
        /// Second stage of the public CalcManualConfig: collects the slaves under the master
        /// provider, then lays out each one in sorted key order via CalcSlaveData. The counters are
        /// ref parameters, so the caller sees where in, out and mailbox ended. An exception ends
        /// the loop and is not passed on.
        /// </summary>
        private static void CalcManualConfig(IIoProvider masterprovider, bool bForceRecalc, uint uiInStartBitAddress, uint uiOutStartBitAddress, 
			ref uint uiInBitAddress, ref uint uiOutBitAddress, ref uint uiMailboxBitAddress, bool bUseLRW, bool bUseSyncUnits, ref uint uiLastInAddress, ref uint uiLastOutAddress)
        {
			LSortedList<Int64, SlaveInfo> collectedSlaves = new LSortedList<Int64, SlaveInfo>();

			int iIncrementalAddress = 0; // Starting with 0
			int iPhysicalAddress = 1001; // Starting with 1001

			try
			{
				// Collection starts at the master provider with no parent or last slave,
				// sub-device mode off and fixed addresses off.
				CollectSlavesRecursively(collectedSlaves, bUseSyncUnits, masterprovider, null, null, ref iIncrementalAddress, ref iPhysicalAddress, false, false);
				int iLastSyncUnit = 0;
				bool bCCConfigured = false;
				foreach (KeyValuePair<Int64, SlaveInfo> slave in collectedSlaves)
				{
					// The upper 32 bits of the key are the sync unit; slaves without a positive
					// unit give 0.
					int iSyncUnit = (int)(slave.Key >> 32);
					// A change of sync unit rounds the in and out counters up to the next byte, so
					// every unit starts on a whole byte. Example: 0x84003 becomes ((0x84003 + 7) /
					// 8) * 8 = 0x84008, while an already aligned value stays as it is.
					if (iLastSyncUnit != iSyncUnit)
					{
						uiInBitAddress = ((uiInBitAddress + 7) / 8) * 8; //rundung auf das letztgroessere byte
						uiOutBitAddress = ((uiOutBitAddress + 7)/8)*8; //rundung auf das letztgroessere byte
					}
					// CalcSlaveData berechnet alle Bit-Daten

                    CalcSlaveData(slave.Value.Device, bForceRecalc, uiInStartBitAddress, uiOutStartBitAddress, ref uiInBitAddress, ref uiOutBitAddress, ref uiMailboxBitAddress, bUseLRW, ref uiLastInAddress, ref uiLastOutAddress, ref bCCConfigured);
					iLastSyncUnit = iSyncUnit;
				}
			}
			catch { }
		}
        /// <summary>
        /// Recomputes one device's layout on the given meta object, which CheckParameters passes as
        /// a clone. Each connector gets its auto-increment and physical address parameters, and
        /// connectors with FMMUs get new global addresses in their FMMU entries. The shared in, out
        /// and mailbox counters advance past the space this device uses, and bCCConfigured is set
        /// when an output FMMU maps a CC sync manager.
        /// </summary>
        internal static void CalcParameters(IMetaObject metasave, bool bUseLRW, ref bool bCCConfigured, uint uiLastIn, uint uiInStartBitAddress, uint uiOutStartBitAddress, 
			ref uint uiInBitAddress, ref uint uiOutBitAddress, ref uint uiMailboxBitAddress)
        {
            if (metasave != null)
            {
                int iPhysicalAddress;
                // Positions are computed by guid from the stored project tree, not from metasave.
                int iNewAutoAddress = ETCHelper.CalculateAutoAddress(metasave.ObjectGuid, metasave.ProjectHandle, out iPhysicalAddress);

                foreach (IConnector con in (metasave.Object as IDeviceObject).Connectors)
                {
                    if (con.HostParameterSet.Contains(ETCConstants.ETC_AUTOINCPARAADR))
                    {
                        // The auto-increment address is stored as the negated position
                        // reinterpreted as uint: position 0 gives 0, position 2 gives 4294967294.
                        uint uiParam = (uint)-iNewAutoAddress;
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOINCPARAADR).Value = uiParam.ToString();
                    }

                    if (con.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                        con.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value = iPhysicalAddress.ToString();

                    // Layout happens only for connectors that have FMMUs; the address parameters
                    // above are written for every connector.
                    if (FMMU.GetNumberofFMMUs(con) > 0)
                    {
                        // Holen der FMMU-Objekte aus dem Slave
                        ETCStructMMUChannel[] aFMMUData = FMMU.GetFMMUsFromDevice(con);
                        ETCStructSyncChannel[] aSMData = SyncManager.GetSyncManagersFromDevice(con);
                        int iNumOfInputFromDevice = 0;
                        int iNumOfOutFromDevice = 0;

                        uint uiSlaveSpezificInBitAdress = 0;
                        uint uiSlaveSpezificOutBitAdress = 0;
                        bool bIsModularDevice = false;

                        bool bLocalUseLRDLWR = false;

                        #region ModularDevice

                        // Missing or unparsable flags leave modular mode and the local LRD/LWR
                        // override off.
                        if (con.HostParameterSet.Contains(ETCConstants.ETC_MODULARDEVICE))
                            bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MODULARDEVICE).Value, out bIsModularDevice);

                        if (con.HostParameterSet.Contains(ETCConstants.ETC_USELRDLWR))
                            bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_USELRDLWR).Value, out bLocalUseLRDLWR);

                        // Modular devices size their data from the PDO configuration: entries of
                        // TX PDOs add to the slave's input size, and entries of other PDOs add to
                        // its output size. Entries whose size is a multiple of 8 first round the
                        // shared counter up to a byte; the counters themselves advance later, in
                        // the FMMU loop.
                        if (bIsModularDevice)
                        {
                            LoadSavePDOData pdoData = new LoadSavePDOData();
                            ArrayList lPDOObjects = new ArrayList();
                            pdoData.LoadDataFromConfig(lPDOObjects, con);

							// Without any PDOs, both counters are still byte-aligned.
							if (lPDOObjects.Count == 0)
							{
								uiInBitAddress = (((uiInBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
								uiOutBitAddress = (((uiOutBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
							}

                            foreach (PDOITEM pdoItem in lPDOObjects)
                            {
								if (pdoItem.iSm >= 0) // only for SM PDOs (no MPDOs)
								{
                                foreach (PDOITEMENTRY item in pdoItem.Entry)
                                {
                                    if (pdoItem.Type == PDOTYPE.TX)
                                    {
                                            uiSlaveSpezificInBitAdress += item.uiSize;

                                            if (item.uiSize % 8 == 0)
                                            {
                                                uiInBitAddress = (((uiInBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
                                                // With LRW and no local override, a byte-sized input
                                                // also aligns the out counter, keeping both counters
                                                // in step for the equalization below.
                                                if (bUseLRW && !bLocalUseLRDLWR)
                                                    uiOutBitAddress = (((uiOutBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
                                            }
                                    }
                                    else
                                {
                                            uiSlaveSpezificOutBitAdress += item.uiSize;

                                            if (item.uiSize % 8 == 0)
                                            {
                                        uiOutBitAddress = (((uiOutBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
                                    }
                                }
                            }
                        }
                            }
                        }
                        else
                        {
                            // Non-modular devices read the input and output counts from map
                            // parameters; missing or unparsable counts give 0 and skip the loops.
                            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
                                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value, out iNumOfInputFromDevice);


                            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
                                int.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value, out iNumOfOutFromDevice);

                            for (int i = 0; i < iNumOfInputFromDevice; i++)
                            {
                                // Inputs are parameters with ids from ETC_INP + 1 upward, and a
                                // missing id is skipped without ending the loop. Byte-sized inputs
                                // align the in counter, and with LRW the out counter, before their
                                // size is added to the slave total.
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
                                {
                                    int iBitSize = (int)con.HostParameterSet.GetParameter(ETCConstants.ETC_INP + i + 1).GetBitSize();

                                    if (iBitSize % 8 == 0)
                                    {
                                        uiInBitAddress = (((uiInBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
                                        if (bUseLRW && !bLocalUseLRDLWR)
                                            uiOutBitAddress = ((((uiOutBitAddress + 7) / 8) * 8)); //alignment on byte 
                                    }
                                    uiSlaveSpezificInBitAdress = uiSlaveSpezificInBitAdress + (uint)iBitSize;
                                }
                            }

                            // Outputs work the same way from ETC_OUT + 1 upward, aligning only the
                            // out counter.
                            for (int i = 0; i < iNumOfOutFromDevice; i++)
                            {
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
                                {
                                    int iBitSize = (int)con.HostParameterSet.GetParameter(ETCConstants.ETC_OUT + i + 1).GetBitSize();

                                    if (iBitSize % 8 == 0)
                                    {
                                        uiOutBitAddress = (((uiOutBitAddress + 7) / 8) * 8); //rundung auf das letztgroessere byte
                                    }
                                    uiSlaveSpezificOutBitAdress = uiSlaveSpezificOutBitAdress + (uint)iBitSize;
                                }
                            }
                        }

                        // In LRW mode without local override, the in and out offsets from their
                        // starts are made equal by raising the smaller one. Example: in at start +
                        // 24, out at start + 16, so out moves to start + 24; equal offsets leave
                        // both unchanged.
                        if (bUseLRW && !bLocalUseLRDLWR)
                        {
                            uint uiInAdress = uiInBitAddress - uiInStartBitAddress;
                            uint uiOutAdress = uiOutBitAddress - uiOutStartBitAddress;

                            if (uiInAdress > uiOutAdress) // Out addresses has to start at the same bit position as the input addresses
                            {
                                uiOutBitAddress = uiOutStartBitAddress + uiInAdress;
                            }
                            else
                            {
                                uiInBitAddress = uiInStartBitAddress + uiOutAdress;                              
                            }

                        }

                        #endregion

                        // Flags zum Erweitern der Bitlängen der Ein- und Ausgabe auf die im Device-Editor eingestellten Längen
                        uint uiNumOfIn = 0;
                        uint uiNumOfOut = 0;
                        // Counts output FMMUs, and input FMMUs outside the mailbox address range.
                        // When a direction has exactly one FMMU, that FMMU later takes the whole
                        // slave-specific size computed above instead of the size encoded in its
                        // own fields.
                        for (int iIndex = 0; iIndex < aFMMUData.Length; iIndex++)
                        {
                            ETCStructMMUChannel SMData = aFMMUData[iIndex];

                            if (SMData.byAccess == ETCConstants.ETC_FMMUOUTPUT)
                                uiNumOfOut++;

                            if (SMData.byAccess == ETCConstants.ETC_FMMUINPUT)
							{
								if ((SMData.uiPhysStartAdr >= ETCConstants.ETC_PDOOUT) || (SMData.uiPhysStartAdr < ETCConstants.ETC_PDOIN)) //If it is not a Mailbox Protocoll Address
									uiNumOfIn++;                            
							}
                        }


                        // loop over all Fmmus
                        Dictionary<uint, uint> physStartAddressBitAdressMap = new Dictionary<uint, uint>();
                        // Maps a physical start address to the bit address first given to it.
                        // FMMUs that share a sync manager address thus get the same global
                        // address, and the counter advances only for the first of them.
                        for (int iIndex = 0; iIndex < aFMMUData.Length; iIndex++)
                        {
                            ETCStructMMUChannel SMData = aFMMUData[iIndex];

                            //get Type and length from SyncManagers
                            byte bType = 0xFF;
                            uint iLength = 0;
                            // Type and length come from the first sync manager with the same
                            // physical start address; with no match, bType stays 0xFF and iLength
                            // 0.
                            if (aSMData != null)
                            {
                                foreach (ETCStructSyncChannel sm in aSMData)
                                {
                                    if (sm.uiPhysStartAdr == SMData.uiPhysStartAdr)
                                    {
                                        bType = sm.byType;
                                        iLength = sm.uiLength;
                                        break;
                                    }
                                }
                            }

                            // Size from the FMMU's own fields. Example: length 2, start bit 0, end
                            // bit 7 gives (2 - 1) * 8 + 8 = 16 bits; length 1, start bit 2, end
                            // bit 4 gives 3 bits.
                            uint uiBitSize = (uint)((SMData.uiLength - 1) * 8 + (SMData.byEndBit - SMData.byStartBit + 1));
                            uint uiBitAdress = 0;
                            if (SMData.uiPhysStartAdr >= ETCConstants.ETC_PDOOUT || SMData.uiPhysStartAdr < ETCConstants.ETC_PDOIN) // If it is not a Mailbox Protocoll Address
                            {
                                if (SMData.byAccess == ETCConstants.ETC_FMMUOUTPUT)
                                {
                                    if (bType == ETCConstants.ETC_SMOUTPUT)
                                    {
                                        uiBitAdress = uiOutBitAddress;

                                        // A single output FMMU takes the slave's summed output
                                        // size, or the sync manager length times 8 when that sum
                                        // is 0; for example, length 4 gives 32 bits.
                                        if (uiNumOfOut == 1)
                                        {
                                            uiBitSize = uiSlaveSpezificOutBitAdress;
                                            if (uiBitSize == 0)
                                                uiBitSize = iLength * 8;
                                        }

                                        if (!physStartAddressBitAdressMap.ContainsKey(SMData.uiPhysStartAdr))
                                            uiOutBitAddress += uiBitSize;
                                    }

                                    // A CC sync manager points this output FMMU at uiLastIn, the
                                    // input address CalcSlaveData hands in, marks bCCConfigured,
                                    // and leaves the out counter where it is.
                                    if (bType == ETCConstants.ETC_SMCC)
                                    {
                                        bCCConfigured = true;
                                        uiBitAdress = uiLastIn;
                                    }
                                }

                                if (SMData.byAccess == ETCConstants.ETC_FMMUINPUT && (bType == ETCConstants.ETC_SMINPUT))
                                {
                                    uiBitAdress = uiInBitAddress;

                                    // With LRW, the input is placed in the output area at the same
                                    // offset: in start 0x84000, out start 0x80000 and counter
                                    // 0x84010 give 0x80010. The in counter still advances in its
                                    // own range.
                                    if (bUseLRW && !bLocalUseLRDLWR)
                                    {
                                        uiBitAdress = uiBitAdress - uiInStartBitAddress + uiOutStartBitAddress; //this is 8 * n
                                    }

                                    // A single input FMMU likewise takes the slave's summed input
                                    // size, falling back to the sync manager length times 8.
                                    if (uiNumOfIn == 1)
                                    {
                                        uiBitSize = uiSlaveSpezificInBitAdress;
                                        if (uiBitSize == 0)
                                            uiBitSize = iLength * 8;
                                    }

                                    if (!physStartAddressBitAdressMap.ContainsKey(SMData.uiPhysStartAdr))
                                        uiInBitAddress += uiBitSize;
                                }
                            }
                            else //Set Mailbox Input/Output Address
                            {
                                // Mailbox FMMUs take consecutive bit positions from the shared
                                // mailbox counter, one per FMMU.
                                uiBitAdress = uiMailboxBitAddress;
                                uiMailboxBitAddress += 1; //Mailbox hast zwei Eintraege
                            }

                            // An address of 0 means no branch assigned one, as for an output FMMU
                            // whose sync manager is neither output nor CC, and then the FMMU entry
                            // is left as it is.
                            if (uiBitAdress != 0)
                            {
                                uint uiGlobalBitAdress;
                                if (!physStartAddressBitAdressMap.TryGetValue(SMData.uiPhysStartAdr, out uiGlobalBitAdress))
                                {
                                    physStartAddressBitAdressMap.Add(SMData.uiPhysStartAdr, uiBitAdress);
                                }
                                else
                                {
                                    uiBitAdress = uiGlobalBitAdress;
                                }

                                // The bit address is split into a byte start and a bit range, and
                                // the length covers every byte touched. Example: address 0x84005
                                // (byte 0x10800, bit 5) with 6 bits gives end bit (0x84005 + 5) %
                                // 8 = 2 and byte size (6 + 7) / 8 = 1; because start bit 5 exceeds
                                // end bit 2, the length becomes 2.
                                SMData.dwGlobStartAdr = (uiBitAdress / 8);
                                SMData.byStartBit = (byte)(uiBitAdress % 8);
                                SMData.byEndBit = (byte)((uiBitAdress + uiBitSize - 1) % 8);
                                uint iGlobalByteSize = (uint)((uiBitSize + 7) / 8);
                                if (SMData.byStartBit > SMData.byEndBit)
                                    iGlobalByteSize++;
                                SMData.uiLength = iGlobalByteSize;

                                // The edited entry is written back into the connector at the same
                                // index.
                                FMMU.EditFMMUInDevice(SMData, iIndex, con);

                            }
                        }

                        // Same equalization after this slave's FMMUs, so the next slave again
                        // starts its inputs and outputs at one relative offset.
                        if (bUseLRW && !bLocalUseLRDLWR)
                        {
                            uint uiInAdress = uiInBitAddress - uiInStartBitAddress;
                            uint uiOutAdress = uiOutBitAddress - uiOutStartBitAddress;

                            if (uiInAdress > uiOutAdress) // Out addresses has to start at the same bit position as the input addresses
                            {
                                uiOutBitAddress = uiOutStartBitAddress + uiInAdress;
                            }
                            else
                            {
                                uiInBitAddress = uiInStartBitAddress + uiOutAdress;
                            }

                        }

                    }
                }
            }
        }
        /// <summary>
        /// Returns true when connectors at the same position differ in their number of host
        /// parameters, or when a parameter at the same position differs in identifier, in bit size,
        /// or (for channel type None) in value ignoring case. Values of I/O channel parameters may
        /// differ without counting. Comparison is by position, so a reordered parameter counts as a
        /// change, and any exception during the comparison also yields true.
        /// </summary>
        internal static bool CompareParameters(IDeviceObject slaveDevice, IDeviceObject newDeviceObject)
        {
            bool bChange = false;

            try
            {
                for (int i = 0; i < slaveDevice.Connectors.Count; i++)
                {
                    IConnector slavecon = slaveDevice.Connectors[i];
                    IConnector newcon = newDeviceObject.Connectors[i];
                    if (slavecon.HostParameterSet.Count == newcon.HostParameterSet.Count)
                    {
                        for (int j = 0; j < slavecon.HostParameterSet.Count; j++)
                        {
                            IDataElement slavecondata = slavecon.HostParameterSet[j];
                            IDataElement newcondata = newcon.HostParameterSet[j];
                            if (slavecondata.Identifier != newcondata.Identifier
                                  || slavecondata.GetBitSize() != newcondata.GetBitSize()
                                  || (string.Compare(slavecondata.Value, newcondata.Value, StringComparison.InvariantCultureIgnoreCase) != 0 &&  (slavecondata as IParameter).ChannelType == ChannelType.None))
                            {
                                bChange = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bChange = true;
                        break;
                    }
                }

            }
            catch
            {
                bChange = true;
            }
            return bChange;

        }

        /// <summary>
        /// Clones the stored meta object, recomputes the clone with the shared counters, and
        /// reports whether it now differs from the stored device. Whenever the clone is a device
        /// the counters advance, changed or not. newDeviceObject is the clone's device, or null
        /// with false returned when the clone is not a device.
        /// </summary>
        internal static bool CheckParameters(IDeviceObject slaveDevice, out IDeviceObject newDeviceObject, bool bUseLRW, ref bool bCCConfigured, uint uiLastIn,
            uint uiInStartBitAddress, uint uiOutStartBitAddress, ref uint uiInBitAddress, ref uint uiOutBitAddress, ref uint uiMailboxBitAddress)
        {
            bool bChange = false;
            
            newDeviceObject = null;
            IMetaObject newMetaObject = slaveDevice.MetaObject.Clone() as IMetaObject;
            if (newMetaObject != null && newMetaObject.Object is IDeviceObject)
            {
                newDeviceObject = newMetaObject.Object as IDeviceObject;


                ETCHelper.CalcParameters(newMetaObject, bUseLRW, ref bCCConfigured, uiLastIn, uiInStartBitAddress, uiOutStartBitAddress, ref uiInBitAddress, ref uiOutBitAddress, ref uiMailboxBitAddress);

                bChange = CompareParameters(slaveDevice, newDeviceObject);
            }
            return bChange;
        }
        

        /// <summary>
        /// Berechung der Ein- und Ausgabeadresse. Ausserdem wird geprueft, ob diese Register gesetzt wurden oder Objekte in diese Prozessabbilder eingetragen wurden.
        /// </summary>
        /// <param name="device">Slave device</param> 
        /// <param name="bForceRecalc">Erzwingt eine Neuberechnung aller Adressen: "true"</param>
        /// <param name="uiInStartBitAddress">Startadresse des Masters</param>
        /// <param name="uiOutStartBitAddress">Startadresse des Masters</param>
        /// <param name="uiInBitAddress">Addresszähler, gibt an, in welchen Bereich eingetragen wird</param>
        /// <param name="uiOutBitAddress">Addresszähler, gibt an, in welchen Bereich eingetragen wird</param>
        /// <param name="uiMailboxBitAddress">Addresszähler, gibt an, in welchen Bereich eingetragen wird</param>
        /// <param name="bUseLRW">USE LRW, Option am Master</param>
        /// <param name="uiLastInAddress">Kleinste Eingabeadresse auf dem aktuellen Bit</param>
        /// <param name="uiLastOutAddress">Kleinste Ausgabeadresse auf dem aktuellen Bit</param>
        /// <param name="bUseCCSource">Slave ist eine CC-Quelle</param>
		private static void CalcSlaveData(IDeviceObject device, bool bForceRecalc, uint uiInStartBitAddress, uint uiOutStartBitAddress,
			ref uint uiInBitAddress, ref uint uiOutBitAddress, ref uint uiMailboxBitAddress, bool bUseLRW, ref uint uiLastInAddress, ref uint uiLastOutAddress, ref bool bUseCCSource)
        {

            // Snapshots of the counters before this slave; afterwards they become the last in and
            // out addresses when the condition at the end holds.
            uint uiTestLastIn = uiLastInAddress;
            uint uiTestInBit = uiInBitAddress;
            uint uiTestOutBit = uiOutBitAddress;
            bool bUseCC = false;

            bool bForceRecalcConnector = bForceRecalc;

            bool bIsCCSource = false;

            foreach (IConnector con in device.Connectors)
            {

                // Without a forced recalculation, a connector whose physical address parameter is
                // "0" forces one for this whole device; once set, the local flag stays on for the
                // remaining connectors.
                if (!bForceRecalc && con.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                {
                    string stAdr = con.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                    if (stAdr == "0") // Device ist gerade dazugefügt worden
                        bForceRecalcConnector = true;
                }

                // A CC source flag of "1" or "true" in any case marks this device and also sets
                // bUseCCSource, which the caller keeps across all later slaves.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_IS_CC_SOURCE))
                {
                    string stAdr = con.HostParameterSet.GetParameter(ETCConstants.ETC_IS_CC_SOURCE).Value;
                    if (stAdr == "1" || stAdr.ToLowerInvariant() == "true")
                    {
                        bIsCCSource = true;
                        bUseCCSource = true;
                    }
                }
            }


            IDeviceObject newDeviceObject;

            // When no recalculation is forced, CheckParameters is not called and the counters do
            // not move. This slave then keeps its stored FMMU layout, and the next slave continues
            // from the same counters. CheckParameters gets the last input marker from before this
            // slave and reports CC use through bUseCC.
            if (bForceRecalcConnector &&
                CheckParameters(device, out newDeviceObject, bUseLRW,
                    ref bUseCC, uiTestLastIn, uiInStartBitAddress, uiOutStartBitAddress,
                    ref uiInBitAddress, ref uiOutBitAddress, ref uiMailboxBitAddress)
            )
            {
                IMetaObject metaObj = null;
                try
                {
                    // Only a changed clone is stored. The object is opened for modification and
                    // its content replaced by the recomputed device when it is an IMetaObject2.
                    // The finally block commits it with SetObject whenever it was opened for
                    // modification, and exceptions from the replacement are swallowed.
                    metaObj = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                    if (metaObj is IMetaObject2)
                        (metaObj as IMetaObject2).ReplaceObject(newDeviceObject);
                }
                catch
                {
                }
                finally
                {
                    if (metaObj != null && metaObj.IsToModify)
                        APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
                }
            }

            // The last-address markers move to this slave's starting counters when it is a CC
            // source, or when it uses no CC sync manager and no CC source has been seen yet. After
            // a CC source, later non-source slaves leave the markers on the source's start, so
            // their CC outputs point there.
            if (bIsCCSource || (!bUseCC && !bUseCCSource))
            {
                uiLastInAddress = uiTestInBit;
                uiLastOutAddress = uiTestOutBit;
            }
        }


        /// <summary>
        /// Sets the Sync unit cycle time and shift time factors from slave descriptions
        /// </summary>
        /// <param name="con">Connector to the slave</param>
        /// <param name="iMasterCycleTime">Masters cycle time in µs. This is used to cacluate slave cycle times.</param>
        internal static bool CalcSyncSettings(IConnector con, int iMasterCycleTime, bool bCheckOnly)
        {
			// Derives DC cycle and shift times from factor strings of the form "<op> <n>". After
			// quotes are removed, the text is split at its first space: "x" multiplies, and any
			// other op divides by n when n is not 0. With bCheckOnly the computed values are
			// compared with the stored ones and false is returned at the first difference;
			// otherwise they are written and the method ends with true. A missing cycle factor
			// counts as "x 1".
			int iSync0CycleTimeNanoSeconds = 0, iSync1CycleTimeNanoSeconds = 0;
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
			{
				// calc sync0
				decimal dSync0CycleTime = iMasterCycleTime; // ns
				string sync0CycleFactor;
				if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR))
					sync0CycleFactor = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLEFACTOR).Value.Replace("'", "");
				else
					sync0CycleFactor = "x 1";
				if (sync0CycleFactor != "")
				{
					char[] sep = new char[] { ' ' };
					string[] split = null;
					split = sync0CycleFactor.Split(sep, 2);
					if (split != null)
					{
						Int32 iVal = 0;
						Int32.TryParse(split[1], out iVal);

						if (split[0] == "x")
							dSync0CycleTime = iMasterCycleTime * iVal;
						else if (iVal != 0)
							dSync0CycleTime = (decimal)iMasterCycleTime / iVal;
					}

					// The truncated Sync0 value is the base for "x" Sync1 factors and for the
					// Sync0 shift below. Example: master 1000 with "/ 3" gives 333.33…, so the
					// cycle time parameter gets "333" and the nanoseconds parameter "333333"; with
					// "x 2" it gets "2000", and the nanoseconds parameter is removed.
					iSync0CycleTimeNanoSeconds = (int)(dSync0CycleTime);

					// Microseconds
					string iNanoSeconds = ((int)dSync0CycleTime).ToString();
					if (bCheckOnly)
					{
						if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME).Value != iNanoSeconds)
							return false;
					}
					else
						con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME).Value = iNanoSeconds;

					// Nanoseconds
					if (dSync0CycleTime % 1 != 0) // includes sub microsecong value
					{
						iNanoSeconds = ((int)(dSync0CycleTime * 1000)).ToString();
						if (bCheckOnly)
						{
							if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS).Value != iNanoSeconds)
								return false;
						}
						else
						{
							IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS);
							if (par == null) // not existing, create new one
								par = CreateSyncParameter(con, ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME, "std:DWORD");
							if (par != null)
								par.Value = iNanoSeconds;
						}
					}
					else
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS);
				}
				else if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
				{
					// With an empty factor, the stored Sync0 cycle time is parsed instead, so
					// Sync1 and the shift times below still get a base.
					string itemAppType = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0CYCLETIME).Value;
					if (!String.IsNullOrEmpty(itemAppType))
						Int32.TryParse(itemAppType, out iSync0CycleTimeNanoSeconds);
				}
			}



			// For Sync1, "x" factors multiply the truncated Sync0 value, while other ops divide
			// the master cycle time. Example with Sync0 at 333 and master 1000: "x 3" gives 999
			// and "/ 2" gives 500; a missing factor makes Sync1 equal to 333.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME))
			{
				// Calc sync1 cycle time
				decimal dSync1CycleTime = iSync0CycleTimeNanoSeconds;
				string sync1CycleFactor;
				if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR))
					sync1CycleFactor = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLEFACTOR).Value.Replace("'", "");
				else
					sync1CycleFactor = "x 1";
				if (sync1CycleFactor != "")
				{
					char[] sep = new char[] { ' ' };
					string[] split = null;
					split = sync1CycleFactor.Split(sep, 2);
					if (split != null)
					{
						Int32 iVal;
						Int32.TryParse(split[1], out iVal);

						if (split[0] == "x")
							dSync1CycleTime = iSync0CycleTimeNanoSeconds * iVal;
						else if (iVal != 0)
							dSync1CycleTime = (decimal)iMasterCycleTime / iVal;
					}

					// Microseconds
					iSync1CycleTimeNanoSeconds = (int)(dSync1CycleTime);
					string iNanoSeconds = ((int)dSync1CycleTime).ToString();
					if (bCheckOnly)
					{
						if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME).Value != iNanoSeconds)
							return false;
					}
					else
						con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME).Value = iNanoSeconds;

					// Nanoseconds
					if (dSync1CycleTime % 1 != 0) // includes sub microsecong value
					{
						iNanoSeconds = ((int)(dSync1CycleTime * 1000)).ToString();
						if (bCheckOnly)
						{
							if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS).Value != iNanoSeconds)
								return false;
						}
						else
						{
							IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS);
							if (par == null) // not existing, create new one
								par = CreateSyncParameter(con, ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME, "std:DWORD");
							if (par != null)
								par.Value = iNanoSeconds;
						}
					}
					else
						con.HostParameterSet.RemoveParameter(ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS);
				}
			}

            // calc shift time
			if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0SHIFTTIME) && con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0SHIFTFACTOR))
              {
                  // The shift needs both the time and the factor parameters. The result is integer
                  // arithmetic on the truncated Sync0 time: 1000 with "/ 4" gives "250", and with
                  // "x 2" gives "2000".
                  string sShiftTime = string.Empty;
                  string sync0ShiftFactor = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTFACTOR).Value.Replace("'", "");
                  if (sync0ShiftFactor != "")
                  {
                      char[] sep = new char[] { ' ' };
                      string[] split = null;
                      split = sync0ShiftFactor.Split(sep, 2);
                      if (split != null)
                      {
                          Int32 iVal;
                          Int32.TryParse(split[1], out iVal);

                          if (split[0] == "x")
                              sShiftTime = (iSync0CycleTimeNanoSeconds * iVal).ToString();
                          else
                              if (iVal != 0)
                                  sShiftTime = (iSync0CycleTimeNanoSeconds / iVal).ToString();
                      }

                      if (bCheckOnly)
                      {
                          if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTTIME).Value != sShiftTime)
                              return false;
                      }
                      else
                          con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC0SHIFTTIME).Value = sShiftTime;
                  }
                  else if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME))
                  {
                      // With an empty shift factor, the stored Sync1 cycle time is parsed into
                      // iSync1CycleTimeNanoSeconds, which the Sync1 shift below then uses.
                      string itemAppType = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1CYCLETIME).Value;
                      if (!String.IsNullOrEmpty(itemAppType))
                          Int32.TryParse(itemAppType, out iSync1CycleTimeNanoSeconds);
                  }
              }

            // calc shift time
            if (con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1SHIFTTIME) && con.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1SHIFTFACTOR))
              {
                  // The Sync1 shift uses the same "<op> <n>" scheme; for example, a Sync1 time of
                  // 999 with "/ 2" gives "499" through integer division.
                  string sShiftTime = string.Empty;
                  string sync1ShiftFactor = con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTFACTOR).Value.Replace("'", "");
                  if (sync1ShiftFactor != "")
                  {
                      char[] sep = new char[] { ' ' };
                      string[] split = null;
                      split = sync1ShiftFactor.Split(sep, 2);
                      if (split != null)
                      {
                          Int32 iVal;
                          Int32.TryParse(split[1], out iVal);

                          // The Sync1 shift uses iSync1CycleTimeNanoSeconds, which is set from
                          // the Sync1 cycle time above.
                          if (split[0] == "x")
                              sShiftTime = (iSync1CycleTimeNanoSeconds * iVal).ToString();
                          else
                              if (iVal != 0)
                                  sShiftTime = (iSync1CycleTimeNanoSeconds / iVal).ToString();
                      }

                      if (bCheckOnly)
                      {
                          if (con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTTIME).Value != sShiftTime)
                              return false;
                      }
                      else
                          con.HostParameterSet.GetParameter(ETCConstants.ETC_DC_SYNC1SHIFTTIME).Value = sShiftTime;
                  }
              }

            return true;
        }

        /// <summary>
        /// Creates new distributed clock paramters like DC Sync0CycleTimeNanoSeconds
        /// </summary>
        /// <param name="con"></param>
        /// <param name="lId">The id of the parameter</param>
        /// <param name="stName">Parameter Name : example: DC Sync0CycleTimeNanoSeconds</param>
        /// <param name="stType">The data type of the parameter : example SINT</param>
        /// <returns></returns>
        internal static IParameter CreateSyncParameter(IConnector con, long lId, string stName, string stType)
        {
            // Adds a read/write parameter with channel type None and the given type and name to
            // the "Distributed_Clocks" section, which SectionHelper.GetOrCreateSection finds or
            // creates. Returns null when no section comes back, and CalcSyncSettings then skips
            // setting the value.
            IParameterSection2 sec = null;
            IParameterSet2 ps = null;
            IStringTable st = null;

            // A failed cast is caught here, leaving ps and st null for the calls below.
            try
            {
                ps = (IParameterSet2)con.HostParameterSet;
                st = ps.StringTable;
            }
            catch
            { }

            // create or get Section
            sec = SectionHelper.GetOrCreateSection(ps, null, "Distributed_Clocks");
            if (sec != null)
            {
                IStringRef sres_default = st.CreateStringRef(string.Empty, string.Empty, string.Empty);
                IStringRef sname = st.CreateStringRef(string.Empty, string.Empty, stName);
                return ps.AddParameter(lId, sname, sres_default, AccessRight.ReadWrite, AccessRight.ReadWrite,
                                       ChannelType.None, stType, sec);
            }
            return null;
        }

        /// <summary>
        /// Updates Mailbox SDOs in slave configuration
        /// </summary>
        /// <param name="con">Connector of slave device</param>
        /// <param name="iMasterCycleTime">Cycle time in microseconds</param>
        /// <returns>True if something changed</returns>
        internal static bool UpdateSlaveData(IConnector con, int iMasterCycleTime)
        {
            // Brings one slave connector in line with the master cycle time in three stages: DC
            // sync settings, SDOs through CalcAutoSdos, and IDN entries with index 1 or 2, which
            // get the cycle time as text. Returns true when any stage changed something, including
            // a rewrite of the sync settings.
            bool bHasChanged = false;

            // A null connector or a cycle time of 0 changes nothing and returns false.
            if (con == null || iMasterCycleTime == 0)
                return bHasChanged;

            // Check mode runs first, so the sync settings are rewritten, and reported as changed,
            // only when some stored value differs.
            bool bCalculatedShiftFactors = false;

            // First check if calculation of shift factors is needed
            if (!CalcSyncSettings(con, iMasterCycleTime, true))
            {
                bCalculatedShiftFactors = true;
                CalcSyncSettings(con, iMasterCycleTime, false);
            }

            // SDOs and IDNs are loaded from the connector's saved configuration into this helper
            // and saved back only on change.
            XMLFileHelper xhelper = new XMLFileHelper(con.GetDeviceObject());

            // Load saved SDOs into XMLHelper object (No ListReplace!)
            xhelper.LoadSDOFromConfig(con);

            // CHECK SDOs:
            if (xhelper.GetSDOList.Count > 0)
            {
                // Copy list
                List<SDOITEM> cpy = new List<SDOITEM>((from SDOITEM item in xhelper.GetSDOList select item));

                // Set Sync unit cycle times and interpolation
                CalcAutoSdos(iMasterCycleTime, ref bHasChanged, cpy);
                // CalcAutoSdos edits existing entries in place, and the SDOITEM objects are shared
                // between both lists, so those edits already reach the helper's list. Entries it
                // appends beyond the original count are copied over here.
                for (int i = xhelper.GetSDOList.Count; i < cpy.Count; i++)
                    xhelper.GetSDOList.Add(cpy[i]);

                if (bHasChanged)
                    xhelper.SaveSDOToConfig(con); // save
            }

            xhelper.LoadIDNFromConfig(con);

            // bHasChanged carries over from the SDO stage, so an SDO change also causes the IDN
            // list to be saved.
            if (xhelper.GetIDNList.Count > 0)
            {
                foreach (SDOITEM item in xhelper.GetIDNList)
                {
                    // Set Cycle Time
                    if ((item.uiIndex == 1) || (item.uiIndex == 2))
                    {
                        string val = iMasterCycleTime.ToString();
                        if (item.sValue != val)
                        {
                            item.sValue = val;
                            bHasChanged = true;
                        }
                    }
                }
                if (bHasChanged)
                    xhelper.SaveIDNToConfig(con); // save
            }

            return (bHasChanged | bCalculatedShiftFactors);
        }

        /// <summary>
        /// Checks SDO address list if there are any settings for sync unit cycle times and updates them
        /// </summary>
        /// <param name="iMasterCycleTime">Cycle time in milliseconds</param>
        /// <param name="bSave">True if something changed</param>
        /// <param name="items"></param>
        internal static void CalcAutoSdos(int iMasterCycleTime, ref bool bSave, List<SDOITEM> items)
        {
            // Classifies the SDO items and updates them from the master cycle time. Entries at
            // subindex 1 and 2 of indices that differ from 0x60C2 by a multiple of 0x800 are the
            // cycle time and interpolation index entries; subindex 2 of 0x1C30 to 0x1C3F are base
            // time entries. bSave is set on any change and never cleared here, and new
            // interpolation entries are appended to items.
            LList<SDOITEM> cycleTimeItems = new LList<SDOITEM>(); // cycle times
            LList<SDOITEM> interpolationIndexItems = new LList<SDOITEM>(); // interpolation indices
            LList<SDOITEM> baseTimeItems = new LList<SDOITEM>(); // sm2 base time

            List<SDOITEM> allItems = new List<SDOITEM>();
            // Classification runs over a snapshot, so entries appended to items later are not
            // classified again.
            allItems.AddRange(items);

            // Finds interpolation indices
            foreach (SDOITEM item in allItems)
            {
                if ((item.uiIndex - 0x60C2) % 0x800 == 0)
                {
                    if (item.usSubIndex == 1)
                        cycleTimeItems.Add(item);
                    if (item.usSubIndex == 2)
                        interpolationIndexItems.Add(item);
                }
                if (item.uiIndex >= 0x1C30 && item.uiIndex <= 0x1C3F && item.usSubIndex == 2)
                    baseTimeItems.Add(item);
            }

            // Should mailbox 2 base time exists, set the new cycle time
            if (baseTimeItems.Any())
            {
                foreach (SDOITEM item in baseTimeItems)
                {
                    // Base time entries get the cycle time times 1000 as text; for example, 4000
                    // becomes "4000000".
                    string val = (iMasterCycleTime*1000).ToString();
                    if (item.sValue != val)
                    {
                        item.sValue = val;
                        bSave = true;
                    }
                }
            }

            // Calculate new interpolation index and set cycle times
            if (cycleTimeItems.Any())
            {
                // Splits the cycle time into a mantissa and a power-of-ten exponent. Example: 4000
                // gives floor(log10 4000) - 6 = -3, factor 10^3, and mantissa 4 with no remainder.
                // 2500 also starts at -3 with mantissa 2, but 2500 % 1000 = 500, so the exponent
                // drops to -4, the factor to 100, and the mantissa becomes 25.
                sbyte iInterpolationIndex = (sbyte)(Math.Floor(Math.Log10(iMasterCycleTime)) - 6);
                int iCycleTime = 0;
                int factor = (int)(Math.Pow(10, (6 + iInterpolationIndex)));
                if (factor != 0)
                {
                    iCycleTime = iMasterCycleTime / factor;
                    if (iMasterCycleTime % factor != 0)
                    {
                        iInterpolationIndex--;
                        factor = (int)(Math.Pow(10, (6 + iInterpolationIndex)));
                        if (factor != 0)
                            iCycleTime = iMasterCycleTime / factor;
                    }
                }

                // A mantissa of 0 leaves all cycle time and interpolation entries untouched.
                if (iCycleTime != 0)
                {
                    // Change cycle time
                    foreach (SDOITEM item in cycleTimeItems)
                    {
                        string val = iCycleTime.ToString();
                        if (item.sValue != val)
                        {
                            item.sValue = val;
                            bSave = true;
                        }
                    }

                    // Change interpolation times if exists
                    // Copy missing index 2s
                    if (interpolationIndexItems.Count != cycleTimeItems.Count && iInterpolationIndex != -3)
                    {
                        // Missing interpolation entries are added only when the counts differ and
                        // the exponent is not -3. For each cycle time entry with no subindex 2
                        // entry at the same index, bFound stays true and a new 8-bit entry
                        // carrying the exponent is appended to items, not to
                        // interpolationIndexItems, so the loop below does not revisit it.
                        foreach (SDOITEM item in cycleTimeItems)
                        {
                            bool bFound = true;
                            foreach (SDOITEM interpolationItem in interpolationIndexItems)
                            {
                                if (interpolationItem.uiIndex == item.uiIndex && interpolationItem.usSubIndex == 0x2)
                                    bFound = false;
                            }

                            if (bFound)
                            {
                                SDOITEM newItem = new SDOITEM();
                                newItem.uiIndex = item.uiIndex;
                                newItem.usSubIndex = 0x2;
                                newItem.uiSize = 0x8;
                                newItem.sName = "Interpolation Time index";
                                newItem.bReadOnly = item.bReadOnly;
                                newItem.sValue = ((byte)iInterpolationIndex).ToString();
                                items.Add(newItem);
                                bSave = true;
                            }
                        }
                    }
                    foreach (SDOITEM item in interpolationIndexItems)
                    {
                        // The exponent is stored as its byte reinterpretation: -3 becomes "253",
                        // and -4 becomes "252".
                        string sInterpolationIndex = ((byte)iInterpolationIndex).ToString();
                        if (sInterpolationIndex != item.sValue)
                        {
                            item.sValue = sInterpolationIndex;
                            bSave = true;
                        }
                    }
                } // if (iCycleTime !=0)
            }
        }
        
        /// <summary>
        /// Checks if device editor device supports micro seconds
        /// </summary>
        /// <param name="masterDevice"></param>
        /// <returns></returns>
        internal static bool SupportsMicroSeconds(IDeviceObject masterDevice)
        {
            // Get Device
            bool bMicroSeconds = true;
            // Climbs from the master's parent up to the stub whose parent guid is empty, reads
            // that root device's identification without simulation, and asks the target settings
            // for the microseconds flag. A missing root, or a root object that is not an
            // IDeviceObject5, leaves the default true.
            IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(masterDevice.MetaObject.ProjectHandle, masterDevice.MetaObject.ParentObjectGuid);
            while (ms != null && ms.ParentObjectGuid != Guid.Empty)
            {
                ms = APEnvironment.ObjectMgr.GetMetaObjectStub(ms.ProjectHandle, ms.ParentObjectGuid);
            }

            if (ms != null)
            {
                // Get TargetSettings
                IMetaObject metaDevice = APEnvironment.ObjectMgr.GetObjectToRead(ms.ProjectHandle, ms.ObjectGuid);
                if (metaDevice.Object is IDeviceObject5)
                {
                    IDeviceIdentification deviceIdentification = (metaDevice.Object as IDeviceObject5).DeviceIdentificationNoSimulation;
                    ITargetSettings tarSet = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);

                    bMicroSeconds = LocalTargetSettings.SupportMicroseconds.GetBoolValue(tarSet);
                }
            }

            return bMicroSeconds;
        }

        /// <summary>
        /// Prüft, ob Element ein EL9010 ist
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        internal static bool IsEL9010(IConnector con)
        {
            // True when the product code parses to 0 and the vendor id to 2, or when the invisible
            // flag parses as true. In this file such connectors are skipped when counting
            // addresses, collecting slaves and summing shift times, though their children are
            // still walked.
            uint iProductCode;
            uint iVendorID;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE)
                && con.HostParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE)
                && uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE).Value, out iProductCode)
                && uint.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_VENDORIDSLAVE).Value, out iVendorID)
                && iProductCode == 0x00000000 && iVendorID == 0x00000002)
            {
                return true;
            }

            bool isInvisible;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_INVISIBLE)
                && bool.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_INVISIBLE).Value, out isInvisible)
                && isInvisible)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rückgabe eines SDO-Wertes bei Complete Access
        /// </summary>
        /// <param name="liData">Liste der eingelesenden Werte</param>
        /// <param name="iDivisor">ggf. Anpassung LSB/MSB</param>
        /// <param name="iBitSize">Übergabawert für BitSize, gleich LSB+MSB+Größe des Arrays</param>
        /// <returns>Rückgabe des Value-Strings</returns>
        internal static string GetCompleteAccessData(List<byte> liData, int iDivisor, out int iBitSize)
        {
            // Aufbau str: "1698, 2" ("LSB" > "MSB") Gesamtanzahl in bytes
            byte[] bData = BitConverter.GetBytes((UInt16)(liData.Count / iDivisor));

            // Builds comma-separated decimal text: first two header bytes from liData.Count /
            // iDivisor cast to UInt16, in BitConverter byte order, then every data byte. Example:
            // bytes 10, 20, 30, 40 with iDivisor 2 on a little-endian machine give
            // "2,0,10,20,30,40".
            StringBuilder strbuil = new StringBuilder();
            strbuil.Append(bData[0].ToString());
            strbuil.Append(',');
            strbuil.Append(bData[1].ToString());

            foreach (byte value in liData)
            {
                if (strbuil.Length > 0)
                    strbuil.Append(',');
                strbuil.Append(value.ToString());
            }

            // The bit size counts the two header bytes: 4 data bytes give (4 + 2) * 8 = 48.
            iBitSize = ((liData.Count + 2) * 8);
            return strbuil.ToString();
        }

        /// <summary>
        /// Prüft, ob Typewert gültig
        /// </summary>
        /// <param name="stDataType">Geprüftes Datenformat</param>
        /// <returns>Entweder erweiterter Typwert oder default</returns>
        internal static bool CheckDataType(string stDataType)
        {
            // bekannte Typen überprüfen
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
            // Valid means the text parses as a type declaration through the language model scanner
            // and parser and yields a compiled type whose class is not Invalid.
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            ICompiledType cType = (parser as IParser2).ParseTypeDeclaration();
            if (cType == null || cType.Class == TypeClass.Invalid)
                return false;

            return true;
        }

        /// <summary>
        /// Überprüft gegebenen Type bezüglich Gültigkeit
        /// </summary>
        /// <param name="stDataType">Zu überprüfender String</param>
        /// <param name="uiSize">Bitsize</param>
        /// <returns>Entweder korrekt gegebener Typwert oder neu gebildeter</returns>
        internal static string CheckDataType(string stDataType, uint uiSize)
        {
            // A valid type is returned as given. Otherwise the text before the first underscore is
            // checked recursively with the same size; if that yields nothing, the type follows the
            // bit size: 1 BIT, 8 BYTE, 16 WORD, 32 DWORD, 64 LWORD, and any other size gives an
            // empty result. Example: if neither "FOO_BAR" nor "FOO" parses, size 16 gives "WORD"
            // from the recursive call.
            string stType = string.Empty;
            if (!CheckDataType(stDataType))
            {
                // vorderen Teil, falls unglücklicher Mix gegeben ist
                if (stDataType.Contains("_"))
                {
                    string[] stts = stDataType.Split('_');
                    if (stts.Length > 0)
                        stType = CheckDataType(stts[0], uiSize);
                }

                // Falscher Datentyp, je nach Size bestimmen
                if (string.IsNullOrEmpty(stType))
                {
                    switch (uiSize)
                    {
                        case 1:
                            stType = "BIT";
                            break;
                        case 8:
                            stType = "BYTE";
                            break;
                        case 16:
                            stType = "WORD";
                            break;
                        case 32:
                            stType = "DWORD";
                            break;
                        case 64:
                            stType = "LWORD";
                            break;
                        default:
                            break;
                    }
                }
            }
            else
                stType = stDataType;
            return stType;
        }
    }
}
