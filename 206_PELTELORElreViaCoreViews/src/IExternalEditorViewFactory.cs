/*
 * Adds a Create that takes a meta object stub and returns nothing, unlike the modal and modeless
 * factories, which return a view.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IExternalEditorViewFactory : IEditorViewFactory
	{
		void Create (IMetaObjectStub mos);
	}
}
