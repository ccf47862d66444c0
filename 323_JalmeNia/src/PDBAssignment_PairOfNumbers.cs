/*
 * Parses an assignment whose right side holds two numbers separated by ';' into the
 * PDBPairOfNumbers kept in PON.
 */
using System;

namespace JalmeNia
{
    public class PDBAssignment_PairOfNumbers : PDBAssignment
    {
        public PDBPairOfNumbers PON;
        
        public PDBAssignment_PairOfNumbers()
        {
            PON = new PDBPairOfNumbers();
        }

        /// <summary>
        /// The base constructor has already split the line at '=', and the split is repeated here
        /// before the right side is cut at its first ';'. For "Range = 3 ; 7" the parts "3" and "7"
        /// go through Convert.ToUInt16, which throws for non-numeric text, negative values or
        /// values above 65535.
        /// </summary>
        public PDBAssignment_PairOfNumbers(String line) : base (line)
        {
            LeftSide = null;
            RightSide = null;

            //find the '=' in the string
            int index = line.IndexOf("=");
            if (!index.Equals(-1))
            {
                LeftSide = line.Substring(0, index).Trim();
                RightSide = line.Substring(index + 1).Trim();
            }
            else
            {
                throw new ApplicationException("Error while decoding assignment");
            }

            //split the Right hand at the ';'
            int delPos = RightSide.IndexOf(";");
            if (!delPos.Equals(-1))
            {
                String firstNumberStr = RightSide.Substring(0, delPos).Trim();
                String secondNumberStr = RightSide.Substring(delPos + 1).Trim();

                PON.FirstNumber = Convert.ToUInt16(firstNumberStr);
                PON.SecondNumber = Convert.ToUInt16(secondNumberStr);
            }
            else
            {
                throw new ApplicationException("Error while decoding pair of numbers");
            }
        }
    }
}
