/*
 * A signal source collection tied to the file it was read from. The file name goes to the base
 * constructor along with the sources, and it is also kept in the settable FileName property.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Signal sources read from a file.
    /// </summary>
    internal sealed class ExternalSignalSourceCollection : SignalSourceCollection, IExternalSignalSourceCollection
    {
        public ExternalSignalSourceCollection(string fileName, IList<ISignalSource> signalSources)
            : base(fileName, signalSources)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
