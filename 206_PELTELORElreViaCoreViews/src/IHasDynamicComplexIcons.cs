/*
 * Supplies small and large complex images per meta object stub, the Image counterpart of
 * IHasDynamicIcons.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IHasDynamicComplexIcons
	{
		Image GetSmallComplexIcon (IMetaObjectStub mos);
		Image GetLargeComplexIcon (IMetaObjectStub mos);
	}
}
