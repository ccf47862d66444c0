/*
 * Declares the input side of a terminal: mapping addresses with their subindex-zero address,
 * binary and analog input signal blocks, and a Float32 support flag.
 */
using Parameter = Lanrovel.Model.Parameter;

using System.Collections.Generic;

namespace Engineering.Model.IoLink
{
    public interface IInputCapabilities
    {
        Parameter.IndexId MappingSubIndexZero { get; }

        IList<Parameter.IndexId> MappingAddressList { get; }

        IList<InputSignalBlock> BinarySignalBlockList { get; }

        IList<InputSignalBlock> AnalogSignalBlockList { get; }

        bool Float32Support { get; }
    }
}
