/*
 * Persisted catalogue of type nodes and type member nodes for one OPC UA information model, each
 * kept in a dictionary under an int id. NextId hands out ids from a counter that starts at 1 and
 * is saved with the object. Adding or removing a node raises TypeListChanged or
 * TypeMemberListChanged with that node. FixInvalidTypeReferencesIfNecessary repairs members whose
 * type id no longer exists by finding a type node with the same OPC UA type id.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
	[StorageVersion("4.0.0.0")]
	[TypeGuid("{F25BE96E-404E-4A67-8849-A667C04FB646}")]
	public class PlcInformationModel : GenericObject2
	{
		/// <summary>
		/// NextId starts at 1, so freshly issued ids don't collide with this value.
		/// </summary>
		public const int INVALID_ID = -1;

		internal event EventHandler TypeListChanged;

		internal event EventHandler TypeMemberListChanged;

		[DefaultDuplication(DuplicationMethod.DeepObject)]
		[DefaultSerialization("InformationModelId")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(null)]
		public IOpcUaInformationModelIdentification InformationModelId { get; private set; }

		/// <summary>
		/// Duplicated by value, so a copy continues from the source object's counter.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.UseSameValue)]
		[DefaultSerialization("NextInstanceId")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(1)]
		private int _nextInstanceId = 1;

		[DefaultDuplication(DuplicationMethod.DeepObject)]
		[DefaultSerialization("TypeNodes")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValueEmptyCollection]
		private Dictionary<int, PlcModelTypeNode> _typeNodes = new Dictionary<int, PlcModelTypeNode>();

		[DefaultDuplication(DuplicationMethod.DeepObject)]
		[DefaultSerialization("TypeMemberNodes")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValueEmptyCollection]
		private Dictionary<int, PlcModelTypeMemberNode> _typeMemberNodes = new Dictionary<int, PlcModelTypeMemberNode>();

		public PlcInformationModel()
		{
		}

		public PlcInformationModel(IOpcUaInformationModelIdentification id)
		{
			InformationModelId = id;
		}

		#region Node Interface

		public IEnumerable<PlcModelTypeNode> AllTypeNodesOfIecType(TypeClass iecType)
		{
			return _typeNodes.Values.Where(n => n.IecTypeClass == iecType);
		}

		public IEnumerable<PlcModelTypeNode> AllTypeNodes()
		{
			return _typeNodes.Values;
		}

		public IEnumerable<PlcModelTypeNode> AllTypeNodesForUaNodeId(ExpandedNodeId uaNodeId)
		{
			return _typeNodes.Values.Where(n => n.TypeNodeId == uaNodeId);
		}

		public PlcModelTypeNode TypeNodeForName(string name)
		{
			// Returns the first match in dictionary order. Names are not checked for uniqueness
			// here.
			return _typeNodes.Values.FirstOrDefault(n => n.Name == name);
		}

		public void AddTypeNode(PlcModelTypeNode instanceNode)
		{
			// Assignment through the indexer replaces an existing node with the same id instead of
			// rejecting it.
			_typeNodes[instanceNode.Id] = instanceNode;
			OnTypeListChanged(instanceNode);
		}

		public void RemoveTypeNode(int nodeId)
		{
			var instanceNode = TypeNodeForId(nodeId);
			// The member nodes this type lists are removed first, each raising its own member
			// event, before the type's event is raised.
			foreach (var memberId in instanceNode.MemberIds)
			{
				RemoveMemberNode(memberId);
			}
			_typeNodes.Remove(nodeId);

			OnTypeListChanged(instanceNode);
		}

		public PlcModelTypeNode TypeNodeForId(int id)
		{
			if (!_typeNodes.TryGetValue(id, out var instanceNode))
				return null;
			return instanceNode;
		}

		public void AddMemberNode(PlcModelTypeMemberNode typeMemberNode)
		{
			// Replaces a member that has the same id.
			_typeMemberNodes[typeMemberNode.Id] = typeMemberNode;
			OnTypeMemberListChanged(typeMemberNode);
		}

		public void RemoveMemberNode(int id)
		{
			// An unknown id leaves the dictionary unchanged but still raises the event, with a
			// null node.
			var memberNode = MemberNodeForId(id);
			_typeMemberNodes.Remove(id);
			OnTypeMemberListChanged(memberNode);
		}

		public IEnumerable<PlcModelTypeMemberNode> AllMemberNodes()
		{
			return _typeMemberNodes.Values;
		}

		public PlcModelTypeMemberNode MemberNodeForId(int id)
		{
			if (!_typeMemberNodes.TryGetValue(id, out var typeMemberNode))
				return null;
			return typeMemberNode;
		}

		#endregion Node Interface

		#region Events

		private void OnTypeListChanged(PlcModelTypeNode typeNode)
		{
			TypeListChanged?.Invoke(this, new TypeListChangedEventArgs(typeNode));
		}

		private void OnTypeMemberListChanged(PlcModelTypeMemberNode typeMemberNode)
		{
			TypeMemberListChanged?.Invoke(this, new TypeMemberListChangedEventArgs(typeMemberNode));
		}

		#endregion Events

		#region IDictionary<NodeId, TItem>

		internal IEnumerable<int> AllTypeNodeIds()
		{
			return _typeNodes.Keys;
		}

		internal IEnumerable<int> AllTypeNodeMembersIds()
		{
			return _typeMemberNodes.Keys;
		}

		public int NextId()
		{
			// Post-increment: the first call returns 1 and leaves the counter at 2.
			return _nextInstanceId++;
		}

		#endregion IDictionary<NodeId, TItem>

		internal void FixInvalidTypeReferencesIfNecessary()
		{
			// Every member id a type lists must exist in _typeMemberNodes, because the member is
			// used without a null check.
			foreach (var typeNode in AllTypeNodes())
			{
				foreach (var memberId in typeNode.MemberIds)
				{
					PlcModelTypeMemberNode typeMemberNode = MemberNodeForId(memberId);
					var plcModelTypeId = typeMemberNode.PlcModelTypeId;
					// Negative ids such as INVALID_ID are left alone. Only ids of 0 or more that
					// have no type node are repaired.
					if (0 <= plcModelTypeId)
					{
						if (TypeNodeForId(plcModelTypeId) == null)
						{
							ExpandedNodeId typeNodeId = typeMemberNode.TypeNodeId;
							PlcModelTypeNode reassignedTypeRef =
								AllTypeNodes().FirstOrDefault(tn => tn.TypeNodeId.Equals(typeNodeId));
							typeMemberNode.AssignNewTypeReference(reassignedTypeRef);
						}
					}
				}
			}
		}
	}
}
