/*
 * Declares one parameterless notification that changes have been committed.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IObjectPropertiesControl
	{
		void ChangesCommitted ();
	}
}
