/*
 * Pairs an integer factor with a display name, so a list of factors shows names through ToString
 * while equality and sorting use only the number. Two instances with the same factor but different
 * names are equal and compare as zero.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class DistributedClockFactor : IComparable
    {
        private readonly int _iFactor;
        private readonly string _stFactorName;

        public DistributedClockFactor(int iFactor, string stFactorName)
        {
            _iFactor = iFactor;
            _stFactorName = stFactorName;
        }

        public int Factor
        {
            get { return _iFactor; }
        }

        public string FactorName
        {
            get { return _stFactorName; }
        }

        public override string ToString()
        {
            return _stFactorName;
        }

        public override bool Equals(Object obj)
        {
            // The argument must be a DistributedClockFactor, and only the numeric factor is
            // compared.
            return _iFactor == ((DistributedClockFactor)obj).Factor;
        }

        public override int GetHashCode()
        {
            // A constant hash gives factors that Equals treats as equal the same hash code.
            return 0;
        }

        public int CompareTo(object obj)
        {
            // Orders by factor: comparing factor 2 with factor 4 gives a negative result, so 2
            // sorts first.
            return _iFactor.CompareTo(((DistributedClockFactor)obj).Factor);
        }

    } // class DistributedClockFactor
} // namespace PELTELOR.ElreVia.Ethercat
