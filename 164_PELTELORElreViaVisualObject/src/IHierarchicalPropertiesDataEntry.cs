/*
 * Cloneable data of one hierarchical property: name, generic value, variable types, update type,
 * text and description ids, variable and mapping type, with an equality test.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalPropertiesDataEntry : ICloneable
    {
        string Name { get; set; }

        IHierarchicalGenericValue GenericValue { get; set; }

        string CanonicalVariableType { get; }

        string VariableType { get; set; }

        PropertyNodeUpdateType PropertyType { get; set; }

        string TextId { get; set; }

        string DescriptionId { get; set; }

        string Variable { get; set; }		
		
		MappingType MappingType { get; set; }

        bool IsEqual(IHierarchicalPropertiesDataEntry otherDataEntry);
        /// <summary>
        /// Returns whether the variable type is read-only and passes a type name out.
        /// </summary>
        bool IsVariableTypeReadonly(out string TypeName);
    }
}
