/*
 * Works out, for EtherCAT slave export, which FMMU channels carry a parameter's bits per task, and
 * builds each exported variable's name, comment and data type string. CollectMessagePerTaskInput
 * walks the slave's FMMU list in order and passes each qualifying entry to AddMessagePerTask,
 * which keeps a running bit position and files matching FMMUs under each using task's GUID in
 * slavedata.dictCyclicFmmu. The name methods chain slave, module and PDO names with a suffix from
 * the three-argument SetVariableName.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

using IParameter = PELTELOR.ElreVia.DeviceObject.IParameter;
using IMetaObject = PELTELOR.ElreVia.Core.Objects.IMetaObject;

namespace PELTELOR.ElreVia.Ethercat
{
    #region class EtherCATExportXML
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Callers pass only FMMUs with uiLength &gt; 0, because uiLength - 1 is unsigned and would
        /// wrap at zero.
        /// </summary>
        private static uint AddMessagePerTask(EthercatSlaveData slavedata, int iBitOffset, int iBitSize, 
            PELTELOR.ElreVia.DeviceObject.IIOTaskUsage taskusage, uint uiFmmuStartBit, ETCStructMMUChannel fmmu)
        {
            uint uiFmmuBitStart = uiFmmuStartBit + fmmu.byStartBit;
            // Example: running start 0, byStartBit 0, uiLength 2, byEndBit 7 gives the window 0 to
            // 16, so a parameter at bit 8 with size 8 fits.
            uint uiFmmuBitEnd = uiFmmuBitStart + ((fmmu.uiLength - 1) * 8) + fmmu.byEndBit - fmmu.byStartBit + 1;

            // The whole parameter range must lie inside the window; a range that only overlaps it
            // is not filed.
            if (iBitOffset >= uiFmmuBitStart && iBitOffset + iBitSize <= uiFmmuBitEnd)
            {
                foreach (ITaskInfo ti in taskusage.UsedTasks)
                {
                    if (slavedata.dictCyclicFmmu.ContainsKey(ti.TaskGuid) == false)
                        slavedata.dictCyclicFmmu.Add(ti.TaskGuid, new List<ETCStructMMUChannel>());
                    slavedata.dictCyclicFmmu[ti.TaskGuid].Add(fmmu);
                }
            }
            // The end is returned whether or not the FMMU matched, so the caller's counter moves
            // on to the next FMMU.
            uiFmmuStartBit = uiFmmuBitEnd;
            return uiFmmuStartBit;
        }

        private void CollectMessagePerTaskInput(EthercatSlaveData slavedata, int iBitOffset, IParameter param, int iBitSize)
        {
            // All four settings must hold and a task list must exist; otherwise nothing is
            // collected.
            if (_bMessagesPerTask && _bUseCycleTimes && !_bCycleTimesInParams && _liTasks != null)
            {
                foreach (IIOTaskUsage taskusage in _liTasks)
                {
                    if (taskusage.Parameter.Id == param.Id)
                    {
                        // input channel
                        // fmmus: all type 1
                        uint uiFmmuStartBit = 0;
                        foreach (ETCStructMMUChannel fmmu in slavedata.liFMMUS)
                        {
                            // FMMUs skipped by these three checks do not advance the counter, so
                            // bit positions count only the kept FMMUs.
                            if (fmmu.byAccess == 1)
                            {
                                if (fmmu.uiPhysStartAdr < 0x800 || fmmu.uiPhysStartAdr >= 0x900)
                                {
                                    if (fmmu.uiLength > 0)
                                    {
                                        uiFmmuStartBit = AddMessagePerTask(slavedata, iBitOffset, iBitSize, taskusage, uiFmmuStartBit, fmmu);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void SetDataType(EthercatSlaveData slavedata, IParameter param, EthercatInOutput newVariable, bool AsArray)
        {
            // The byte-array form is used only for modular slaves whose connector module type is
            // 162 or 163; every other case falls through to the base-type checks.
            if (AsArray)
            {
                IConnector connector = (param as IParameter8).GetAssociatedConnector;
                if (slavedata.bIsModularSlave)
                {
                    if (connector.ModuleType == 162 || connector.ModuleType == 163)
                    {
                        // Bits are rounded up to whole bytes: a 12-bit variable gives (12 + 7) / 8
                        // - 1 = 1, so ARRAY [0..1] OF BYTE.
                        newVariable.stDataType = string.Format("ARRAY [0..{0}] OF {1}", (newVariable.iBitSize + 7) / 8 - 1, "BYTE");
                        return;
                    }
                }
            }

            if (param is IDataElement2 && (param as IDataElement2).HasBaseType)
            {
                newVariable.stDataType = param.BaseType;
            }
            else if (param.HasSubElements && param.SubElements.Count > 0 && param.SubElements[0] is IDataElement2 && (param.SubElements[0] as IDataElement2).HasBaseType)
            {
                // The array type is taken from the first sub-element; four sub-elements give ARRAY
                // [0..3]. If neither branch applies, stDataType is left as it was.
                newVariable.stDataType = string.Format("ARRAY [0..{0}] OF {1}", param.SubElements.Count - 1, param.SubElements[0].BaseType);
            }
        }

        private void SetVariableName(EthercatSlaveData slavedata, IParameter param, EthercatInOutput newVariable)
        {
            string name = slavedata.stName;

            IConnector connector = (param as IParameter8).GetAssociatedConnector;
            if (_bNewNaming)
            {
                // The comment becomes a dotted chain of identifiers: slave GUID, optional module
                // GUID, optional PDO parameter id, then the parameter id.
                string comment = slavedata.objectGuid.ToString();
                if (slavedata.bIsModularSlave)
                {
                    if (connector.ModuleType == 68 // dynamic slot
                        || connector.ModuleType == 162 || connector.ModuleType == 163) // box variables
                    {
                        IMetaObject mov = connector.GetDeviceObject().MetaObject;
                        name = name + "." + mov.Name;
                        comment = comment + "." + mov.ObjectGuid.ToString();
                    }
                }

                // channel
                PDOITEM pdoItem = FindPdoItemForChannel(slavedata, param.Id);
                if (pdoItem != null)
                {
                    // A negative lParameterId is left out of the comment, but the PDO item name is
                    // still added.
                    if (pdoItem.lParameterId >= 0)
                        comment = comment + "." + pdoItem.lParameterId.ToString();
                    name = name + "." + pdoItem.Name;
                }

                comment = comment + "." + param.Id.ToString();
                newVariable.stName = name + SetVariableName(slavedata, connector, param);
                newVariable.stComment = comment;
            }
            else
            {
                // The older naming adds only the module name for types 162 or 163, skips the PDO
                // item and sets no comment.
                if (slavedata.bIsModularSlave)
                {
                    if (connector.ModuleType == 162 || connector.ModuleType == 163) // box variables
                    {
                        IMetaObject mov = connector.GetDeviceObject().MetaObject;
                        name = name + "." + mov.Name;
                    }
                }
                newVariable.stName = name + SetVariableName(slavedata, connector, param);
            }
        }

        internal string SetVariableName(EthercatSlaveData slavedata, IConnector con, IParameter param)
        {
            // Reads the instance AsArray, not the flag given to SetDataType.
            if (AsArray)
            {
                if (con.ModuleType == 162 || con.ModuleType == 163) // box variables
                {
                    return ".Data";
                }
            }

            // A set OverwriteParamName takes the place of the parameter's visible name; each
            // result starts with a dot so the caller can append it.
            if (!string.IsNullOrEmpty(OverwriteParamName))
            {
                return "." + OverwriteParamName;
            }
            return "." + param.VisibleName;
        }

        internal bool CheckSkipFMMU(ETCStructMMUChannel fmmu, ETCStructSyncChannel[] syncs)
        {
            bool bSkipFmmu = false;
            if (syncs != null)
            {
                // The loop does not stop at a match; any sync channel of type 5 at the FMMU's
                // physical start address is enough to return true, and null syncs return false.
                foreach (ETCStructSyncChannel sync in syncs)
                {
                    if (sync.uiPhysStartAdr == fmmu.uiPhysStartAdr && sync.byType == 5)
                    {
                        bSkipFmmu = true;
                    }
                }
            }

            return bSkipFmmu;
        }

    }
    #endregion

}
