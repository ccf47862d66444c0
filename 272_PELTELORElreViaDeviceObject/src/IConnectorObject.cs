using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by connector container objects.
    /// </summary>
    /// <remarks>
    /// <para lang="de"><b>Anmerkung:</b>Ein Anschluss wird durch den Anschlussgef&#228; &#160;<see cref="ConnectorObject"/> beschrieben. Das kleinste adressierbare Element ist der Anschluss, der alle relevanten Daten beinhaltet. Jeder Anschluss hat eindeutige Modulparameter, IO-Funktionalit&#228;t sowie eine Schnittstelle.</para>
    /// </remarks>
    [ReleasedInterfaceAttribute]
    [Obsolete("This interface has been replaced by IExplicitConnector and should not be used any more")]
    public interface IConnectorObject : IObject, IConnector
    {
        /// <summary>
        /// Gets the possible interfaces for insert.
        /// </summary>
        /// <param name="nInsertPosition">The n insert position.</param>
        /// <returns>An array of strings of the connector interfaces that can be inserted at this connector.</returns>
        string[] GetPossibleInterfacesForInsert(int nInsertPosition);

        /// <summary>
        /// Inserts the device.
        /// </summary>
        /// <param name="nInsertPosition">The position at which the device is to be inserted.</param>
        /// <param name="device">The device object.</param>
        void InsertDevice(int nInsertPosition, IDeviceObject device);
    }
}
