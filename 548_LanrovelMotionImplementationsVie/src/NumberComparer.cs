// Written from its caller (the table view sorts its number columns with it); no part declares it.
namespace Lanrovel.Motion.Implementations.View
{
    using System.Collections.Generic;
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Orders numbers by value; a missing number or NaN sorts first.
    /// </summary>
    public class NumberComparer : IComparer<INumber>
    {
        public int Compare(INumber x, INumber y)
        {
            bool xMissing = x == null || x.IsNaN();
            bool yMissing = y == null || y.IsNaN();
            if (xMissing || yMissing)
            {
                return xMissing == yMissing ? 0 : (xMissing ? -1 : 1);
            }

            if (x.IsLessThan(y))
            {
                return -1;
            }

            return x.IsGreaterThan(y) ? 1 : 0;
        }
    }
}
