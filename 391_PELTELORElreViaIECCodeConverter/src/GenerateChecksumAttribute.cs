/*
 * Assembly-level attribute that stores the given type names as one array and exposes it unchanged
 * through TypeNames.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class GenerateChecksumAttribute : Attribute
	{
		string[] _stTypeNames;
		public GenerateChecksumAttribute(params string[] stTypeNames) 
		{ 
			_stTypeNames = stTypeNames;
		}
		public string[] TypeNames
		{
			get
			{
				return _stTypeNames;
			}
		}
	}
}
