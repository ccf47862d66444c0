/*
 * Lists 9400 hardware revisions under several naming sets. Undefined, Old, Rev2, Rev3 and Rev5
 * reuse the C-prefixed numbers, so one switch cannot have case labels for both an alias and its
 * original.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum HwVersion9400
    {
        CHwVersion9400Undefined,
        CHwVersion9400Old,
        CHwVersion9400Rev2,
        CHwVersion9400ExRev3,
        CHwVersion9400ExRev3Ex,
        CHwVersion9400ExRev5,
        /// <summary>
        /// Err1 is 128, and Err2 follows at 129.
        /// </summary>
        CHwVersion9400Err1 = 128,
        CHwVersion9400Err2,

        // Names the firmware implementation (508) uses.
        Undefined = CHwVersion9400Undefined,
        Old = CHwVersion9400Old,
        HW_A = 10,
        HW_B,
        HW_E,
        HW_MCI,
        HW_P,
        HW_S,

        // Names the firmware loader (604) uses.
        Rev1 = 5600,
        Rev2 = CHwVersion9400Rev2,
        Rev3 = CHwVersion9400ExRev3,
        Rev4 = 5601,
        Rev5 = CHwVersion9400ExRev5
    }
}
