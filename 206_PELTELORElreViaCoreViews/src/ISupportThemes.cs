/*
 * Exposes a settable flag that switches theme support on or off.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ISupportThemes
	{
		bool EnableThemes { get; set; }
	}
}
