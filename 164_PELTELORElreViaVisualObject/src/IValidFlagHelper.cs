/*
 * Calculates and reads a valid flag for a basic type node. The calculating call is obsolete in
 * favor of the overload that takes complex inputs.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IValidFlagHelper
    {
        [Obsolete("This method should be no longer used. It has been replaced by IValidFlagHelper2.OptionalCalculateFlagValue(IBasicTypeNode, IComplexInput[])")]
        void OptionalCalculateFlagValue(IBasicTypeNode node);
        int GetCurrentFlagValue(IBasicTypeNode node);
    }
}
