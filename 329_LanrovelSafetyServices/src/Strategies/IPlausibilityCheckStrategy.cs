using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// The plausibility rules of one device family and firmware; chosen by its name.
    /// </summary>
    public interface IPlausibilityCheckStrategy
    {
        string Name { get; }

        OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> values, string deviceFamily);
    }
}
