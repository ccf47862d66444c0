/*
 * An oscillogram bound to a device recording. It exposes its RecordSetup settings and a flag for
 * user changes, and BackupSetup and RestoreSetup save and bring back its setup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOnlineOscillogram : IOscillogram
    {
        void BackupSetup();

        void RestoreSetup();

        IOscillogramSettings RecordSetup { get; }

        bool IsChangedByUser { get; set; }
    }
}
