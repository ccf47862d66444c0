/*
 * Lookup contract shared by enum values and enum templates. It maps between entry position,
 * identifier, integer value and display text, and display text can be requested by position,
 * identifier or integer value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IEnumValueBase
    {
        int Count { get; }

        string GetIdentifierAt(int idx);
        string GetIdentifier(long lValue);
        long GetValue(int idx);
        long GetValue(string stIdentifier);

        string GetDisplayIdentifierAt(int idx);
        string GetDisplayIdentifier(string stIdentifier);
        string GetDisplayIdentifier(long lValue);
    }
}
