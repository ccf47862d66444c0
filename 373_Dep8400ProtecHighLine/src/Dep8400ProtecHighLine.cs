namespace Dep8400ProtecHighLine
{
    public partial class Dep8400ProtecHighLine
    {
        /// <summary>
        /// Rows of {relative code, subcode count} that Config5 clears before a profile, ended by
        /// {0, 0}. The first commit holds no rows for this device, so only the end row stands.
        /// </summary>
        private static int[][] CfgCodes = { new int[] { 0, 0 } };

        /// <summary>
        /// Profiles keyed by the selection at code 5. The first commit holds none for this device:
        /// no selection matches, so Config5 goes on to the variant part and the re-check writes nothing.
        /// </summary>
        private static CfgTab[] Cfg = new CfgTab[0];

        public Dep8400ProtecHighLine()
        {
        }
        private static int GetCodeOffset(int code)
        {
            // Negative codes also get offset 0.
            if (code < 3000) return 0;
            if (code < 6000) return 3000;
            if (code < 9000) return 6000;
            // Everything from 9000 up drops 9000, so 12500 maps to 3500.
            return 9000;
        }

        private static int GetBaseCode(int code)
        {
            return code - GetCodeOffset(code);
        }

    }
}
