/*
 * Describes an editor view factory by name, description and two icons, and through
 * AcceptsObjectType decides whether it takes an object type with its embedded types; the modal,
 * modeless, external and properties factories all extend it.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IEditorViewFactory
	{
		string Name { get; }
		string Description { get; }
		Icon SmallIcon { get; }
		Icon LargeIcon { get; }
		bool AcceptsObjectType (Type objectType, Type[] embeddedObjectTypes);
	}
}
