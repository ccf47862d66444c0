/*
 * Assembly-level attribute holding method names passed as params, exposed unchanged through
 * Methods, at most once per assembly.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Assembly, Inherited=false)]
    [ReleasedClass]
	public class UseGeneratedChecksumAttribute : Attribute
	{
		string[] _stMethods;
		public UseGeneratedChecksumAttribute (params string[] stMethods)
		{
			_stMethods = stMethods;
		}
		public string[] Methods
		{
			get {return _stMethods;}
		}
	}
}
