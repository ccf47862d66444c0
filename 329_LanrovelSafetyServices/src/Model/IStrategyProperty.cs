/*
 * One name and value pair among a strategy's properties.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface IStrategyProperty
    {
        string Name { get; }

        string Value { get; }
    }
}
