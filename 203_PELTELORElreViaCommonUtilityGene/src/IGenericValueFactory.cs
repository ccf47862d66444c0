/*
 * Creates value objects. Bool and string values are built without a template, while enum, subrange
 * and IEC values are each built from a template of their own kind. Enum templates can be
 * registered and fetched again by GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IGenericValueFactory
    {
        IGenericValueTemplate CreateTemplate(Type type);

        IBoolValue CreateBool();

        IStringValue CreateString();

        IEnumValue Create(IEnumValueTemplate template);
        ISubrangeValue Create(ISubrangeValueTemplate template);
        IIECValue Create(IIECValueTemplate template);

        bool AddEnumValueTemplate(IEnumValueTemplate template);
        IEnumValueTemplate GetEnumValueTemplate(Guid guid);
    }
}
