/*
 * Adds the replacement for the obsolete flag calculation, which also receives an array of complex
 * inputs.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IValidFlagHelper2 : IValidFlagHelper
    {
        void OptionalCalculateFlagValue(IBasicTypeNode node, IComplexInput[] complexInputs);
    }
}
