/*
 * Base contract for every value kind. Each value is held as text, together with a symbolic form
 * and a default. Validation works either on a given string or on the current value. Events fire
 * when the value or the default changes, and they carry the old text.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [ReleasedInterface()]
    public interface IGenericValue : IGenericObject
    {
        string Value { get; set; }
        string SymbolicValue { get; set; }
        string Default { get; set; }

        string TypeText { get; }

        bool Validate(string stValue, out string stMessage);
        bool Validate(out string stMessage);

        event GenericValueChangedEventHandler ValueChanged;
        event GenericValueChangedEventHandler DefaultChanged;
    }
}
