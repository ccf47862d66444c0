/*
 * Gives scripts the name and size of an axis font by delegating to its owning ScriptAxisSettings.
 * Reads go through the owner's readable settings, and writes wrap the font change in an
 * axis-settings modifier, so font edits follow the same container path as every other axis
 * property.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.TraceObject;
	using System;

	public class ScriptFontDesc
	{
		readonly ScriptAxisSettings scriptAxisSettings;

		private ScriptFontDesc(ScriptAxisSettings scriptAxisSettings)
		{
			this.scriptAxisSettings = scriptAxisSettings;
		}

		internal static ScriptFontDesc CreateScriptFontDesc(ScriptAxisSettings scriptAxisSettings)
		{
			return new ScriptFontDesc(scriptAxisSettings);
		}

		private IFontDesc GetReadable()
		{
			return this.scriptAxisSettings.GetReadable().Font;
		}

		private void Modify(Action<IFontDesc> modifier)
		{
			// The modifier is applied to the Font of the settings object supplied during the
			// modification, not to the one returned by GetReadable.
			this.scriptAxisSettings.ModifyAxisSettings(a => modifier(a.Font));
		}

		public string name
		{
			get
			{
				return this.GetReadable().Name;
			}

			set
			{
				this.Modify(f => f.Name = value);
			}
		}

		public float size
		{
			get
			{
				return this.GetReadable().Size;
			}

			set
			{
				this.Modify(f => f.Size = value);
			}
		}
	}
}
