/*
 * Offers the modeless OPC UA data-model editor under a fixed type GUID. It accepts any object type
 * assignable to OpcUaDataModelObject, ignoring embedded types, and each Create call returns a new
 * editor view.
 */
using System;
using System.Drawing;
using ELREVIA.OpcUaDataModel.Infrastructure;
using ELREVIA.OpcUaDataModel.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace ELREVIA.OpcUaDataModel.UI.View {

	[TypeGuid("{A1DF7700-A747-4016-B163-9F5C44ABE408}")]
	public class DataModelOpcUAEditorViewFactory : IModelessEditorViewFactory {

		#region IEditorViewFactory Members

		public string Description => string.Empty;

		/// <summary>
		/// Both icon sizes share the same small symbol icon.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		public string Name => Strings.OpcUaDataModelEditor_FactoryName;

		public Icon SmallIcon => Icons.SymbolConfiguration;

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return typeof(OpcUaDataModelObject).IsAssignableFrom(objectType);
		}

		public IEditorView Create() 
		{
			return new OpcUaDataModelEditorView();
		}

		#endregion
	}
}
