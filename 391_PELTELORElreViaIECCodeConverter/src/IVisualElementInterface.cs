/*
 * Supplies text for a visual element interface: a string-to-string identifier map, declaration and
 * implementation strings, a version string, and one value given in both uppercase and lowercase.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IVisualElementInterface
    {
        Dictionary<string, string> ElementInterfaceIdentifiers { get; }
        string ElementInterfaceDecl { get; }
        string ElementInterfaceImpl { get; }

        string InterfaceVersion { get; }
        string HighestObfuscatingValueUppercase { get; }
        string HighestObfuscatingValueLowercase { get; }
    }
}
