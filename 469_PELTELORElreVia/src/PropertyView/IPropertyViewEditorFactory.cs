/*
 * Declares one method that returns an editor for a given Guid.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewEditorFactory
	{
		IPropertyViewEditor CreatePropertyViewEditor(Guid guid);
	}
}
