/*
 * Splits an integer code into the start of its 3000-wide band and the remainder within that band.
 */
namespace Dep8400StateLineV4
{
    public partial class Dep8400StateLineV4
    {
        public Dep8400StateLineV4()
        {
        }

        private static int GetCodeOffset(int code)
        {
            // Determine offset based on code range
            if (code < 3000) return 0;
            if (code < 6000) return 3000;
            if (code < 9000) return 6000;
            return 9000;
        }

        private static int GetBaseCode(int code)
        {
            // For example, 7450 gives 6000 and 1450; negative codes come back unchanged.
            return code - GetCodeOffset(code);
        }
    }
}
