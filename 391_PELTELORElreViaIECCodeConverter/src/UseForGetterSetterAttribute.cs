/*
 * Assembly-level attribute recording component names as given and returning the same array from
 * Components; AllowMultiple stays false, so once per assembly.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class UseForGetterSetterAttribute : Attribute
	{
		string[] _stComponents;
		public UseForGetterSetterAttribute(params string[] stComponents) 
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
