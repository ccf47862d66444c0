/*
 * Declares a checker that receives project, visualization, element and type-node context through
 * Initialize, then judges an enum member's visible-if attribute value.
 */
using PELTELOR.ElreVia.VisualElem;
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDynamicEnumMemberVisibilityChecker
    {
        void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree);
        bool IsVisible(string stVisibleIfAttributeValue);
    }
}
