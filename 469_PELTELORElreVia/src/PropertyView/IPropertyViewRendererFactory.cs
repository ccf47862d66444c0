/*
 * Declares one method that returns a renderer for a given Guid.
 */
using System;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewRendererFactory
	{
		IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid);
	}
}
