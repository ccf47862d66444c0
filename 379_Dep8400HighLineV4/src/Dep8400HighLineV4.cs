/*
 * Splits an integer code into a band offset of 0, 3000, 6000 or 9000 and its remainder within that
 * band.
 */
namespace Dep8400HighLineV4
{
    public partial class Dep8400HighLineV4
    {
        private static int GetCodeOffset(int code)
        {
            if (code < 3000) return 0;
            if (code < 6000) return 3000;
            if (code < 9000) return 6000;
            return 9000;
        }

        private static int GetBaseCode(int code)
        {
            // For example, 7250 gets offset 6000 and base 1250.
            return code - GetCodeOffset(code);
        }
    }
}
