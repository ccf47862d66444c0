/*
 * For an object in a project, answers whether it is a target visu light and which elements are
 * supported, by name, or which element members, by id. Also gives the target colors.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface ITargetVisuLight
    {
        void Initialize(int nProjectHandle, Guid objectGuid);

        bool IsTargetVisuLight();

        bool IsSupportedElementMember(IVisualElem elem, long Id, bool bForPropertyView);

        bool IsSupportedElement(String stElementName);

        IVisualTargetColors GetTargetColors();
    }
}
