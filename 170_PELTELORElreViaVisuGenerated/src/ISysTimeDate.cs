/*
 * Declares the visu side of the SysTimeRtc.SYSTIMEDATE structure named in the attribute. It has
 * one Int32 setter for each field listed in GenerateSetter: year, month, day, hour, minute, second
 * and milliseconds.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;
using System;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Visu implementation of RTS_SYSTIMEDATE
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_ISysTimeDate)]
    [ImplementExistingInterface("SysTimeRtc.SYSTIMEDATE")]
    [GenerateSetter(new[] {
        "wYear",
        "wMonth",
        "wDay",
        "wHour",
        "wMinute",
        "wSecond",
        "wMilliseconds" })]
    public interface ISysTimeDate
    {
        // Values are plain Int32 with no range in the signature, so bounds such as month 1 to 12
        // are not enforced here.
        void Set_wyear(Int32 wyear);
        void Set_wmonth(Int32 wmonth);
        void Set_wday(Int32 wday);
        void Set_whour(Int32 whour);
        void Set_wminute(Int32 wminute);
        void Set_wsecond(Int32 wsecond);
        void Set_wmilliseconds(Int32 wmilliseconds);
    }
}
