/*
 * Represents one member of a PLC model type as a persisted object: its name, its OPC UA node
 * class, the OPC UA type node it is typed by, its IEC type class and the id of the PLC type node
 * that describes it. Each static factory builds a member from one kind of source and fixes which
 * flags that source sets. The sources are an explicit request, a placeholder, an address space
 * node, a condition or event type, a method, a method argument or a structure field. Serialization
 * attributes name each stored value and its default, and -1 in an id field means no id has been
 * set. Links to types are stored as ids and resolved through PlcInformationModel.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Infrastructure;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    //***********************************************--PlcModelTypeMemberNode--**********************************************************
    [TypeGuid("{A0519FE9-3E5B-4001-9A06-F31AE9487A65}")]
    [StorageVersion("4.0.0.0")]
    [System.Diagnostics.DebuggerDisplay("{Name}: {IecTypeClass} (Id: {Id})")]
    public class PlcModelTypeMemberNode : GenericObject2, IPlcNodeTypeInformation
    {
        public PlcModelTypeMemberNode() { }

        public static PlcModelTypeMemberNode Create(
                PlcInformationModel plcModel,
                string name, 
                TypeClass iecTypeClass, 
                NodeClass nodeClass, 
                ExpandedNodeId typeNodeId, 
                int plcModelTypeId, 
                OpcDimensionality dimensionality
            )
        {
               // Unlike the other factories, this one draws its id from plcModel.NextId instead of
               // taking it from the caller. It marks the member as neither optional, placeholder
               // nor removable.
               return new PlcModelTypeMemberNode()
                {
                    Id = plcModel.NextId(), 
                    Name = name, 
                    IecTypeClass = iecTypeClass, 
                    NodeClass = nodeClass, 
                    _typeNodeId = new SerializableNodeId(typeNodeId), 
                    PlcModelTypeId = plcModelTypeId, 
                    Dimensionality = dimensionality,
                    IsOptional = false,
                    IsPlaceholder = false,
                    IsRemovable = false
                };
        }

        public static PlcModelTypeMemberNode CreateAsPlaceholderInstance(int id, string name, PlcModelTypeMemberNode placeholderNode, int plcModelTypeId)
        {
            // Only placeholder instances are removable and, through InstanceOfPlaceholderId,
            // renamable. Dimensionality and AccessLevel are not taken from the placeholder and
            // stay at their defaults.
            return new PlcModelTypeMemberNode()
            {
                Id = id,
                Name = name, 
                IecTypeClass = placeholderNode.IecTypeClass, 
                _typeNodeId = placeholderNode._typeNodeId, 
                NodeClass = placeholderNode.NodeClass, 
                PlcModelTypeId = plcModelTypeId,
                InstanceOfPlaceholderId = placeholderNode.Id,
                IsOptional = false,
                IsPlaceholder = false,
                IsRemovable = true
            };
        }

        internal static PlcModelTypeMemberNode CreateFromAddressSpaceNode(int nodeId, AddressSpaceNode asn, TypeClass typeClassOfMember, ExpandedNodeId uaTypeNodeId, int plcModelTypeId, OpcDimensionality opcDimensionality)
        {
            // The optional flag, placeholder flag and access level come from the address space
            // node; IsRemovable keeps its default of false.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = asn.DisplayName, 
                IecTypeClass = typeClassOfMember, 
                NodeClass = asn.NodeClass, 
                _typeNodeId = new SerializableNodeId(uaTypeNodeId), 
                PlcModelTypeId = plcModelTypeId,
                Dimensionality = opcDimensionality,
                IsOptional = asn.IsOptional,
                IsPlaceholder = asn.IsPlaceholder,
                AccessLevel = asn.AccessLevel
            };
        }

        internal static PlcModelTypeMemberNode CreateForConditionType(int nodeId, InformationModel uaModel, AddressSpaceNode asn, int plcModelTypeId)
        {
            // The member is typed by the condition node itself, named after it without the Type
            // suffix, and always classed as FB.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = RemoveTypeSuffixFromName(asn.DisplayName),
                IecTypeClass = TypeClass.FB,
                NodeClass = asn.NodeClass,
                _typeNodeId = new SerializableNodeId(uaModel.ToExpandedNodeId(asn.NodeId)),
                PlcModelTypeId = plcModelTypeId,
                IsOptional = false,
                IsPlaceholder = false,
                AccessLevel = asn.AccessLevel
            };
        }

        internal static PlcModelTypeMemberNode CreateForEventType(int nodeId, InformationModel uaModel, AddressSpaceNode asn, int plcModelTypeId)
        {
            // Only this factory sets IsEvent. Like conditions, events are typed by the event node
            // itself and classed as FB.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = string.Empty, // An event will always be instatiated with an empty name
                IecTypeClass = TypeClass.FB,
                NodeClass = asn.NodeClass,
                _typeNodeId = new SerializableNodeId(uaModel.ToExpandedNodeId(asn.NodeId)),
                PlcModelTypeId = plcModelTypeId,
                IsOptional = false,
                IsPlaceholder = false,
                IsEvent = true
            };
        }

        private static string RemoveTypeSuffixFromName(string name)
        {
            // Cuts at the last occurrence and drops everything after it, so AlarmType gives Alarm
            // and FooTypeBar gives Foo. A name without Type is returned unchanged.
            int posOfType = name.LastIndexOf("Type");
            if (posOfType < 0)
            {
                return name;
            }
            return name.Substring(0, posOfType);
        }

        internal static PlcModelTypeMemberNode CreateForMethod(int nodeId, InformationModel uaModel, AddressSpaceNode asn, int plcModelTypeId)
        {
            // A method has no IEC type class, hence NOT_A_TYPE, and its OPC UA type id is the
            // method node's own id.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = asn.DisplayName,
                IecTypeClass = TypeClass.NOT_A_TYPE,
                NodeClass = asn.NodeClass,
                _typeNodeId = new SerializableNodeId(uaModel.ToExpandedNodeId(asn.NodeId)),
                PlcModelTypeId = plcModelTypeId,
                IsOptional = asn.IsOptional,
                IsPlaceholder = asn.IsPlaceholder
            };
        }

        // Register a new member node for a wrapping method argument class (Arguments class)
        internal static PlcModelTypeMemberNode CreateForMethodArgumentWrapper(int nodeId, string name, ExpandedNodeId typeNodeId, int plcModelTypeId)
        {
            // The wrapper is always a Variable with no dimensionality.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = name,
                IecTypeClass = TypeClass.NOT_A_TYPE,
                NodeClass = NodeClass.Variable,
                _typeNodeId = new SerializableNodeId(typeNodeId),
                PlcModelTypeId = plcModelTypeId,
                Dimensionality = null,
                IsOptional = false,
                IsPlaceholder = false,
            };
        }

        internal static PlcModelTypeMemberNode CreateForMethodArgument(int nodeId, InformationModel uaModel, MethodArgument arg, TypeClass iecTypeClass, int plcModelTypeId)
        {
            // The member is typed by the argument's data type, and its dimensionality is derived
            // from the argument by OpcDimensionality.FromArgument.
            return new PlcModelTypeMemberNode()
            {
                Id = nodeId,
                Name = arg.Name,
                IecTypeClass = iecTypeClass,
                NodeClass = NodeClass.Variable,
                _typeNodeId = new SerializableNodeId(uaModel.ToExpandedNodeId(arg.DataType)),
                PlcModelTypeId = plcModelTypeId,
                Dimensionality = OpcDimensionality.FromArgument(arg),
                IsOptional = false,
                IsPlaceholder = false,
            };
        }
        internal static PlcModelTypeMemberNode CreateFromStructureField(int id, StructureField field, TypeClass typeClass, ExpandedNodeId dataType, int plcModelTypeId, OpcDimensionality opcDimensionality)
        {
            // A structure field becomes a Variable member that is never a placeholder; only its
            // optional flag comes from the field.
            return new PlcModelTypeMemberNode()
            {
                Id = id,
                Name = field.Name,
                IecTypeClass = typeClass,
                NodeClass = NodeClass.Variable,
                _typeNodeId = new SerializableNodeId(dataType), 
                PlcModelTypeId = plcModelTypeId,
                Dimensionality = opcDimensionality,
                IsOptional = field.IsOptional,
                IsPlaceholder = false
            };
        }

        #region Public Interface

        /// <summary>
        /// NodeClass is stored as its numeric value, and the NodeClass property casts it in both
        /// directions.
        /// </summary>
        [DefaultSerialization("NodeClass"), StorageVersion("4.0.0.0"), StorageDefaultValue(0), DefaultDuplication(DuplicationMethod.UseSameValue)]
        private uint _nodeClassValue;

        [DefaultSerialization("NodeIdValue"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseNewInstance)]
        private SerializableNodeId _typeNodeId;

        /// <summary>
        /// Reads through _typeNodeId, which every static factory sets.
        /// </summary>
        public ExpandedNodeId TypeNodeId => _typeNodeId.NodeId;
        public NodeClass NodeClass
        {
            get => (NodeClass)_nodeClassValue;
            private set => _nodeClassValue = (uint)value;
        }

        [DefaultSerialization("Name"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(null)]
        public string Name { get; private set; }

        /// <summary>
        /// Only instances created for a placeholder may be renamed; Rename enforces this by
        /// throwing NotSupportedException.
        /// </summary>
        public bool CanBeRenamed => IsInstanceForPlaceholder;

        public void Rename(string newName)
        {
            if (!CanBeRenamed)
            {
                throw new NotSupportedException("Instance cannot be renamed");
            }
            Name = newName;
        }

        /// <summary>
        /// Rebinds the PLC type that describes this member without comparing OPC UA type ids,
        /// whereas AssignNewTypeReference compares them first.
        /// </summary>
        internal void ChangeIecTypeAssociation(int plcModelTypeId)
        {
            PlcModelTypeId = plcModelTypeId;
        }

        /// <summary>
        /// Sets the separate variable type link that GetVariableType reads; PlcModelTypeId is left
        /// untouched.
        /// </summary>
        internal void ChangeVariableIecTypeAssociation(int plcModelTypeId)
        {
            VariableTypeNodeId = plcModelTypeId;
        }

        internal void AssignNewTypeReference(PlcModelTypeNode typeCandidate)
        {
            // Rebinds only when the candidate describes the same OPC UA type node; a null or
            // mismatching candidate leaves the member unchanged.
            if ((typeCandidate != null) && typeCandidate.TypeNodeId.Equals(TypeNodeId))
            {
                PlcModelTypeId = typeCandidate.Id;
            }
        }
 
        /// <summary>
        /// Every factory except CreateAsPlaceholderInstance leaves InstanceOfPlaceholderId at its
        /// default of -1.
        /// </summary>
        public bool IsInstanceForPlaceholder => InstanceOfPlaceholderId != -1;

        [DefaultSerialization("Optional"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(false)]
        public bool IsOptional { get; private set; }
        [DefaultSerialization("Placeholder"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(false)]
        public bool IsPlaceholder { get; private set; }
        [DefaultSerialization("Event"), StorageVersion("4.1.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(false)]
        public bool IsEvent { get; private set; }

        [DefaultSerialization("Removable"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue), StorageDefaultValue(false)]
        public bool IsRemovable { get; private set; }

        [DefaultSerialization("OptionalAndEnabled"), StorageVersion("4.0.0.0"), StorageDefaultValue(false), DefaultDuplication(DuplicationMethod.UseSameValue)]
        private bool _isEnabled;
        /// <summary>
        /// Placeholders read as disabled and mandatory members as enabled; only optional
        /// non-placeholder members report the stored flag. The setter refuses to disable a
        /// mandatory member and stores any value for an optional one.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (IsPlaceholder)
                {
                    return false;
                }
                return !IsOptional || _isEnabled;
            }

            set
            {
                if (!IsOptional && (value == false))
                {
                    throw new ArgumentException("Only optional members can be disabled");
                }
                _isEnabled = value;
            }
        }

        /// <summary>
        /// -1 marks a member that has not been given an id.
        /// </summary>
        [DefaultSerialization("InstanceId"), StorageVersion("4.0.0.0"), StorageDefaultValue(-1), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public int Id { get; private set; } = -1;

        [DefaultSerialization("InstanceOfPlaceholderId"), StorageVersion("4.0.0.0"), StorageDefaultValue(-1), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public int InstanceOfPlaceholderId { get; private set; } = -1;

        /// <summary>
        /// Id of the PlcModelTypeNode that describes this member, resolved through
        /// PlcInformationModel.TypeNodeForId.
        /// </summary>
        [DefaultSerialization("PlcModelTypeId"), StorageVersion("4.0.0.0"), StorageDefaultValue(-1), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public int PlcModelTypeId { get; private set;} = -1;

        [DefaultSerialization("IecTypeClass"), StorageVersion("4.0.0.0"), StorageDefaultValue(TypeClass.NOT_A_TYPE), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public TypeClass IecTypeClass { get; private set; } = TypeClass.NOT_A_TYPE;

        /// <summary>
        /// -1 means no variable type, and GetVariableType then returns null without consulting the
        /// model.
        /// </summary>
        [DefaultSerialization("VariableType"), StorageVersion("4.1.0.0"), StorageDefaultValue(-1), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public int VariableTypeNodeId { get; set; } = -1;

        [DefaultSerialization("Dimensionality"), StorageVersion("4.0.0.0"), StorageDefaultValue(null), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public OpcDimensionality Dimensionality { get; set; }

        [DefaultSerialization("AccessLevel"), StorageVersion("4.0.0.0"), DefaultDuplication(DuplicationMethod.UseSameValue)]
        public NodeAccessLevelType AccessLevel { get; set; }

        #endregion

        /// <summary>
        /// Looks for this member among the flattened components of the parent type by matching
        /// display name to Name. The first match wins, and null is returned when none matches.
        /// </summary>
        public AddressSpaceNode GetInstanceAddressSpaceNode(InformationModel uaModel, IAddressSpaceNode parentTypeASN)
        {
            return (AddressSpaceNode)NodeExpansionService.Instance.ComponentsOfTypeNodeFlat(uaModel, parentTypeASN)
                .FirstOrDefault(childAsn => childAsn.DisplayName == Name);
        }

        /// <summary>
        /// Resolves VariableTypeNodeId in the PLC model, or returns null when it is -1.
        /// </summary>
        public PlcModelTypeNode GetVariableType(PlcInformationModel plcModel)
        {
            if (VariableTypeNodeId == -1)
            {
                return null;
            }
            return plcModel.TypeNodeForId(VariableTypeNodeId);
        }
    }
}
