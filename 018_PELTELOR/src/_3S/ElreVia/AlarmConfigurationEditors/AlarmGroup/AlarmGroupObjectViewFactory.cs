using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	#region class AlarmGroupObjectViewFactory
	/// <summary>
	/// Implements a view factory for AlarmGroupObject.
	/// </summary>
	[TypeGuid("{58585B75-F2B6-4350-BDB4-8AEE170633A0}")]
	sealed class AlarmGroupObjectViewFactory : IModelessEditorViewFactory
	{
		#region IModelessEditorViewFactory Members

		/// <summary>
		/// Creates an instance of the AlarmGroup editor view.
		/// </summary>
		/// <returns>A reference to the editor view.</returns>
		public IEditorView Create()
		{
			// Each call builds a fresh view, so no view state is shared between open editors.
			return new AlarmGroupObjectEditorView();
		}

		/// <summary>
		/// Determines whether it creates a regular alarm group or a template.
		/// </summary>
		/// <param name="objectType">The object type by which this method must decide.</param>
		/// <param name="embeddedObjectTypes">Ignored.</param>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Template objects are alarm group objects too, so they are excluded here; the
			// template factory alone accepts them and opens them with the template view.
			return typeof(PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject).IsAssignableFrom(objectType) &&
				!typeof(PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupTemplateObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.LargeIcon">IEditorViewFactory.LargeIcon</see>
		/// </summary>
		public Icon LargeIcon { get { return SmallIcon; } }

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Description">IEditorViewFactory.Description</see>
		/// </summary>
		public string Description { get { return Strings.AlarmGroupObjectEditor_Description; } }
		
		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Name">IEditorViewFactory.Name</see>
		/// </summary>
		public string Name { get { return Strings.AlarmGroupObject_Name; } }
		
		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.SmallIcon">IEditorViewFactory.SmallIcon</see>
		/// </summary>
		public Icon SmallIcon { get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupSmall"); } }
		#endregion
	}
	#endregion
}
