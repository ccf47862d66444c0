using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class SlotManager
	{
		private readonly ISO15745Profile gsd;
		private readonly ushort dapSlot;

		protected List<ushort> physicalSlots;

		/// <summary>
		/// Gibt das GsdProfile zurück.
		/// </summary>
		public ISO15745Profile Gsd
		{
			get { return gsd; }
		}

		public List<ushort> PhysicalSlots
		{
			get { return physicalSlots; }
		}

		public List<ModuleRef> ModuleRefs { get; }

		/// <summary>
		/// Initialisiert die SlotManager-Instanz mit den Slot-Parametern des Device.
		/// </summary>
		/// <param name="dapItem"></param>
		/// <param name="gsd"></param>
		internal SlotManager(DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			this.gsd = gsd;
			ValueList<ushort> pslots =
				ValueList<ushort>.Create(dapItem.PhysicalSlots, TypeCode.UInt16);
			// The lambda is only the step through a "min..max" range, so the physical slot
			// numbers come out as PhysicalSlots lists them.
			physicalSlots = new List<ushort>(pslots.GetValues(input => input += 1));
			physicalSlots.Sort();

			ushort[] slot = Primitives.ReadValueList<ushort>(dapItem.FixedInSlots, (part) => ushort.Parse(part));
			dapSlot = slot[0];
			// The DAP's own slot is taken out of the list, so GroupSlots never puts it into a
			// group.
			physicalSlots.Remove(dapSlot);

			// Ab hier sollten wir alle Module ermittelt haben
			ModuleRefs = new List<ModuleRef>();
			if (dapItem.UseableModules != null)
			{
				foreach (UseableModulesTModuleItemRef mref in dapItem.UseableModules)
				{
					ModuleRef modRef = new ModuleRef(mref);
					ModuleRefs.Add(modRef);
				}
			}
		}

		/// <summary>
		/// Initialisiert den SlotManager mit den Daten eines Submodul
		/// </summary>
		/// <param name="moduleItem"></param>
		/// <param name="gsd"></param>
		internal SlotManager(ModuleItemT moduleItem, ISO15745Profile gsd)
		{
			this.gsd = gsd;
			ValueList<ushort> pslots =
				ValueList<ushort>.Create(moduleItem.PhysicalSubslots, TypeCode.UInt16);
			physicalSlots = new List<ushort>(pslots.GetValues(input => input += 1));
			physicalSlots.Sort();
			// Ab hier sollten wir alle Module ermittelt haben
			ModuleRefs = new List<ModuleRef>();
			if (moduleItem.UseableSubmodules != null)
			{
				foreach (UseableSubmodulesTSubmoduleItemRef mref in moduleItem.UseableSubmodules)
				{
					ModuleRef modRef = new ModuleRef(mref);
					ModuleRefs.Add(modRef);
				}
			}
		}

		/// <summary>
		/// Gruppiert die im Slotmanager enthaltenen PhysicalSlots in 
		/// Slot/Fixed-Ports und variante Ports.
		/// </summary>
		/// <param name="physicalSlots"></param>
		/// <param name="moduleRefs"></param>
		/// <param name="maxSlot"></param>
		/// <returns></returns>
		internal List<ModuleGroup> GroupSlots(List<ushort> physicalSlots,
		                                      List<ModuleRef> moduleRefs,
		                                      ushort maxSlot)
		{
			#region Phase 1 - bestimme den letzten fixen Slot eines DAP/Submodul
			/* Ermittle den Index des letzten festen Slots, von dem alle Slots
			* dieselben Module zugeordnet sind.
			* */
			List<ModuleRef> lastMatchingRef = null;
			int firstMatchingFixed = 0;

			bool hasVar = false;
			// This walks from the highest slot downwards. Each slot's matching set is compared
			// with the set of the highest slot, because lastMatchingRef is not reassigned in this
			// loop. The walk stops at the first slot whose set differs. Example: slots 1..5, where
			// slots 3..5 accept the same refs and slot 2 does not. Then firstMatchingFixed is the
			// index of slot 2, and hasVar is true.
			for (int i = physicalSlots.Count - 1; i >= 0; i--)
			{
				ushort slotNr = physicalSlots[i];
				if (lastMatchingRef == null)
				{
					lastMatchingRef = moduleRefs.FindAll((x) => x.MatchSlot(slotNr));
				}
				else
				{
					List<ModuleRef> nextMatchingRef = moduleRefs.FindAll((x) => x.MatchSlot(slotNr));
					// Two sets count as equal only if they have the same count and their
					// intersection keeps that count. A count mismatch alone already ends the walk.
					if (lastMatchingRef.Count == nextMatchingRef.Count)
					{
						List<ModuleRef> currentIntersect =
							new List<ModuleRef>(nextMatchingRef.Intersect(lastMatchingRef));
						if (currentIntersect.Count == lastMatchingRef.Count)
							continue;
						firstMatchingFixed = i;
						hasVar = true;
						break;
					}
					else
					{
						firstMatchingFixed = i;
						hasVar = true;
						break;
					}
				}
			}
			// If every slot has the same matching set, firstMatchingFixed stays 0. realmaxslot is
			// then the lowest slot and hasVar stays false, unless maxSlot raises it below.
			ushort realmaxslot =0;
			if (physicalSlots.Count >0)
				realmaxslot = physicalSlots[firstMatchingFixed];

			// A caller-given maxSlot above the found boundary widens the Slot range and forces the
			// Slot/Var split on.
			if (maxSlot > realmaxslot)
			{
				realmaxslot = maxSlot;
				hasVar = true;
			}

			/* Wenn fixierte slots vorhanden sind wird die Menge fester Slots auf den aktuell
			 * Bearbeiteten Slot eingeschränkt wenn es nur einen Wert gibt.
			 */
			if (hasVar && physicalSlots.Count > 1)
			{
				ushort realmaxslot1 = physicalSlots[firstMatchingFixed];
				List<ushort> res = physicalSlots.FindAll(s => s > realmaxslot1);
				if (res.Count == 1)
				{
					realmaxslot = physicalSlots[physicalSlots.Count - 1];
				}
			}

			#endregion


			List<ModuleGroup> returnValue = new List<ModuleGroup>();
			ModuleGroup currentItem = null;
			lastMatchingRef = null;
			foreach (ushort slotNr in physicalSlots)
			{
				// The first slot always counts as matching. Every later slot is compared with the
				// slot just before it, because lastMatchingRef is updated each time.
				bool isEqualMatch = false;
				if (lastMatchingRef == null)
				{
					isEqualMatch = true;
					lastMatchingRef = moduleRefs.FindAll((x) => x.MatchSlot(slotNr));
				}
				else
				{
					List<ModuleRef> nextMatchingRef = moduleRefs.FindAll((x) => x.MatchSlot(slotNr));
					if (lastMatchingRef.Count == nextMatchingRef.Count)
					{
						List<ModuleRef> currentIntersect =
							new List<ModuleRef>(nextMatchingRef.Intersect(lastMatchingRef));
						isEqualMatch = currentIntersect.Count == lastMatchingRef.Count;
					}
					lastMatchingRef = nextMatchingRef;
				}

				// A slot that appears in any ref's fixedInSlots is treated as fixed, whatever its
				// other matches. Only the first such ref is recorded for that slot.
				ModuleRef fixMod =
					moduleRefs.Find(x => x.fixedInSlots.Contains(slotNr));
				if (fixMod != null)
				{
					// Consecutive fixed slots share one group only while their matching sets stay
					// equal. Each of them adds its own fixed ref to the group.
					if (currentItem != null &&
						currentItem.AdapterType == SlotType.Fixed
						&& isEqualMatch)
					{
						currentItem.Slots.Add(slotNr);
						currentItem.ModuleRefs.Add(fixMod);
					}
					else
					{
						currentItem = new ModuleGroup();
						currentItem.AdapterType = SlotType.Fixed;
						currentItem.Slots.Add(slotNr);
						currentItem.ModuleRefs.Add(fixMod);
						returnValue.Add(currentItem);
					}
				}
				else if (hasVar && (slotNr <= realmaxslot))
				{
					// An equal match extends a Slot group only. A change of set, or a group of
					// another type, opens a new group.
					if (currentItem != null && currentItem.AdapterType == SlotType.Slot && isEqualMatch)
					{
						currentItem.Slots.Add(slotNr);
					}
					else
					{
						currentItem = new ModuleGroup();
						currentItem.AdapterType = SlotType.Slot;
						currentItem.Slots.Add(slotNr);
						currentItem.ModuleRefs.AddRange(lastMatchingRef);
						returnValue.Add(currentItem);
					}
				}
				else
				{
					if (currentItem != null && currentItem.AdapterType == SlotType.Var && isEqualMatch)
					{
						currentItem.Slots.Add(slotNr);
					}
					else
					{
						currentItem = new ModuleGroup();
						currentItem.AdapterType = SlotType.Var;
						currentItem.Slots.Add(slotNr);
						currentItem.ModuleRefs.AddRange(lastMatchingRef);
						returnValue.Add(currentItem);
					}
				}
			}
			return returnValue;
		}
	}

	/// <summary>
	/// Hilfklasse, die eine Gruppe von Slots verwaltet, die denselben DeviceAdapter 
	/// verwenden. 
	/// </summary>
	class ModuleGroup
	{
		/// <summary>
		/// AdapterType is Fixed, Slot or Var, as assigned in GroupSlots. Slots stay in ascending
		/// order because GroupSlots walks the sorted list.
		/// </summary>
		internal SlotType AdapterType;
		internal List<ushort> Slots = new List<ushort>();
		internal List<ModuleRef> ModuleRefs = new List<ModuleRef>();
	}

	/// <summary>
	/// Hilfsklasse, die Module bzw. Submodul-Referenzen auf Slots verwaltet.
	/// </summary>
	class ModuleRef
	{
		/// <summary>
		/// Vendor specific alphanumeric string for uniquely designating a submodule in the 
		/// respective GSD file.
		/// </summary>
		internal string moduleItemTarget;

		/// <summary>
		/// A receiving configuration parameter in conjunction with allowed submodules of 
		/// IOCS end Submodule Subslots as a decimal unsigned integer value.
		/// </summary>
		internal ValueList<ushort> allowedInSlots;

		/// <summary>
		/// A receiving configuration parameter in conjunction with the USED_IN_SLOTS parameter, 
		/// which enables an alias symbolic name to be assigned for a required module in 
		/// additional GSD user files as a decimal unsigned integer value.
		/// </summary>
		internal ValueList<ushort> usedInSlots;

		/// <summary>
		/// Globally addresses the firmly assigned submodule Subslots of a Module. 
		/// A Device Access Point - as an exception - assigns the module in the FIXED_IN_SLOTS 
		/// parameter to the Device Access Point Slot.
		/// </summary>
		internal ValueList<ushort> fixedInSlots;

		/// <summary>
		/// Initialisert die ModuleRef-Instanz mit den referenzierten Daten eines Moduls
		/// </summary>
		/// <param name="modRef"></param>
		internal ModuleRef(UseableModulesTModuleItemRef modRef)
		{
			this.moduleItemTarget = modRef.ModuleItemTarget;
			this.allowedInSlots = ValueList<ushort>
				.Create(modRef.AllowedInSlots, TypeCode.UInt16);
			this.usedInSlots = ValueList<ushort>
				.Create(modRef.UsedInSlots, TypeCode.UInt16);
			this.fixedInSlots = ValueList<ushort>
				.Create(modRef.FixedInSlots, TypeCode.UInt16);
		}

		/// <summary>
		/// Initialisert die ModuleRef-Instanz mit den referenzierten Daten eines Submodul
		/// </summary>
		/// <param name="modRef"></param>
		internal ModuleRef(UseableSubmodulesTSubmoduleItemRef modRef)
		{
			this.moduleItemTarget = modRef.SubmoduleItemTarget;
			this.allowedInSlots = ValueList<ushort>
				.Create(modRef.AllowedInSubslots, TypeCode.UInt16);
			this.usedInSlots = ValueList<ushort>
				.Create(modRef.UsedInSubslots, TypeCode.UInt16);
			this.fixedInSlots = ValueList<ushort>
				.Create(modRef.FixedInSubslots, TypeCode.UInt16);
		}

		/// <summary>
		/// Initialisert die ModuleRef-Instanz mit den angegeben Daten
		/// </summary>
		/// <param name="targetID"></param>
		/// <param name="allowed"></param>
		/// <param name="used"></param>
		/// <param name="fix"></param>
		internal ModuleRef(string targetID, string allowed, string used, string fix)
		{
			this.moduleItemTarget = targetID;
			this.allowedInSlots = ValueList<ushort>
				.Create(allowed, TypeCode.UInt16);
			this.usedInSlots = ValueList<ushort>
				.Create(used, TypeCode.UInt16);
			this.fixedInSlots = ValueList<ushort>
				.Create(fix, TypeCode.UInt16);
		}


		/// <summary>
		/// Prüft, ob die Slotnummer von einer Slotliste enthalten wird.
		/// </summary>
		/// <param name="slotNr"></param>
		/// <returns>Gibt True zurück gdw. das übergebene Slotnummer in 
		/// den Listen von Slot enthalten ist.
		/// </returns>
		internal bool MatchSlot(ushort slotNr)
		{
			return ((allowedInSlots.Empty && usedInSlots.Empty && fixedInSlots.Empty)
				|| (allowedInSlots.Contains(slotNr) || usedInSlots.Contains(slotNr)
					|| fixedInSlots.Contains(slotNr)));

		}
	}

	internal class ModuleConnectorManager
	{
		readonly string shortID;

		/// <summary>
		/// ConnectorIDs werden für alle Device- und Submodule gemeinsam verwendet.
		/// </summary>
		int connectorID = 0x10000;

		public ModuleConnectorManager(DeviceBuilder deviceBuilder, ISO15745Profile gsd)
		{
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			this.shortID = DevdescUtil.CreateShortID(vendorID, deviceID);
		}

		/// <summary>
		/// Erstellt für das übergebene Device einen neuen Slot, der das übergebene
		/// Module aufnehmen kann.
		/// </summary>
		/// <param name="moduleDevice"></param>
		/// <param name="interfaceName"></param>
		/// <param name="adapter"></param>
		/// <param name="possibleModules"></param>
		/// <returns>Einen neuen PNIO IBuilderConnector</returns>
		internal IBuilderConnector3 CreateConnector(IBuilderDevice moduleDevice,
													string interfaceName,
													IBuilderAdapter adapter,
													List<string> possibleModules)
		{

			IBuilderConnector3 iConn = moduleDevice.AddConnector(
				82,
				interfaceName,
				adapter) as IBuilderConnector3;

			iConn.SetConnectorId(this.connectorID);
			iConn.SetConnectorRole(ConnectorRole.Child);
			// Die möglichen Module-/Submodule, die über einen Alias eingeschlossen 
			// werden können, müssen wir zusätzlich speichern:
			int hostPath = 0;
			iConn.SetHostPath(hostPath);
			// Each alias-reachable module is registered under the same name scheme as
			// CreateInterfaceName. A connector and a module match only while both sides build the
			// name the same way.
			if (possibleModules != null)
			{
				foreach (string moduleItemTarget in possibleModules)
				{
					interfaceName = CreateInterfaceName(moduleItemTarget);
					iConn.AddAdditionalInterface(interfaceName);
				}
			}
			// The counter is bumped only after the connector is fully set up. A null cast result
			// throws before this line, so no ID is used up.
			this.connectorID++;
			return iConn;
		}

		/// <summary>
		/// Erzeugt den Interfacenamen für das übergebene Modul
		/// </summary>
		/// <param name="module"></param>
		/// <returns></returns>
		internal string CreateInterfaceName(ModuleItemT module)
		{
			// Example: shortID "AB" and module ID "M1" give "PNIO2-Module.AB_M1". All overloads,
			// including the static one, must keep this exact format.
			return "PNIO2-Module" + string.Format(".{0}_{1}", this.shortID, module.ID);
		}

		/// <summary>
		/// Erzeugt den Interfacenamen für das übergebene Modul
		/// </summary>
		/// <param name="moduleID"></param>
		/// <returns></returns>
		internal string CreateInterfaceName(string moduleID)
		{
			return "PNIO2-Module" + string.Format(".{0}_{1}", this.shortID, moduleID);
		}

		/// <summary>
		/// Erzeugt den Interfacenamen für das übergebene Modul
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		internal string CreateMainInterfaceName(DeviceAccessPointItemT device)
		{
			return "PNIO2-Module" + string.Format(".{0}_{1}", this.shortID, device.ID);
		}

		/// <summary>
		/// Erzeugt den Interfacenamen für das übergebene Modul
		/// </summary>
		/// <param name="gsd"></param>
		/// <param name="dapItem"></param>
		/// <param name="module"></param>
		/// <returns></returns>
		internal static string CreateInterfaceName(ISO15745Profile gsd, 
			                                       DeviceAccessPointItemT dapItem, 
			                                       ModuleItemT module)
		{
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
			string shortID = DevdescUtil.CreateShortID(vendorID, deviceID);
			return "PNIO2-Module" + string.Format(".{0}_{1}", shortID, module.ID);
		}
	}


	/// <summary>
	/// Hilfsklasse, die ParamIDs generiert.
	/// </summary>
	internal static class ParamIDFactory
	{
		public const int PortNameLen = 0x210;//528;
		public const int DAPInfo = 0x0400;//1024;
		public const int SlaveOptions = 1025;
		public const int SR_Info = 1536;

		// Submoduldaten
		const int SubModulConfigID = 0x1000; // 4096;
		public const int PDPortDataCheck = 32;
		public const int PDPortDataCheck2 = 33;
		public const int InterfaceInfo = 49;
		public const int PortInfo = 50;
		public const int RT_Class3Properties = 51;
		public const int TimingProperties = 52;
		public const int TimingPropertiesRTClass3 = 53;
		// Subslotdaten
		const int RecordDataItemID = 0x2000; // 8192;
		const int InputID = 0x3000; // 12288;
		const int OutputID = 0x4000; // 16384;

		public const int MRPInstance0 = 0x40; // 64;
		public const int MRPDomain0 = 0x500; // 1280;
		const int ProfileConfigID = 0x05000; // 20480
		const int dataTypeMask = 0xf000; //61440

		internal static int CreateSubmoduleConfigID(int submoduleNr)
		{
			// Example: submodule 3 gives 0x30000 + 0x1000 = 0x31000.
			return (submoduleNr << 16) + SubModulConfigID;
		}

		/// <summary>
		/// Die Submodul-Diag-ID wird in der Device-Parametertabelle benötigt für die 
		/// Definitionsklasse PI_Read_Slot_Diag die Submodul-Adresse als Parameter.
		/// </summary>
		/// <param name="submoduleNr"></param>
		/// <returns></returns>
		internal static int CreateSubmoduleDiagID(int submoduleNr)
		{
			// The diag ID sits one above the submodule's config ID. Example: submodule 3 gives
			// 0x31001.
			return CreateSubmoduleConfigID(submoduleNr) + 1;
		}

		internal static int CreateRecordDataID(int subslotNr, int recordDataNr)
		{
			// Example: subslot 2, record 5 gives 0x20000 + 0x2000 + 5 = 0x22005.
			return (subslotNr << 16) + RecordDataItemID + recordDataNr;
		}

		/// <summary>
		/// Prüft ob die paramId eine gültige RecordData ID repräsentiert.
		/// </summary>
		/// <param name="paramID"></param>
		/// <returns></returns>
		internal static bool CheckIsRecordDataID(long paramID)
		{
			// Subslot 0 never counts as record data, even when the kind bits equal 0x2000.
			uint subslot = (uint)((paramID >> 16) & 0xffff);
			return (subslot >= 1) && (paramID & dataTypeMask) == RecordDataItemID;
		}

		internal static int CreateInputID(int subslotNr, int inputNr)
		{
			return (subslotNr << 16) + InputID + inputNr;
		}

		internal static int CreateOutputID(int subslotNr, int outputNr)
		{
			return (subslotNr << 16) + OutputID + outputNr;
		}

		internal static int CreateFParamRecordDataID(int submoduleNr)
		{
			// The F-parameter record sits at offset 0x10 in the config-ID block. Example:
			// submodule 1 gives 0x11010.
			return CreateSubmoduleConfigID(submoduleNr) + 0x10;
		}

		internal static int GetSubmoduleNr(int paramID)
		{
			// This extracts bits 16-31, so it works for any ID built here, not only for config
			// IDs.
			return (paramID >> 16) & 0xffff;
		}

		internal static int CreateProfileConfigID(int subslotNr, int configItemNr)
		{
			return (subslotNr << 16) + ProfileConfigID + configItemNr;
		}
	}
}
