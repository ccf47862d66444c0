using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	#region DatabaseFileAlarmStorageTemplateObjectEditorView

	/// <summary>
	/// Provides an editor for database file alarm storage template objects.
	/// </summary>
	[TypeGuid("{9E667F22-F22E-43C6-8E1D-EC709332D1DC}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_storage.htm")]
	internal sealed class DatabaseFileAlarmStorageTemplateObjectEditorView: AbstractAlarmStorageObjectEditorView
	{
		#region [public] construction

		/// <summary>
		/// Initializes a new editor view for a database file alarm storage template object.
		/// </summary>
		public DatabaseFileAlarmStorageTemplateObjectEditorView()
			: base()
		{
		}

		#endregion

		protected override string SmallIconName
		{
			// Manifest resource name of the embedded template icon; it has to match the embedded
			// name exactly, including namespace and case.
			get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmStorageTemplateSmall.ico"; }
		}
	}

	#endregion
}
