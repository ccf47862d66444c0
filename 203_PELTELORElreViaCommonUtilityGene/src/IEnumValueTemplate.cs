/*
 * Defines an enum template. Entries are added as identifier, integer value and display key, and a
 * localization table supplies display text. The template has a GUID under which the factory can
 * register it and later find it. It can also validate a string and tell whether a string names a
 * symbol.
 */
using System;
using System.Collections.Specialized;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IEnumValueTemplate : IEnumValueBase, IGenericValueTemplate
    {
        bool CaseSensitive { set; }
        Guid TemplateGuid { get; set; }
        string BaseType { get; set; }
        string TypeText { get; }
        bool Validate(string stValue, out string stMessage);
        bool IsSymbolicValue(string stValue);
        StringDictionary LocalizationTable { get; set; }

        void Add(string stIdentifier, long lValue, string stDisplayKey);
    }
}
