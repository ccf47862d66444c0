// The motion editor's own number functions (Lanrovel.Motion.Contracts.Math), which no part holds:
// DoubleNumber (547) rounds and formats with them. Each result is made by the number's own set.
namespace Lanrovel.Motion.Contracts.Math
{
    public static class NumberHelper
    {
        public static INumber Abs(INumber a)
        {
            return a.Factory.CreateNumber(System.Math.Abs(a.ToDouble()));
        }

        /// <summary>
        /// The number as its own set creates it.
        /// </summary>
        public static INumber Normalize(INumber a)
        {
            return a.Factory.CreateNumber(a);
        }

        public static INumber Negate(INumber a)
        {
            return a.Factory.CreateNumber(-a.ToDouble());
        }

        public static INumber Floor(INumber a)
        {
            return a.Factory.CreateNumber(System.Math.Floor(a.ToDouble()));
        }

        public static INumber Log(INumber a, int newBase)
        {
            return a.Factory.CreateNumber(System.Math.Log(a.ToDouble(), newBase));
        }

        public static INumber Round(INumber a, int decimals)
        {
            return a.Factory.CreateNumber(System.Math.Round(a.ToDouble(), decimals));
        }

        public static INumber Max(INumber a, INumber b)
        {
            return a.IsLessThan(b) ? b : a;
        }
    }
}
