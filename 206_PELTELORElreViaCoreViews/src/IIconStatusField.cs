/*
 * A status field that adds a read-only icon; ICustomizedIconStatusField customizes it.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IIconStatusField : IStatusField
	{
		Icon Icon { get; }
	}
}
