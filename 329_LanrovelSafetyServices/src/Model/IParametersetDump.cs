using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// A parameter set as read from a file, with the description version it was written for.
    /// </summary>
    public interface IParametersetDump
    {
        ReadOnlyCollection<IParameterValue> ParameterValues { get; }

        Version SafetyOptionVersion { get; }

        Version SafetyOptionInternalVersion { get; }
    }
}
