using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage	//Note: using same namespace as DatabaseFileAlarmStorageObjectEditorView
{
	/// <summary>
	/// Components factory for a IDatabaseFileAlarmStorageObject editor.
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEditor"/>
	/// <seealso cref="DatabaseFileAlarmStorageObjectEditorView"/>
	[TypeGuid("{C8783216-8168-4630-8E9F-5F652EF672D8}")]
	internal sealed class DatabaseFileAlarmStorageObjectViewFactory : IModelessEditorViewFactory
	{	
		/// <summary>
		/// Constructor
		/// </summary>
		public DatabaseFileAlarmStorageObjectViewFactory()
		{
		}

		/// <summary>
		/// Creates a new view.
		/// </summary>
		/// <returns>The new view.</returns>
		public IEditorView Create()
		{
			// Each call returns a new view, which in turn creates its own controller.
			return new DatabaseFileAlarmStorageObjectEditorView();
		}


		/// <summary>
		/// Checks whether this view factory supports the given type of object(s).
		/// </summary>
		/// <param name="objectType">The type of the edited object.</param>
		/// <param name="embeddedObjectTypes">Array containing the types of embedded objects: they should be
		/// editable in this editor as well.</param>
		/// <returns><see langword="true" /> if the view factory accepts the specified object type,
		/// otherwise <see langword="false" />.</returns>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.AcceptsObjectType"/>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Template storage objects also implement the storage interface, but they are excluded
			// here, so this factory never opens a template. Embedded object types are not taken
			// into account.
			return typeof(IDatabaseFileAlarmStorageObject).IsAssignableFrom(objectType)
				&& !typeof(IDatabaseFileAlarmStorageTemplateObject).IsAssignableFrom(objectType);
		}


		/// <summary>
		/// Icon of the view. If there is only one, it is used for large and small icon.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.LargeIcon"/>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Localizable description of the view.
		/// This may be displayed to the user.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Description"/>
		public string Description
		{
			get { return Strings.DatabaseFileAlarmStorageObjectEditor_Description; }
		}

		/// <summary>
		/// Name of the view.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Name"/>
		public string Name
		{
			get { return Strings.DatabaseFileAlarmStorageObject_Name; }
		}

		/// <summary>
		/// Icon of the view. If there is only one, it is used for large and small icon.
		/// </summary>
		/// <seealso cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.SmallIcon"/>
		public Icon SmallIcon
		{				
			// The large icon returns this same icon, so both sizes share one resource.
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmStorageFilesystemSmall"); }
		}
	}
}
