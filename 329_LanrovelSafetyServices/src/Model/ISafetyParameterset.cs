using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The values set for the parameters of one safety option description.
    /// </summary>
    public interface ISafetyParameterset
    {
        ISafetyOptionDescription Description { get; }

        IEnumerable<IParameterValue> ParameterValues { get; }
    }
}
