/*
 * Adds a read-only query for whether a lengthy operation is running, alongside
 * IFrame.StartLengthyOperation.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame12 : IFrame11
	{
		bool LengthyOperationIsActive { get; }
	}
}
