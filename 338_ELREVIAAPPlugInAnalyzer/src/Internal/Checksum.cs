/*
 * Summarises the public shape of released types, so a change to members or implemented interfaces
 * changes the result. Types not marked Released give null. Entries are converted to old-style
 * names and sorted first, so the order in which they were collected does not matter. Classes and
 * structs return the joined text itself; interfaces and delegates return a string hash code.
 */
using System.Linq;
using System.Text;

namespace ELREVIA.APPlugInAnalyzer.Internal;

internal static class Checksum
{
    public static string ForClass(_TypeWithMembersInfo typeInfo)
    {
        if (typeInfo is not _ClassInfo and not _StructInfo)
            return null;
        if (!typeInfo.Released)
            return null;
        // For example, members converted to "b" and "a" give "member: a;member: b".
        return string.Join(";", typeInfo.Members
            .Select(m => "member: " + NameHelper.ConvertMemberToOldStyle(m))
            .OrderBy(p => p));
    }

    public static int? ForInterface(_InterfaceInfo itfInfo)
    {
        if (itfInfo == null)
            return null;
        if (!itfInfo.Released)
            return null;
        var s = new StringBuilder();
        var sortedValues = new System.Collections.Generic.List<string>();
        foreach (string refName in itfInfo.InterfaceRefNames)
            sortedValues.Add("interface: " + NameHelper.ConvertTypeToOldStyle(refName));
        foreach (string member in itfInfo.Members)
            sortedValues.Add("member: " + NameHelper.ConvertMemberToOldStyle(member));
        sortedValues.Sort();

        foreach (string line in sortedValues)
        {
            s.AppendLine(line);
        }

        // Each sorted line ends with a newline before hashing, so the hash covers the full ordered
        // text.
        return s.ToString().GetHashCode();
    }

    public static int? ForDelegate(_DelegateInfo delegateInfo)
    {
        if (!delegateInfo.Released)
            return null;

        return NameHelper.ConvertMemberToOldStyle(delegateInfo.Method).GetHashCode();
    }
}
