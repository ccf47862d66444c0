/*
 * Identifies IPC cards by a name string read at code Offset + 1, subcode 0, through
 * OnlineIdentification over the caller-assigned Connection. IsInUse rejects offset 0, a failed
 * read, an empty name and the name RCARD. IsCompatible requires the name to equal the
 * description's EncodedType exactly. ReadOnlineModuleVersion always returns null.
 */
using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Indentification implementation for the IPC Cards
    /// </summary>
    [StrategyComponent]
    public class IdDevModIPCCards : IDeviceModuleIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public IConnection Connection { get; set; }

        public bool IsInUse(ISlotDescription slotDescription)
        {
            // Offset 0 is rejected before any read.
            if (slotDescription.Offset == 0)
            {
                return false;
            }

            // The code is derived from the slot, e.g. offset 5000 reads 5001/0.
            CodeId paramToRead = new CodeId(slotDescription.Offset + 1, 0);
            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            var nameOfIPCCard = res.ResultObject;
            if (string.IsNullOrEmpty(nameOfIPCCard))
            {
                return false;
            }

            // Compared after ToUpperInvariant, so "rcard" and "RCard" are excluded as well.
            if (nameOfIPCCard.ToUpperInvariant().Equals("RCARD"))
            {
                // 100% sicher wäre auf "01.33.F" vs "01.35.F" den Sonderfall und Fehler anzuzeigen
                // Aber fürs erste gehen wir einfach davon aus, das RCARD immer ein R-Card-interfaced IPC ist
                return false;
            }

            return true;
        }

        public bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription)
        {
            // Reads the same code as IsInUse but applies neither the offset-0 nor the RCARD check.
            CodeId paramToRead = new CodeId(slotDescription.Offset + 1, 0);
            var res = this.OnlineIdentification.ReadString(this.Connection, paramToRead);
            if (res.HasError)
            {
                return false;
            }

            var nameOfIpcCard = res.ResultObject;
            if (nameOfIpcCard == null)
            {
                return false;
            }

            // Ordinal, case-sensitive equality, so "card1" does not match an EncodedType of
            // "CARD1".
            return deviceModuleDescription.Identity.EncodedType.Equals(nameOfIpcCard);
        }

        public Version ReadOnlineModuleVersion(ISlotDescription slotDescription)
        {
            // Version Check for IpcCards not supported yet
            return null;
        }
    }
}
