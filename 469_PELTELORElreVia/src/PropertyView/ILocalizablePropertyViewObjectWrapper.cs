/*
 * Declares a single read-only ArrayList property for implementers to expose.
 */
using System.Collections;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ILocalizablePropertyViewObjectWrapper
	{
		ArrayList LocalizedArrayListObject 
		{
			get;
		}
	}
}
