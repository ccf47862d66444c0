/*
 * Plain property holders for object dictionary entries, each found by index and subindex and
 * described by type, bit size and name. SDO adds a payload of any type and a complete-access flag.
 * PDO adds a list of entry objects, a process data direction and fixed and mandatory flags. No
 * member checks or converts the values it stores.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.ProfinetIO.EL6631
{
    /// <summary>
    /// The parameterless constructor leaves index and subindex at 0, the type at its default value
    /// and the name null.
    /// </summary>
    class DictionaryObject : IDictionaryObject
    {
        uint index;
        ushort subIndex;
        EthercatType type;
        uint bitSize;
        string name;

        public DictionaryObject() { }

        public DictionaryObject(uint index, ushort subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
        }

        public uint Index
        {
            get { return index; }
            set { index = value; }
        }

        public ushort SubIndex
        {
            get { return subIndex; }
            set { subIndex = value; }
        }

        public EthercatType Type
        {
            get { return type; }
            set { type = value; }
        }

        public uint BitSize
        {
            get { return bitSize; }
            set { bitSize = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    class SDO : DictionaryObject, ISDO
    {
        bool isCompleteAccess;
        /// <summary>
        /// Kept as object, so the stored value's type is set by the caller and not checked against
        /// Type or BitSize.
        /// </summary>
        object data;

        public SDO() { }
        public SDO(uint index, ushort subIndex) : base(index, subIndex) { }

        public bool IsCompleteAccess
        {
            get { return isCompleteAccess; }
            set { isCompleteAccess = value; }
        }

        public object Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    class PDO : DictionaryObject, IPDO2
    {
        /// <summary>
        /// Each PDO starts with its own empty entry list, and the Entries setter swaps in the given
        /// list reference.
        /// </summary>
        List<IDictionaryObject> entries = new List<IDictionaryObject>();
        EthercatPDOType ioType;
        /// <summary>
        /// Both flags start true, so a new PDO counts as fixed and mandatory until a caller clears
        /// them.
        /// </summary>
        bool _bIsFixed = true;
        bool _bIsMandatory = true;

        public PDO() { }
        /// <summary>
        /// Only the index is set; SubIndex stays 0.
        /// </summary>
        public PDO(uint index)
        {
            Index = index;
        }
        public void CreateEntry(uint index, ushort subindex, string name, Type dataType)
        {
        }

        public List<IDictionaryObject> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        public EthercatPDOType IOType
        {
            get { return ioType; }
            set { ioType = value; }
        }

        public bool IsFixed
        {
            get { return _bIsFixed; }
            set { _bIsFixed = value; }
        }

        public bool IsMandatory
        {
            get { return _bIsMandatory; }
            set { _bIsMandatory = value; }
        }
    }
}
