/*
 * Adds a complex icon for a meta object stub, returned as an Image rather than the Icon that
 * GetIconForObject returns.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame2 : IFrame
	{
		Image GetComplexIconForObject (IMetaObjectStub mos, bool bLargeIcon);
	}
}
