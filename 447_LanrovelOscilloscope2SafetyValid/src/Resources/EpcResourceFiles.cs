// The safety functions' .epc parameter files that the protocol's parameter tables ({P5;true;NAME.epc}) read, by file
// name without extension. The files themselves are in no part: the .resx beside it holds none yet, so such a table
// is left out of the protocol.
namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    using System.Resources;

    internal static class EpcResourceFiles
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("Lanrovel.Oscilloscope2.SafetyValidation.EpcResourceFiles", typeof(EpcResourceFiles).Assembly);
    }
}
