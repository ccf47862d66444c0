/*
 * Exposes read-only cached values for a command: its name, description and icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IHasCachedCommandInfo
	{
		string CachedName { get; }
		string CachedDescription { get; }
		Icon CachedIcon { get; }
	}
}
