/*
 * Editor view factory, registered under a fixed type Guid, that accepts any object type assignable
 * to OpcUaSymbolPublishingObject and ignores embedded types. Each Create call returns a new
 * OpcUaSymbolPublishingEditorView, and the large icon reuses the small one.
 */
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace ELREVIA.OpcUaSymbolPublishing.UI.View
{
	[TypeGuid( "{CAE7D0EF-4F67-4995-8DD0-0BD46A1636BB}" )]
	public class OpcUaSymbolPublishingEditorViewFactory : IModelessEditorViewFactory
	{
		public string Name { get { return Strings.SymbolPublishingView_FactoryName; } }

		public string Description { get { return string.Empty; } }

		public Icon SmallIcon { get { return Icons.Cloud; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public bool AcceptsObjectType( Type objectType, Type[] embeddedObjectTypes )
		{
			return typeof( OpcUaSymbolPublishingObject ).IsAssignableFrom( objectType );
		}

		public IEditorView Create()
		{
			return new OpcUaSymbolPublishingEditorView();
		}
	}
}
