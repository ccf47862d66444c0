/*
 * Marker attribute for interfaces, without data; ShortName returns its name minus the "Attribute"
 * suffix, as it may appear in source.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Interface, Inherited=false)]
    [ReleasedClass]
	public class CreateFactoryMethodAttribute : Attribute
	{
		public CreateFactoryMethodAttribute()
		{
		}

        public static string ShortName
        {
            get { return "CreateFactoryMethod"; }
        }
	}
}
