/*
 * Builds editor views for database-file alarm storage template objects. AcceptsObjectType decides
 * which objects the factory handles, and Create returns a new view for each call. The name and
 * description come from string resources, and the large icon reuses the small one.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	#region DatabaseFileAlarmStorageTemplateObjectViewFactory

	/// <summary>
	/// Provides the view factory for the database file alarm storage.
	/// </summary>
	[TypeGuid("{EE7354EF-1496-4F50-A8C2-C76C519CAE89}")]
	sealed class DatabaseFileAlarmStorageTemplateObjectViewFactory : IModelessEditorViewFactory
	{
		#region IModelessEditorViewFactory Members

		/// <inheritdoc/>
		public IEditorView Create()
		{
			// Each call returns a new, separate view instance.
			return new DatabaseFileAlarmStorageTemplateObjectEditorView();
		}

		/// <inheritdoc/>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// embeddedObjectTypes is not used. The interface itself, any implementing class and
			// any derived interface are accepted; a null objectType gives false.
			return typeof(IDatabaseFileAlarmStorageTemplateObject).IsAssignableFrom(objectType);
		}

		#endregion

		#region IEditorViewFactory Members

		/// <inheritdoc/>
		public Icon LargeIcon
		{
			// Large and small icon requests both return the AlarmStorageTemplateSmall image.
			get { return SmallIcon; }
		}

		/// <inheritdoc/>
		public string Description
		{
			get { return Strings.DatabaseFileAlarmStorageTemplateObjectEditor_Description; }
		}

		/// <inheritdoc/>
		public string Name
		{
			get { return Strings.DatabaseFileAlarmStorageTemplateObject_Name; }
		}

		/// <inheritdoc/>
		public Icon SmallIcon
		{
			get
			{
				return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmStorageTemplateSmall");
			}
		}

		#endregion
	}

	#endregion
}
