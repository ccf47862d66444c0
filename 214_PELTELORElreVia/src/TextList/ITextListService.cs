/*
 * Tries to convert a named object, in the project given by handle, to a textlist enumeration.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{   
    [ReleasedInterface]
    public interface ITextListService
    {
        bool TryConvertToTextListEnumeration(int projectHandle, string objectName);
    }
}
