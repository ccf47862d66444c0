/*
 * Assembly-level attribute whose constructor keeps the given type names, which TypeNames returns
 * unchanged as the same array instance.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class DeeplyCloneableAttribute : Attribute
	{
		string[] _stTypeNames;
		public DeeplyCloneableAttribute(params string[] stTypeNames) 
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
