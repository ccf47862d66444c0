/*
 * Supplies one extra generated class: its class name, its namespace, and its code produced with
 * the converter context.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[ReleasedInterface]
	public interface IAdditionalClass
	{
		string ClassName
		{
			get ;
		}

		string Namespace
		{
			get;
		}

		string GetCode(IConverterContext converterContext);
	}
}
