/*
 * Supplies a small and a large icon, each computed from the meta object stub it is given.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IHasDynamicIcons
	{
		Icon GetSmallIcon (IMetaObjectStub mos);
		Icon GetLargeIcon (IMetaObjectStub mos);
	}
}
