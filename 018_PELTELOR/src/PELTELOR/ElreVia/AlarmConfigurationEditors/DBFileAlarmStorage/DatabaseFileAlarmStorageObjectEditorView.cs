using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	#region DatabaseFileAlarmStorageObjectEditorView

	/// <summary>
	/// Provides a standard editor view for the database file alarm storage.
	/// </summary>
	[TypeGuid("{ACF0DE2E-D817-4307-BE4F-80C0CEC02099}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_storage.htm")]
	internal sealed class DatabaseFileAlarmStorageObjectEditorView: AbstractAlarmStorageObjectEditorView
	{
		#region [public] construction

		/// <summary>
		/// Initializes a new editor view for a database file alarm storage object.
		/// </summary>
		public DatabaseFileAlarmStorageObjectEditorView()
			: base()
		{
		}

		#endregion

		protected override string SmallIconName
		{
			// Manifest resource name of the embedded icon; it has to match the embedded name
			// exactly, including namespace and case.
			get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmStorageFilesystemSmall.ico"; }
		}
	}

	#endregion
}
