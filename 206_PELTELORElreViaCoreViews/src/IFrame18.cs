/*
 * Adds a second way to start a lengthy operation which, like StartLengthyOperation, returns an
 * IProgressCallback for reporting progress.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame18 : IFrame17
	{
		IProgressCallback StartBoxingLengthyOperation ();
	}
}
