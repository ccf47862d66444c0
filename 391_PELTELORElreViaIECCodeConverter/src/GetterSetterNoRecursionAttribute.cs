/*
 * Assembly-level attribute keeping the component names passed to it and handing back that same
 * array from Components.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class GetterSetterNoRecursionAttribute : Attribute
	{
		string[] _stComponents;
		public GetterSetterNoRecursionAttribute(params string[] stComponents) 
		{ 
			_stComponents = stComponents;
		}
		public string[] Components
		{
			get
			{
				return _stComponents;
			}
		}
	}
}
