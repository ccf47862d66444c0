/*
 * Describes the smart coding settings for option export. It names the current-user root and a
 * one-element path holding OptionsHelper's subkey, with a display name taken from the engine's
 * resources.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
	[TypeGuidAttribute("{2F8B68E8-1114-4725-BED7-0F9D637021BE}")]
	public class SmartCodingExportableOption : IExportableOption
	{
		#region Fields...

		/// <summary>
		/// This must match OptionsHelper.SUB_KEY so that export covers the same values the option
		/// page writes.
		/// </summary>
		private static readonly string[] PATH = new string[] { OptionsHelper.SUB_KEY };

		#endregion
		
		#region IExportableOption...
		
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportableOption_Name"); }
		}
		
		public IEnumerable<string> Path
		{
			get { return PATH; }
		}
		
		public OptionRoot Root
		{
			get { return OptionRoot.CurrentUser; }
		}
		
		#endregion
	}
}
