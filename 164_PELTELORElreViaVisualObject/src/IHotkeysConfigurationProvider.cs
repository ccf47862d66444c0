/*
 * Gets the hotkeys configuration of an object and exposes a provider of visual elements for
 * hotkeys.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysConfigurationProvider
	{
		IHotkeysConfiguration GetHotkeysConfiguration(IObject obj);
		IVisualElementForHotkeysProvider ElementProvider { get; }
	}
}
