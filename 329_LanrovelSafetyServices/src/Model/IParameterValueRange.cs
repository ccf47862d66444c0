using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The allowed values of a parameter: a range (IValueRange) or a list (ISelectList).
    /// </summary>
    public interface IParameterValueRange
    {
    }
}
