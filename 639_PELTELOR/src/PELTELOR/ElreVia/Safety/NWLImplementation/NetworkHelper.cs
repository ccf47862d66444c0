using System;
using System.Linq;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	internal static class NetworkHelper
	{
		#region constructor

		static NetworkHelper()
		{
			//no activities
		}

		#endregion


		#region methods

		/// <summary>
		/// Gets max nested level (number of nested brackets depth)
		/// </summary>
		/// <param name="stExpression">the expression to search within</param>
		/// <returns>calculated max nested level (number of nested brackets depth)</returns>
		public static
			int GetMaxNestedLevel(string stExpression)
		{
			int i = 0;
			int iMax = 0;

			//count number of characters '(' and ')'
			string stToCheck = stExpression;
			// Throws NullReferenceException on null. Any character other than a bracket is
			// ignored, and an empty string gives 0.
			for (int iIndex = 0; iIndex < stToCheck.Length; iIndex++)
			{
				Char ch = stToCheck[iIndex];

				if (ch == '(')
				{
					i++;
					// Only an opening bracket can raise the depth, so the maximum is taken here.
					// For example "a(b(c)d)" reaches 2.
					iMax = Math.Max(iMax, i);
				}
				if (ch == ')')
				{
					// A closing bracket with no matching opener drives the counter below zero and
					// lowers later depths. For example ")(()" gives 1, while "(())" gives 2.
					i--;
				}
			}
			return iMax;
		}
		#endregion
	}
}
