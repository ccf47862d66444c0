/*
 * A generic object holding an untyped value with its editor type, a flag for string values, and an
 * equality test.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalGenericValue : IGenericObject
	{
		object Value { get; set; }

		EditorType EditorType { get; set; }

		Boolean ValueIsString { get; }		

		bool IsEqual(IHierarchicalGenericValue otherGenericValue);

	}

}
