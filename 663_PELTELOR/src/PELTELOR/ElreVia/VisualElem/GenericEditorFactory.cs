/*
 * Hands out property-view editors by asking APEnvironment to create the editor registered under
 * the requested Guid.
 */
using PELTELOR.ElreVia.PropertyView;
using System;

namespace PELTELOR.ElreVia.VisualElem
{
	public class GenericEditorFactory : IPropertyViewEditorFactory
	{
		public GenericEditorFactory ()
		{}
		
		public IPropertyViewEditor CreatePropertyViewEditor (Guid guid)
		{
			return APEnvironment.CreatePropertyViewEditor (guid);
		}

	}
}
