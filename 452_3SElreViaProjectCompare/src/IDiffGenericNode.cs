/*
 * Node contracts of the generic diff tree. A node exposes its children, an icon and a display
 * string, and is compared with another node through EqualsFlat. Pairs link a left node with a
 * right node. Optional interfaces let a node take child replacements, carry a value, answer
 * attribute queries or name its content provider.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericNode
	{
		IList<IDiffGenericNode> ChildNodes { get; }
		bool EqualsFlat(IDiffGenericNode other);
		Icon Icon { get; }
		String GetString();
	}

	[ReleasedInterface]
	public interface IDiffGenericNodePair
	{
		IDiffGenericNode Left { get; }
		IDiffGenericNode Right { get; }
	}

	[ReleasedInterface]
	public interface IDiffGenericNodeWithReplacableChildren
	{
		void AssignChildReplacements(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements);
	}

	[ReleasedInterface]
	public interface IDiffGenericNodeWithSimpleValue
	{
		/// <summary>
		/// The value is written through the modifiable object passed in, not through the node
		/// alone.
		/// </summary>
		void AssignValue(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject, Object value);
		object Value { get; }
	}

	[ReleasedInterface]
	public interface IDiffGenericNodeWithAttribute
	{
		bool HasAttribute(String stAttribute);
	}

	[ReleasedInterface]
	public interface IDiffGenericNodeWithProvider
	{
		IDiffGenericContentProviderBase Provider { get; }
	}
}
