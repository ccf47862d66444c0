/*
 * Represents a type in the PLC model as a persisted object: its name, IEC type class, the OPC UA
 * type node it maps to and an ordered list of member ids. The members themselves live in
 * PlcInformationModel and are looked up by these ids, so the list only fixes which members belong
 * to the type and in what order. The service edits the list by position when it inserts or removes
 * members and when it places instances before their placeholder.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Infrastructure;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    //***************************************--PlcModelTypeNode--******************************************
    [TypeGuid("{95FAF007-A14B-4C45-8C62-F3550C7CF1D3}")]
    [StorageVersion("4.0.0.0")]
    [System.Diagnostics.DebuggerDisplay("{Name}: {IecTypeClass}")]
    public class PlcModelTypeNode : GenericObject2, IPlcNodeTypeInformation
    {
        [DefaultSerialization("NodeIdValue"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseNewInstance)]
        private SerializableNodeId _typeNodeId;
        public ExpandedNodeId TypeNodeId => _typeNodeId.NodeId;

        [DefaultSerialization("MemberIds"), StorageVersion("4.0.0.0"), StorageDefaultValueEmptyCollection, DefaultDuplication(DuplicationMethod.UseNewInstance)]
        private List<int> _memberIds = new List<int>();

        /// <summary>
        /// Defaults to 1, unlike the -1 default of member ids.
        /// </summary>
        [DefaultSerialization("InstanceId"), StorageVersion("4.0.0.0"), StorageDefaultValue(1), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public int Id { get; private set; } = 1;

        public PlcModelTypeNode()
        { }

        public PlcModelTypeNode(int id, string name, TypeClass iecTypeClass, ExpandedNodeId typeNodeId, 
            bool implicitlyCreatedType = false)
        {
            Id = id;
            Name = name;
            IecTypeClass = iecTypeClass;
            // RemoveType checks this flag to delete a type together with the method type whose
            // members use it.
            ImplicitlyCreatedType = implicitlyCreatedType;
            _typeNodeId = new SerializableNodeId(typeNodeId);
        }

        //**********************************************--PlcModelTypeNode publics--************************************************

        #region public Interface
        internal void AddMember(int id)
        {
            _memberIds.Add(id);
        }

        internal void InsertMember(int iIndex, int id)
        {
            _memberIds.Insert(iIndex, id);
        }

        internal int PositionOfMember(int id)
        {
            return _memberIds.IndexOf(id);
        }

        internal void AddMemberForPlaceholder(int placeholderMember, int id)
        {
            // The placeholder must be in the list, since IndexOf yields -1 otherwise and
            // List.Insert then throws. The new id takes the placeholder's index, which moves the
            // placeholder one place back.
            int placeholderIndex = _memberIds.IndexOf(placeholderMember);
            _memberIds.Insert(placeholderIndex, id);
        }

        [DefaultSerialization("Name"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(null)]
        public string Name { get; private set; }

        [DefaultSerialization("IecTypeClass"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(null)]
        public TypeClass IecTypeClass { get; private set; }

        [DefaultSerialization("ImplicitlyCreatedType"), StorageVersion("4.1.0.0"), StorageDefaultValue(false), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public bool ImplicitlyCreatedType { get; private set; }

        public void Rename(string newName)
        {
            Name = newName;
        }

        /// <summary>
        /// Exposes the live list, so callers see later edits, and adding or removing members while
        /// a caller enumerates it makes the enumeration throw.
        /// </summary>
        public IEnumerable<int> MemberIds => _memberIds;

        internal void RemoveMember(int id)
        {
            // Removes only the first occurrence of the id and does nothing if the id is absent.
            _memberIds.Remove(id);
        }
        #endregion
    }
}
