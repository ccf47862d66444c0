using System;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Receives notice when a device's number of SymbolConfig target objects changes.
    /// </summary>
    public interface ISymbolConfigObjectObserverConsumer
    {
        /// <summary>
        /// Is called, when the number of target objects of a SymbolConfig object of a device changed
        /// </summary>
        /// <param name="gdDevice">GUID of the device</param>
        /// <param name="usCount">New number of target objects</param>
        void NumberOfSymbolConfigObjectsChanged(Guid gdDevice, ushort usCount);
    }
}
