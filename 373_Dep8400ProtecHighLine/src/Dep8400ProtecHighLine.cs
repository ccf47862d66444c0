namespace Dep8400ProtecHighLine
{
    public partial class Dep8400ProtecHighLine
    {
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
