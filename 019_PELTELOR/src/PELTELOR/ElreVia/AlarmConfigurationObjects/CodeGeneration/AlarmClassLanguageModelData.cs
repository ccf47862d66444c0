/*
 * Holds the persistent GUIDs that identify the generated alarm class function block and its
 * FB_Init, FB_Reinit, SetAlarmNotifiables and SetDisplayOptions methods in the language model.
 * Each GUID is created when the object is made, then serialized and deep-copied on duplication, so
 * regenerated code keeps the same ids.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	[TypeGuid("{88C58489-27F3-4716-8D69-2E873ECB2A7C}")]
	[StorageVersion("3.4.3.0")]
	sealed class AlarmClassLanguageModelData : GenericObject2
	{
		[DefaultSerialization("FbInstanceGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _fbInstanceGuid = Guid.NewGuid();

		[DefaultSerialization("SetAlarmNotifiablesGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _methodSetAlarmNotifiablesGuid = Guid.NewGuid();

		[DefaultSerialization("SetDisplayOptionsGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _methodSetDisplayOptionsGuid = Guid.NewGuid();

		[DefaultSerialization("FB_InitGuid")]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _methodFB_InitGuid = Guid.NewGuid();

		/// <summary>
		/// This entry has its own storage version and is marked ignorable, so stored data that
		/// lacks it can still be read.
		/// </summary>
		[DefaultSerialization("FB_ReinitGuid")]
		[StorageVersion("3.5.6.0")]
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _methodFB_ReinitGuid = Guid.NewGuid();

		public AlarmClassLanguageModelData()
		{
		}

		internal Guid FbInstanceGuid
		{
			get { return _fbInstanceGuid; }
		}

		internal Guid MethodSetAlarmNotifiablesGuid
		{
			get { return _methodSetAlarmNotifiablesGuid; }
		}

		internal Guid MethodSetDisplayOptionsGuid
		{
			get { return _methodSetDisplayOptionsGuid; }
		}

		internal Guid MethodFB_InitGuid
		{
			get { return _methodFB_InitGuid; }
		}

		internal Guid MethodFB_ReinitGuid
		{
			get { return _methodFB_ReinitGuid; }
		}
	}
}
