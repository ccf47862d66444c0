using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Method, Inherited=false)]
    [ReleasedClass]
	public class DatatypeAttribute: Attribute
	{
        /// <summary>
        /// Sets the new data types in the get and set methods.
        /// </summary>
        /// <param name="stChangedTypes">Is a pair of strings, specifying the parameter that have  to be replaced in the
        /// get Method and the set Method 0 gives name of parameter for get, 1 is new Dataype fort get.</param>
        public DatatypeAttribute(params string[] stChangedTypes)
		{
			// Arguments are read as (parameter name, data type) pairs; an odd trailing element has
			// no partner and is dropped.
			int iLength = stChangedTypes.Length;
			if(iLength%2 == 1)
			{
                iLength--;
			}

			// Both arrays share one index, so ParameterNames[i] pairs with Datatypes[i]. Example:
			// ("a","INT","b","REAL","c") gives 5 trimmed to 4, so two pairs, and "c" is ignored.
			_stParameterNames = new string[iLength/2];
			_stDatatypes = new string[iLength/2];

			int iCounter = 0; //Index in dem Array _stDatatypes
			for(int iCnt = 0; iCnt < iLength; iCnt += 2)
			{
				_stParameterNames[iCounter] = stChangedTypes[iCnt];
				_stDatatypes[iCounter] = stChangedTypes[iCnt+1];
				iCounter++;
			}
		}

		string[] _stParameterNames;
		string[] _stDatatypes;

		public string[] ParameterNames
		{
			get
			{
				return _stParameterNames;
			}
		}

		public string[] Datatypes
		{
			get
			{
				return _stDatatypes;
			}
		}

        /// <summary>
        /// Attribute name without the "Attribute" suffix, for matching by short name.
        /// </summary>
        public static string ShortName
        {
            get { return "Datatype"; }
        }
	}
}
