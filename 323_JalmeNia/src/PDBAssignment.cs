/*
 * Splits one "name = value" line at its first '=' into trimmed left and right sides, so "A = B =
 * C" gives "A" and "B = C". A line without '=' throws an ApplicationException, and the
 * parameterless constructor leaves both sides null.
 */
using System;
using System.Linq;

namespace JalmeNia
{
    public class PDBAssignment
    {
        public String LeftSide;
        public String RightSide;

        public PDBAssignment()
        {
        }

        public PDBAssignment(String line)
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
                throw new ApplicationException("Error while decoding assignment from line '" + line + "'");
            }
        }

    }
}
