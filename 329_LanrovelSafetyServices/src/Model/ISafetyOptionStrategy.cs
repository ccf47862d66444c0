/*
 * A named strategy with an implementation name and properties; GetProperty returns one property's
 * value by its name.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface ISafetyOptionStrategy
    {
        string Name { get; }

        string Implementation { get; }

        IEnumerable<IStrategyProperty> Properties { get; }

        string GetProperty(string name);
    }
}
