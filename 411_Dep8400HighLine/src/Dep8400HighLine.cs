namespace Dep8400HighLine
{
    public partial class Dep8400HighLine
    {
        public Dep8400HighLine()
        {
        }

        private static int GetCodeOffset(int code)
        {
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
            // Codes from 9000 upward share this offset, so their base can exceed 2999.
            return 9000;
        }

        private static int GetBaseCode(int code)
        {
            // Example: 7250 gives offset 6000, base 1250; negative codes come back unchanged.
            return code - GetCodeOffset(code);
        }
    }
}
