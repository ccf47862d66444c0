/*
 * Allowed values given as a list, with GetText supplying the display text for each value.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.Safety.Model
{
    public interface ISelectList : IParameterValueRange
    {
        ReadOnlyCollection<object> Values { get; }

        string GetText(object value);
    }
}
