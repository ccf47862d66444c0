using Opc.Ua;
using System;
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	public class MethodArgument : IMethodArgument
	{
		private readonly Opc.Ua.Argument _argument;

		public MethodArgument(Opc.Ua.Argument arg)
		{
			_argument = arg;
		}

		public string Name => _argument.Name;

		public string DataTypeIdFormatted => _argument.DataType.Format();

		public NodeId DataType => _argument.DataType;

		public int ValueRank => _argument.ValueRank;

		public IEnumerable<uint> ArrayDimensions => _argument.ArrayDimensions;
	}

	/// <summary>
	/// A directed reference; equality and hashing cover source, destination and type, so it can
	/// serve as a dictionary key.
	/// </summary>
	public struct NodeReference
	{
		public readonly NodeId SourceId;
		public readonly NodeId DestinationId;
		public readonly NodeId ReferenceTypeId;

		public NodeReference(NodeId source, IReference reference, InformationModel informationModel)
		{
			// For an inverse reference the given node is the target, so source and destination
			// swap to keep SourceId as the real origin.
			if (reference.IsInverse)
			{
				DestinationId = source;
				SourceId = informationModel.ToNodeId(reference.TargetId);
			}
			else
			{
				SourceId = source;
				DestinationId = informationModel.ToNodeId(reference.TargetId);
			}

			ReferenceTypeId = reference.ReferenceTypeId;
		}

		public NodeReference(NodeId source, NodeId dest, NodeId referenceType)
		{
			SourceId = source;
			DestinationId = dest;
			ReferenceTypeId = referenceType;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is NodeReference))
			{
				return false;
			}

			var reference = (NodeReference)obj;
			return EqualityComparer<NodeId>.Default.Equals(SourceId, reference.SourceId) &&
				   EqualityComparer<NodeId>.Default.Equals(DestinationId, reference.DestinationId) &&
				   EqualityComparer<NodeId>.Default.Equals(ReferenceTypeId, reference.ReferenceTypeId);
		}

		public override int GetHashCode()
		{
			var hashCode = 1446292750;
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(SourceId);
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(DestinationId);
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(ReferenceTypeId);
			return hashCode;
		}
	}
}
