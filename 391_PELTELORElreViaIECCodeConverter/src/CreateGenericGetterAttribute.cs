/*
 * Assembly-level attribute that stores the type names passed as params and returns that very array
 * from TypeNames; no arguments yields an empty array.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class CreateGenericGetterAttribute : Attribute
	{
		string[] _stTypeNames;
		public CreateGenericGetterAttribute(params string[] stTypeNames) 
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
