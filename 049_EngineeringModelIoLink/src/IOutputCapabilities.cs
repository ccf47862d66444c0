/*
 * Declares the output side of a terminal: mapping addresses with their subindex-zero address, and
 * binary and analog output signal blocks.
 */
using Parameter = Lanrovel.Model.Parameter;

using System.Collections.Generic;

namespace Engineering.Model.IoLink
{
    public interface IOutputCapabilities
    {
        Parameter.IndexId MappingSubIndexZero { get; }

        IList<Parameter.IndexId> MappingAddressList { get; }

        IList<OutputSignalBlock> BinarySignalBlockList { get; }
        
        IList<OutputSignalBlock> AnalogSignalBlockList { get; }
    }
}
