/*
 * Assembly-level attribute holding a list of type names; the params array is kept and handed out
 * by TypeNames as the same instance.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class CreateArrayFactoryMethodAttribute : Attribute
	{
		string[] _stTypeNames;
		public CreateArrayFactoryMethodAttribute(params string[] stTypeNames) 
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
