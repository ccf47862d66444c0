/*
 * Wraps items read from a GSDML device description as the editor's own submodule and record-data
 * objects. GsdSubmodule has three constructors, one per kind of source item: a virtual submodule,
 * a port submodule, or a device access point together with its interface submodule. Each
 * constructor copies the ident number and a different subset of the other fields. GsdRecordData is
 * built from either a parameter record or an application record and reads Name, Items and MenuList
 * from whichever one it holds. GsdFRecordData wraps an F-parameter record with a fixed 16-byte
 * buffer.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.UnitConversion;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class GsdSubmodule : Submodule
    {
        public SubmoduleItemBaseT submoduleItem;
        public PortSubmoduleItemBaseT portSubmoduleItem;
        public InterfaceSubmoduleItemT interfaceSubmoduleItem;
        internal DeviceAccessPointItemT dapItem;
        public bool PROFIsafeSupported;
        public GsdFRecordData fRecordData;
        public UInt32 uiIOPS = 1;
        public UInt32 uiIOCS = 1;
        /// <summary>
        /// Bit flags derived from the IO data: bit 0 marks input data items and bit 1 marks output
        /// data items. A submodule with both gets 0x0003; one with neither, or one built by the
        /// other constructors, keeps 0.
        /// </summary>
        public UInt32 submoduleprop = 0;


        internal GsdSubmodule(SubmoduleItemBaseT virtualSubmodule)
        {
            submoduleItem = virtualSubmodule;
            identNr = Primitives.ReadIdentNr(virtualSubmodule.SubmoduleIdentNumber);
            
            // The input flag needs both Input and its DataItem to be non-null; an Input element
            // without data items leaves bit 0 clear.
            if (virtualSubmodule.IOData.Input != null)
            {                
                if (virtualSubmodule.IOData.Input.DataItem != null)
                {
                    submoduleprop |= 0x0001;
                }
            }
            if (virtualSubmodule.IOData.Output != null)
            {
                if (virtualSubmodule.IOData.Output.DataItem != null)
                {
                    submoduleprop |= 0x0002;
                }
            }

            PROFIsafeSupported = virtualSubmodule.PROFIsafeSupported;
            this.api = virtualSubmodule.API;
        }

        /// <summary>
        /// Only the item and the ident number are set here, so subslot number, API and
        /// submoduleprop keep their defaults.
        /// </summary>
        internal GsdSubmodule(PortSubmoduleItemBaseT portSubmoduleItem)
        {
            this.portSubmoduleItem = (PortSubmoduleItemBaseT)portSubmoduleItem;
            this.identNr = Primitives.ReadIdentNr(portSubmoduleItem.SubmoduleIdentNumber);
        }

        /// <summary>
        /// Among the three constructors, only this one sets subslotNumber, taking it from the
        /// interface submodule.
        /// </summary>
        internal GsdSubmodule(DeviceAccessPointItemT dapItem, InterfaceSubmoduleItemT interfaceSubmoduleItem)
        {
            this.dapItem = dapItem;
            this.interfaceSubmoduleItem = interfaceSubmoduleItem;
            this.subslotNumber = interfaceSubmoduleItem.SubslotNumber;
            this.identNr = Primitives.ReadIdentNr(interfaceSubmoduleItem.SubmoduleIdentNumber);
        }
    }

    internal class GsdRecordData : RecordData
    {
        private ParameterRecordDataT paramRecordData;
        private ApplicationRecordDataRefT appRecordRef;
        private ApplicationRecordDataT appRecordData;

        public GsdRecordData(ApplicationRecordDataRefT appRecordRef, ApplicationRecordDataT appRecordData)
        {
            this.appRecordRef = appRecordRef;
            this.appRecordData = appRecordData;
            // When the index text does not parse, TryParse sets index to 0 and the return value is
            // ignored, so such a record ends up with index 0.
            UInt16.TryParse(appRecordData.Index, out index);
            this.length = appRecordData.Length;
            // A transfer sequence given on the reference takes precedence over the one declared on
            // the application record itself.
            if (appRecordRef.TransferSequenceSpecified)
            {
                this.transferSequence = appRecordRef.TransferSequence;
            }
            else
            {
                this.transferSequence = appRecordData.TransferSequence;
            }
            data = RecordDataFactory.CreateRecordData(appRecordData);
        }

        internal GsdRecordData(ParameterRecordDataT recordDataItem)
        {
            paramRecordData = recordDataItem;
            UInt16.TryParse(recordDataItem.Index, out index);
            this.length = recordDataItem.Length;
            this.transferSequence = recordDataItem.TransferSequence;
            data = RecordDataFactory.CreateRecordData(recordDataItem);
        }

        /// <summary>
        /// A null paramRecordData means the object came from the application-record constructor, so
        /// that record supplies the value; Items and MenuList below choose their source the same
        /// way.
        /// </summary>
        public ExternalTextRefT Name
        {
            get
            {
                if (paramRecordData == null)
                {
                    return appRecordData.Name;
                }
                else
                {
                    return paramRecordData.Name;
                }
            }
        }

        public object[] Items
        {
            get
            {
                if (paramRecordData == null)
                {
                    return appRecordData.Items;
                }
                else
                {
                    return paramRecordData.Items;
                }
            }
        }

        public MenuItemT[] MenuList
        {
            get
            {
                if (paramRecordData == null)
                {
                    return appRecordData.MenuList;
                }
                else
                {
                    return paramRecordData.MenuList;
                }
            }
        }
    }

    internal class GsdFRecordData : RecordData
    {
        public F_ParameterRecordDataT fRecordDataItem;
        public UInt16 f_ParamDescCRC;

        internal GsdFRecordData(F_ParameterRecordDataT fRecordDataItem)
        {
            this.fRecordDataItem = fRecordDataItem;
            this.f_ParamDescCRC = fRecordDataItem.F_ParamDescCRC;
            UInt16.TryParse(fRecordDataItem.Index, out index);
            // The length is always 16 and the buffer is 16 zero bytes, whatever the F-parameter
            // item declares; only its index, transfer sequence and CRC are copied.
            this.length = 16;
            this.transferSequence = fRecordDataItem.TransferSequence;
            this.data = new byte[16];
        }
    }
}
