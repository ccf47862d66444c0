using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// Defines the behaviour for an output terminal.
  /// </summary>
  public interface IOutputCapabilities
  {
    /// <summary>
    /// Delivers the IndexId of the index holding the process data mapping information for the current terminal.
    /// This is the DOS of the Module and SPW# itself. The subindex value of IndexId is assumed to be set to zero.
    /// If the current terminal has no process data mappings, this value should be null or it should return an IndexId with invalid address.
    /// </summary>
    IndexId MappingSubIndexZero { get; }

    /// <summary>
    /// Delivers a list of the non SubIndexZero IndexId instances
    /// </summary>
    IList<IndexId> MappingAddressList { get; }


    ///<summary>
    ///Holds the subindex list of the signal block of Binary category for all terminals
    ///</summary>
    IList<OutputSignalBlock> BinarySignalBlockList { get; }

    /// <summary>
    /// Holds the subindex list of the signal block of Analog category for all terminals
    /// </summary>
    IList<OutputSignalBlock> AnalogSignalBlockList { get; }
  }
}
