/*
 * An editor view factory that creates a properties editor view for a given meta object stub.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPropertiesEditorViewFactory : IEditorViewFactory
	{
		IPropertiesEditorView Create (IMetaObjectStub mos);
	}
}
