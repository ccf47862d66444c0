using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Globalization;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Ethercat.EditorPages;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    /// <summary>
    /// Holds the counters: even indexes are negative ranges, odd indexes are positive ones, and
    /// slots 20 and 21 hold the totals.
    /// </summary>
    internal class DCStatValues
    {
        const int Length = 20;

        internal long NumberValuesNegative { get; set; }
        internal long NumberValuesPositive { get; set; }
		/// <summary>
		/// There are two extra slots beyond Length for the negative and positive totals.
		/// </summary>
		internal long[] Values { get; } = new long[Length + 2];
		internal double[] Percentages { get; } = new double[Length + 2];

        internal void CalcStatValues()
        {
            NumberValuesNegative = 0;
            NumberValuesPositive = 0;

            // The loop stops at Length, so earlier totals in slots 20 and 21 are never summed
            // again.
            for (int i = 0 ; i < Length; i +=1)
            {
                if ((i % 2) == 0)
                    NumberValuesNegative += Values[i];
                else
                    NumberValuesPositive += Values[i];
            }

            // The minimum of 1 avoids division by zero. With all counters at zero, every
            // percentage is 0.
            long lnNumValuesSum = Math.Max(NumberValuesNegative + NumberValuesPositive, 1);

            for (int i = 0; i < Length; i += 1)
            {
                // For example, a count of 30 out of a total of 120 gives 25.
                Percentages[i] = Values[i] * 100d / lnNumValuesSum;
            }

            Values[Length] = NumberValuesNegative;
            Values[Length + 1] = NumberValuesPositive;

            Percentages[Length] = NumberValuesNegative * 100d / lnNumValuesSum;
            Percentages[Length + 1] = NumberValuesPositive * 100d / lnNumValuesSum;

        }

        internal void SetStatValue(int iIndex, long lValue)
        {
            // Indexes outside 0 to 19 are silently ignored, so the total slots cannot be
            // overwritten here.
            if (iIndex >= 0 && iIndex < Length )
                this.Values[iIndex] = lValue;
        }
    }

    internal class DCStatisticsNode : ITreeTableNode
    {
        internal string Deviation { get; set; }

        internal DCStatValues Stat { get; set; }
        /// <summary>
        /// This must be even and at most 20, because GetValue also reads Index + 1.
        /// </summary>
        internal int Index;
  
        internal DCStatisticsNode(string stDeviation, DCStatValues dcStat, int iIndex)
        {
            this.Deviation = stDeviation;
            this.Stat = dcStat;
            this.Index = iIndex;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// returns false because this node is read only
        /// </summary>
        public bool HasChildren => false;
		/// <summary>
		/// returns 0 because this node is read only
		/// </summary>
		public int ChildCount => 0;

		/// <summary>
		/// returns null because this node is read only
		/// </summary>
		public ITreeTableNode Parent => null;
		/// <summary>
		/// returns null because this node is read only
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }
        /// <summary>
        /// returns 0 because this node is read only
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return this.Deviation;
                case 1:
                    return this.Stat.Values[Index].ToString();
                case 2:
                    // The format shows at most one decimal with a point in any locale. For
                    // example, 12.345 gives "12.3" and 25 gives "25".
                    return this.Stat.Percentages[Index].ToString("0.#",CultureInfo.InvariantCulture);
                case 3:
                    return this.Stat.Percentages[Index + 1].ToString("0.#", CultureInfo.InvariantCulture);
                case 4:
                    return this.Stat.Values[Index + 1].ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// returns false because this node is read only
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        /// <summary>
        /// not supported because this node is read only
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        public void SetValue(int nColumnIndex, object value)
        {}
        /// <summary>
        /// not supported because this node is read only
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2){}

        #endregion
    }
}
