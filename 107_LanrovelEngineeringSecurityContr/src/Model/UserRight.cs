using System;

namespace Lanrovel.Engineering.Security.Contracts.Model
{
    /// <summary>
    /// Each right is one bit, so a user's rights combine with bitwise OR and are tested with
    /// bitwise AND.
    /// </summary>
    [Flags]
    public enum UserRight : uint
    {
        None = 0,
        NoRight = None,
        BasicDiagnosis = 0x0001u,
        ManualOperation = 0x0002u,
        AdvancedDiagnosis = 0x0004u,
        BackupRestore = 0x0008u,
        EditApplication = 0x0010u,
        EditSafety = 0x0020u,
        EditSecurity = 0x0040u,
        FavoriteReading = 0x0080u,
        FavoriteWriting = 0x0100u,
        ObtainAccess = 0x0200u,
        // The activities that the controller logbook (482) asks for: deleting its entries and
        // resetting errors.
        ActivityParameterEditor = 0x0400u,
        ActivityUserManagment = 0x0800u,
        // The names the EtherCAT logbook control (380) asks for the same two activities under.
        ModifyDevice = ActivityParameterEditor,
        ControlDevice = ActivityUserManagment,
        // The trend add-in's name for the right its tab asks for.
        Execute = BasicDiagnosis
    }
}
