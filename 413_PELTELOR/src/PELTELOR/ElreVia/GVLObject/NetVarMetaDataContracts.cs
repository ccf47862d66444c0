using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

// The compare tree of a list's network variable settings, declared by no part; written from its callers: the GVL
// editor (238) builds the tree and implements the helper, the NVL editor (181) asks the helper for a root node and
// fills it with its own rows.
namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>Reads the network settings of a list.</summary>
	public delegate INetVarProperties4 NetVarPropertiesAccessor<TNetVarPropContainer>(TNetVarPropContainer instance);

	/// <summary>Writes one taken-over value into the list being modified.</summary>
	public delegate void NetVarPropertySetter<TNetVarPropContainer, TValue>(TNetVarPropContainer instance, TValue value);

	/// <summary>A node of the settings tree that the generic diff viewer shows.</summary>
	public interface INetVarMetaDataNode : IDiffGenericNode
	{
		/// <summary>A row with a value that is shown, never taken over.</summary>
		void Add<TValue>(string stName, TValue value);

		/// <summary>A row with a Guid, shown only where the two sides differ.</summary>
		void Add(string stName, Guid value);

		void Add<TNetVarPropContainer, TValue>(string stName, TValue value, NetVarPropertySetter<TNetVarPropContainer, TValue> setter) where TNetVarPropContainer : class, IObject;

		void Add<TNetVarPropContainer>(string stName, Guid value, NetVarPropertySetter<TNetVarPropContainer, Guid> setter) where TNetVarPropContainer : class, IObject;

		/// <summary>Adds the subtree of the network variable settings, where the list has any.</summary>
		void AddNetVarNodes<TNetVarPropContainer>(TNetVarPropContainer instance, NetVarPropertiesAccessor<TNetVarPropContainer> accessor) where TNetVarPropContainer : class, IObject;

		bool CanAcceptSingle(INetVarMetaDataNode other);

		/// <summary>Takes over the other side's value (or back); true where the children are to be taken over too.</summary>
		bool AcceptSingle(INetVarMetaDataNode other);
	}

	[ReleasedInterface]
	public interface INetVarPropertiesDiffViewerHelper
	{
		INetVarMetaDataNode CreateRootNode(string stName);
	}
}
