/*
 * Serves as both the modular device profile factory and the profile itself for the gateway, and
 * adds plain data classes for dictionary entries. CreateProfile returns the same instance, whose
 * PDO and SDO lists start empty and are handed out by reference. Any change a caller makes to
 * those lists therefore shows up in every later read. DictionaryObject holds index, subindex,
 * type, bit size and name; SDO adds a data payload, and PDO adds its entries and flags.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace IxteVo
{
    [TypeGuid("{DFB9C42F-4036-49D0-8FE1-87278F33C3B2}")]
    class ESDCanEthercatGateway : IModularDeviceProfileFactory, IModularDeviceProfile
    {
        private readonly List<IPDO> _liPDOs = new List<IPDO>();
        private readonly List<ISDO> _liSDOs = new List<ISDO>();

        /// <summary>
        /// Named by the contract (the modular device manager asks the profile plug-in named by the slave's
        /// connector for it), in no file of the part: the gateway is its own profile, as its siblings in 035 are.
        /// No file names the gateway's objects, so its lists stay as they are.
        /// </summary>
        public IModularDeviceProfile CreateProfile(IDeviceObject device)
        {
            return this;
        }

        public List<IPDO> PDOList
        {
            get
            {
                // The field is readonly but the list is not, so callers can add or remove PDOs in
                // place.
                return _liPDOs;
            }
        }

        public List<ISDO> SDOList
        {
            get
            {
                return _liSDOs;
            }
        }

        private uint GetBitSize(ISDO sdo)
        {
            if (sdo.Type == EthercatType.String)
            {
                // For strings the size comes from the payload, so Data must be a byte[]; for
                // example, 4 bytes give 32 bits.
                return (uint)(((byte[])sdo.Data).Length * 8);
            }
            else
                return GetBitSize(sdo.Type);
        }

        private uint GetBitSize(EthercatType ethercatType)
        {
            switch (ethercatType)
            {
                case EthercatType.UnsignedBit: return 1;
                case EthercatType.UnsignedByte: return 8;
                case EthercatType.UnsignedWord: return 16;
                case EthercatType.UnsignedDoubleWord: return 32;
                // Only the four unsigned types listed have a size here; any other type throws.
                default: throw new Exception("Unkown datatype");
            }
        }
    }

    
    class DictionaryObject : IDictionaryObject
    {
        public DictionaryObject()
        {
        }
        public DictionaryObject(uint index, ushort subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
        }
        
        private uint index;
        public uint Index
        {
            get { return index; }
            set { index = value; }
        }
        private ushort subIndex;
        public ushort SubIndex
        {
            get { return subIndex; }
            set { subIndex = value; }
        }
        private EthercatType type;
        public EthercatType Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Stays 0 until set; nothing in these classes derives it from Type.
        /// </summary>
        private uint bitSize = 0;
        public uint BitSize
        {
            get { return bitSize; }
            set { bitSize = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

    }

    class SDO : DictionaryObject, ISDO
    {
        public SDO()
        {
        }
        public SDO(uint index, ushort subIndex) : base(index, subIndex)
        {
        }

        private bool isCompleteAccess;
        public bool IsCompleteAccess
        {
            get { return isCompleteAccess; }
            set { isCompleteAccess = value; }
        }
        /// <summary>
        /// Typed as object so it can hold a byte[] for string SDOs, as GetBitSize expects, or other
        /// values.
        /// </summary>
        private object data;
        public object Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    class PDO : DictionaryObject, IPDO3
    {
        public PDO()
        {
        }
        public PDO(uint index)
        {
            // Sets only Index; SubIndex stays 0 and the entry list starts empty.
            Index = index;
        }

        public void CreateEntry(uint index, ushort subindex, string name, Type dataType)
        {
        }
        /// <summary>
        /// Starts empty, and the setter can replace the whole list.
        /// </summary>
        private List<IDictionaryObject> entries = new List<IDictionaryObject>();
        public List<IDictionaryObject> Entries
        {
            get { return entries; }
            set { entries = value; }
        }
        private EthercatPDOType ioType;
        public EthercatPDOType IOType
        {
            get { return ioType; }
            set { ioType = value; }
        }
        /// <summary>
        /// New PDOs default to fixed and mandatory until a caller clears these flags.
        /// </summary>
        private bool _bIsFixed = true;
        public bool IsFixed
        {
            get { return _bIsFixed; }
            set { _bIsFixed = value; }
        }
        private bool _bIsMandatory = true;
        public bool IsMandatory
        {
            get
            {
                return _bIsMandatory;
            }
            set
            {
                _bIsMandatory = value;
            }
        }
        /// <summary>
        /// Always true and has no setter, so every PDO reports its mapping as visible.
        /// </summary>
        public bool IsMappingVisible
        {
            get
            {
                return true;
            }
        }
    }
}
