/*
 * Checks whether a 32-bit value, read as signed, lies in -128..127: bits 7 to 31 must all match.
 */
using System;

namespace PELTELOR.ElreVia.Codex86_64
{
    public class Helper
    {
        public static bool FitsIn8BitsSigned(UInt32 ui)
        {
            UInt32 nMask = ui & 0xFFFFFF80;
            if (nMask == 0xFFFFFF80 || nMask == 0x00000000)
            {
                return true;
            }
            return false;
        }
    }
}
