/*
 * Exposes the integer ids of the function blocks in use, as a read-only collection.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
    public interface IFunctionBlockAccess
    {
        ReadOnlyCollection<int> UsedFunctionBlockIds { get; }
    }
}
