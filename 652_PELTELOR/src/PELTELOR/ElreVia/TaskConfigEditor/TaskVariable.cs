/*
 * Binds one list view cell to an online watch of a task member variable in an application and
 * rewrites the cell text on every value change. The expression is the task's member name from the
 * task language model service joined to the variable name. Values are formatted in decimal by a
 * converter shared by all instances; state variables are decoded into a comma-separated list of
 * flag texts, and a jitter value of zero is shown as a dash. Display texts are read from resources
 * once, when the type is first used.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal class TaskVariable
	{

		private static readonly string TEXT_NOTCREATED = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextNotCreated");
		private static readonly string TEXT_VALID = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextValid");
		private static readonly string TEXT_ACTIVE = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextActive");
		private static readonly string TEXT_SUSPENDED = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextSuspended");
		private static readonly string TEXT_DELETED = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextDeleted");
		private static readonly string TEXT_EXCEPTION = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextException");
		private static readonly string TEXT_DONT_SCHEDULE = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextDontSchedule");
		private static readonly string TEXT_TIMES_DISABLED = ((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Resources), "TextMonitoringNotSupported");
		private static IConverterToIEC _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
		/// <summary>
		/// Shared by all instances and cleared at the start of each GetStateString call; the
		/// returned string is a copy.
		/// </summary>
		private static StringBuilder _sb = new StringBuilder();

		private readonly string _stExpr;
		protected readonly ListViewItem.ListViewSubItem _lvsi;
		private TypeClass _tc;
		private readonly VarType _varType;
		private readonly bool _bJitter;

		public TaskVariable(string stVarName, VarType varType, string stTaskName, ListViewItem.ListViewSubItem lvsi, bool bJitter = false)
		{
			_stExpr = string.Format("{0}.{1}", APEnvironment.LMServiceProvider.TaskLMService.GetTaskMemberName(stTaskName), stVarName);
			_varType = varType;
			_lvsi = lvsi;
			OnlVarRef = null;
			_tc = TypeClass.Unknown;
			_bJitter = bJitter;
		}

		/// <summary>
		/// Leaves the expression null and the type class at its default; TaskConstant uses it and
		/// overrides both monitoring methods.
		/// </summary>
		protected TaskVariable(ListViewItem.ListViewSubItem lvsi) { _lvsi = lvsi; }

		internal IOnlineVarRef OnlVarRef { get; private set; }

		internal virtual void StartMonitoring(Guid guidApplication)
		{
			if (guidApplication == Guid.Empty)
				return;
			var vr = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, _stExpr);
			if (vr != null && vr.WatchExpression != null && vr.WatchExpression.Type != null)
			{
				_tc = vr.WatchExpression.Type.Class;
				// Time values are handed to the converter as DWord, so GetInteger formats them
				// under that type class.
				if (_tc == TypeClass.Time) _tc = TypeClass.DWord;
				OnlVarRef = APEnvironment.OnlineMgr.CreateWatch(vr);
				if (OnlVarRef != null)
				{
					OnlVarRef.Changed += OnOnlineVarRefChanged;
					// Fills the cell with the current value at once instead of waiting for the
					// first change.
					OnOnlineVarRefChanged(OnlVarRef);
				}
			}
		}
		internal virtual void StopMonitoring()
		{
			if (OnlVarRef != null)
			{
				OnlVarRef.Release();
				OnlVarRef.Changed -= OnOnlineVarRefChanged;
				OnlVarRef = null;
				_tc = TypeClass.Unknown;
			}
		}

		private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
		{
			// An Error state leaves the previous text in place; other states without data clear
			// the cell.
			if (OnlVarRef != null && OnlVarRef.State != VarRefState.Error)
			{
				if (OnlVarRef.State == VarRefState.Ok && OnlVarRef.RawValue.Length != 0)
				{
					if (_varType == VarType.VT_STATE)
						_lvsi.Text = GetStateString(_converter.GetInteger(OnlVarRef.Value, _tc));
					else if (_bJitter && OnlVarRef.Value is int && (int)OnlVarRef.Value == 0)
						_lvsi.Text = "-";
					else
						_lvsi.Text = _converter.GetInteger(OnlVarRef.Value, _tc);
				}
				else
					_lvsi.Text = string.Empty;
			}
		}

		private string GetStateString(string stValue)
		{
			// Expects the converter's decimal text; UInt32.Parse throws on anything else.
			UInt32 st = UInt32.Parse(stValue);

			_sb.Length = 0;
			if (st == 0u)
				return TEXT_NOTCREATED;
			// Example: 3 sets bits 1 and 2 and yields the valid and active texts joined by a
			// comma; bit 64 is not checked, so 65 yields only the valid text.
			if ((st & 1u) == 1u)
				_sb.Append(TEXT_VALID);
			if ((st & 2u) == 2u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_ACTIVE);
			}
			if ((st & 4u) == 4u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_SUSPENDED);
			}
			if ((st & 8u) == 8u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_DELETED);
			}
			if ((st & 16u) == 16u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_EXCEPTION);
			}
			if ((st & 32u) == 32u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_DONT_SCHEDULE);
			}
			if ((st & 128u) == 128u)
			{
				if (_sb.Length != 0)
					_sb.Append(", ");
				_sb.Append(TEXT_TIMES_DISABLED);
			}

			return _sb.ToString();
		}
	}
}
