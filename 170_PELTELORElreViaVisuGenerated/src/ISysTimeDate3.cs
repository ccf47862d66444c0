/*
 * Declares the visu side of SysTimeRtc.RTS_SYSTIMEDATE. It extends ISysTimeDate2 with int getters
 * for the same seven fields, which are listed in both the GenerateSetter and GenerateGetter
 * attributes.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Visu implementation for RTS_SYSTIMEDATE.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_ISysTimeDate3)]
    [ImplementExistingInterface("SysTimeRtc.RTS_SYSTIMEDATE")]
    [GenerateSetter(new[] {
        "wYear",
        "wMonth",
        "wDay",
        "wHour",
        "wMinute",
        "wSecond",
        "wMilliseconds" })]
    [GenerateGetter(new[] {
        "wYear",
        "wMonth",
        "wDay",
        "wHour",
        "wMinute",
        "wSecond",
        "wMilliseconds" })]
    public interface ISysTimeDate3 : ISysTimeDate2
    {
        // Each getter returns int, the same type that the ISysTimeDate setters take.
        int Get_wyear();
        int Get_wmonth();
        int Get_wday();
        int Get_whour();
        int Get_wminute();
        int Get_wsecond();
        int Get_wmilliseconds();
    }
}
