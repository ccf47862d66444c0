/*
 * Splits an integer code into a band offset of 0, 3000, 6000 or 9000 and the remainder within that
 * band.
 */
using Lanrovel.Contracts.Dependencies;

namespace Dep8400TopLineW
{
    public partial class Dep8400TopLineW
    {
        private static int GetCodeOffset(int code)
        {
            // Negative codes also fall here, so their base stays negative.
            if (code < 3000)
            {
                return 0;
            }
            if (code < 6000)
            {
                return 3000;
            }
            if (code < 9000)
            {
                return 6000;
            }
            // Every code from 9000 up shares this offset, so 12500 yields base 3500.
            return 9000;
        }

        private static int GetBaseCode(int code)
        {
            return code - GetCodeOffset(code);
        }
    }
}
