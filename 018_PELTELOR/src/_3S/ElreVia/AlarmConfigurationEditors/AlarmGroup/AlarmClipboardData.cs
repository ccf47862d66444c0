/*
 * Holds the data for an alarm clipboard operation: an array of alarm objects and a text list
 * object, set through the internal constructor and read back through the Alarms and TextList
 * properties. Format always returns the "Alarms" keyword required by IClipboardData. For
 * persistence, the typed alarm array is exposed as an object array through AlarmsToStore, and its
 * setter rebuilds the typed array.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.Objects.Attributes;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	#region class AlarmClipboardData
	/// <summary>
	/// This class instance is used for copying alarm settings.
	/// Therefore this class stores the alarm objects, that are used
	/// as prototypes for new alarm objects.
	/// An associated TextListObject to the alarm(s) is saved as well.
	/// </summary>
	[TypeGuid("{8C418887-ED8C-4849-ACAC-2B5589A45B7D}")]
	[StorageVersion("3.4.3.0")]
	public class AlarmClipboardData : GenericObject2, PELTELOR.ElreVia.AlarmConfigurationEditors.Common.IClipboardData
	{
		public const string KEYWORD = "Alarms";

		private PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarm[] _alarms;

		[DefaultSerialization("Alarms"), DefaultDuplication(DuplicationMethod.CopyReference), StorageVersion("3.4.3.0")]
		private object[] AlarmsToStore {
			get {
				object[] aoRetVal = new object[_alarms.Length];
				Array.Copy(_alarms, aoRetVal, _alarms.Length);
				return aoRetVal;
			}
			// Each incoming element must be an IAlarm or null, otherwise Array.Copy throws
			// InvalidCastException; a two-element input yields a new two-element IAlarm array.
			set {
				_alarms = new PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarm[value.Length];
				Array.Copy(value, _alarms, value.Length);
			}
		}

		[DefaultSerialization("TextList"), DefaultDuplication(DuplicationMethod.CopyReference), StorageIgnorable, StorageVersion("3.5.13.0")]
		private PELTELOR.ElreVia.TextList.ITextListObject _textList;

		public AlarmClipboardData() 
		{}

		/// <summary>
		/// The array reference is kept as given, not copied, so later changes to the caller's array
		/// show through Alarms.
		/// </summary>
		internal AlarmClipboardData
			(PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarm[] alarms, PELTELOR.ElreVia.TextList.ITextListObject textList)
		{
			_alarms = alarms;
			_textList = textList;
		}

		internal PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarm[] Alarms {
			get { return _alarms; }
		}

		internal PELTELOR.ElreVia.TextList.ITextListObject TextList {
			get { return _textList; }
		}

		#region IClipboardData Members

		public string Format {
			get { return KEYWORD; }
		}

		#endregion
	}
	#endregion
}
