/*
 * Adds a ModalViewOpening event for modal editor views, alongside IFrame's ViewOpening for views.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame3 : IFrame2
	{
		event ModalViewCancelEventHandler ModalViewOpening;
	}
}
