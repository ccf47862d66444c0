using Dep8400HighLineV4;

namespace Dep8400HighLine
{
    public partial class Dep8400HighLine
    {
        /// <summary>
        /// Rows of {relative code, subcode count} that Config5 clears before a profile, ended by
        /// {0, 0}. The first commit holds no rows for this device, so only the end row stands.
        /// </summary>
        private static int[][] CfgCodes = { new int[] { 0, 0 } };

        /// <summary>
        /// Profiles keyed by the value set at code 5. The first commit holds none for this device:
        /// with no match, Config5 goes on to the variant part at code 7.
        /// </summary>
        private static CfgTab[] Cfg = new CfgTab[0];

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
