/*
 * Interface-level attribute storing names given as params and returning that same array from
 * IgnoredInFactoryMethod.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Interface, Inherited=false)]
	[ReleasedClass]
	public class IgnoreInFactoryMethodAttribute : Attribute
	{
		/// <summary>
		/// Called with no arguments, params supplies an empty array, not null.
		/// </summary>
		public IgnoreInFactoryMethodAttribute(params string[] stIgnoreFactoryMethod)
		{
			_stIgnoreFactoryMethod = stIgnoreFactoryMethod;
		}

		private string[] _stIgnoreFactoryMethod;

		public string[] IgnoredInFactoryMethod
		{
			get
			{
				return _stIgnoreFactoryMethod;
			}
		}
	}
}
