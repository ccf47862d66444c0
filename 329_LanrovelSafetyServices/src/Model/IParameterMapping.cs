/*
 * Ties one code parameter to the safety parameters mapped onto it and gives the data length of
 * each one.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.Safety.Model
{
    public interface IParameterMapping
    {
        ICodeParameter CodeParameter { get; }

        ReadOnlyCollection<ISafetyParameter> SafetyParameters { get; }

        int GetDataLength(ISafetyParameter safetyParameter);
    }
}
