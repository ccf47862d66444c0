/*
 * Adds the command icon configuration that belongs to a menu configuration.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IMenuConfiguration2 : IMenuConfiguration
	{
		ICommandIconConfiguration CommandIconConfiguration { get; }
	}
}
